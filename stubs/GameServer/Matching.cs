// Stand-in for the game server's matchmaking and PVP rooms: pairs waiting players and runs their match.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;
using Game.GameModule;
using Google.Protobuf;
using Msg;

namespace GameServer
{
    /// <summary>One connection: its user once logged in, and its room once matched.</summary>
    public class Player
    {
        public NetworkStream Stream;
        public long UserId;
        public Room Room;
        public bool Gone;

        /// <summary>Writes a frame; a connection that is gone drops it.</summary>
        public void Send(ushort cmd, IMessage message)
        {
            try
            {
                SocketServer.Send(Stream, cmd, message);
            }
            catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException)
            {
            }
        }
    }

    /// <summary>
    /// Two waiting players are matched to each other; a player still alone after ComputerWait is
    /// matched with the computer (IsComputer, the computer's user id 0) and plays it on the client.
    /// </summary>
    public static class Matching
    {
        /// <summary>How long a player waits alone before the computer is the opponent.</summary>
        public static readonly TimeSpan ComputerWait = TimeSpan.FromSeconds(15);
        /// <summary>The turn length the clients are told, in seconds.</summary>
        public const int CycleTime = 15;

        static readonly object sync = new object();
        static readonly Random random = new Random();
        static Player waiting;
        static long nextRoomId = 1;

        public static void Wait(Player p)
        {
            if (p.UserId == 0 || p.Room != null)
            {
                p.Send(5, new StartMatchingRes { Code = SocketServer.UnknownUser });
                return;
            }
            StartMatchingRes res;
            Player other;
            lock (sync)
            {
                other = waiting != null && waiting != p && !waiting.Gone ? waiting : null;
                waiting = other == null ? p : null;
                if (other == null)
                {
                    Task.Delay(ComputerWait).ContinueWith(_ => WithComputer(p));
                    return;
                }
                res = Res(false, User(other.UserId), User(p.UserId));
                other.Room = p.Room = new Room(new[] { other, p });
            }
            other.Send(5, res);
            p.Send(5, res);
        }

        public static void Leave(Player p)
        {
            lock (sync)
            {
                p.Gone = true;
                if (waiting == p)
                {
                    waiting = null;
                }
            }
            p.Room?.Leave(p);
        }

        static void WithComputer(Player p)
        {
            lock (sync)
            {
                if (waiting != p)
                {
                    return;
                }
                waiting = null;
            }
            p.Send(5, Res(true, User(p.UserId), Computer()));
        }

        static StartMatchingRes Res(bool computer, params StartMatchingUserData[] users)
        {
            lock (sync)
            {
                StartMatchingRes res = new StartMatchingRes
                {
                    RoomId = nextRoomId++, IsComputer = computer, MapId = random.Next(0, 2),
                    CycleTime = CycleTime, RandomSeed = random.Next(),
                };
                res.Users.Add(users);
                return res;
            }
        }

        static StartMatchingUserData User(long userId)
        {
            lock (State.Sync)
            {
                User u = State.Find(userId);
                int[] ab = u.Personas.GetValueOrDefault(u.persona_id, new int[2]);
                return new StartMatchingUserData
                {
                    UserId = u.user_id, UserName = u.user_name, UserImage = u.user_image, UserSex = u.user_sex,
                    UserPersonas = u.persona_id, UserWeaponsMian = Catalogue.Personas[u.persona_id].main_weapon_id,
                    UserWeaponsA = ab[0], UserWeaponsB = ab[1], WinTime = u.win_time, GameTime = u.game_time,
                    RankScore = u.rank_score, Level = u.user_level, SkillId = u.skill_id,
                };
            }
        }

        /// <summary>A computer opponent that looks like a player: a sold persona with its main weapon.</summary>
        static StartMatchingUserData Computer()
        {
            lock (sync)
            {
                int[] personas = { 1, 2, 3, 5 };
                Persona persona = Catalogue.Personas[personas[random.Next(personas.Length)]];
                int games = random.Next(0, 50);
                return new StartMatchingUserData
                {
                    UserId = 0, UserName = "玩家" + random.Next(100000, 1000000), UserImage = "HeadMan", UserSex = 1,
                    UserPersonas = persona.persona_id, UserWeaponsMian = persona.main_weapon_id,
                    WinTime = random.Next(0, games + 1), GameTime = games, Level = random.Next(1, 40), SkillId = 1,
                };
            }
        }
    }

    /// <summary>
    /// A PVP match: each request goes back to both players as its broadcast; the room keeps the
    /// turns (18), the hit points (17 after each resolved shot) and ends the game (19) when a
    /// player's hp reaches 0, a player dies (20) or leaves.
    /// </summary>
    public class Room
    {
        public const int MaxHp = 100;
        /// <summary>Seconds from a resolved shot to the next turn: the struck player stands up first.</summary>
        public const double TurnGap = 2;

        readonly Player[] players;
        readonly int[] hp = { MaxHp, MaxHp };
        readonly bool[] ready = new bool[2];
        readonly Random random = new Random();
        int attacker = 1;
        int turn;
        bool shot, resolved, ended;

        public Room(Player[] players)
        {
            this.players = players;
        }

        /// <summary>Handles a request of a player of this room; false for a command rooms do not know.</summary>
        public bool Handle(Player p, ushort cmd, byte[] body)
        {
            lock (this)
            {
                if (ended)
                {
                    return true;
                }
                int me = p == players[0] ? 0 : 1;
                switch (cmd)
                {
                    case 8:
                        ready[me] = GameUserReadyReq.Parser.ParseFrom(body).IsReady;
                        Start();
                        return true;
                    // Aim, shot, position and split requests carry the same fields as their broadcasts.
                    case 10:
                        Broadcast(11, PreconditioningBroadcast.Parser.ParseFrom(body));
                        return true;
                    case 12:
                        shot |= me == attacker;
                        Broadcast(13, ShootArrowBroadcast.Parser.ParseFrom(body));
                        return true;
                    case 14:
                        Broadcast(15, new ChangeWeaponsBroadcast { UserId = p.UserId, WeaponId = ChangeWeaponsReq.Parser.ParseFrom(body).WeaponId });
                        return true;
                    case 16:
                        Damage(me, CalculationDamageReq.Parser.ParseFrom(body).Damage);
                        return true;
                    case 20:
                        long dead = UsersDeadReq.Parser.ParseFrom(body).DeadUserId;
                        End(dead == players[0].UserId ? 1 : 0);
                        return true;
                    case 21:
                        Broadcast(22, SynchronizationPositionBroadcast.Parser.ParseFrom(body));
                        return true;
                    case 23:
                        Broadcast(24, ArrowSplitBroadcast.Parser.ParseFrom(body));
                        return true;
                    case 25:
                        UseSkill(me, UseSkillReq.Parser.ParseFrom(body).SkillId);
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// A player who leaves an unfinished match loses it; one who leaves before the start loses
        /// it once the other has loaded the match.
        /// </summary>
        public void Leave(Player p)
        {
            lock (this)
            {
                int me = p == players[0] ? 0 : 1;
                if (ended)
                {
                    return;
                }
                if (turn > 0)
                {
                    End(1 - me);
                    return;
                }
                ready[me] = true;
                Start();
            }
        }

        /// <summary>Once both players are ready: the first turn, or the end when one has left.</summary>
        void Start()
        {
            if (!ready[0] || !ready[1] || turn != 0 || ended)
            {
                return;
            }
            Broadcast(9, new GameUserReadyBroadcast { IsAllReady = true, ActivityUser = players[0].UserId });
            if (players[0].Gone || players[1].Gone)
            {
                End(players[0].Gone ? 1 : 0);
                return;
            }
            NextTurn();
        }

        /// <summary>The other player attacks, with a new wind; a turn with no shot passes after the turn length.</summary>
        void NextTurn()
        {
            if (ended)
            {
                return;
            }
            turn++;
            attacker = 1 - attacker;
            shot = false;
            resolved = false;
            Broadcast(18, new ChangeActivityUserBroadcast
            {
                NextUserId = players[attacker].UserId, GameState = (int)GameState.Game_Start, WindType = random.Next(-4, 5),
            });
            int thisTurn = turn;
            Later(Matching.CycleTime + 1, () =>
            {
                if (turn == thisTurn && !shot)
                {
                    NextTurn();
                }
            });
        }

        /// <summary>The attacker's settled damage, once per turn: 17 with the defender's remaining hp, then 19 or the next turn.</summary>
        void Damage(int me, int damage)
        {
            if (me != attacker || resolved)
            {
                return;
            }
            resolved = true;
            int defender = 1 - attacker;
            hp[defender] = Math.Max(0, hp[defender] - damage);
            Broadcast(17, new CalculationDamageBroadcast { Damage = damage, RemainderHp = hp[defender] });
            if (hp[defender] == 0)
            {
                End(attacker);
                return;
            }
            int thisTurn = turn;
            Later(TurnGap, () =>
            {
                if (turn == thisTurn)
                {
                    NextTurn();
                }
            });
        }

        /// <summary>The attacker's skill with a seed both clients use; the heal (skill 2) heals by the seed, as the client does.</summary>
        void UseSkill(int me, int skillId)
        {
            if (me != attacker)
            {
                return;
            }
            int seed = random.Next(0, 1000);
            if (skillId == 2)
            {
                hp[me] += seed;
            }
            Broadcast(26, new UseSkillBroadcast { SkillId = skillId, RandomSeed = seed });
        }

        void End(int winner)
        {
            ended = true;
            Broadcast(19, new GameEndBroadcast { WinUserId = players[winner].UserId });
            foreach (Player p in players)
            {
                p.Room = null;
            }
        }

        void Broadcast(ushort cmd, IMessage message)
        {
            foreach (Player p in players)
            {
                p.Send(cmd, message);
            }
        }

        void Later(double seconds, Action action)
        {
            Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(_ =>
            {
                lock (this)
                {
                    action();
                }
            });
        }
    }
}
