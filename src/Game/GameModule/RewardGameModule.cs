/*
 * Runs the reward mode, in which player 0 shoots at an apple placed above player 1 and has a
 * limited number of misses. ShowScene loads the panel, scene and players and starts the first
 * round. ToNextGame starts each later round and spawns the apple. After each shot, LookatAnother
 * counts a miss, which uses up an attempt, or a hit, which counts an apple, and then schedules the
 * next round. A hit is known from the attackApple flag, which AttackApple sets and ToNextGame
 * clears. GameOver either offers one revive, through an ad or gold, or settles the session by
 * posting the counts to the server, and GetGameResult then shows the end panel.
 */
using UnityEngine;
using DG.Tweening;
using Game.Core.Const;
using Game.Core.Resource;
using Game.Core.Canvas;
using Game.Core.GameData;
using Game.Core.Download;
using Game.Core.Event;
using Game.Module.Player;
using Game.Core.PopupMessage;
using Game.Core.Music;
using System.Collections.Generic;
using welvabex;
using LogFramework;

namespace Game.GameModule
{
    public class RewardGameModule : GameModuleSingleton<RewardGameModule>
    {
        private RewardGamePanel myRewardPanel;
        /// <summary>
        /// Misses left. ShowScene sets it to 3, each miss in LookatAnother takes one, Relive adds
        /// one, and reaching 0 calls GameOver(0).
        /// </summary>
        private int attackTime = 3;
        private bool seeMovie = false;  //是否观看视屏
        /// <summary>
        /// Counts every apple hit of either type, while diamondAppleNum counts only diamond hits,
        /// so a diamond hit raises both.
        /// </summary>
        private int appleNum = 0;
        private int diamondAppleNum = 0;
        /// <summary>
        /// X coordinates to which player 0 is moved at random after each apple hit.
        /// </summary>
        private float[] myPoss;
        private GameObject apple_g;
        /// <summary>
        /// Height above player 1's position at which a new apple appears.
        /// </summary>
        private float applePos_y = 3.8f;
        private AppleType curAppleType;
        /// <summary>
        /// True once the current round's apple has been hit. LookatAnother reads it to choose
        /// between the miss path and the hit path.
        /// </summary>
        private bool attackApple = false;

        public RewardGameModule()
        {
            // Scene exit is hooked here, in the constructor, so that tweens and banner ads are
            // cleared whichever scene path is taken.
            EventBus.Instance.Register(Game.Core.Event.EventID.SceneExit, OnSceneExit, 0);
        }

        public override void ShowScene()
        {
            base.ShowScene();
            //玩家移动的边界加宽
            AppConst.ArrowXMax = AppConst.ArrowXMaxReward;

            // Per-session counters are reset here, so a replay starts again with 3 attempts, no
            // apples and the revive unused.
            isRelive = false;
            attackTime = 3;
            appleNum = 0;
            diamondAppleNum = 0;
            myPoss = new float[] { -5f, -15f, -22f, -30f, -38f };

            //加载合并后的场景
            ResourcesManager.Instance.LoadAsset("Prefabs/UI/Game/RewardGamePanel", (GameObject go) =>
            {
                UICanvasManager.Instance.ShowPanel(ref panel, go, UICanvasManager.PanelLayer.MainLayer, UICanvasManager.PanelMode.Normal);
                myRewardPanel = panel.GetComponent<RewardGamePanel>();
                myRewardPanel.SetLeftNum(attackTime);
            });
            //渲染场景
            ResourcesManager.Instance.LoadAsset("Prefabs/Scene/Scene_0_0_none", (GameObject go) =>
            {
                Object.Instantiate(go);
            });
            ResourcesManager.Instance.LoadAsset("Prefabs/Scene/Scene_0_1", (GameObject go) =>
            {
                Object.Instantiate(go);
            });
            ResourcesManager.Instance.LoadAsset("Prefabs/Scene/Scene_0_2", (GameObject go) =>
            {
                Object.Instantiate(go);
            });
            mainCamera = Camera.main;

            player_gs = new GameObject[2];
            players = new PlayerRigController[2];
            player_rs = new PlayerRotate[2];
            for (int i = 0;i<2;i++)
            {
                // The prefab path comes from the person's userPersonId looked up in personasDic.
                // Slot 0 is the shooter and slot 1 is the target.
                string _persona = string.Format("Prefabs/Players/{0}", GameDataManager.Instance.personasDic[GameModuleDataManager.Instance.allPersons[i].userPersonId].persona_file);
                LogController.Log(this, _persona);
                // The lambda captures the loop variable i, and the lines after the loop read
                // players[0] and players[1] straight away. This setup therefore works only when
                // LoadAsset runs the callback before it returns.
                ResourcesManager.Instance.LoadAsset(_persona, (GameObject go) =>
                {
                    player_gs[i] = GameObject.Instantiate(go);
                    players[i] = player_gs[i].GetComponent<PlayerRigController>();
                    player_rs[i] = player_gs[i].GetComponent<PlayerRotate>();
                });
            }
            
            // Only player 0 is flagged true; the weapon comes from each person's useWeaponId.
            players[0].SetMyDate(true, GameModuleDataManager.Instance.allPersons[0].userId,GameModuleDataManager.Instance.allPersons[0].useWeaponId);

            players[1].SetMyDate(false, GameModuleDataManager.Instance.allPersons[1].userId,GameModuleDataManager.Instance.allPersons[1].useWeaponId);
            myCameraFollow = GameObject.Find("Main Camera").AddComponent<CameraFollow>();
            // The camera shows the target first; the sequence below switches it to the shooter
            // after 1 second.
            StartFollow(player_gs[1].transform);

            Sequence seq = DOTween.Sequence();
            // The first round begins only after this 1 second delay, with the shooter ready, the
            // target ready, the apple spawned and the camera framing both players.
            seq.InsertCallback(1f, () =>
            {
                StartFollow(player_gs[0].transform);
                players[0].PrepareForAttack(true);
                players[1].PrepareForBeAttack();
                //生成苹果
                CreateApple();
                myCameraFollow.SetFollow(players[0].transform.position, players[1].transform.position);
            });

            attackApple = false;
            curAppleType = AppleType.Apple_Normal;

            // round is also raised by ToNextGame and decides when a diamond apple appears.
            round++;
        }

