/*
 * Holds the client's copy of the player's account values, sign-in state, rankings and the persona,
 * skill, weapon and task catalogues, plus a table turning numeric error codes into messages. The
 * catalogue dictionaries are public and are not filled here; the query methods only read them.
 * Each query builds a fresh dictionary filtered by ownership or type, and most of them re-insert
 * the entries in key order. CurPerson and GetChangeSkillDic read PersonaId and SkillId, so those
 * must match catalogue entries before the methods are called.
 */
using Game.Module.Hall;
using System.Collections.Generic;
using System.Linq;

namespace Game.Core.GameData
{
    /// <summary>
    /// Game data manager. Save some game data.
    /// </summary>
    public class GameDataManager : Singleton<GameDataManager>
    {
        #region Game info

        public string BuildInfo = string.Empty;                    // 版本信息
        public int PersonNum = 5;

        #endregion

        #region User info

        public int SessionID { get; set; }                          // 与服务器通信的sessionid
        public long UserId { get; set; }
        public bool IsNewUser { get; set; }                        // 是否是新玩家
        public int LastGame { get; set; }
        public int PersonaId { get; set; }                         // 玩家当前使用的人物
        public int RewardPersonaId { get; set; }                   // 新手引导赠送的人物ID
        public int SkillId { get; set; }                           // 玩家当前装备的技能ID
        public string UserName { get; set; }
        public int UserSex { get; set; }
        public string UserPhone { get; set; }
        public string UserImage { get; set; }
        public int UserLevel { get; set; }
        public int UpgradeExp { get; set; }
        public int NowExp { get; set; }
        public int Diamond { get; set; }
        public int Gold { get; set; }
        public int GainGold { get; set; }
        public int GainDiamond { get; set; }
        public int GainExp { get; set; }
        public int GainPersona { get; set; }
        public int GainWeapon { get; set; }
        public int RankScore { get; set; }
        public int WinTime { get; set; }
        public int GameTime { get; set; }

        #endregion

        #region Game data

        /// <summary>
        /// Written through SetGameType, which also logs the change; assigning the field directly
        /// skips that log.
        /// </summary>
        public GameType curGameType;
        public rewardObj[] signRewardObjs;                                                  // 签到奖励物品
        public bool canSignIn { get; set; }                                                 // 是否可以签到
        public int lastSignInTime { get; set; }                                             // 上次签到时间 
        public int consecutiveNum { get; set; }                                             // 连续签到次数
        public int SignMaxDays = 7;                                                         // 总共可签到的次数
        /// <summary>
        /// Keyed by persona id, as looked up by CurPerson and GetPersonByPersonId.
        /// </summary>
        public Dictionary<int, PersonaObj> personasDic = new Dictionary<int, PersonaObj>(); // 所有人物信息
        public Dictionary<int, SkillObj> skillDic = new Dictionary<int, SkillObj>();        // 所有技能信息
        public Dictionary<int, WeaponObj> weaponsDic = new Dictionary<int, WeaponObj>();    // 所有武器信息
        public Dictionary<int, TaskObj> allTaskInfoDic = new Dictionary<int, TaskObj>();    // 所有任务信息
        public Dictionary<int, AllRankInfoObj> allRankDic = new Dictionary<int, AllRankInfoObj>();    // 排行榜
        public MyRankInfoObj myRankInfo;                                                    // 我的排名

