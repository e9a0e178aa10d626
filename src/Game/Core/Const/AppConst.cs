/*
 * Holds the game's tuning values and string keys in one static class: frame rate, reconnect
 * limits, physics forces, spawn and camera bounds, damage per body part, round timing, PlayerPrefs
 * keys, server endpoint paths and ad and analytics event names. Nothing in it computes; other code
 * reads the fields directly. For example, GameManager applies FrameRate, MusicManager stores
 * volumes under bgMusic and audio, and GameModuleDataManager copies RoundTime. Most fields are
 * const or static readonly, but a few are plain static fields that any code can reassign at
 * runtime, which makes them shared global state.
 */
using UnityEngine;

namespace Game.Core.Const
{
    /// <summary>
    /// Const fields are compiled into every caller, so changing one means rebuilding the code that
    /// reads it; static readonly fields are read at runtime and change with this class alone.
    /// </summary>
    public class AppConst
    {
        /// <summary>
        /// GameManager.Init assigns this to Application.targetFrameRate, so the game targets 60
        /// frames per second.
        /// </summary>
        public const int FrameRate = 60;             //游戏帧率
        public const int SleepTimeOut = 300;         //屏幕休眠时间

        public const int ReloginGap = 10;//重连接间隔
        public const int ReloginMaxTryCount = 5;//重连接最大次数

        /// <summary>
        /// AutoPersonData gives this id to the computer opponent, so UserIdToPlayer(PCUserId)
        /// returns that opponent, unless the local user's id is also 0, since the first match wins.
        /// </summary>
        public const int PCUserId = 0;

        public const float HitGravity = 2f;

        public static readonly string OfficalServerIP = "http://api.sample-host.example:8080/";        //服务器地址
        public static readonly string TcpOfficalServerIP = "tcp.sample-host.example";                 //Socket服务器地址
        /// <summary>
        /// Unlike the fields around it, this is not readonly, so any code may reassign it at
        /// runtime and every later reader sees the new value.
        /// </summary>
        public static string ScreenCapturePath = "/screen.png";                                 //截图保存的路径
        /// <summary>
        /// As a multiplier, 0.7 means characters are drawn at 70% of their base size.
        /// </summary>
        public static readonly float playerScale = 0.7f;                                        //角色大小的倍数

        public static readonly float lineDrag = 0.4f;                                           //线的拉力

        public static readonly float MaxForce = 40f;                                            //角色拉力
        public static readonly float MaxExplodeForce = 30f;                                            //炸弹拉力
        public static readonly float MaxArrowForce = 30f;                                       //箭矢拉力

        public static readonly float StartPosition_Max = 20f;                                   //开始的最大距离
        public static readonly float StartPosition_Min = 22f;                                   //开始最小距离
        public static readonly float DisPlace_Max = 24f;                                        //挪位置的最大距离
        public static readonly float DisPlace_Min = 10f;                                        //挪位置的最小距离
        public static readonly float DisPlaceMinDistance = 3f;                                        //挪位置的最小距离
        public static readonly float StartPositionReward = 5f;                                  //奖励界面开始位置

        public static readonly float ArrowGravity = 1f;                                         //箭雨下落的重力
        public static readonly float MaxArrowHeight = 20f;                                      //箭雨最大开始高度
        public static readonly float MinArrowHeight = 8f;                                       //箭雨最小开始高度


        public static readonly float StandTime = 2f;                                            //角色待机动画播放后恢复的时间
        public static readonly float StandToPrepare = 0.66f;                                    //待机恢复正常时间
        public static readonly float FearTime = 0.7f;                                           //角色恐惧时间阻止输入


        /// <summary>
        /// With the next three fields these bound the camera to a rectangle 80.4 units wide (-40.2
        /// to 40.2) and 7.1 units tall (2.7 to 9.8).
        /// </summary>
        public static readonly float CameraYMax = 9.8f;                                         //相机的最大Y轴坐标
        public static readonly float CameraYMin = 2.7f;                                         //相机的最小Y轴坐标
        public static readonly float CameraXMax = 40.2f;                                        //相机的最大X轴坐标
        public static readonly float CameraXMin = -40.2f;                                       //相机的最小X轴坐标
        public static readonly float CameraXMax_Reword = 5.2f;                                  //奖励界面相机误差坐标（会裁剪）

        /// <summary>
        /// ArrowXMax and ArrowXMin are plain static fields, so their values can change at runtime;
        /// their initial 54 equals ArrowXMaxNormal, while ArrowXMaxReward holds the narrower 20.
        /// </summary>
        public static float ArrowXMax = 54f;                                                     //箭tu移动的最大X轴坐标
        public static float ArrowXMin = -54f;                                                    //箭tu移动的最小X轴坐标

        public static readonly float ArrowXMaxNormal = 54f;                                    //箭tu移动的最大X轴坐标
        public static readonly float ArrowXMaxReward = 20f;                                    //箭tu移动的最大X轴坐标


        public static readonly int ReliveGold = 200;                                            //重生需要的金币

        /// <summary>
        /// The vertical range spans 3.2 units, from -2 up to 1.2, so more of it lies below zero
        /// than above.
        /// </summary>
        public static readonly float AutoArrowMax = 1.2f;                                       //自动射击箭（垂直方向）方向随机最大值
        public static readonly float AutoArrowMin = -2f;                                        //自动射击箭（垂直方向）方向随机最小值
        public static readonly float ArrowProbablility = 0.4f;                                  //自动射击箭向左的概率