        public override void ToNextGame()
        {
            // Once the session has settled, delayed callbacks that reach this method start no new
            // round.
            if(curGameState == GameState.Game_End)
            {
                return;
            }
            // An apple from the last round is still here after a miss, and removing it keeps only
            // one apple in play.
            if (apple_g != null)
            {
                Object.Destroy(apple_g);
            }
            attacking = false;
            round++;
            // Every DiamondAppleRoundNum-th round gets a diamond apple. If that constant were 5,
            // rounds 5, 10 and 15 would be diamond rounds.
            if(round %AppConst.DiamondAppleRoundNum == 0)
            {
                //生成钻石
                CreateApple(AppleType.Apple_Diamond);
            }
            else
            {
                CreateApple();
            }

            players[0].PrepareForAttack(true);
            players[1].PrepareForBeAttack();

            myCameraFollow.SetFollow(players[0].transform.position, players[1].transform.position);

            attackApple = false;

        }

        //在锚点上生成苹果
        private void CreateApple(AppleType _type = AppleType.Apple_Normal)
        {
            string _appleFile = null;
            if(_type == AppleType.Apple_Diamond)
            {
                _appleFile = "Prefabs/Apple/diamondapple";
                myRewardPanel.ShowOneDiamondApple();
            }
            else
            {
                _appleFile = "Prefabs/Apple/apple";
            }

            Vector3 _pos = players[1].transform.position;
            ResourcesManager.Instance.LoadAsset(_appleFile, (GameObject go) =>
                            {
                                apple_g = GameObject.Instantiate(go, new Vector3(_pos.x, _pos.y + applePos_y, _pos.z), Quaternion.identity);
                                apple_g.GetComponent<Apple>().SetType(_type);
                                curAppleType = _type;
                            });
        }

        #region 武器超出场景范围
        /// <summary>
        /// In the last-game state, an arrow leaving the scene ends the session at once. Otherwise
        /// it counts as a miss, without the attack flag.
        /// </summary>
        public override void ArrowOverTheScene()
        {
            LogController.Log(this,"武器超出场景范围",ColorType.Yellow);
            if(curGameState == GameState.Game_LastGame)
            {
                GameOver(-1);
                return;
            }
            LookatAnother(false);
        }

        /// <summary>
        /// Called on a hit. It sets attackApple for LookatAnother, credits diamonds, moves the
        /// shooter to a random spot, plays the burst effect and plays the sound.
        /// </summary>
        public void AttackApple()
        {
            attackApple = true;
            if(curAppleType == AppleType.Apple_Diamond)
            {
                LogController.Log(this, "奖励钻石");
                diamondAppleNum++;
                LogController.Log(this, "当前钻石苹果数量");
                myRewardPanel.SetDiamondAppleNum(diamondAppleNum);
            }
            
            int _randomNum = myPoss.Length;
            Vector3 _pos = players[0].transform.position;
            // The integer form of Random.Range excludes its upper bound, so an index from 0 to 4
            // picks one of the five spots.
            players[0].transform.position = new Vector3(myPoss[Random.Range(0, _randomNum)], _pos.y, _pos.z);

            players[0].PlayOneAnim(AnimationName.AnimName_Standby, 0.2f);
            if(curAppleType == AppleType.Apple_Normal)
            {
                CreateEffect("Prefabs/effect/Apple/explored_apple_red");
            }
            else
            {
                CreateEffect("Prefabs/effect/Apple/explored_apple_purple");
            }
            
            //播放吃到苹果音效
            MusicManager.Instance.PlayFxSound("Audios/FxSounds/apple");
        }

