namespace Game.Module.Hall
{
    /// <summary>
    /// A persona (character) of the catalogue, and whether the player owns it.
    /// </summary>
    public class PersonaObj
    {
        public int persona_id;
        public string persona_name;
        public string persona_file;
        public int persona_type;
        public bool is_owned;
        public int main_weapon_id;
        public int other_weapon_a_id;
        public int other_weapon_b_id;
        public int buy_gold;
        public int buy_diamonds;
    }

    /// <summary>
    /// A weapon of the catalogue; attack_type indexes WeaponTipsCol.names.
    /// </summary>
    public class WeaponObj
    {
        public int weapon_id;
        public string weapon_file;
        public string weapon_name;
        public string weapon_memo;
        public int weapon_type;
        public bool is_owned;
        public int use_level;
        public int attack_type;
        public int attack_type_value;
        public int attack_value;
        public int max_attack_value;
        public int repel_distance;
        public int buy_gold;
        public int buy_diamonds;
    }

    /// <summary>
    /// A skill of the catalogue.
    /// </summary>
    public class SkillObj
    {
        public int skill_id;
        public string skill_file;
        public string skill_name;
        public string skill_memo;
        public int skill_type;
        public int use_level;
        public bool is_owned;
        public int buy_gold;
        public int buy_diamonds;
    }

    /// <summary>
    /// A daily task (type 1) or an achievement (type 2) with the player's progress.
    /// task_type is set by TaskModule for sorting.
    /// </summary>
    public class TaskObj
    {
        public int id;
        public int type;
        public int task_type;
        public string name;
        public int All_time;
        public int finished_time;
        public bool is_received;
        public int reward_gold;
        public int reward_diamonds;
        public int reward_exp;
        public int reward_persona;
        public int reward_weapon;
    }

    /// <summary>
    /// The player's tasks.
    /// </summary>
    public class usertasks
    {
        public TaskObj[] user_tasks;
    }

    /// <summary>
    /// One day's sign-in reward.
    /// </summary>
    public class rewardObj
    {
        public int reward_gold;
        public int reward_diamonds;
        public int reward_exp;
        public int reward_personas;
        public int reward_weapons;
    }

    /// <summary>
    /// The player's sign-in state and the rewards of each day.
    /// </summary>
    public class SignInObj
    {
        public bool can_sign_in;
        public int last_sign_in_time;
        public int consecutive_num;
        public rewardObj[] sign_in_reward;
    }

    /// <summary>
    /// What a sign-in answers.
    /// </summary>
    public class SignResultInfo
    {
        public int user_gold;
        public int user_diamonds;
        public int user_level;
        public int now_exp;
        public int upgrade_exp;
        public int consecutive_num;
    }

    /// <summary>
    /// What claiming a task answers.
    /// </summary>
    public class ReceiveObj
    {
        public int user_gold;
        public int user_diamonds;
        public int user_level;
        public int now_exp;
        public int upgrade_exp;
        public int gain_persona;
        public int gain_weapon;
    }

    /// <summary>
    /// What a purchase answers.
    /// </summary>
    public class BuyResultObj
    {
        public int user_gold;
        public int user_diamonds;
    }

    /// <summary>
    /// What a watched ad or a comment answers.
    /// </summary>
    public class VideoObj
    {
        public int user_gold;
        public int user_diamonds;
        public int user_level;
        public int upgrade_exp;
        public int now_exp;
        public int gain_gold;
        public int gain_diamonds;
        public int gain_persona;
        public int gain_weapon;
    }

    /// <summary>
    /// A line of the rank list.
    /// </summary>
    public class AllRankInfoObj
    {
        public int rank;
        public string user_name;
        public int win_time;
        public int game_time;
    }

    /// <summary>
    /// The player's own line of the rank list.
    /// </summary>
    public class MyRankInfoObj : AllRankInfoObj
    {
    }

    /// <summary>
    /// The rank list and the player's place in it.
    /// </summary>
    public class RankInfo
    {
        public AllRankInfoObj[] all_rank;
        public MyRankInfoObj my_rank;
    }
}
