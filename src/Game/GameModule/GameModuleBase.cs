/*
 * Base for game modes that holds per-match state shared with subclasses: counters for rounds, head
 * hits and misses, the wind level, the weapon skill and split counts, and the arrows lying on the
 * ground. ShowScene resets these counters, creates the ground arrow list and requests a banner ad,
 * so it has to run before arrows are added or cleaned. GameOver requests a fail or win ad. The
 * camera helpers forward to the CameraFollow that a subclass assigns to myCameraFollow. Most
 * virtual members are empty hooks for subclasses to override.
 */
using Msg;
using System.Collections.Generic;
using DG.Tweening;
using Game.Core.Const;
using Game.Core.Event;
using Game.Core.GameData;
using Game.Module.Player;
using LogFramework;
using UnityEngine;
using Game.Core.Canvas;
using Game.Core.Resource;
using welvabex;
using DG.Tweening.Core;
using UnityEngine.UI;

namespace Game.GameModule
{
    public abstract class GameModuleBase
    {
        /// <summary>
        /// These arrays are indexed by player slot 0 and 1. PlayerDistance reads both slots, so a
        /// subclass must fill them first.
        /// </summary>
        protected GameObject[] player_gs;
        protected PlayerRigController[] players;
        protected PlayerRotate[] player_rs;
        protected CameraFollow myCameraFollow;
        protected GameObject panel;
        public GameHpPanel myGameHpPanel;

        protected GameObject relivePanel;
        
        public int round = 0;

        public float ShowAngle = 0;
        public float ShowForce = 0;
        public long AttackUserId;

        public Vector3 anOtherPlayerPos;
        public Vector3 OnePlayerPos;
        public Vector3 OnePlayerWeaponPos;

        protected Camera mainCamera;
        

        public int wind_type = 0;
        
        public GameState curGameState = GameState.Game_Normal;
        /// <summary>
        /// Holds the wind strength for each level. AfterWind indexes it with the absolute
        /// wind_type, so wind_type has to stay within -4..4.
        /// </summary>
        public float[] Winds = new float[] {0, 2, 5, 8, 11};

        private bool useWeaponSkill = false;
        public int splitNum = 0;
        public bool attacking = false;

        public PlayerArrow curArrow;



        public bool isWin = false;
        public GameResultObj myResult;

        public int headNum;

        public bool isRelive = false;

        protected List<PlayerArrow> groundArrows;

        public int headContinues = 0;
        public int missContinues = 0;
        public int cliff_num = 0;
        /// <summary>
        /// One flag per player slot, reset to false in ShowScene.
        /// </summary>
        protected bool[] attackSheilds;

        public  abstract  void ShowRound(bool _active);
        
        protected bool isFirstShoot=true;

        

        public virtual void ShowScene()
        {
            round = 0;
            headNum = 0;
            missContinues = 0;
            headContinues = 0;
            cliff_num = 0;
            attackSheilds= new []{false,false};
            curGameState = GameState.Game_Start;
            // Because ShowScene creates this list, AddGroundArrow and CleanGroundArrow must not
            // run before it.
            groundArrows = new List<PlayerArrow>();
            ClearWeaponSplit();
            isFirstShoot = true;
            
            // The ad is requested on each scene start, and the analytics event is counted only
            // when the ad reports success.
            OpenAdResultCallback openAdResultCallback = delegate (bool isSuccess)
            {
                if (isSuccess)
                {
                    LyAnalytics.eventNum(AppConst.Um_banner);
                }
            };
            BelvoLor.openAd(AppConst.Ad_banner, openAdResultCallback);
        }

        public bool CanUseWeaponSkill()
        {
            // Every call marks the skill as used, including calls that return false, until
            // ClearWeaponSplit starts the next turn or match.
            var res = (!useWeaponSkill)&&AttackUserId==Singleton<GameDataManager>.Instance.UserId;
            useWeaponSkill = true;
            return res;
        }

        public void AttackHead()
        {
            headNum++;


        }

        public Vector3 AfterWind(Vector3 _force)
        {
            // A wind_type of zero takes the negative branch, but Winds[0] is 0, so the sign has no
            // effect then.
            int dir = 1;
            if (wind_type > 0)
            {
                dir = 1;
            }
            else
            {
                dir = -1;
            }

            int index = Mathf.Abs(wind_type);
            float windForce = Winds[index];

            // For example, wind_type -3 gives dir -1 and strength 8. The normalized direction then
            // shifts by -0.08 on x, and the result is scaled by 0.92.
            Vector3 windMove = new Vector3(dir * windForce * 0.01f, 0, 0);
            float windMuilt = dir * windForce * 0.01f;


            // _force is normalized first, so the caller's magnitude is discarded and the length
            // comes only from the wind factor.
            Vector3 direction = _force.normalized + windMove;
            return direction * (1 + windMuilt);



        }

        public virtual void StartFollow(Transform _follow)
        {
            myCameraFollow.SetFollow(_follow);
        }

        public virtual void StartFollow(Transform _follow, float _height)
        {
            myCameraFollow.SetFollow(_follow, _height);
        }

        public virtual void ToNextGame()
        {
        }

        public virtual void ToNextGame(long userId, int gameState, int windtype)
        {
        }

        public virtual void AttackSheild()
        {
        }

        public virtual void ShowMeter(int _meter)
        {
        }