        private void CreateEffect(string fileName)
        {
            // The effect spawns where apple_g is when the asset callback runs.
            ResourcesManager.Instance.LoadAsset(fileName, (GameObject go) =>
           {
               Object.Instantiate(go, apple_g.transform.position, Quaternion.identity);
           });
        }
        #endregion

        public override void HideAngle()
        {
            myRewardPanel.HideAngle();
        }

        /// <summary>
        /// Resolves a shot. A miss drops the apple if this was an attack and takes one attempt; a
        /// hit counts the apple and lets the camera follow the target. The next round is then
        /// scheduled unless the attempts are used up.
        /// </summary>
        public override void LookatAnother(bool _isAttack)
        {
            if (_isAttack)
            {
                attacking = true;
            }
            if(curGameState == GameState.Game_End)
            {
                LogController.Log(this, "都打完啦啊");
                return;
            }

            if (!attackApple)
            {
                if (attacking && apple_g != null)
                {
                    LogController.Log(this, "苹果落下");
                    apple_g.GetComponent<Apple>().UseGravity();
                }
                attackTime--;
                myRewardPanel.SetLeftNum(attackTime);
                // For example, a miss with 1 attempt left drops it to 0 and calls GameOver(0),
                // which may open the revive panel.
                if (attackTime <= 0)
                {
                    GameOver(0);
                }
            }
            else
            {
                LogController.Log(this, "打到苹果计数");
                appleNum++;
                myRewardPanel.SetAppleNum(appleNum);
                //跟随敌人一会，在定住镜头
                StartFollow(players[1].transform, 0f);
            }

            Sequence seq = DOTween.Sequence();
            // A shot that used the last attempt starts no round: a revive starts the next one.
            bool lastAttempt = attackTime <= 0;
            // After an attack, the target is moved to the reward start position at 0.5 s, stands
            // up at StandTime, and the next round starts at StandTime plus StandToPrepare. Without
            // an attack, the next round starts after 1.5 s.
            if (_isAttack)
            {
                seq.InsertCallback(0.5f, () =>
                {
                    //隐身
                    players[1].transform.position = new Vector3(AppConst.StartPositionReward, 0, 0);
                });
                seq.InsertCallback(AppConst.StandTime, () =>
                {
                    //站立动画
                    players[1].PlayOneAnim(AnimationName.AnimName_StandUp, 0.2f);
                });
                seq.InsertCallback(AppConst.StandTime + AppConst.StandToPrepare, () =>
                {
                    if (!lastAttempt)
                    {
                        ToNextGame();
                    }
                });
            }
            else
            {
                seq.InsertCallback(1.5f, () =>
                {
                    if (!lastAttempt)
                    {
                        ToNextGame();
                    }
                });
            }
        }

        /// <summary>
        /// Player 0's position and weapon position are projected to screen space through the main
        /// camera, so the panel can draw the angle and force at the shooter.
        /// </summary>
        public override void SetAngleAndForce(float _angle, float _force)
        {
            ShowAngle = _angle;
            ShowForce = _force;
            //player0,武器的位置
            OnePlayerWeaponPos = players[0].CurWeaponPos();
            OnePlayerPos = players[0].transform.position;
            myRewardPanel.ShowAngle(mainCamera.WorldToScreenPoint(OnePlayerPos), mainCamera.WorldToScreenPoint(OnePlayerWeaponPos), ShowAngle, ShowForce);
        }

        public override void GameOver(long _userId)
        {
            // A second call after settlement returns here, so results are posted only once.
            if(curGameState == GameState.Game_End)
            {
                LogController.Log(this, "已经结算过了");
                return;
            }
            LogController.Log(this, "游戏结束,是否复活过  " + isRelive + "       " + BelvoLor.isAdReady(AppConst.Ad_relive));
            //直接弹复活界面，若是直接退出游戏那么就走原来的流程

            //广告可播放或金币足够  再出弹窗
            if (isRelive == false && (BelvoLor.isAdReady(AppConst.Ad_relive) || GameDataManager.Instance.Gold >= AppConst.ReliveGold))
            {
                ResourcesManager.Instance.LoadAsset("Prefabs/UI/Game/RelivePanel", (GameObject go) =>
                {
                    GameObject _panel = null;
                    UICanvasManager.Instance.ShowPanel(ref _panel, go, UICanvasManager.PanelLayer.MainLayer, UICanvasManager.PanelMode.Normal);
                });
            }
            else
            {
                // The state is set before anything else, so overlapping calls hit the early return
                // above.
                curGameState = GameState.Game_End;
                LogController.LogWorning(this, "结束了");
                // The form fields go to the server. is_win is always the string False, and
                // game_type is 2.
                Dictionary<string, string> _data = new Dictionary<string, string>();
                _data.Add("user_id", GameDataManager.Instance.UserId.ToString());
                _data.Add("game_type", "2");
                _data.Add("apple_num", appleNum.ToString());
                _data.Add("diamonds_apple_num", diamondAppleNum.ToString());
                _data.Add("is_win", false.ToString());
                MusicManager.Instance.PlayFxSound("Audios/FxSounds/lose");

                base.GameOver(0);

                // The URL is the server address joined directly to the task path, and the reply is
                // handled by GetGameResult.
                DownloadManager.Instance.HttpPost(string.Format("{0}{1}"
                                    , AppConst.OfficalServerIP, AppConst.Url_sendTaskInfo), _data, GetGameResult);
                _data = null;
            }
        }