        /// <summary>
        /// Maps server error codes to display text, and many texts carry extra leading and trailing
        /// spaces that callers receive as-is. A code not listed here is absent, so indexing this
        /// dictionary with it throws KeyNotFoundException.
        /// </summary>
        public Dictionary<int, string> errorCodeDic = new Dictionary<int, string>() { { 1001, "设备 code 或 微信code过短" },
           { 1002, " 微信code异常 " },
           { 1003, "  创建用户失败  " },
           { 1004, "  登陆失败  " },
           { 1011, "  user_id不正确  " },
           { 1012, "  用户信息不完善  " },
           { 1013, "  获取用户信息失败  " },
           { 1014, "  更新用户信息失败  " },
           { 1020, " 获取排行榜失败 " },
           { 1030, "  切换人物失败  " },
           { 1031, "  还未拥有该角色  " },
           { 1041, " 购买失败，信息不完善 " },
           { 1042, "  购买失败，该武器不存在  " },
           { 1043, "  购买失败，金币不足  " },
           { 1044, "  购买失败，钻石不足 " },
           { 1045, "   购买失败，未知错误   " },
           { 1046, "  购买失败，已拥有该武器  " },
           { 1047, "   购买失败，等级不足  " },
           { 1051, "   更换武器失败  " },
           { 1052, "  更换武器失败，角色不存在  " },
           { 1053, "  更换武器失败，武器不存在  " },
           { 1054, "  更换武器失败，并未更换武器  " },
           { 1055, "  更换武器失败，未达到使用等级  " },
           { 1060, " 购买技能失败，未知错误 " },
           { 1061, " 购买技能失败，信息不完整 " },
           { 1062, "  购买技能失败，技能不存在  " },
           { 1063, " 购买技能失败，已拥有该技能" },
           { 1064, "  购买技能失败，金币不足 " },
           { 1065, " 购买技能失败，钻石不足" },
           { 1066, "  购买技能失败，等级不够 " },
           { 1070, "  切换技能失败，未知错误 " },
           { 1071, " 切换技能失败，没有该技能"},
           { 1072, "切换技能失败，当前已使用该技能" },
           { 1073, "  切换技能失败，等级没有达到该武器的使用要求 " },
           { 1101, "  匹配失败，未知错误  " },
           { 1201, "   签到失败，未知错误   " },
           { 1202, "   签到失败，今天已经签过到了  " },
           { 1211, "   获取签到信息失败   " },
           { 1221, "    上传成绩失败    " },
           { 1222, "   上传成绩失败,用户不存在   " },
           { 1231, "    获取任务信息失败    "},
           { 1232, "   领取任务奖励失败   " },
           { 1233, "    领取任务奖励失败，已经领取过该奖励    " },
           { 1234, "     领取任务奖励失败，未达到领取条件     " },
           { 1235, "   领取任务奖励失败，领取角色失败      " },
           { 1236, "      领取任务奖励失败，领取武器失败     " },
           { 1300, "     领取奖励失败     " },
            { 1350, "      使用失败     " },
            { 1351, "     使用失败,金币不足      " },
            { 1352, "     使用失败,钻石不足     " }};
        #endregion

        /// <summary>
        /// Lists skills for the store by dropping every entry whose skill_type is 4, owned or not.
        /// No sort is applied, so the order follows skillDic's own enumeration.
        /// </summary>
        public Dictionary<int, SkillObj> GetStoreSkillDic()
        {
            Dictionary<int, SkillObj> _skills = new Dictionary<int, SkillObj>();
            foreach (KeyValuePair<int, SkillObj> item in skillDic)
            {
                // Type 4 is the only exclusion; ownership is not checked here.
                if (item.Value.skill_type != 4)
                {
                    _skills.Add(item.Key, item.Value);
                }
            }

            return _skills;
        } 

        /// <summary>
        /// Returns only owned skills, including those of skill_type 4, and re-inserts them in
        /// ascending key order. For example, if keys 7, 2 and 5 are all owned, the result is filled
        /// as 2, 5, 7.
        /// </summary>
        public Dictionary<int, SkillObj> GetOwenSkillDic()
        {
            Dictionary<int, SkillObj> _skills = new Dictionary<int, SkillObj>();
            foreach (KeyValuePair<int, SkillObj> item in skillDic)
            {
                if (item.Value.is_owned)
                {
                    _skills.Add(item.Key, item.Value);
                }
            }

            // linear query.
            _skills = (from r in _skills orderby r.Key select r).ToDictionary(r => r.Key, r => r.Value);

            return _skills;
        }

        /// <summary>
        /// Starts from GetOwenSkillDic and leaves out the skill whose skill_id equals SkillId. The
        /// match uses skill_id rather than the dictionary key. If SkillId matches no owned skill,
        /// every owned skill is returned.
        /// </summary>
        public Dictionary<int, SkillObj> GetChangeSkillDic()
        {
            Dictionary<int, SkillObj> _skills = new Dictionary<int, SkillObj>();
            foreach (KeyValuePair<int, SkillObj> item in GetOwenSkillDic())
            {
                if (item.Value.skill_id != SkillId)
                {
                    _skills.Add(item.Key, item.Value);
                }
            }

            // linear query.
            _skills = (from r in _skills orderby r.Key select r).ToDictionary(r => r.Key, r => r.Value);
            return _skills;
        }

