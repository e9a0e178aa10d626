/*
 * Runs a turn-based match between the local player (index 0) and a computer-controlled opponent
 * (index 1), covering scene setup, turn changes, damage settlement, relive offers and the
 * end-of-match report. A shared round counter decides the turn: ToNextGame picks the attacker from
 * its parity and then increments it, so BeAttackedIndex and AttackIndex read the incremented
 * value. Hits go through LoseHp and AddDamage, which settle only once splitNum is zero;
 * LookatAnother, ArrowOverTheScene and StandUp then queue the next ToNextGame with DOTween delays.
 * curGameState gates each step: Game_OneDie stops new turns, Game_LastGame allows one final shot
 * or a relive, and Game_End blocks further settlement.
 */
#pragma warning disable 0414
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Core.Canvas;
using Game.Core.Download;
using Game.Core.Event;
using Game.Module.Player;
using Game.Core.Resource;
using DG.Tweening;
using Game.Core.PopupMessage;
using LitJson;
using Game.Core.GameData;
using Game.Core.Music;
using Game.Core.Const;
using Game.Module.Loading;
using LogFramework;

namespace Game.GameModule
{
    public class PVEGameModule : GameModuleSingleton<PVEGameModule>
    {
        /// <summary>
        /// Damage summed over every piece of the current shot; reset at each turn start and applied
        /// in one go by AddDamage.
        /// </summary>
        private int curDamage;
        /// <summary>
        /// Highest body-part code hit by the current shot, kept as a maximum so one head hit among
        /// several pieces still counts for the headshot streak.
        /// </summary>
        private int curBodyPart;
        /// <summary>
        /// Set only by the ad reward callback in ShowVideo; CloseMovie reads it to choose between
        /// Relive and GameOver.
        /// </summary>
        private bool seeMovie;
        /// <summary>
        /// True while the relive offer is open; GameOver returns early while it is set, so the
        /// match cannot settle underneath the offer.
        /// </summary>
        private bool reliving;

        private float bestAngle;

        public PVEGameModule()
        {
            // The handler is registered once per module instance and clears this module's scene
            // references when the scene exits.
            EventBus.Instance.Register(EventID.SceneExit, OnSceneExit);
        }


        public override void ShowScene()
        {
            base.ShowScene();
            // Puts ArrowXMax back to its normal value each time the scene is shown.
            AppConst.ArrowXMax = AppConst.ArrowXMaxNormal;

            // Clears the one-time relive flag and makes new two-slot arrays, slot 0 for the local
            // player and slot 1 for the opponent.
            isRelive = false;
            player_gs = new GameObject[2];
            players = new PlayerRigController[2];
            player_rs = new PlayerRotate[2];

            // Random.Range with ints excludes the upper bound, so scene is 0 or 1; all three
            // prefabs below use that same number.
            int scene = UnityEngine.Random.Range(0, 2);
            ResourcesManager.Instance.LoadAsset(string.Format("Prefabs/Scene/Scene_{0}", scene), (GameObject _go) =>
            {
                UnityEngine.Object.Instantiate(_go);
            });
            ResourcesManager.Instance.LoadAsset(string.Format("Prefabs/Scene/Scene_{0}_1", scene), (GameObject _go) =>
            {
                UnityEngine.Object.Instantiate(_go);
            });
            ResourcesManager.Instance.LoadAsset(string.Format("Prefabs/Scene/Scene_{0}_2", scene), (GameObject _go) =>
            {
                UnityEngine.Object.Instantiate(_go);
            });


            ResourcesManager.Instance.LoadAsset("Prefabs/UI/Game/GameHpPanel", _go =>
            {
                UICanvasManager.Instance.ShowPanel(ref panel, _go, UICanvasManager.PanelLayer.MainLayer, UICanvasManager.PanelMode.Normal, false);
                myGameHpPanel = panel.GetComponent<GameHpPanel>();
            });

            for (int i = 0; i < 2; i++)
            {
                // Each fighter's prefab path comes from the persona_file of the persona that
                // allPersons[i] uses.
                string path = string.Format("Prefabs/Players/{0}", GameDataManager.Instance.personasDic[GameModuleDataManager.Instance.allPersons[i].userPersonId].persona_file);
                LogController.Log(this, path);
                ResourcesManager.Instance.LoadAsset(path, (_go) =>
                {
                    player_gs[i] = UnityEngine.Object.Instantiate(_go);
                    players[i] = player_gs[i].GetComponent<PlayerRigController>();
                    player_rs[i] = player_gs[i].GetComponent<PlayerRotate>();
                });
            }
            // Only player 0 is passed true, marking it as the local side; both take their user id
            // and current weapon from allPersons.
            players[0].SetMyDate(true, GameModuleDataManager.Instance.allPersons[0].userId, GameModuleDataManager.Instance.allPersons[0].useWeaponId);
            players[1].SetMyDate(false, GameModuleDataManager.Instance.allPersons[1].userId, GameModuleDataManager.Instance.allPersons[1].useWeaponId);

            // Adds a CameraFollow to the object named "Main Camera"; StartFollow and SetCameraSize
            // work through it.
            myCameraFollow = GameObject.Find("Main Camera").AddComponent<CameraFollow>();
            mainCamera = Camera.main;


            // 相机的一些初始化
            Sequence seq = DOTween.Sequence();
            // Intro camera: at 0.3 s it shows the opponent standing by, then at 2 s it moves to
            // player 0 and starts the first turn.
            seq.InsertCallback(0.3f, delegate
            {
                StartFollow(player_gs[1].transform);
                players[1].PlayOneAnim(AnimationName.AnimName_Standby, 0.2f);
            });
            seq.InsertCallback(2f, delegate
            {
                StartFollow(player_gs[0].transform);
                // round is still 0 here, so the first turn always goes to player 0.
                ToNextGame();
                ShowPlayerAndMeter();
            });
            switch (GameDataManager.Instance.curGameType)
            {
                // In Game_PVE_like_PVP the loading screen may close 0.5 s later; in every other
                // mode it may close at once.
                case GameType.Game_PVE_like_PVP:
                    Sequence setLoading = DOTween.Sequence();
                    setLoading.InsertCallback(0.5f, delegate
                    {
                        LoadingModule.Instance.CanDispear();
                    });
                    break;
                default:
                    LoadingModule.Instance.CanDispear();
                    break;
            }
        }

