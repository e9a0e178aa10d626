// Stand-in for the game server's database: users, what they own and what they did, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>A player. The public fields are the profile the login answers with.</summary>
    public class User
    {
        public long user_id;
        public bool is_new = true;
        public string user_name, user_phone = "", user_image = "HeadMan";
        public int last_game, persona_id = 1, skill_id = 1, user_sex = 1, user_level = 1, user_upgrade_exp = 100, user_now_exp;
        public int user_gold = 1000, user_diamonds = 20, rank_score, win_time, game_time;

        internal string SourceId;
        /// <summary>Owned personas, each with its secondary weapons { slot A, slot B } (0 = empty).</summary>
        internal readonly Dictionary<int, int[]> Personas = new Dictionary<int, int[]>();
        internal readonly HashSet<int> Weapons = new HashSet<int>();
        internal readonly HashSet<int> Skills = new HashSet<int>();
        internal int SignDays;
        internal DateTime LastSignIn = DateTime.MinValue;
        internal DateTime TaskDay = DateTime.Today;
        /// <summary>Task id to count done (daily ones since TaskDay).</summary>
        internal readonly Dictionary<int, int> Progress = new Dictionary<int, int>();
        internal readonly HashSet<int> Received = new HashSet<int>();
        /// <summary>Each uploaded game result, as the form that was sent.</summary>
        internal readonly List<Dictionary<string, string>> Records = new List<Dictionary<string, string>>();
        internal bool Commented;
    }

    /// <summary>All users, by source_id and by user_id. Callers of the unlocked members hold Sync.</summary>
    public static class State
    {
        public static readonly object Sync = new object();
        static readonly Dictionary<string, User> bySource = new Dictionary<string, User>();
        static readonly Dictionary<long, User> byId = new Dictionary<long, User>();
        static long nextId = 100001;

        public static bool HasUser(long userId)
        {
            lock (Sync)
            {
                return byId.ContainsKey(userId);
            }
        }

        public static User Find(long userId)
        {
            lock (Sync)
            {
                byId.TryGetValue(userId, out User u);
                return u;
            }
        }

        /// <summary>The user of this source_id; an unknown source_id makes a new user (is_new true).</summary>
        public static User Login(string sourceId)
        {
            lock (Sync)
            {
                if (bySource.TryGetValue(sourceId, out User u))
                {
                    u.is_new = false;
                    return u;
                }
                u = new User { user_id = nextId++, SourceId = sourceId };
                u.user_name = "玩家" + u.user_id;
                GivePersona(u, 1);
                u.Skills.Add(1);
                bySource[sourceId] = u;
                byId[u.user_id] = u;
                return u;
            }
        }

        /// <summary>Gives the persona with its main weapon; an owned one keeps its weapons.</summary>
        public static void GivePersona(User u, int personaId)
        {
            u.Personas.TryAdd(personaId, new int[2]);
            u.Weapons.Add(Catalogue.Personas[personaId].main_weapon_id);
        }

        /// <summary>Adds experience; each level needs level * 100.</summary>
        public static void AddExp(User u, int exp)
        {
            u.user_now_exp += exp;
            while (u.user_now_exp >= u.user_upgrade_exp)
            {
                u.user_now_exp -= u.user_upgrade_exp;
                u.user_level++;
                u.user_upgrade_exp = u.user_level * 100;
            }
        }

        /// <summary>Starts a new day's daily tasks, and a new sign-in week after a missed day or a full week.</summary>
        public static void Refresh(User u)
        {
            DateTime today = DateTime.Today;
            if (u.TaskDay != today)
            {
                u.TaskDay = today;
                foreach (TaskDef t in Catalogue.Tasks.Where(t => t.type == 1))
                {
                    u.Progress.Remove(t.id);
                    u.Received.Remove(t.id);
                }
            }
            if (CanSignIn(u) && (u.LastSignIn.Date < today.AddDays(-1) || u.SignDays >= Catalogue.SignIn.Length))
            {
                u.SignDays = 0;
            }
        }

        public static bool CanSignIn(User u)
        {
            return u.LastSignIn.Date != DateTime.Today;
        }

        /// <summary>Counts n more of what tasks count ("game", "win", "head", "reward").</summary>
        public static void Count(User u, string what, int n)
        {
            foreach (TaskDef t in Catalogue.Tasks.Where(t => t.Counts == what))
            {
                u.Progress[t.id] = u.Progress.GetValueOrDefault(t.id) + n;
            }
        }

        /// <summary>Users by wins (most first), then fewer games, then earlier user_id.</summary>
        public static List<User> Ranking()
        {
            return byId.Values.OrderByDescending(u => u.win_time).ThenBy(u => u.game_time).ThenBy(u => u.user_id).ToList();
        }
    }
}
