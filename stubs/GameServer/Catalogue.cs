// Stand-in for the game server's item tables: personas, weapons, skills, sign-in rewards and tasks.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace GameServer
{
    /// <summary>Price and level shared by everything the store sells; a price of 0 means not sold for that currency.</summary>
    public class Goods
    {
        public int buy_gold, buy_diamonds, use_level = 1;
    }

    public class Persona : Goods
    {
        public int persona_id, persona_type, main_weapon_id;
        public string persona_name, persona_file;
    }

    public class Weapon : Goods
    {
        public int weapon_id, weapon_type, attack_type, attack_type_value, max_attack_value, attack_value = 100, repel_distance = 1;
        public string weapon_name, weapon_file, weapon_memo;
    }

    public class Skill : Goods
    {
        public int skill_id, skill_type = 1;
        public string skill_name, skill_file, skill_memo;
    }

    public class SignReward
    {
        public int reward_gold, reward_diamonds, reward_exp, reward_personas, reward_weapons;
    }

    public class TaskDef
    {
        public int id, type, All_time, reward_gold, reward_diamonds, reward_exp, reward_persona, reward_weapon;
        public string name;
        /// <summary>What the task counts: "game", "win", "head" or "reward".</summary>
        [JsonIgnore]
        public string Counts;
    }

    /// <summary>
    /// Type codes as the game reads them: 3 = earned by an achievement only, 4 = boss (never sold).
    /// attack_type indexes the game's names: 1 normal, 2 explode, 3 split.
    /// </summary>
    public static class Catalogue
    {
        public static readonly Dictionary<int, Persona> Personas = new Persona[]
        {
            new Persona { persona_id = 1, persona_name = "弓手", persona_file = "Persona1", persona_type = 1, main_weapon_id = 1 },
            new Persona { persona_id = 2, persona_name = "斧手", persona_file = "Persona2", persona_type = 1, main_weapon_id = 2, buy_gold = 2000 },
            new Persona { persona_id = 3, persona_name = "火箭手", persona_file = "Persona3", persona_type = 1, main_weapon_id = 3, buy_gold = 3000, buy_diamonds = 60 },
            new Persona { persona_id = 4, persona_name = "苹果射手", persona_file = "Persona4", persona_type = 3, main_weapon_id = 4 },
            new Persona { persona_id = 5, persona_name = "长矛手", persona_file = "Persona5", persona_type = 1, main_weapon_id = 5, buy_diamonds = 100 },
        }.ToDictionary(p => p.persona_id);

        public static readonly Dictionary<int, Weapon> Weapons = new Weapon[]
        {
            new Weapon { weapon_id = 1, weapon_name = "木弓", weapon_file = "Weapon1", weapon_memo = "普通的弓箭", weapon_type = 1, attack_type = 1, attack_type_value = 1, max_attack_value = 40 },
            new Weapon { weapon_id = 2, weapon_name = "飞斧", weapon_file = "Weapon2", weapon_memo = "沉重的飞斧", weapon_type = 1, attack_type = 1, attack_type_value = 1, attack_value = 120, max_attack_value = 45, buy_gold = 800 },
            new Weapon { weapon_id = 3, weapon_name = "爆炸箭", weapon_file = "Weapon3", weapon_memo = "落地爆炸", weapon_type = 2, attack_type = 2, attack_type_value = 2, max_attack_value = 50, buy_gold = 1500, use_level = 2 },
            new Weapon { weapon_id = 4, weapon_name = "分裂箭", weapon_file = "Weapon4", weapon_memo = "空中分裂成三支", weapon_type = 2, attack_type = 3, attack_type_value = 3, attack_value = 60, max_attack_value = 50, buy_diamonds = 40, use_level = 3 },
            new Weapon { weapon_id = 5, weapon_name = "长矛", weapon_file = "Weapon5", weapon_memo = "击退更远", weapon_type = 1, attack_type = 1, attack_type_value = 1, max_attack_value = 45, repel_distance = 2, buy_diamonds = 50 },
            new Weapon { weapon_id = 6, weapon_name = "金箭", weapon_file = "Weapon6", weapon_memo = "成就奖励", weapon_type = 3, attack_type = 1, attack_type_value = 1, attack_value = 130, max_attack_value = 55 },
        }.ToDictionary(w => w.weapon_id);

        public static readonly Dictionary<int, Skill> Skills = new Skill[]
        {
            new Skill { skill_id = 1, skill_name = "闪现", skill_file = "Skill1", skill_memo = "瞬间移动到别处" },
            new Skill { skill_id = 2, skill_name = "治疗", skill_file = "Skill2", skill_memo = "恢复生命", buy_gold = 600 },
            new Skill { skill_id = 3, skill_name = "狂暴", skill_file = "Skill3", skill_memo = "下一箭双倍伤害", buy_diamonds = 30, use_level = 2 },
            new Skill { skill_id = 4, skill_name = "护盾", skill_file = "Skill4", skill_memo = "抵挡一次伤害", buy_gold = 1200, buy_diamonds = 20, use_level = 3 },
        }.ToDictionary(s => s.skill_id);

        /// <summary>Day 7 gives persona 5 while it is not owned, otherwise its diamonds.</summary>
        public static readonly SignReward[] SignIn =
        {
            new SignReward { reward_gold = 100, reward_exp = 10 },
            new SignReward { reward_gold = 200, reward_exp = 10 },
            new SignReward { reward_diamonds = 5, reward_exp = 20 },
            new SignReward { reward_gold = 300, reward_exp = 20 },
            new SignReward { reward_diamonds = 10, reward_exp = 30 },
            new SignReward { reward_gold = 500, reward_exp = 30 },
            new SignReward { reward_diamonds = 50, reward_personas = 5 },
        };

        /// <summary>type 1 = daily (progress resets each day), 2 = achievement.</summary>
        public static readonly TaskDef[] Tasks =
        {
            new TaskDef { id = 1, name = "完成3场对战", type = 1, All_time = 3, reward_gold = 200, Counts = "game" },
            new TaskDef { id = 2, name = "赢得1场对战", type = 1, All_time = 1, reward_diamonds = 5, reward_exp = 20, Counts = "win" },
            new TaskDef { id = 3, name = "爆头3次", type = 1, All_time = 3, reward_gold = 100, reward_exp = 30, Counts = "head" },
            new TaskDef { id = 4, name = "玩1次苹果模式", type = 1, All_time = 1, reward_gold = 100, Counts = "reward" },
            new TaskDef { id = 101, name = "累计胜利10场", type = 2, All_time = 10, reward_persona = 4, Counts = "win" },
            new TaskDef { id = 102, name = "累计爆头30次", type = 2, All_time = 30, reward_weapon = 6, Counts = "head" },
            new TaskDef { id = 103, name = "累计完成50场对战", type = 2, All_time = 50, reward_diamonds = 100, Counts = "game" },
        };
    }
}