        #region 游戏状态的转移
        /// <summary>
        /// Starts one turn: clears the last shot's arrows and split pieces, resets the shot totals,
        /// rolls new wind, picks the attacker from round parity and then increments round. Example:
        /// round 0 is even, so player 0 attacks and round becomes 1; BeAttackedIndex then returns 1
        /// and AttackIndex returns 0.
        /// </summary>
        public override void ToNextGame()
        {
            //如果游戏状态是已经有人挂了，就不会再通知他进行其他操作
            if (curGameState == GameState.Game_OneDie)
            {
                LogController.Log(this, "有人死了，不用再打了");
                return;
            }
            // CleanGroundArrow is given round before the increment below.
            CleanGroundArrow(round);
            ClearWeaponSplit();
            curDamage = 0;
            curBodyPart = 0;
            attacking = false;
            // The int overload excludes the upper bound, so wind_type is an integer from -4 to 4.
            wind_type = UnityEngine.Random.Range(-4, 5);
            //现在轮到player1攻击
            if (round % 2 == 0)
            {
                AttackUserId = players[0].userId;
                // On the local player's turn nothing fires by itself; the shot waits for input
                // through SetAngleAndForce and the panel.
                players[0].PrepareForAttack(true);
                players[1].PrepareForBeAttack();
                StartFollow(player_gs[0].transform);
                // Each side drops fury and, if its shield was marked by AttackSheild, its shield
                // at the start of its own attacking turn.
                players[0].LoseFury();
                if (attackSheilds[0])
                {
                    players[0].LoseShield();
                }
            }
            //现在轮到robot，robot先进行射击
            else
            {
                // Once the opponent has shot, isFirstShoot is false, so the first-shot tip in
                // LookatAnother can no longer show.
                if (isFirstShoot)
                {
                    isFirstShoot = false;
                    LogController.Log(this, "不是第一次射击了");
                }
                AttackUserId = players[1].userId;
                players[0].PrepareForBeAttack();
                players[1].LoseFury();
                if (attackSheilds[1])
                {
                    players[1].LoseShield();
                }
                // The opponent's launch vector is worked out now from player 0's current position,
                // but it is fired 0.5 s later.
                Vector3 direction = GetArrowDirection(player_gs[0].transform.position, players[1].ArrowPos);
                Sequence seq = DOTween.Sequence();
                seq.InsertCallback(0.5f, delegate
                {
                    // Checked again inside the delay because someone may have died during those
                    // 0.5 s.
                    if (curGameState == GameState.Game_OneDie)
                    {
                        LogController.Log(this, "有人死了");
                        return;
                    }
                    StartFollow(player_gs[1].transform);
                    players[1].Archery(direction);
                });
            }

            round++;

            // Runs after the increment, so the HUD sees the new attacker and defender.
            ShowPlayerAndMeter();
        }
        #endregion


        public override void AttackSheild()
        {
            base.AttackSheild();
            // Marks the side that was hit; ToNextGame calls LoseShield for that side when it next
            // attacks, as long as the flag is set.
            attackSheilds[BeAttackedIndex()] = true;
        }