        public virtual void HideMeter()
        {
        }

        public virtual bool IsLeft()
        {
            return false;
        }

        public virtual void CancelAttack()
        {
        }


        /// <summary>
        /// 清除地上的武器
        /// </summary>
        protected void CleanGroundArrow(int curRound)
        {
            try
            {
                // The loop runs backward so that removing an entry does not shift the indexes
                // still to be visited.
                for (int i = groundArrows.Count - 1; i >= 0; i--)
                {
                    // An arrow is removed once its round is more than CleanArrowsRoundNum rounds
                    // behind curRound.
                    if (groundArrows[i].myRound - curRound < -AppConst.CleanArrowsRoundNum)
                    {
                        UnityEngine.Object.Destroy(groundArrows[i].gameObject);
                        groundArrows.Remove(groundArrows[i]);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception ends the cleanup early and is only logged as a warning.
                LogController.LogWorning(this,"清理武器时出错"+e);
            }
        }

        public virtual void LoseHp(int _hp, int bodyPart)
        {
            // Head hits count only when the local user is the attacker, and only a head hit counts.
            if (Singleton<GameModuleDataManager>.Instance.CurrentGameModule().AttackUserId ==
                Singleton<GameDataManager>.Instance.UserId)
            {
                if (bodyPart == AppConst.HeadCode)
                {
                    AttackHead();
                }
            }
        }

        public virtual void LookatAnother(bool _isAttack)
        {
        }

        public virtual void SetCameraSize(float _size)
        {
        }


        public virtual void ChangeCameraSizeToMax()
        {
            myCameraFollow.ChangeTheSize(AppConst.MaxCameraSize, 1.5f);
        }

        public virtual float PlayerDistance()
        {
            // Measures the gap along x only and returns its absolute value.
            float distance = player_gs[1].transform.position.x - player_gs[0].transform.position.x;
            return distance > 0 ? distance : distance * -1;
        }

        public virtual void SetAngleAndForce(float _angle, float _force)
        {
        }


        public virtual void HideAngle()
        {
        }

        public virtual void ArrowOverTheScene()
        {
        }

        public virtual void ShowMyMeter()
        {
        }

        public virtual void SomeOneDie(long _userId)
        {
        }

        public virtual void ChangeWeapon(int _weapon_id)
        {
        }

        public virtual float ArcherTime()
        {
            // A positive angle adds a 0.2 second delay, and a zero or negative angle adds none.
            if (ShowAngle > 0) return 0.2f;
            return 0;
        }

        public virtual void GameOver(long win)
        {
            // A win value of 0 shows the fail ad, and any other value shows the win ad.
            if (win == 0)
            {
                OpenAdResultCallback openAdResultCallback = delegate (bool isSuccess)
                {
                    if (isSuccess)
                    {
                        LyAnalytics.eventNum(AppConst.Um_fail);
                    }
                };
                BelvoLor.openAd(AppConst.Ad_fail, openAdResultCallback);
            }
            else
            {
                OpenAdResultCallback openAdResultCallback = delegate (bool isSuccess)
                {
                    if (isSuccess)
                    {
                        LyAnalytics.eventNum(AppConst.Um_win);
                    }
                };
                BelvoLor.openAd(AppConst.Ad_win, openAdResultCallback);
            }
            
          
        }


        /// <summary>
        /// 游戏结束后， 显示奖励面板
        /// </summary>
        public virtual void ShowGameEndPanel()
        {
            // The panel appears when the load callback runs, while the round display is hidden
            // right away without waiting for it.
            Singleton<ResourcesManager>.Instance.LoadAsset("Prefabs/UI/Game/GameEndPanel", (go) =>
            {
                Singleton<UICanvasManager>.Instance.ShowPanel( ref panel, go, UICanvasManager.PanelLayer.ViewLayer,
                    UICanvasManager.PanelMode.Normal);
                
            });
            myGameHpPanel.ShowRound(false);
            
        }
       
        
        
        


        

        #region  武器分裂相关 

        public void WeaponSplit(int _num)
        {
            // The split count keeps growing across calls until ClearWeaponSplit zeroes it.
            splitNum += _num;
        }

        protected void ClearWeaponSplit()
        {
            // Clearing useWeaponSkill here is what lets CanUseWeaponSkill return true again.
            splitNum = 0;
            useWeaponSkill = false;
        }

        public void CollectWeapon()
        {
            splitNum--;
            // The count is clamped at zero, so extra collects cannot drive it negative.
            if (splitNum < 0)
            {
                splitNum = 0;
            }
            
            
            LogController.Log(this,"剩余收集数量"+splitNum);
        }

        public virtual void WeaponExplode(Vector3 _pos, float _distance)
        {
        }

        public virtual void AddGroundArrow(PlayerArrow _arrow)
        {
            // Arrows added here are later destroyed by CleanGroundArrow once they are old enough.
            groundArrows.Add(_arrow);
            
        }

        #endregion

        #region  复活相关

        public virtual void ShowVideo()
        {
        }

        public virtual void Relive()
        {
            
        }

        #endregion

        /// <summary>
        /// Each module supplies the list of weapon ids offered to the current player.
        /// </summary>
        public abstract List<int> CurPlayerWeapons();

        public virtual void UseSkill()
        {
            
        }
    }
}