        #region 游戏结算
        /// <summary>
        /// The reply is read as a JSON envelope. Code 0 parses data into myResult and opens the end
        /// panel; any other code shows a failure tip. Any exception, such as malformed JSON, shows
        /// a connection-failed tip instead.
        /// </summary>
        private void GetGameResult(string _result)
        {
            try
            {
                JsonParent _json = LitJson.JsonMapper.ToObject<JsonParent>(_result);
                if (_json.code == 0)
                {
                    myResult = LitJson.JsonMapper.ToObject<GameResultObj>(_json.data.ToJson());

                    ShowGameEndPanel();
                }
                else
                {
                    PopupMessageManager.Instance.ShowTip("获取服务器数据失败", TipPosition.Middle, 0.5f);
                }
            }
            catch (System.Exception e)
            {
                LogController.LogWorning(this, "连接失败" + e);
                PopupMessageManager.Instance.ShowTip("连接失败", TipPosition.Middle, 0.5f);
            }
        }

        public override void ShowGameEndPanel()
        {
            GameObject rewardpanel = null;
            ResourcesManager.Instance.LoadAsset("Prefabs/UI/Game/RewardEndPanel", (GameObject go) =>
            {
                UICanvasManager.Instance.ShowPanel(ref rewardpanel, go, UICanvasManager.PanelLayer.ViewLayer, UICanvasManager.PanelMode.Normal);
            });
        }
        #endregion

        public override void WeaponExplode(Vector3 _pos,float _distance)
        {
            //判断是否触碰到苹果
            if(apple_g != null && Vector3.Distance(_pos, apple_g.transform.position) < _distance)
            {
                //直接赢了
                AttackApple();
                // AttackApple runs first because its burst effect is placed at this apple's
                // position.
                Object.Destroy(apple_g);
            }

            // The target receives the explosion whether or not the apple was hit.
            players[1].WhenExplode(_pos, _distance);
        }

        public override List<int> CurPlayerWeapons()
        {
            return null;
        }
        public override void ShowRound(bool _active)
        {

        }

        public override void ShowVideo()
        {
            // seeMovie is cleared before each ad and set only by the reward callback, so closing
            // the ad early leaves it false. CloseMovie reads it 0.5 s after the ad closes.
            seeMovie = false;
            OpenAdResultCallback openCB = delegate (bool isSuccess)
            {
                
            };
            OnAdRewardCallback rewardCB = delegate ()
            {
                LyAnalytics.eventNum(AppConst.Um_relive);
                seeMovie = true;
            };
            OnAdCloseCallback closeCB = delegate ()
            {
                Sequence mySequence = DOTween.Sequence();
                mySequence.InsertCallback(0.5f, CloseMovie);
            };
            BelvoLor.openAd(AppConst.Ad_relive, openCB, rewardCB, closeCB);
        }
        private void CloseMovie()
        {
            // A reward leads to a revive; otherwise the session settles.
            if (seeMovie)
            {
                Relive();
            }
            else
            {
                // Skipping the ad marks revive as used, so GameOver settles the result.
                isRelive = true;
                GameOver(players[0].userId);
            }
        }
        /// <summary>
        /// Adds one attempt back, usually turning 0 into 1, and marks the revive as used. It then
        /// starts the round that LookatAnother held back on the last attempt.
        /// </summary>
        public override void Relive()
        {
            LogController.Log(this, "复活");
            attackTime++;
            myRewardPanel.SetLeftNum(attackTime);
            isRelive = true;
            ToNextGame();
        }
        /// <summary>
        /// KillAll also cancels any round callbacks still pending from LookatAnother or ShowScene.
        /// </summary>
        private void OnSceneExit(Game.Core.Event.EventParameters param)
        {
            DOTween.KillAll();
            BelvoLor.closeAllBannerAd();
        }
    }

}