        #region 每一局游戏开始时，双方的位置变化和测力计的显示
        /// <summary>
        /// Refreshes positions and the HUD for the turn that has just begun; it has to run after
        /// round is incremented.
        /// </summary>
        private void ShowPlayerAndMeter()
        {
            //计算出当前被打玩家的序号，士兵是0，机器人是1
            int beAttackedIndex = BeAttackedIndex();
            anOtherPlayerPos = players[beAttackedIndex].transform.position;
            OnePlayerPos = players[AttackIndex()].transform.position;
            OnePlayerWeaponPos = players[AttackIndex()].CurWeaponPos();
            //修改被打玩家的测力计显示
            myGameHpPanel.SetMeter(beAttackedIndex, (int)PlayerDistance());
            myGameHpPanel.ShowCurPlayer(AttackUserId.ToString(), wind_type);
            //如果是玩家1，开始显示调整角度和力度的测力计
            if (beAttackedIndex == 1)
            {
                myGameHpPanel.ShowSkillBtn(true);
                // The skill button is disabled after the skill has been used, unless SkillId is 1,
                // which stays usable.
                if (players[0].useSkill && GameDataManager.Instance.SkillId != 1)
                {
                    myGameHpPanel.SetSkillBtnEnable(false);
                }
                else
                {
                    myGameHpPanel.SetSkillBtnEnable(true);
                }
                myGameHpPanel.ShowWeaponBtn(true);
                myGameHpPanel.SetRound(true);
                myGameHpPanel.ChangeWeaponResult(GameModuleDataManager.Instance.allPersons[0].useWeaponId);
            }
            else
            {
                myGameHpPanel.ShowWeaponBtn(false);
                myGameHpPanel.ShowSkillBtn(false);
                myGameHpPanel.SetRound(false);
            }

            // Only Game_PVE_like_PVP runs a per-turn timer, using roundTime.
            if (GameDataManager.Instance.curGameType == GameType.Game_PVE_like_PVP)
            {
                myGameHpPanel.StartTime(GameModuleDataManager.Instance.roundTime);
            }
        }

        public override void ShowMyMeter()
        {
            myGameHpPanel.SetMeter(BeAttackedIndex(), (int)PlayerDistance());
        }

        public void SetSkillBtnEnable(bool _active)
        {
            myGameHpPanel.SetSkillBtnEnable(_active);
        }

        public override void ShowMeter(int _meter)
        {
            // The meter that changes is always the one for the side being attacked.
            int beAttackIndex = BeAttackedIndex();
            myGameHpPanel.ChangeMeter(beAttackIndex, _meter);
        }

        public override void HideMeter()
        {
            myGameHpPanel.HideMeters();
        }
        #endregion

        /// <summary>
        /// Builds the opponent's launch vector. An offset a is drawn either up from AutoArrowMin or
        /// down from AutoArrowMax, over a span of (AutoArrowMax - AutoArrowMin) /
        /// ArrowProbablility. Two times come from the heights below MinArrowHeight, the horizontal
        /// part divides the x gap by their sum, and the vertical part is t2 times 10.
        /// </summary>
        private Vector3 GetArrowDirection(Vector3 _target, Vector3 _robot)
        {
            // Re-seeds Unity's random state with a value drawn from the current state before the
            // rolls below.
            UnityEngine.Random.InitState(UnityEngine.Random.Range(0, 1000));
            float a = 0;
            // Range(0, 2) gives 0 or 1, an even choice between the two sides of the offset range.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                a = UnityEngine.Random.Range(0f, (AppConst.AutoArrowMax - AppConst.AutoArrowMin) / AppConst.ArrowProbablility) + AppConst.AutoArrowMin;
            }
            else
            {
                a = -UnityEngine.Random.Range(0f, (AppConst.AutoArrowMax - AppConst.AutoArrowMin) / AppConst.ArrowProbablility) + AppConst.AutoArrowMax;
            }

            // Needs MinArrowHeight at or above the robot's y, and above target.y + a, so the
            // values under the roots are not negative.
            float t2 = Mathf.Sqrt(2f * 0.1f * (AppConst.MinArrowHeight - _robot.y));
            float t1 = Mathf.Sqrt(2f * 0.1f * (AppConst.MinArrowHeight - _target.y - a));
            // Example: robot.y 0, target.y 0, a 0, MinArrowHeight 5 gives t2 = t1 = sqrt(1) = 1;
            // with target.x - robot.x = -8 the result is (-4, 10, 0).
            float x0 = (_target.x - _robot.x) / (t2 + t1);
            float y0 = t2 * 10f;
            LogController.Log(this, string.Format("上时间{0}   下时间{1}  目标x{2}   机器人x{3}", t2, t1, _target.x, _robot.x));




            // z is always 0, so the shot stays in the x-y plane.
            return new Vector3(x0, y0, 0);
        }

