namespace Game.GameModule
{
    /// <summary>
    /// What the server answers to a match's result upload.
    /// </summary>
    public class GameResultObj
    {
        public int now_exp;
        public int upgrade_exp;
        public int user_level;
        public int user_gold;
        public int user_diamonds;
        public int win_time;
        public int game_time;
        public int gain_gold;
        public int gain_diamonds;
        public int gain_exp;
    }
}