        /// <summary>
        /// Keeps owned weapons only, drops type 4, then re-inserts the rest in ascending key order.
        /// </summary>
        public Dictionary<int, WeaponObj> GetOwenWeapon()
        {
            Dictionary<int, WeaponObj> _weapons = new Dictionary<int, WeaponObj>();
            foreach (KeyValuePair<int, WeaponObj> item in weaponsDic)
            {
                if (item.Value.is_owned)
                {
                    if (item.Value.weapon_type != 4)        // 不要boss武器
                    {
                        _weapons.Add(item.Key, item.Value);
                    }
                }
            }

            // linear query.
            _weapons = (from r in _weapons orderby r.Key select r).ToDictionary(r => r.Key, r => r.Value);
            return _weapons;
        }

        /// <summary>
        /// Same as GetOwenWeapon but keeps type 4 weapons, so it returns every owned weapon in key
        /// order.
        /// </summary>
        public Dictionary<int, WeaponObj> GetOwenAllWeapon()
        {
            Dictionary<int, WeaponObj> _weapons = new Dictionary<int, WeaponObj>();
            foreach (KeyValuePair<int, WeaponObj> item in weaponsDic)
            {
                if (item.Value.is_owned)
                {
                    _weapons.Add(item.Key, item.Value);
                }
            }

            // linear query.
            _weapons = (from r in _weapons orderby r.Key select r).ToDictionary(r => r.Key, r => r.Value);
            return _weapons;
        }

        /// <summary>
        /// Returns every weapon except type 4, owned or not, in weaponsDic's enumeration order with
        /// no sort.
        /// </summary>
        public Dictionary<int, WeaponObj> GetStoreWeaponDic()
        {
            Dictionary<int, WeaponObj> _weapons = new Dictionary<int, WeaponObj>();
            foreach (KeyValuePair<int, WeaponObj> item in weaponsDic)
            {
                if (item.Value.weapon_type != 4)        // 不要boss武器
                {
                    _weapons.Add(item.Key, item.Value);
                }
            }

            return _weapons;
        }

        /// <summary>
        /// Keeps tasks whose type is 1, then orders them in two passes: first by key, then by
        /// task_type.
        /// </summary>
        public Dictionary<int, TaskObj> GetDayTask()
        {
            Dictionary<int, TaskObj> _dayTasks = new Dictionary<int, TaskObj>();
            foreach (KeyValuePair<int, TaskObj> item in allTaskInfoDic)
            {
                if (item.Value.type == 1)
                {
                    _dayTasks.Add(item.Key, item.Value);
                }
            }

            // linear query.
            _dayTasks = (from r in _dayTasks orderby r.Key select r).ToDictionary(r => r.Key, r => r.Value);
            // LINQ orderby is stable, so tasks with equal task_type keep the key order from the
            // first pass. For example, keys 5 (task_type 2), 3 (task_type 1) and 1 (task_type 2)
            // become 1, 3, 5 after the first pass and 3, 1, 5 after this one.
            _dayTasks = (from r in _dayTasks orderby r.Value.task_type select r).ToDictionary(r => r.Key, r => r.Value);
            return _dayTasks;
        }

        /// <summary>
        /// Applies the same two-pass ordering as GetDayTask to tasks whose type is 2.
        /// </summary>
        public Dictionary<int, TaskObj> GetAchievementTask()
        {
            Dictionary<int, TaskObj> _achievementTasks = new Dictionary<int, TaskObj>();
            foreach (KeyValuePair<int, TaskObj> item in allTaskInfoDic)
            {
                if (item.Value.type == 2)
                {
                    _achievementTasks.Add(item.Key, item.Value);
                }
            }

            // linear query.
            _achievementTasks = (from r in _achievementTasks orderby r.Key select r).ToDictionary(r => r.Key, r => r.Value);
            _achievementTasks = (from r in _achievementTasks orderby r.Value.task_type select r).ToDictionary(r => r.Key, r => r.Value);
            return _achievementTasks;
        }

        /// <summary>
        /// Indexes personasDic with PersonaId, so it throws KeyNotFoundException when PersonaId is
        /// not a loaded key, for instance before the catalogue is filled.
        /// </summary>
        public PersonaObj CurPerson()
        {
            return personasDic[PersonaId];
        }

        /// <summary>
        /// Does the same lookup for any id; an unknown id throws rather than returning null.
        /// </summary>
        public PersonaObj GetPersonByPersonId(int _id)
        {
           return personasDic[_id];
        }

        public void SetGameType(GameType _type)
        {
            curGameType = _type;
            // Logs through LogFramework with the new type appended to the message text.
            LogFramework.LogController.Log(this, "当前游戏状态 "+_type);
        }
    }
}