        public float ShowTheBestAngle()
        {

            Vector3 myPos = players[0].transform.position;
            Vector3 tarPos = players[1].transform.position;
            if (CanTouch(10, myPos, tarPos))
            {
                LogController.Log(this, "找到最佳角度");
            }
            return bestAngle;
        }

        private bool CanTouch(float _angle, Vector3 myPos, Vector3 tarPos)
        {
            bool result = false;
            if (result)
            {
                bestAngle = _angle;
            }
            return result;
        }


        public override void CancelAttack()
        {

        }

        #region 攻击者和被攻击者
        /// <summary>
        /// After the increment in ToNextGame, an odd round means player 1 is defending and an even
        /// round means player 0 is. Example: round 1 returns 1 and round 2 returns 0.
        /// </summary>
        private int BeAttackedIndex()
        {
            int beAttackIndex = 0;
            if (round % 2 != 0)
            {
                beAttackIndex = 1;
            }
            else
            {
                beAttackIndex = 0;
            }
            return beAttackIndex;
        }

        /// <summary>
        /// Always the opposite of BeAttackedIndex for the same round value.
        /// </summary>
        private int AttackIndex()
        {
            int attackIndex = 0;
            if (round % 2 != 0)
            {
                attackIndex = 0;
            }
            else
            {
                attackIndex = 1;
            }
            return attackIndex;
        }
        #endregion

        #region 攻击角色 计算HP和射击者  打到哪里和武器分裂数量
        /// <summary>
        /// Does nothing once the match has ended; otherwise it adds the hit to the shot total and
        /// plays the defender's persona sound.
        /// </summary>
        public override void LoseHp(int _hp, int bodyPart = 0)
        {
            if (curGameState == GameState.Game_End)
            {
                return;
            }
            base.LoseHp(_hp, bodyPart);
            AddDamage(_hp, bodyPart);
            string persona_file = GameDataManager.Instance.personasDic[GameModuleDataManager.Instance.allPersons[BeAttackedIndex()].userPersonId].persona_file;
            MusicManager.Instance.PlayFxSound(string.Format("Audios/FxSounds/Person/{0}", persona_file), false);
        }

        /// <summary>
        /// Called once per piece that lands, and with 0 for misses. Only when splitNum is 0 does it
        /// settle: the total is capped at the weapon's max_attack_value, doubled if the attacker
        /// has fury, then applied to the defender. Example: pieces of 30 and 50 with a cap of 60
        /// give 60, or 120 with fury.
        /// </summary>
        public void AddDamage(int _hp, int _bodyPart = 0)
        {
            curDamage += _hp;
            if (_bodyPart > curBodyPart)
            {
                curBodyPart = _bodyPart;
            }
            LogController.Log(this, "剩余武器数量 " + splitNum);
            if (splitNum == 0)
            {
                LogController.Log(this, "计算伤害时间  " + DateTime.Now);
                int attackIndex = AttackIndex();
                int weaponId = GameModuleDataManager.Instance.allPersons[attackIndex].useWeaponId;
                int maxHp = GameDataManager.Instance.weaponsDic[weaponId].max_attack_value;
                LogController.Log(this, "伤害  " + curDamage + "           " + maxHp);
                // The cap comes from the attacker's current weapon, which is read when settling,
                // not when the shot was fired.
                if (curDamage > maxHp)
                {
                    curDamage = maxHp;
                }

                if (players[attackIndex].isFury)
                {
                    LogController.Log(this, "双倍伤害");
                    curDamage = 2 * curDamage;
                }
                int beAttackedIndex = BeAttackedIndex();
                players[beAttackedIndex].myPlayerInfo.BeHit(curDamage);
                // Reaching exactly 0 Hp calls SomeOneDie, which may end the match or move it to a
                // last shot.
                if (players[beAttackedIndex].myPlayerInfo.Hp == 0)//血量为0就结算
                {
                    SomeOneDie(players[beAttackedIndex].userId);
                }
                // Streak tips only count the local user's own shots, and not during the last-shot
                // phase.
                if (curGameState != GameState.Game_LastGame && AttackUserId == GameDataManager.Instance.UserId)
                {
                    if (curBodyPart == AppConst.HeadCode)
                    {
                        headContinues++;
                        // The tip shows on the second headshot in a row and on every one after
                        // that until a non-head result.
                        if (headContinues >= 2)
                        {
                            myGameHpPanel.ShowTip("爆头大师");
                        }
                    }
                    else
                    {
                        headContinues = 0;
                    }
                    // A zero-damage shot counts as a miss: it also clears the body part and the
                    // head streak, and the third miss in a row shows a tip.
                    if (curDamage == 0)
                    {
                        curBodyPart = 0;
                        headContinues = 0;
                        missContinues++;
                        if (missContinues >= 3)
                        {
                            myGameHpPanel.ShowTip("百发不中");
                        }
                    }
                    else
                    {
                        missContinues = 0;
                    }
                }
                ShowHp(beAttackedIndex);
                // The damage number is placed at the defender's screen position.
                Vector3 backPos = mainCamera.WorldToScreenPoint(players[beAttackedIndex].transform.position);
                myGameHpPanel.ShowLoseHp(backPos, curDamage);

            }
        }
        #endregion

