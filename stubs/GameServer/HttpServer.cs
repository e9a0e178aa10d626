// Stand-in for the game server's HTTP side: the form-POST endpoints the game calls, answering {code, data} from State.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Plain HTTP/1.1 on 127.0.0.1:8080 for any Host header, one request per connection. Paths are matched
    /// with surrounding spaces and slashes trimmed. Errors are codes of the game's error table, with data {}.
    /// </summary>
    public static class HttpServer
    {
        public const int Port = 8080;
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly int[] weaponCodes = { 1041, 1042, 1046, 1043, 1044, 1047 };
        static readonly int[] skillCodes = { 1061, 1062, 1063, 1064, 1065, 1066 };
        static TcpListener listener;

        static readonly Dictionary<string, Func<User, Dictionary<string, string>, (int, object)>> routes =
            new Dictionary<string, Func<User, Dictionary<string, string>, (int, object)>>
        {
            { "users/improve_user_baseI_info", ImproveInfo },
            { "users/user_look_ads", LookAds },
            { "users/user_use_golds", UseGolds },
            { "personas/get_user_personas", (u, f) => (0, Catalogue.Personas.Keys.Select(id => PersonaJson(u, id)).ToArray()) },
            { "personas/change_user_personas", ChangePersona },
            { "personas/buy_personas", (u, f) => Buy(u, f, "buy_personas_id", Catalogue.Personas, p => p.persona_type, u.Personas.ContainsKey, id => State.GivePersona(u, id), weaponCodes) },
            { "personas/change_personas_weapons", ChangeWeapon },
            { "weapons/get_user_weapons", (u, f) => (0, Catalogue.Weapons.Values.Select(w => Owned(w, u.Weapons.Contains(w.weapon_id))).ToArray()) },
            { "weapons/buy_weapons", (u, f) => Buy(u, f, "buy_weapons_id", Catalogue.Weapons, w => w.weapon_type, u.Weapons.Contains, id => u.Weapons.Add(id), weaponCodes) },
            { "skills/get_user_skills", (u, f) => (0, Catalogue.Skills.Values.Select(s => Owned(s, u.Skills.Contains(s.skill_id))).ToArray()) },
            { "skills/buy_skills", (u, f) => Buy(u, f, "buy_skill_id", Catalogue.Skills, s => s.skill_type, u.Skills.Contains, id => u.Skills.Add(id), skillCodes) },
            { "skills/change_user_skills", ChangeSkill },
            { "user_sign_in/get_sign_in_info", SignInInfo },
            { "user_sign_in/sign_in", SignIn },
            { "tasks/get_user_tasks", (u, f) => (0, new { user_tasks = Catalogue.Tasks.Select(t => TaskJson(u, t)).ToArray() }) },
            { "tasks/receive_task_reward", ReceiveTask },
            { "game_record/get_all_rank", Rank },
            { "game_record/upload_game_record", UploadGame },
        };

        public static void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            TcpListener l = listener;
            new Thread(() => Accept(l)) { IsBackground = true, Name = "GameServer.Http" }.Start();
        }

        public static void Stop()
        {
            listener?.Stop();
            listener = null;
        }

        static void Accept(TcpListener l)
        {
            try
            {
                while (true)
                {
                    TcpClient c = l.AcceptTcpClient();
                    new Thread(() => Serve(c)) { IsBackground = true }.Start();
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 10000;
                    NetworkStream s = client.GetStream();
                    MemoryStream buf = new MemoryStream();
                    byte[] chunk = new byte[4096];
                    int end = -1, length = 0;
                    string[] head = null;
                    while (end < 0 || buf.Length < end + 4 + length)
                    {
                        int n = s.Read(chunk, 0, chunk.Length);
                        if (n == 0)
                        {
                            return;
                        }
                        buf.Write(chunk, 0, n);
                        if (end < 0 && (end = buf.GetBuffer().AsSpan(0, (int)buf.Length).IndexOf("\r\n\r\n"u8)) >= 0)
                        {
                            head = Encoding.ASCII.GetString(buf.GetBuffer(), 0, end).Split("\r\n");
                            foreach (string[] kv in head.Skip(1).Select(h => h.Split(':', 2, StringSplitOptions.TrimEntries)))
                            {
                                if (kv[0].Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                                {
                                    int.TryParse(kv[1], out length);
                                }
                                else if (kv[0].Equals("Expect", StringComparison.OrdinalIgnoreCase))
                                {
                                    s.Write("HTTP/1.1 100 Continue\r\n\r\n"u8);
                                }
                            }
                        }
                    }
                    // The target sits between the method and the protocol; it may hold a raw space.
                    string line = head[0];
                    string target = line.Substring(line.IndexOf(' ') + 1, Math.Max(0, line.LastIndexOf(' ') - line.IndexOf(' ') - 1));
                    string json = Handle(target, Encoding.UTF8.GetString(buf.GetBuffer(), end + 4, length));
                    byte[] body = Encoding.UTF8.GetBytes(json ?? "");
                    s.Write(Encoding.ASCII.GetBytes((json == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") +
                        "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
                    s.Write(body);
                }
                catch (Exception)
                {
                    // A broken connection or malformed request only closes the connection.
                }
            }
        }

        /// <summary>The JSON answer to a request for this target with this urlencoded form, or null for an unknown path.</summary>
        public static string Handle(string target, string body)
        {
            string path = WebUtility.UrlDecode(target.Split('?')[0]).Trim().Trim('/').Trim();
            Dictionary<string, string> f = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                f[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
            }
            (int code, object data) r;
            lock (State.Sync)
            {
                if (path == "users/login_by_source_id")
                {
                    r = string.IsNullOrEmpty(f.GetValueOrDefault("source_id")) ? (1001, null) : (0, State.Login(f["source_id"]));
                }
                else if (!routes.TryGetValue(path, out var route))
                {
                    return null;
                }
                else
                {
                    User u = long.TryParse(f.GetValueOrDefault("user_id"), out long id) ? State.Find(id) : null;
                    if (u != null)
                    {
                        State.Refresh(u);
                    }
                    r = u != null ? route(u, f) : (path == "game_record/upload_game_record" ? 1222 : 1011, null);
                }
                return JsonSerializer.Serialize(new { code = r.code, data = r.data ?? new object() }, options);
            }
        }

        static int Int(Dictionary<string, string> f, string key)
        {
            return int.TryParse(f.GetValueOrDefault(key), out int n) ? n : -1;
        }

        static JsonObject Owned(object item, bool owned)
        {
            JsonObject o = JsonSerializer.SerializeToNode(item, item.GetType(), options).AsObject();
            o["is_owned"] = owned;
            return o;
        }

        static JsonObject PersonaJson(User u, int id)
        {
            bool owned = u.Personas.TryGetValue(id, out int[] ab);
            JsonObject o = Owned(Catalogue.Personas[id], owned);
            o["other_weapon_a_id"] = owned ? ab[0] : 0;
            o["other_weapon_b_id"] = owned ? ab[1] : 0;
            return o;
        }

        static JsonObject TaskJson(User u, TaskDef t)
        {
            JsonObject o = JsonSerializer.SerializeToNode(t, options).AsObject();
            o["finished_time"] = Math.Min(t.All_time, u.Progress.GetValueOrDefault(t.id));
            o["is_received"] = u.Received.Contains(t.id);
            return o;
        }

        /// <summary>Applies the gains and answers the user's totals with them.</summary>
        static JsonObject Wallet(User u, int gold = 0, int diamonds = 0, int exp = 0, int persona = 0, int weapon = 0)
        {
            u.user_gold += gold;
            u.user_diamonds += diamonds;
            State.AddExp(u, exp);
            if (persona > 0)
            {
                State.GivePersona(u, persona);
            }
            if (weapon > 0)
            {
                u.Weapons.Add(weapon);
            }
            return new JsonObject
            {
                ["user_gold"] = u.user_gold, ["user_diamonds"] = u.user_diamonds, ["user_level"] = u.user_level,
                ["now_exp"] = u.user_now_exp, ["upgrade_exp"] = u.user_upgrade_exp, ["win_time"] = u.win_time, ["game_time"] = u.game_time,
                ["gain_gold"] = gold, ["gain_diamonds"] = diamonds, ["gain_exp"] = exp, ["gain_persona"] = persona, ["gain_weapon"] = weapon,
            };
        }

        static (int, object) ImproveInfo(User u, Dictionary<string, string> f)
        {
            int sex = Int(f, "user_sex");
            if (string.IsNullOrWhiteSpace(f.GetValueOrDefault("user_name")) || (sex != 1 && sex != 2))
            {
                return (1012, null);
            }
            u.user_name = f["user_name"];
            u.user_sex = sex;
            u.user_phone = f.GetValueOrDefault("user_phone", u.user_phone);
            u.user_image = f.GetValueOrDefault("user_image", u.user_image);
            return (0, u);
        }

        /// <summary>type "ad": 10 diamonds each time; type "comment": 200 gold, once.</summary>
        static (int, object) LookAds(User u, Dictionary<string, string> f)
        {
            string type = f.GetValueOrDefault("type");
            if (type == "ad")
            {
                return (0, Wallet(u, diamonds: 10));
            }
            if (type == "comment" && !u.Commented)
            {
                u.Commented = true;
                return (0, Wallet(u, gold: 200));
            }
            return (1300, null);
        }

        /// <summary>type "revive" costs 200 gold.</summary>
        static (int, object) UseGolds(User u, Dictionary<string, string> f)
        {
            int code = f.GetValueOrDefault("type") != "revive" ? 1350 : u.user_gold < 200 ? 1351 : 0;
            if (code != 0)
            {
                return (code, null);
            }
            u.user_gold -= 200;
            return (0, Wallet(u));
        }

        static (int, object) ChangePersona(User u, Dictionary<string, string> f)
        {
            int id = Int(f, "persona_id");
            int code = !Catalogue.Personas.ContainsKey(id) ? 1030 : !u.Personas.ContainsKey(id) ? 1031 : 0;
            if (code != 0)
            {
                return (code, null);
            }
            u.persona_id = id;
            return (0, PersonaJson(u, id));
        }

        /// <summary>
        /// buy_type 1 pays gold, 2 diamonds. codes: incomplete, not sold, owned, gold short, diamonds short, level short.
        /// Items of type 3 (achievement) or 4 (boss) and prices of 0 are not sold.
        /// </summary>
        static (int, object) Buy<T>(User u, Dictionary<string, string> f, string key, Dictionary<int, T> items, Func<T, int> type,
            Func<int, bool> owned, Action<int> give, int[] codes) where T : Goods
        {
            int buy = Int(f, "buy_type"), id = Int(f, key);
            items.TryGetValue(id, out T g);
            int i = (buy != 1 && buy != 2) || id < 0 ? 0
                : g == null ? 1
                : owned(id) ? 2
                : type(g) >= 3 || (buy == 1 ? g.buy_gold : g.buy_diamonds) <= 0 ? 1
                : buy == 1 && u.user_gold < g.buy_gold ? 3
                : buy == 2 && u.user_diamonds < g.buy_diamonds ? 4
                : u.user_level < g.use_level ? 5 : -1;
            if (i >= 0)
            {
                return (codes[i], null);
            }
            give(id);
            return (0, buy == 1 ? Wallet(u, gold: -g.buy_gold) : Wallet(u, diamonds: -g.buy_diamonds));
        }

        /// <summary>change_weapons_type 1 fills slot A, 2 slot B, of an owned persona.</summary>
        static (int, object) ChangeWeapon(User u, Dictionary<string, string> f)
        {
            int pid = Int(f, "change_personas_id"), wid = Int(f, "change_weapons_id"), slot = Int(f, "change_weapons_type");
            int code = !u.Personas.TryGetValue(pid, out int[] ab) ? 1052
                : !u.Weapons.Contains(wid) || Catalogue.Weapons[wid].weapon_type == 4 ? 1053
                : slot != 1 && slot != 2 ? 1051
                : wid == Catalogue.Personas[pid].main_weapon_id || ab.Contains(wid) ? 1054
                : u.user_level < Catalogue.Weapons[wid].use_level ? 1055 : 0;
            if (code != 0)
            {
                return (code, null);
            }
            ab[slot - 1] = wid;
            return (0, PersonaJson(u, pid));
        }

        static (int, object) ChangeSkill(User u, Dictionary<string, string> f)
        {
            int id = Int(f, "skill_id");
            int code = !u.Skills.Contains(id) ? 1071 : id == u.skill_id ? 1072 : u.user_level < Catalogue.Skills[id].use_level ? 1073 : 0;
            if (code != 0)
            {
                return (code, null);
            }
            u.skill_id = id;
            return (0, Owned(Catalogue.Skills[id], true));
        }

        static (int, object) SignInInfo(User u, Dictionary<string, string> f)
        {
            return (0, new
            {
                can_sign_in = State.CanSignIn(u),
                last_sign_in_time = u.LastSignIn == DateTime.MinValue ? 0 : (int)new DateTimeOffset(u.LastSignIn).ToUnixTimeSeconds(),
                consecutive_num = u.SignDays,
                sign_in_reward = Catalogue.SignIn,
            });
        }

        /// <summary>Gives the day's persona or weapon while not owned, otherwise its gold, diamonds and exp.</summary>
        static (int, object) SignIn(User u, Dictionary<string, string> f)
        {
            if (!State.CanSignIn(u))
            {
                return (1202, null);
            }
            SignReward r = Catalogue.SignIn[u.SignDays];
            int persona = u.Personas.ContainsKey(r.reward_personas) ? 0 : r.reward_personas;
            int weapon = u.Weapons.Contains(r.reward_weapons) ? 0 : r.reward_weapons;
            u.SignDays++;
            u.LastSignIn = DateTime.Now;
            JsonObject d = persona + weapon > 0 ? Wallet(u, persona: persona, weapon: weapon) : Wallet(u, r.reward_gold, r.reward_diamonds, r.reward_exp);
            d["consecutive_num"] = u.SignDays;
            return (0, d);
        }

        static (int, object) ReceiveTask(User u, Dictionary<string, string> f)
        {
            int id = Int(f, "task_id");
            TaskDef t = Catalogue.Tasks.FirstOrDefault(x => x.id == id);
            int code = t == null ? 1232 : u.Received.Contains(id) ? 1233 : u.Progress.GetValueOrDefault(id) < t.All_time ? 1234 : 0;
            if (code != 0)
            {
                return (code, null);
            }
            u.Received.Add(id);
            return (0, Wallet(u, t.reward_gold, t.reward_diamonds, t.reward_exp, t.reward_persona, t.reward_weapon));
        }

        /// <summary>Ranks start_num + 1 .. end_num of State.Ranking, and the user's own.</summary>
        static (int, object) Rank(User u, Dictionary<string, string> f)
        {
            int start = Int(f, "start_num"), end = Int(f, "end_num");
            if (start < 0 || end < start)
            {
                return (1020, null);
            }
            List<User> all = State.Ranking();
            Func<User, int, object> row = (x, rank) => new { rank, x.user_name, x.win_time, x.game_time };
            return (0, new
            {
                all_rank = all.Skip(start).Take(end - start).Select((x, i) => row(x, start + i + 1)).ToArray(),
                my_rank = row(u, all.IndexOf(u) + 1),
            });
        }

        /// <summary>
        /// game_type 1 (PVP) and 3 (PVE) are duels: a win gives 100 gold and 50 exp, a loss 20 gold and 10 exp.
        /// game_type 2 (reward mode) gives 10 gold per apple, 1 diamond per diamond apple and 10 exp.
        /// </summary>
        static (int, object) UploadGame(User u, Dictionary<string, string> f)
        {
            int type = Int(f, "game_type");
            if (type < 1 || type > 3)
            {
                return (1221, null);
            }
            u.Records.Add(f);
            u.last_game = type;
            if (type == 2)
            {
                State.Count(u, "reward", 1);
                return (0, Wallet(u, 10 * Math.Max(0, Int(f, "apple_num")), Math.Max(0, Int(f, "diamonds_apple_num")), 10));
            }
            bool.TryParse(f.GetValueOrDefault("is_win"), out bool win);
            u.game_time++;
            u.win_time += win ? 1 : 0;
            u.rank_score = Math.Max(0, u.rank_score + (win ? 10 : -5));
            State.Count(u, "game", 1);
            State.Count(u, "win", win ? 1 : 0);
            State.Count(u, "head", Math.Max(0, Int(f, "head_num")));
            return (0, win ? Wallet(u, 100, 0, 50) : Wallet(u, 20, 0, 10));
        }
    }
}
