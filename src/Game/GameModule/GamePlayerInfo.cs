/*
 * Plain data holder for one player's identity, chosen persona, weapon and skill ids, owned weapon
 * list, level, and game and win counts.
 */
namespace Game.GameModule
{
    using Google.Protobuf.Collections;
    using System.Collections.Generic;


    public class GamePlayerInfo
    {
        public long userId;
        public string userName;
        public string userImage;
        public int userSex;
        public int userPersonId;
        public int useWeaponId;
        public List<int> weapons;
        public int level;
        public int gameTime;
        public int winTime;
        public int skill_id;
    }
}