        #region 相机跟随的变化，角色状态的变化
        /// <summary>
        /// Called when the shot resolves. false means nothing hit, so AddDamage(0) is called to
        /// settle the shot. Then it either ends the match (last shot), plays the survive animation
        /// and moves to the next turn after FearTime, or waits StandTime for StandUp.
        /// </summary>
        public override void LookatAnother(bool _isAttack)
        {
            if (_isAttack)
            {
                // attacking is only set here and cleared by ToNextGame, so a hit earlier in the
                // same turn keeps it true.
                attacking = true;
            }
            if (!_isAttack)
            {
                AddDamage(0);
            }
            LogController.Log(this, "相机切换  是否打到" + attacking + "   是否第一次射击" + isFirstShoot);
            // The first-shot hit tip needs the local user to have attacked before the opponent's
            // first turn has cleared isFirstShoot.
            if (attacking && isFirstShoot && AttackUserId == GameDataManager.Instance.UserId)
            {
                isFirstShoot = false;
                myGameHpPanel.ShowTip("一击即中");
            }
            //如果实在最后一局了，就结束游戏
            if (curGameState == GameState.Game_End)
            {
                LogController.Log(this, "都打完啦啊");
                return;
            }
            if (curGameState == GameState.Game_LastGame)
            {
                // Any shot resolved in the last-shot phase ends the match; -1 is passed as the
                // user id.
                GameOver(-1);
                return;
            }
            //没有打中那就计算结束进行下一局游戏
            if (!attacking)
            {
                int beAttackedIndex = BeAttackedIndex();
                LogController.Log(this, player_gs[beAttackedIndex].transform.name);
                StartFollow(player_gs[beAttackedIndex].transform);
                players[beAttackedIndex].PlayOneAnim(AnimationName.AnimName_Survive, 0.2f);
                player_rs[AttackIndex()].SetMyRound(false);
                if (GameDataManager.Instance.curGameType == GameType.Game_PVE_like_PVP)
                {
                    myGameHpPanel.HideAngle();
                    myGameHpPanel.HideWeapon();
                }
                Sequence seq = DOTween.Sequence();
                // The next turn is queued, not run directly, so the survive animation can play
                // first.
                seq.InsertCallback(AppConst.FearTime, ToNextGame);
            }
            else
            {
                Sequence seq = DOTween.Sequence();
                seq.InsertCallback(AppConst.StandTime, StandUp);
            }
        }

        /// <summary>
        /// After a hit, the defender stands up and the next turn starts after StandToPrepare; it
        /// does nothing in the end or last-shot states.
        /// </summary>
        private void StandUp()
        {
            if (curGameState == GameState.Game_End || curGameState == GameState.Game_LastGame)
            {
                LogController.Log(this, "都打完了或者是最后一局" + curGameState);
                return;
            }
            LogController.Log(this, "站起来" + curGameState);
            int beAttackedIndex = BeAttackedIndex();
            StartFollow(player_gs[beAttackedIndex].transform);
            players[beAttackedIndex].PlayOneAnim(AnimationName.AnimName_StandUp, 0.2f);
            Sequence seq = DOTween.Sequence();
            seq.InsertCallback(AppConst.StandToPrepare, ToNextGame);
        }

        public override void SetCameraSize(float _size)
        {
            myCameraFollow.SetCameraSize(_size);
        }

        /// <summary>
        /// 当前角色与目标之间的距离
        /// </summary>
        /// <returns></returns>
        public override float PlayerDistance()
        {
            float distance;
            // Only the x axis counts, and the sign is dropped. Example: x values 2 and -6 give 8.
            distance = player_gs[1].transform.position.x - player_gs[0].transform.position.x;
            return distance > 0 ? distance : distance * -1;
        }

        #endregion


        /// <summary>
        /// Stores the aim for every turn but draws the aim guide only while player 0 is attacking,
        /// using screen positions of the player and its weapon.
        /// </summary>
        public override void SetAngleAndForce(float _angle, float _force)
        {
            ShowAngle = _angle;
            ShowForce = _force;
            if (BeAttackedIndex() == 1)
            {
                OnePlayerWeaponPos = players[AttackIndex()].CurWeaponPos();
                OnePlayerPos = players[AttackIndex()].transform.position;
                myGameHpPanel.ShowAngle(mainCamera.WorldToScreenPoint(OnePlayerPos), mainCamera.WorldToScreenPoint(OnePlayerWeaponPos), ShowAngle, ShowForce);
            }
        }