        /// <summary>
        /// Camera size lies between 5.5 and 8.
        /// </summary>
        public static readonly float MaxCameraSize = 8f;                                       //相机最大的屏幕比
        public static readonly float MinCameraSize = 5.5f;                                      //相机最小的屏幕比

        /// <summary>
        /// Damage values are mutable ints that pair by name with the part codes below: code 3 with
        /// 40, code 2 with 20, code 1 with 10, so each step up in code doubles the damage.
        /// </summary>
        public static int HeadHarm = 40;                                                       //头的伤害
        public static int BodyHarm = 20;                                                       //身体的伤害
        public static int FootHarm = 10;                                                       //脚的伤害
        public static int HeadCode = 3;                                                       //头的编号
        public static int BodyCode = 2;                                                      //身体的编号
        public static int FootCode = 1;                                                      //脚的编号

        /// <summary>
        /// GameModuleDataManager copies this into its own roundTime only in its constructor, so
        /// reassigning it after that singleton exists leaves the copy unchanged.
        /// </summary>
        public static int RoundTime = 15;                                                      //游戏时间
        public static readonly int CleanArrowsRoundNum = 2;                                    //清理箭雨的回合数数
        public static readonly int DiamondAppleRoundNum = 3;                                    //在结束时间之前出现钻石苹果的时间
        /// <summary>
        /// AutoPersonData uses this as the exclusive upper bound of Random.Range(1,
        /// MaxPersonIndex); with the int overload the opponent's persona id comes out 1 to 5, never
        /// 6.
        /// </summary>
        public static int MaxPersonIndex = 6;                                                 //最大随机机器人数量（PVP模式）

        /// <summary>
        /// Both strings are PlayerPrefs keys in MusicManager: bgMusic stores the music volume and
        /// audio the effects volume, each read back with a default of 1.
        /// </summary>
        public static readonly string bgMusic = "music";                                        //背景音乐类型 
        public static readonly string audio = "audio";                                          //其他声音类型 

        public static readonly string Key_noob = "noob";

        public static readonly string Key_comment = "comment";                           //评论key
        public static readonly string Url_login = "users/login_by_source_id";            //登陆验证
        public static readonly string Url_userInfo = "users/improve_user_baseI_info ";    //更新用户信息
        public static readonly string Url_changeUserPersona = "personas/change_user_personas ";//修改当前角色
        public static readonly string Url_getUserPersonas = "personas/get_user_personas ";//获取已经购买的角色
        public static readonly string Url_getWeapon = "weapons/get_user_weapons";//获取已经购买的武器
        public static readonly string Url_buyPerson = "personas/buy_personas";//购买角色
        public static readonly string Url_buyWeapon = "weapons/buy_weapons";//购买武器
        public static readonly string Url_changeWeapon = "personas/change_personas_weapons ";//修改当前角色的武器
        public static readonly string Url_getRankInfo = "game_record/get_all_rank";//获取全服排行
        public static readonly string Url_signIn = "user_sign_in/sign_in ";//签到
        public static readonly string Url_getSignInInfo = "user_sign_in/get_sign_in_info ";//签到信息
        public static readonly string Url_getTaskInfo = "tasks/get_user_tasks ";//获取任务信息
        public static readonly string Url_sendTaskInfo = "game_record/upload_game_record ";//发送任务信息
        public static readonly string Url_receiveTaskReward = "tasks/receive_task_reward ";//领取任务奖励
        public static readonly string Url_GetUserSkill = "skills/get_user_skills";//获取用户技能
        public static readonly string Url_BuySkill = "skills/buy_skills ";//购买技能
        public static readonly string Url_ChangeSkill = "skills/change_user_skills ";//切换技能
        public static readonly string LookAds = "users/user_look_ads";      //看广告
        public static readonly string UseGold = "/users/user_use_golds"; //使用金币


        //广告对应友盟标识符
        public static readonly string Ad_banner = "banner";
        /// <summary>
        /// These are ad placement names; GameManager passes Ad_splash at startup and Ad_awaken when
        /// the app comes back from the background.
        /// </summary>
        public static readonly string Ad_win = "level_win";//游戏胜利插屏
        public static readonly string Ad_fail = "level_fail";//游戏失败插屏
        public static readonly string Ad_pause = "pause";//游戏暂停插屏
        public static readonly string Ad_splash = "splash";//游戏开始插屏
        public static readonly string Ad_awaken = "awaken";//后台唤醒插屏
        public static readonly string Ad_homeDiamond = "home_mfzs";
        public static readonly string Ad_relive = "level_fail_vedio";
        /// <summary>
        /// These are analytics event names counted after an ad opens: GameManager counts Um_splash
        /// after a successful Ad_splash and Um_awaken_count after a successful Ad_awaken.
        /// </summary>
        public static readonly string Um_banner = "ad_banner_count";
        public static readonly string Um_win = "ad_level_win_count";//游戏胜利插屏
        public static readonly string Um_fail = "ad_level_fail_count";//游戏失败插屏
        public static readonly string Um_pause_count = "ad_pause_count";//游戏暂停插屏
        public static readonly string Um_awaken_count = "ad_awaken_count";//后台唤醒插屏
        public static readonly string Um_splash = "ad_splash_count";//游戏开始插屏
        public static readonly string Um_homeDiamond = "ad_home_mfzs_count";
        public static readonly string Um_relive = "ad_level_fail_vedio_count";
        public static readonly string Um_PVE = "machine_mode";
        public static readonly string Um_PVP = "person_mode";
        public static readonly string Um_Reward = "reward_mode";
        public static readonly string Um_cpht = "count_cpht";
        
        
    }
}
