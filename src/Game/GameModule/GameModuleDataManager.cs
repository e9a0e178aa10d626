/*
 * Holds the two players of the current match, the room and map ids and the round length, and picks
 * the game-mode object for the current scene. For server matches, SetPersonData fills both player
 * slots from the match reply and seeds Unity's random generator. It then sets the game type and
 * loads the PVP scene or, when _isPc is true, the PVE scene. For other local games, AutoPersonData
 * builds the local user and a random computer opponent instead. UserIdToPlayer later searches
 * whichever array was built last.
 */
using Game.Core.Const;
using Game.Core.GameData;
using Game.Core.Net;
using Game.Core.Scene;
using LogFramework;
using Msg;
using System.Collections.Generic;
using UnityEngine;

namespace Game.GameModule
{
    public class GameModuleDataManager : Singleton<GameModuleDataManager>
    {
        /// <summary>
        /// This is null until AutoPersonData or SetPersonData builds it; both create exactly two
        /// entries.
        /// </summary>
        public GamePlayerInfo[] allPersons;
        public long roomId;
        /// <summary>
        /// 游戏地图id
        /// </summary>
        public int sceneId;
        /// <summary>
        /// The constructor overwrites this initializer with AppConst.RoundTime.
        /// </summary>
        public int roundTime = 15;


        public GameModuleDataManager()
        {
            roundTime = AppConst.RoundTime;
        }

        public GameModuleBase CurrentGameModule()
        {
            // Each of the four game scenes maps to one game-mode singleton; any other scene, such
            // as the login scene, logs the type and returns null, so callers outside a game scene
            // must handle null.
            SceneType type = AppSceneManager.Instance.CurrentSceneType;
            if (type == SceneType.PVEGameScene)
            {
                return GameModuleSingleton<PVEGameModule>.Instance;
            }
            else if (type == SceneType.PVPGameScene)
            {
                return GameModuleSingleton<PVPGameModule>.Instance;
            }
            else if (type == SceneType.RewardGameScene)
            {
                return GameModuleSingleton<RewardGameModule>.Instance;
            }
            else if (type == SceneType.GuideScene)
            {
                return GameModuleSingleton<GuideGameModule>.Instance;
            }
            LogController.Log(this, "错误" + type);
            return null;
        }

        public void AutoPersonData()
        {
            // SetPersonData sets these two types after filling allPersons from the match reply, so
            // returning here keeps the server's players.
            if (GameDataManager.Instance.curGameType == GameType.Game_PVP
                || GameDataManager.Instance.curGameType == GameType.Game_PVE_like_PVP)
            {
                return;
            }
            allPersons = new GamePlayerInfo[2];
            allPersons[0] = new GamePlayerInfo();
            allPersons[0].userId = GameDataManager.Instance.UserId;
            allPersons[0].userImage = GameDataManager.Instance.UserImage;
            allPersons[0].userName = GameDataManager.Instance.UserName;
            allPersons[0].level = GameDataManager.Instance.UserLevel;
            allPersons[0].userPersonId = GameDataManager.Instance.PersonaId;
            allPersons[0].userSex = GameDataManager.Instance.UserSex;
            allPersons[0].useWeaponId = GameDataManager.Instance.CurPerson().main_weapon_id;
            allPersons[0].skill_id = GameDataManager.Instance.SkillId;
            // The local player gets an empty weapon list, unlike SetPersonData, which lists the
            // main weapon plus any extras.
            allPersons[0].weapons = new List<int>(0);
            
            allPersons[1] = new GamePlayerInfo();
            allPersons[1].userId = AppConst.PCUserId;
            allPersons[1].userImage = string.Empty; ;
            // Int Random.Range excludes its upper bound, so the persona id is 1 to 5 with
            // MaxPersonIndex 6 and the level below is 1 to 39.
            allPersons[1].userPersonId = Random.Range(1, AppConst.MaxPersonIndex);
            allPersons[1].level = Random.Range(1, 40);
            allPersons[1].userName = ShieldWordManager.Instance.GetOneName();
            allPersons[1].userSex = 0;
            // The opponent's weapon is the chosen persona's main weapon, so that persona id must
            // resolve in GameDataManager.
            allPersons[1].useWeaponId = GameDataManager.Instance.GetPersonByPersonId(allPersons[1].userPersonId).main_weapon_id;
            // Only Game_PVE keeps the random name; any other type reaching here replaces it with a
            // fixed name.
            if (GameDataManager.Instance.curGameType == GameType.Game_PVE)
            {
            }
            else
            {
                allPersons[1].userName = "苹果";               
            }
        }
        public void SetPersonData(bool _isPc, StartMatchingRes _info)
        {
            allPersons = new GamePlayerInfo[2];
            // Only Users[0] and Users[1] are read, so the reply must hold at least two users or
            // the indexing fails.
            for (int i = 0; i < 2; i++)
            {
                allPersons[i] = new GamePlayerInfo();
                allPersons[i].userId = _info.Users[i].UserId;
                allPersons[i].userImage = _info.Users[i].UserImage;

                allPersons[i].userName = _info.Users[i].UserName;
                allPersons[i].userPersonId = _info.Users[i].UserPersonas;
                allPersons[i].userSex = _info.Users[i].UserSex;
                allPersons[i].useWeaponId = _info.Users[i].UserWeaponsMian;
                allPersons[i].winTime = _info.Users[i].WinTime;
                allPersons[i].gameTime = _info.Users[i].GameTime;
                allPersons[i].level = _info.Users[i].Level;
                allPersons[i].skill_id = _info.Users[i].SkillId;
                allPersons[i].weapons = new List<int>();
                allPersons[i].weapons.Add(_info.Users[i].UserWeaponsMian);
                // A zero id means no extra weapon, so the list holds the main weapon plus up to
                // two extras: with A = 0 and B = 7 it becomes [main, 7].
                if (_info.Users[i].UserWeaponsA != 0)
                {
                    allPersons[i].weapons.Add(_info.Users[i].UserWeaponsA);
                }
                if (_info.Users[i].UserWeaponsB != 0)
                {
                    allPersons[i].weapons.Add(_info.Users[i].UserWeaponsB);
                }
                // Neither line depends on i, so the second pass repeats them with the same values;
                // InitState with a given seed makes later UnityEngine.Random draws follow that
                // seed's fixed sequence.
                sceneId = _info.MapId;
                Random.InitState((int)_info.RandomSeed);
            }
            roomId = _info.RoomId;
            //判断是否为PVE模式
            if (_isPc)
            {
                // Closing the socket and setting Game_PVE_like_PVP lets the PVE scene use these
                // server-supplied players, which AutoPersonData then leaves untouched.
                GameSocket.Instance.CloseSocket();
                GameDataManager.Instance.SetGameType(GameType.Game_PVE_like_PVP);
                AppSceneManager.Instance.EnterScene(SceneType.PVEGameScene, false);
            }
            else
            {
                GameDataManager.Instance.SetGameType(GameType.Game_PVP);
                AppSceneManager.Instance.EnterScene(SceneType.PVPGameScene, false);
            }
        }
        public GamePlayerInfo UserIdToPlayer(long userId)
        {
            // This returns the first matching entry, or null for an unknown id; it throws if
            // allPersons has not been built yet.
            foreach (var item in allPersons)
            {
                if (item.userId == userId)
                    return item;
            }
            return null;
        }
    }
}