        public override void HideAngle()
        {
            myGameHpPanel.HideAngle();
            myGameHpPanel.HideWeapon();
            // Hiding the aim also locks the skill button until ShowPlayerAndMeter turns it back
            // on.
            myGameHpPanel.SetSkillBtnEnable(false);
        }

        /// <summary>
        /// A weapon leaving the scene ends the match during the last-shot or end states; otherwise
        /// the shot settles as a miss piece, and if no hit was recorded the next turn starts after
        /// 2 s.
        /// </summary>
        public override void ArrowOverTheScene()
        {
            LogController.Log(this, "武器超出场景范围", ColorType.Blue);
            if (curGameState == GameState.Game_LastGame || curGameState == GameState.Game_End)
            {
                GameOver(-1);
                return;
            }
            HideAngle();
            int beAttackedIndex = BeAttackedIndex();
            StartFollow(players[beAttackedIndex].transform);
            players[beAttackedIndex].PlayOneAnim(AnimationName.AnimName_Survive, 0.2f);
            AddDamage(0);
            if (!attacking)
            {
                Sequence seq = DOTween.Sequence();
                seq.InsertCallback(2f, ToNextGame);
            }
            else
            {
                // When a hit was already recorded, the next turn comes from the StandUp path
                // started by LookatAnother.
                LogController.Log(this, "武器打完  ，有没有打到人" + attacking);
            }
        }




        /// <summary>
        /// 谁挂了
        /// </summary>
        /// <param name="_userId"></param>
        public override void SomeOneDie(long _userId)
        {
            // If someone dies while the match is already in its last-shot or end state, it settles
            // at once.
            if (curGameState == GameState.Game_LastGame || curGameState == GameState.Game_End)//最后一局打中了结算，距离之外也会结算
            {
                GameOver(_userId);
                return;
            }
            // Game_OneDie makes ToNextGame return, so no normal turn starts while the death is
            // handled.
            curGameState = GameState.Game_OneDie;
            LogController.Log(this, "当前游戏状态   " + curGameState);
            Debug.LogWarning("有人死了" + _userId);
            if (_userId == GameDataManager.Instance.UserId)//如果死的人是自己
            {
                // The relive offer is given only once per scene, never in Game_PVE_like_PVP, and
                // needs isAdReady for the relive ad or Gold of at least ReliveGold.
                if (!isRelive && GameDataManager.Instance.curGameType != GameType.Game_PVE_like_PVP)
                {
                    if (welvabex.BelvoLor.isAdReady(AppConst.Ad_relive) || GameDataManager.Instance.Gold >= AppConst.ReliveGold)
                    {
                        // Setting Game_LastGame before showing the offer means a declined offer
                        // leads straight to GameOver.
                        curGameState = GameState.Game_LastGame;
                        ShowRelive();
                        return;
                    }
                }
                GameOver(_userId);
                return;
            }
            // Shown when the opponent dies while player 0 is under 10 Hp.
            if (players[0].myPlayerInfo.Hp < 10)
            {
                myGameHpPanel.ShowTip("绝地求生");
            }
            myGameHpPanel.ShowLastShoot(true);
            // When the opponent dies, player 0 gets a last shot: the state becomes Game_LastGame
            // after 1 s, then SomeOneDieLater sets up the shot at 2 s.
            Sequence seq = DOTween.Sequence();
            seq.InsertCallback(1f, delegate
            {
                curGameState = GameState.Game_LastGame;
                LogController.Log(this, "当前游戏状态   " + curGameState);
            });
            seq.InsertCallback(2f, delegate
            {
                SomeOneDieLater(_userId);
            });
        }

        private void ShowRelive()
        {
            // isRelive limits the offer to once per scene; reliving holds off GameOver until the
            // offer is resolved.
            isRelive = true;
            reliving = true;
            ResourcesManager.Instance.LoadAsset("Prefabs/UI/Game/RelivePanel", _go =>
            {
                UICanvasManager.Instance.ShowPanel(ref relivePanel, _go, UICanvasManager.PanelLayer.MainLayer);
            });
        }

        public override void ShowVideo()
        {
            // seeMovie is cleared before the ad opens, so only a reward during this viewing can
            // lead to a relive.
            seeMovie = false;
            welvabex.OpenAdResultCallback isSuccess = (isSu) =>
            {
            };
            welvabex.OnAdRewardCallback rewared = () =>
            {
                welvabex.LyAnalytics.eventNum(AppConst.Um_relive);
                seeMovie = true;
            };
            // CloseMovie runs 0.5 s after the close callback, which is what it uses to read
            // whether the reward came.
            welvabex.OnAdCloseCallback closed = () =>
            {
                Sequence seqHi = DOTween.Sequence();
                seqHi.InsertCallback(0.5f, CloseMovie);
            };
            welvabex.BelvoLor.openAd(AppConst.Ad_relive, isSuccess, rewared, closed);
        }

