/*
 * Holds the player's profile as the login answer gives it: identity, chosen persona and skill,
 * level and experience, currencies, rank score and match counts.
 */
namespace Game.Module.Login
{
    /// <summary>
    /// The profile that login_by_source_id answers.
    /// </summary>
    public class LoginResultObj
    {
        /// <summary>
        /// user_id is the one 64-bit field here; every other number is an int.
        /// </summary>
        public long user_id;
        public bool is_new;
        public int last_game;
        public int persona_id;
        public int skill_id;
        public string user_name;
        public int user_sex;
        public string user_phone;
        public string user_image;
        public int user_level;
        public int user_upgrade_exp;
        public int user_now_exp;
        public int user_gold;
        public int user_diamonds;
        public int rank_score;
        public int win_time;
        public int game_time;
    }
}