        private void CloseMovie()
        {
            if (seeMovie)
            {
                Relive();
            }
            else
            {
                reliving = false;
                // Without a reward, reliving has to be cleared first or GameOver would return at
                // once.
                GameOver(players[0].userId);
            }
        }

        /// <summary>
        /// 复活
        /// </summary>
        public override void Relive()
        {
            // The state is set to Game_Normal before StandUp, because StandUp does nothing in the
            // end or last-shot states; it then queues the next turn.
            reliving = false;
            LogController.Log(this, "复活");
            players[0].Relive();
            ShowHp(0);
            curGameState = GameState.Game_Normal;
            StandUp();
        }

        /// <summary>
        /// Sets up player 0's last shot without calling ToNextGame, whose Game_OneDie check would
        /// stop it; round is not changed.
        /// </summary>
        private void SomeOneDieLater(long _userId)
        {
            if (curGameState == GameState.Game_End)
            {
                return;
            }
            ClearWeaponSplit();
            curDamage = 0;
            curBodyPart = 0;
            players[0].PrepareForAttack(true);
            players[1].PlayOneAnim(AnimationName.AnimName_LastShot, 0.2f);
            Sequence seq = DOTween.Sequence();
            seq.InsertCallback(1f, delegate
            {
                players[1].SetAnimaorState(AnimationType.Animation_Static);
                StartFollow(player_gs[0].transform);
            });
            ShowPlayerAndMeter();
        }

        public override void ChangeWeapon(int _weapon_id)
        {
            // Writes the choice into allPersons[0] so AddDamage and CurPlayerWeapons use the new
            // weapon.
            GameModuleDataManager.Instance.allPersons[0].useWeaponId = _weapon_id;
            players[0].ChangeWeapon(_weapon_id);
            myGameHpPanel.ChangeWeaponResult(_weapon_id);
        }

        public override float ArcherTime()
        {
            // A positive angle adds a 0.2 s draw time; flat or negative angles fire at once.
            if (ShowAngle > 0)
            {
                return 0.2f;
            }
            else
            {
                return 0f;
            }

        }

        public override void WeaponExplode(Vector3 _pos, float _distance)
        {
            players[BeAttackedIndex()].WhenExplode(_pos, _distance);

        }

        /// <summary>
        /// Settles the match once. -2 marks a cliff fall and is counted even when the rest returns
        /// early. The local user wins when they were the last attacker. After 1 s the winner
        /// animates, base.GameOver gets 1 or 0, and the results are posted to the server.
        /// </summary>
        public override void GameOver(long _userId)
        {
            if (_userId == -2)
            {
                cliff_num++;
            }
            LogController.Log(this, "        " + isRelive + AttackUserId);
            // Returns early when the match has already settled or while the relive offer is open.
            if (curGameState == GameState.Game_End || reliving)//已经结算过了  或者正在复活
            {
                LogController.Log(this, "已经结算过了或者正在复活");
                return;
            }
            if (!isRelive && GameDataManager.Instance.curGameType != GameType.Game_PVE_like_PVP)
            {
                if (welvabex.BelvoLor.isAdReady(AppConst.Ad_relive) || GameDataManager.Instance.Gold >= AppConst.ReliveGold)
                {
                    // The relive offer here applies only when the opponent made the last attack.
                    if (GameDataManager.Instance.UserId != AttackUserId)
                    {
                        curGameState = GameState.Game_LastGame;
                        ShowRelive();
                        return;
                    }
                }
            }
            // Game_End is set before the delayed part, so repeat calls during that 1 s return
            // early.
            curGameState = GameState.Game_End;
            Debug.LogWarning("游戏结束 ，输家" + _userId);
            int winIndex = 0;
            EventBus.Instance.Post(EventID.CloseGameTime);


            if (AttackUserId != GameDataManager.Instance.UserId)
            {
                winIndex = 1;
            }
            Sequence seq = DOTween.Sequence();
            seq.InsertCallback(1f, delegate
            {
                players[winIndex].PlayOneAnim(AnimationName.AnimName_Win, 0.5f);
                StartFollow(player_gs[winIndex].transform);
                Dictionary<string, string> datas = new Dictionary<string, string>();
                datas.Add("user_id", GameDataManager.Instance.UserId.ToString());
                LogController.Log(this, "当前游戏类型  " + GameDataManager.Instance.curGameType);
                // Every mode reports is_computer as true; only game_type depends on the mode.
                switch (GameDataManager.Instance.curGameType)
                {

                    case GameType.Game_PVE:
                        datas.Add("is_computer", true.ToString());
                        datas.Add("game_type", "3");
                        break;
                    default:
                        datas.Add("is_computer", true.ToString());
                        datas.Add("game_type", "1");
                        break;
                }
                datas.Add("head_num", headNum.ToString());
                datas.Add("cliff_num", cliff_num.ToString());
                isWin = winIndex == 0;
                datas.Add("is_win", isWin.ToString());
                if (isWin)
                {
                    base.GameOver(1);
                    MusicManager.Instance.PlayFxSound("Audios/FxSounds/win", false);
                }
                else
                {
                    base.GameOver(0);
                    MusicManager.Instance.PlayFxSound("Audios/FxSounds/lose", false);
                }

                DownloadManager.Instance.HttpPost(AppConst.OfficalServerIP + AppConst.Url_sendTaskInfo, datas, GetGameResult);

            });
        }

        public void CancelRelive()
        {
            reliving = false;
        }

        /// <summary>
        /// Handles the server reply: code 0 stores the result and shows the end panel, any other
        /// code shows a failure tip, and a parse error in the try block shows a connection tip.
        /// </summary>
        private void GetGameResult(string _result)
        {
            try
            {
                JsonParent result = JsonMapper.ToObject<JsonParent>(_result);
                if (result.code == 0)
                {
                    myResult = JsonMapper.ToObject<GameResultObj>(result.data.ToJson());
                    // The comment prompt is checked only once: the PlayerPrefs key is written
                    // before isComment is asked.
                    if (GameDataManager.Instance.IsNewUser && !PlayerPrefs.HasKey(AppConst.Key_comment))
                    {
                        PlayerPrefs.SetInt(AppConst.Key_comment, 1);
                        if (welvabex.LyGames.isComment())
                        {
                            GameObject comment = null;
                            ResourcesManager.Instance.LoadAsset("Prefabs/UI/Game/CommentPanel", _go =>
                            {
                                UICanvasManager.Instance.ShowPanel(ref comment, _go, UICanvasManager.PanelLayer.DialogLayer);
                            });
                        }
                        else
                        {
                            LogController.Log(this, "没有评论");
                        }
                    }
                    ShowGameEndPanel();
                }
                else
                {
                    PopupMessageManager.Instance.ShowTip("获取服务器数据失败", TipPosition.Middle);
                }
            }
            catch
            {
                PopupMessageManager.Instance.ShowTip("连接失败", TipPosition.Middle);
            }
        }

        /// <summary>
        /// Lists the weapons player 0 can switch to: main plus the two others, skipping 0 and
        /// duplicates, without the one in use. Example: main 3, a 5, b 3, using 3 gives [5].
        /// </summary>
        public override List<int> CurPlayerWeapons()
        {
            List<int> allWeapons = new List<int>();
            allWeapons.Add(GameDataManager.Instance.CurPerson().main_weapon_id);
            int beforeAdd = 0;
            beforeAdd = GameDataManager.Instance.CurPerson().other_weapon_a_id;
            if (beforeAdd != 0 && !allWeapons.Contains(beforeAdd))
            {
                allWeapons.Add(beforeAdd);
            }
            beforeAdd = GameDataManager.Instance.CurPerson().other_weapon_b_id;
            if (beforeAdd != 0 && !allWeapons.Contains(beforeAdd))
            {
                allWeapons.Add(beforeAdd);
            }
            // List.Remove takes out only the first match and does nothing if the id is not in the
            // list.
            allWeapons.Remove(GameModuleDataManager.Instance.allPersons[0].useWeaponId);
            return allWeapons;
        }

        public override bool IsLeft()
        {
            // True while the local user is the attacker.
            return AttackUserId == GameDataManager.Instance.UserId;
        }

        public override void ShowRound(bool _active)
        {
            myGameHpPanel.ShowRound(_active);
        }

        public override void UseSkill()
        {
            base.UseSkill();
            // The skill is given a random int from 0 to 999; its Hp effect is then shown for
            // player 0.
            players[0].UseSkill(GameDataManager.Instance.SkillId, UnityEngine.Random.Range(0, 1000));
            ShowHp(0);
        }

        //血量变化
        private void ShowHp(int _index)
        {
            // Multiplying by 1f forces float division, so 30 Hp of 120 gives 0.25 rather than 0.
            float rate = players[_index].myPlayerInfo.Hp * 1f / players[_index].myPlayerInfo.MaxHp;
            myGameHpPanel.HpChange(_index, rate);
        }

        /// <summary>
        /// Drops the per-scene references and kills every DOTween tween, so queued callbacks do not
        /// run against the cleared fields.
        /// </summary>
        private void OnSceneExit(EventParameters param)
        {
            panel = null;
            myGameHpPanel = null;
            player_gs = null;
            players = null;
            player_rs = null;
            myCameraFollow = null;
            curArrow = null;
            DOTween.KillAll();
            welvabex.BelvoLor.closeAllBannerAd();
        }
    }
}
