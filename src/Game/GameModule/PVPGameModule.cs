/*
 * Runs the client side of a two-player turn-based throwing match, driving player rigs, the HP
 * panel and the camera from server messages that arrive through the PvPGameProxy. ShowScene builds
 * the scene and the fixed two-slot player arrays, and every later handler maps a user id to slot 0
 * or 1 through UseridToIndex. Each turn ToNextGame resets the per-turn damage state. Hits then
 * flow LoseHp → AddDamage → proxy.SendWeapEnd, and the server's reply comes back through
 * CalculateHp, which may lead to SomeOneDie and finally GameOver. GameOver posts the result over
 * HTTP, and OnSceneExit drops all scene references when the scene closes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Core.Canvas;
using Game.Core.Const;
using Game.Core.Download;
using Game.Core.Event;
using Game.Core.GameData;
using Game.Core.Music;
using Game.Core.Net;
using Game.Core.PopupMessage;
using Game.Core.Resource;
using Game.GameModule;
using Game.Module.Loading;
using Game.Module.Player;
using LogFramework;
using UnityEngine;

namespace Game.GameModule
{
    public class PVPGameModule : GameModuleSingleton<PVPGameModule>,IProxy
    {
        public PVPGameModule()
        {
            // Subscribes once when the singleton is built, so OnSceneExit runs on every scene
            // exit, not only after this mode was shown.
            EventBus.Instance.Register(EventID.SceneExit, OnSceneExit, 0);
        }
        /// <summary>
        /// Id of the user whose turn it is, set by ToNextGame and compared against the local user
        /// to decide which UI each client shows.
        /// </summary>
        public long curAttackUserid;
        /// <summary>
        /// Damage summed over all pieces of the current throw; reset each turn and capped and
        /// doubled in AddDamage before it is sent.
        /// </summary>
        private int curDamage;
        /// <summary>
        /// Highest body-part code hit during the current throw; AddDamage keeps only the largest
        /// value seen.
        /// </summary>
        private int curBodyPart;
        public PvPGameProxy proxy;
        public void ProxyAddListener()
        {
            proxy.ProxyAddListener();
        }
        /// <summary>
        /// Guards SendDeath so only the first death report per scene reaches the server; ShowScene
        /// clears it.
        /// </summary>
        bool sendDeath = false;
        public  override void ShowScene()
        {
            base.ShowScene();
           AppConst. ArrowXMax = AppConst.ArrowXMaxNormal;
            // A fresh proxy is created per scene, and its listeners must be added before any
            // server message for this match is handled.
            proxy = new PvPGameProxy();
            sendDeath = false;
            ProxyAddListener();
            // Slot 0 and slot 1 follow the order of GameModuleDataManager.allPersons, and every
            // user-id lookup depends on that order.
            player_gs = new GameObject[2];
            players = new PlayerRigController[2];
            player_rs = new PlayerRotate[2];
            ResourcesManager.Instance.LoadAsset("Prefabs/UI/Game/GameHpPanel", go =>
            {
                UICanvasManager.Instance.ShowPanel(ref panel, go, UICanvasManager.PanelLayer.MainLayer, UICanvasManager.PanelMode.Normal,false,false);
                myGameHpPanel = panel.GetComponent<GameHpPanel>();
            });
            int scene = GameModuleDataManager.Instance.sceneId;

            // The three scene prefabs are the base layer plus the _1 and _2 layers; they are
            // instantiated and never kept in a field.
            ResourcesManager.Instance.LoadAsset(string.Format("Prefabs/Scene/Scene_{0}", scene), (GameObject go) =>
            {
                GameObject.Instantiate(go);
            });
            ResourcesManager.Instance.LoadAsset(string.Format("Prefabs/Scene/Scene_{0}_1", scene), (GameObject go) =>
            {
                GameObject.Instantiate(go);
            });
            ResourcesManager.Instance.LoadAsset(string.Format("Prefabs/Scene/Scene_{0}_2", scene), (GameObject go) =>
            {
                GameObject.Instantiate(go);
            });
            for (int i = 0; i < 2; i++)
            {
                string player_path = string.Format("Prefabs/Players/{0}", GameDataManager.Instance.personasDic[GameModuleDataManager.Instance.allPersons[i].userPersonId].persona_file);
                int index = i;
                // index is copied per iteration so each load callback writes its own slot rather
                // than the final loop value.
                ResourcesManager.Instance.LoadAsset(player_path, go =>
                {
                    player_gs[index] = GameObject.Instantiate(go);
                    players[index] = player_gs[index].GetComponent<PlayerRigController>();
                    player_rs[index] = player_gs[index].GetComponent<PlayerRotate>();
                });
            } 
            // players[0] and players[1] are read straight after the loop, so both load callbacks
            // must already have filled their slots here.
            players[0].SetMyDate(true, GameModuleDataManager.Instance.allPersons[0].userId,  GameModuleDataManager.Instance.allPersons[0].useWeaponId);

            players[1].SetMyDate(false, GameModuleDataManager.Instance.allPersons[1].userId, GameModuleDataManager.Instance.allPersons[1].useWeaponId);

            LogController.Log(this, players[0].name + "       " + players[0].userId);
            LogController.Log(this, players[1].name + "       " + players[1].userId);
            // Adds a CameraFollow to the object named "Main Camera"; StartFollow and SetCameraSize
            // act through this component.
            myCameraFollow = GameObject.Find("Main Camera").AddComponent<CameraFollow>();

            mainCamera = Camera.main;
            proxy.GameUserReady();

            // The camera first shows the slot 1 player at 0.3 s and then the slot 0 player at 1.3
            // s after setup.
            Sequence mySequence = DOTween.Sequence();
            mySequence.InsertCallback(0.3f, () =>
            {
                StartFollow(player_gs[1].transform);
            });
            mySequence.InsertCallback(1.3f, () =>
            {

                StartFollow(player_gs[0].transform);
            });
        }

		/// <summary>
		/// Hides the loading screen after a 0.5 s delay and shows the locally chosen skill on the
		/// HP panel.
		/// </summary>
		public void LoadSceneResult(){
			Sequence mySequence = DOTween.Sequence();
			mySequence.InsertCallback(0.5f, () =>
				{
				LoadingModule.Instance.CanDispear();
				});

            myGameHpPanel.SetSkill(GameDataManager.Instance.SkillId);
		}

        /// <summary>
        /// Any id that does not match slot 0, including an unknown one, maps to slot 1.
        /// </summary>
        int UseridToIndex(long _userid)
        {
            if (players[0].userId == _userid)
                return 0;
            else
                return 1;
        }
        int UseridToAnotherIndex(long _userid)
        {

            if (UseridToIndex(_userid) == 0)
                return 1;
            else
                return 0;
        }
        /// <summary>
        /// Starts a turn for userId. It is ignored once the game has ended, and it clears leftovers
        /// of the finished round before round is increased. Example: when round becomes 2, the
        /// first-shot tip can no longer appear.
        /// </summary>
        public override void ToNextGame(long userId, int gameState,int _windtype)
        {
            if (curGameState == GameState.Game_End)
            {
                LogController.Log(this, "都打完了");
                return;
            }
            CleanGroundArrow(round);
            ClearWeaponSplit();
            round++;
            if (round >= 2 && isFirstShoot)
            {
                isFirstShoot = false;
            }
            curDamage = 0;
            curBodyPart = 0;
            wind_type = _windtype;
			curAttackUserid = userId;
            curGameState = (GameState)gameState;

            LogController.Log(this, curGameState + "   当前游戏状态", ColorType.Yellow);

            // The attacker loses fury and, if a shield was recorded for its slot, its shield as
            // well, before the defender is prepared.
            players[UseridToIndex(userId)].PrepareForAttack(true);
            players[UseridToIndex(userId)].LoseFury();
            if (attackSheilds[UseridToIndex(userId)])
            {
                players[UseridToIndex(userId)].LoseShield();
            }
            players[UseridToAnotherIndex(userId)].PrepareForBeAttack();

			StartFollow(players[UseridToIndex(userId)].transform);

            int another_index = UseridToAnotherIndex(userId);

            anOtherPlayerPos = players[another_index].transform.position;
            OnePlayerPos = players[AttackIndex()].transform.position;
            OnePlayerWeaponPos = players[AttackIndex()].CurWeaponPos();
            // Each client reports only its own player's position; ResetPlayerPos applies the
            // positions that come back.
            SendPlayerPos(players[UseridToIndex(GameDataManager.Instance.UserId)].transform.position);
            myGameHpPanel.SetMeter(another_index, (int)PlayerDistance());
            myGameHpPanel.ShowCurPlayer(curAttackUserid.ToString(), wind_type);
            // Weapon, skill and round controls appear only on the attacker's own client; the other
            // client gets them hidden.
            if (AttackUserId == GameDataManager.Instance.UserId)
            {
                myGameHpPanel.ShowWeaponBtn(true);
                myGameHpPanel.SetRound(true);
                myGameHpPanel.ChangeWeaponResult(GameModuleDataManager.Instance.allPersons[AttackIndex()].useWeaponId);
                myGameHpPanel.ShowSkillBtn(true);

                // The skill button is disabled when the local skill id is not 1 and the attacker
                // has already used its skill; skill id 1 keeps it enabled.
                if (GameDataManager.Instance.SkillId !=1&&players[AttackIndex()].useSkill)
                {
                    myGameHpPanel.SetSkillBtnEnable(false);
                }
                else
                    myGameHpPanel.SetSkillBtnEnable(true);
            }
            else
            {
                myGameHpPanel.HideWeapon();
				myGameHpPanel.SetRound(false);
                myGameHpPanel.ShowSkillBtn(false);
            }
            myGameHpPanel.StartTime(GameModuleDataManager.Instance.roundTime);
        }
        public override void ShowMeter(int _meter)
        {
            int another_index = BeAttackedIndex();
            myGameHpPanel.ChangeMeter(another_index, _meter);
        }
        public override void HideMeter()
        {
            myGameHpPanel.HideMeters();
        }
        public override void AttackSheild()
        {
            base.AttackSheild();
            // Records the shield on the defender's slot; ToNextGame removes it when that player
            // next attacks.
            attackSheilds[BeAttackedIndex()] = true;
        }
        public void UseWeaponSkillResult(Vector3 _pos,int _type,Vector3 _direction)
        {
            curArrow.UseSkillResult(_pos, _type, _direction);
        }
        /// <summary>
        /// Gives a launch velocity that rises from the robot position to MinArrowHeight and falls
        /// onto the target, using h = 10·t²/2, so t = sqrt(0.2·h). Example: a rise of 20 gives t1 =
        /// 2 and speed_Y = 20; a fall of 45 gives t2 = 3; a gap of 50 in x gives speed_X = 10.
        /// </summary>
        Vector3 GetArrowDirection(Vector3 _target, Vector3 _robot)
        {
            float randomD = 0f;
            // With equal chance the fall offset is drawn from the band just above AutoArrowMin or
            // the band just below AutoArrowMax, each (Max−Min)/ArrowProbablility wide.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                randomD = UnityEngine.Random.Range(0f, (AppConst.AutoArrowMax - AppConst.AutoArrowMin) / AppConst.ArrowProbablility) + AppConst.AutoArrowMin;
            }
            else
            {
                randomD = -UnityEngine.Random.Range(0f, (AppConst.AutoArrowMax - AppConst.AutoArrowMin) / AppConst.ArrowProbablility) + AppConst.AutoArrowMax;
            }
            float t1 = Mathf.Sqrt(0.2f * (AppConst.MinArrowHeight - _robot.y));
            float t2 = Mathf.Sqrt(0.2f * (AppConst.MinArrowHeight - _target.y - randomD));
            float speed_X = (_target.x - _robot.x) / (t1 + t2);

            float speed_Y = t1 * 10f;

            LogController.Log(this, string.Format("上时间{0}   下时间{1}  目标x{2}   机器人x{3}", t1, t2, _target.x, _robot.x));

            return new Vector3(speed_X, speed_Y, 0);

        }
        public override void CancelAttack()
        {

        }

        int BeAttackedIndex()
        {
            return UseridToAnotherIndex(AttackUserId);
        }
        int AttackIndex()
        {
            return UseridToIndex(AttackUserId);
        }
        /// <summary>
        /// Adds the hit to the throw's running damage and plays the sound named after the
        /// defender's persona file.
        /// </summary>
        public override void LoseHp(int _hp, int _bodyPart)
        {
            base.LoseHp(_hp,  _bodyPart);
            AddDamage(_hp, _bodyPart);
            string person_name = GameDataManager.Instance.personasDic[GameModuleDataManager.Instance.allPersons[BeAttackedIndex()].userPersonId].persona_file;
            MusicManager.Instance.PlayFxSound(string.Format("Audios/FxSounds/Person/{0}",person_name));
        }
        /// <summary>
        /// Turns the camera to the defender. A throw that ends without an attack adds a zero-damage
        /// piece so AddDamage can still finish the throw.
        /// </summary>
        public override void LookatAnother(bool _isAttack )
        {
            int another_index = BeAttackedIndex();
            StartFollow(player_gs[another_index].transform);
            if (!_isAttack)
            {
                AddDamage(0, 0);
            }
        }
        /// <summary>
        /// Delayed by CalculateHp; it is skipped once the state says a player has died, so a dying
        /// defender does not stand back up.
        /// </summary>
        void StandUp()
        {
            if (curGameState == GameState.Game_OneDie)
            {
                LogController.Log(this, "有人死了，不用起来了");
                return;
            }
            int another_index = BeAttackedIndex();
            players[another_index].PlayOneAnim(AnimationName.AnimName_StandUp, 0.2f);
        }
        public override void SetCameraSize(float _size)
        {
            myCameraFollow.SetCameraSize(_size);
        }
        /// <summary>
        /// Absolute x gap between the two players; it feeds the distance meters as a truncated int.
        /// </summary>
        public override float PlayerDistance()
        {
            float distance = player_gs[1].transform.position.x - player_gs[0].transform.position.x;
            return distance > 0 ? distance : distance * -1;
        }
        public override void SetAngleAndForce(float _angle, float _force)
        {
            ShowAngle = _angle;
            ShowForce = _force;
            // Only the attacker's client draws the aim overlay, using fresh world positions turned
            // into screen points.
            if (AttackUserId == GameDataManager.Instance.UserId)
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
            myGameHpPanel.SetSkillBtnEnable(false);
        }
        /// <summary>
        /// The non-attacking client reports a zero-damage end for a throw that leaves the scene, so
        /// the round still closes on the server.
        /// </summary>
        public override void ArrowOverTheScene()
        {
            LogController.Log(this, "武器超出场景范围",ColorType.Red);
            HideAngle();
            int another_index = BeAttackedIndex();
            StartFollow(players[another_index].transform);
            if (GameDataManager.Instance.UserId != PVPGameModule.Instance.AttackUserId)
            {
                AddDamage(0, 0);
            }
        }
        public override void ChangeWeapon(int _weapon_id)
        {
            proxy.SendChangeWeapon(_weapon_id);
        }
        /// <summary>
        /// Updates the panel, the rig and the stored weapon id for the user's slot, so later turns
        /// and damage caps use the new weapon.
        /// </summary>
        public void ChangeWeaponResult(long _userId, int _weaponId)
        {
            myGameHpPanel.ChangeWeaponResult(_weaponId);
            int user_index = UseridToIndex(_userId);
            players[user_index].ChangeWeapon(_weaponId);
            GameModuleDataManager.Instance.allPersons[user_index].useWeaponId = _weaponId;
        }
        /// <summary>
        /// Ignored on the attacker's own client. Elsewhere it zooms by _force and rotates the local
        /// user's opponent, who is the attacker here.
        /// </summary>
        public void ChangeAngleResult(float _x, float _y, float _force)
        {
            if (GameDataManager.Instance.UserId == curAttackUserid)
            {
                return;
            }
            Vector3 direction = new Vector3(_x, _y, 0);
			SetCameraSize(_force);
            player_rs[UseridToAnotherIndex(GameDataManager.Instance.UserId)].AutoRotate(direction);
        }

        /// <summary>
        /// Rotates the attacker toward the received direction before firing, so the throw leaves
        /// along that direction.
        /// </summary>
        public void ThrowWeaponResult(float _x, float _y, float _power)
        {
            Vector3 direction = new Vector3(_x, _y, 0);
            player_rs[UseridToIndex(AttackUserId)].AutoRotate(direction);
            players[UseridToIndex(AttackUserId)].Archery(direction, _power);
            myGameHpPanel.HideAngle();
            LogController.Log(this, "他们的位置 " + player_gs[0].transform.position+ "    "+player_gs[1].transform.position);
        }
        /// <summary>
        /// Called once per landed or missed piece. The result is finished and sent only when
        /// splitNum is 0. Example: a weapon max of 50, pieces totalling 70 and fury give 50, then
        /// 100, so the sent value can reach twice the cap.
        /// </summary>
        public void AddDamage(int _hp,int _bodyPart=0)
        {
            curDamage += _hp;
            if (_bodyPart > curBodyPart)
            {
                curBodyPart = _bodyPart;
            }
            if (splitNum == 0)
            {
                LogController.Log(this, "计算伤害时间  " +DateTime.Now);
                int weapon_id = GameModuleDataManager.Instance.allPersons[AttackIndex()].useWeaponId;
                int max_attack_value = GameDataManager.Instance.weaponsDic[weapon_id].max_attack_value;

                if (curDamage > max_attack_value)
                {
                    curDamage = max_attack_value;
                }

                if (players[AttackIndex()].isFury)
                {
                    curDamage *= 2;
                }

                // Streak tips count only on the attacker's own client and never in the last game;
                // two head hits in a row or three zero-damage throws in a row show a tip.
                if (curGameState != GameState.Game_LastGame && AttackUserId == GameDataManager.Instance.UserId)
                {
                    if (curBodyPart == AppConst.HeadCode)
                    {
                        headContinues++;
                        if (headContinues >= 2)
                        {
                            myGameHpPanel.ShowTip("爆头大师");
                        }
                    }
                    else
                    {
                        headContinues = 0;
                    }
                    if (curDamage == 0)
                    {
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
                proxy.SendWeapEnd(curDamage, curBodyPart);
            }
        }
        /// <summary>
        /// Applies the server's result: _curDamage is taken from the defender's HP and _hp is the
        /// HP left, used for the bar. Example: _hp 30 of MaxHp 120 gives 0.25.
        /// </summary>
        public void CalculateHp(int _hp, int _curDamage)
        {
            curDamage = _curDamage;
            int another_index = BeAttackedIndex();
            players[another_index].myPlayerInfo.BeHit(_curDamage);
            // Death is checked before the bar and animations are updated, so SomeOneDie's delayed
            // step is already scheduled when the hit is shown.
            if (players[another_index].myPlayerInfo.Hp == 0)
            {
                SomeOneDie(players[another_index].userId);

            }

            float hpPercent = _hp * 1f / players[another_index].myPlayerInfo.MaxHp;
            myGameHpPanel.HpChange(another_index, hpPercent);
            if (curDamage <= 0)
            {
                players[another_index].PlayOneAnim(AnimationName.AnimName_Survive, 0.2f);
            }
            else
            {

                // The one-shot tip shows at most once, and only when the local attacker hits with
                // isFirstShoot still set.
                if (isFirstShoot && AttackUserId == GameDataManager.Instance.UserId)
                {
                    myGameHpPanel.ShowTip("一击即中");
                    isFirstShoot = false;
                }
                Vector3 screenPos = mainCamera.WorldToScreenPoint(players[another_index].transform.position);
                myGameHpPanel.ShowLoseHp(screenPos, curDamage);
				Sequence mySequence = DOTween.Sequence();

				mySequence.InsertCallback(AppConst.StandTime, StandUp);

            }
        }
        public override void ShowMyMeter()
        {
            myGameHpPanel.SetMeter(BeAttackedIndex(), (int)PlayerDistance());
        }
        /// <summary>
        /// When the one who died is not the local user, the local side gets a last-shot prompt,
        /// plus a tip if the attacker has under 10 HP. A final-shot animation follows after 2.5 s.
        /// </summary>
        public override void SomeOneDie(long _userId)
        {
            if (_userId != GameDataManager.Instance.UserId)
            {
                if (players[AttackIndex()].myPlayerInfo.Hp < 10)
                {
                    myGameHpPanel.ShowTip("绝地求生" );
                }
                myGameHpPanel.ShowLastShoot(true);
            }
			Sequence mySequence = DOTween.Sequence();
			mySequence.InsertCallback(2.5f, () =>
				{
					SomeOneDieLater();
				});
        }
        /// <summary>
        /// The final-shot animation is skipped if the state has moved to one-dead or ended during
        /// the 2.5 s wait.
        /// </summary>
        void SomeOneDieLater()
        {
            if (curGameState == GameState.Game_OneDie||curGameState==GameState.Game_End)
            {
                LogController.Log(this, "有人死了，不用起来了");
                return;
            }
            int another_index = BeAttackedIndex();
            players[another_index].PlayOneAnim(AnimationName.AnimName_LastShot, 0.2f);
        }
        /// <summary>
        /// Adds a 0.2 s delay only for a positive aim angle.
        /// </summary>
        public override float ArcherTime()
        {
            if (ShowAngle > 0)
                return 0.2f;
            else
                return 0f;
        }
        public void SendPlayerPos(Vector3 pos)
        {
            proxy.SendMyPos(pos);
        }
        /// <summary>
        /// Moves one player to the reported position, then refreshes the distance meter and the
        /// current-player display.
        /// </summary>
        public void ResetPlayerPos(long userId,float _x,float _y)
        {
            Vector3 pos = new Vector3(_x, _y, 0);
            player_gs[UseridToIndex(userId)].transform.position = pos;
            LogController.Log(this, "他们的位置 " + player_gs[0].transform.position + "    " + player_gs[1].transform.position);
            int another_index = UseridToAnotherIndex(AttackUserId);
            myGameHpPanel.SetMeter(another_index, (int)PlayerDistance());
            myGameHpPanel.ShowCurPlayer(curAttackUserid.ToString(), wind_type);
        }
        /// <summary>
        /// Only the first call after ShowScene reaches the server. A death of the other player also
        /// counts toward cliff_num for the result report.
        /// </summary>
        public void SendDeath(int type, long userId)
        {
            if (sendDeath)
            {
                return;
            }
            sendDeath = true;
            proxy.SendDeath(type, userId);
            if (userId != GameDataManager.Instance.UserId)
            {
                cliff_num++;
            }
        }
        public override void WeaponExplode(Vector3 _pos, float _distance)
        {
            players[BeAttackedIndex()].WhenExplode(_pos, _distance);
        }

        /// <summary>
        /// Sets Game_End first so a later ToNextGame is ignored. The socket is closed, and the
        /// result then goes out as an HTTP form post whose reply is handled by GetGameResult.
        /// </summary>
        public override void GameOver(long _userId)
        {
            curGameState = GameState.Game_End;
            Debug.LogWarning("游戏结束 ，赢家" + _userId);

            int wiin_index = UseridToIndex(_userId);

            players[wiin_index].PlayOneAnim(AnimationName.AnimName_Win, 0.5f);

            StartFollow(player_gs[wiin_index].transform);

            player_rs[UseridToIndex(AttackUserId)].SetMyRound(false);
            GameSocket.Instance.CloseSocket();

            Dictionary<string, string> taskObj = new Dictionary<string, string>();
            taskObj.Add("user_id", GameDataManager.Instance.UserId.ToString());
            taskObj.Add("game_type", "1");
            taskObj.Add("head_num", headNum.ToString());
            taskObj.Add("room_id", GameModuleDataManager.Instance.roomId.ToString());
            taskObj.Add("is_computer", false.ToString());
            taskObj.Add("cliff_num", cliff_num.ToString());
            isWin = _userId == GameDataManager.Instance.UserId;
            if (isWin)
            {
                base.GameOver(1);
                MusicManager.Instance.PlayFxSound("Audios/FxSounds/win");
            }
            else
            {
                base.GameOver(0);
                MusicManager.Instance.PlayFxSound("Audios/FxSounds/lose");
            }
            // is_win is added after base.GameOver has run with 1 for a win and 0 for a loss.
            taskObj.Add("is_win", isWin.ToString());
            DownloadManager.Instance.HttpPost(string.Format("{0}{1}", AppConst.OfficalServerIP, AppConst.Url_sendTaskInfo), taskObj, GetGameResult);
            taskObj = null;
        }
        /// <summary>
        /// Shows the end panel only when the reply parses and its code is 0; any other code, or a
        /// parse exception, shows a short tip.
        /// </summary>
        void GetGameResult(string _result)
        {
            try
            {
                JsonParent jsonData = LitJson.JsonMapper.ToObject<JsonParent>(_result);
                if (jsonData.code == 0)
                {
                    myResult = LitJson.JsonMapper.ToObject<GameResultObj>(jsonData.data.ToJson());
                    ShowGameEndPanel(); 
                }
                else
                {
                    PopupMessageManager.Instance.ShowTip("获取服务器数据失败", TipPosition.Middle, 0.5f);
                }
            }
            catch
            {
                PopupMessageManager.Instance.ShowTip("连接失败", TipPosition.Middle, 0.5f);
            }
        }
        /// <summary>
        /// Returns a copy of the attacker's weapon list without the weapon in use; List.Remove
        /// drops only the first match, and the stored list is not changed.
        /// </summary>
        public override List<int> CurPlayerWeapons()
        {
            GamePlayerInfo curPlayerInfo = GameModuleDataManager.Instance.allPersons[UseridToIndex(AttackUserId)];
            LogController.Log(this, curPlayerInfo.weapons.Count);
            List<int> weaponsIdList = new List<int>(curPlayerInfo.weapons);
            weaponsIdList.Remove( curPlayerInfo.useWeaponId);
            return weaponsIdList;
        }
        /// <summary>
        /// True when the attacker holds slot 0.
        /// </summary>
        public override bool IsLeft()
        {
            return UseridToIndex(AttackUserId) == 0 ? true : false;
        }
        public override void ShowRound(bool _active)
        {
            myGameHpPanel.ShowRound(_active);
        }

        /// <summary>
        /// The skill sent belongs to the attacker's entry in allPersons.
        /// </summary>
        public override void UseSkill()
        {
            base.UseSkill();
            int attack_index=  AttackIndex();
            LogController.Log(this, "攻击者的技能id  " + attack_index + "        " + GameModuleDataManager.Instance.allPersons[attack_index].skill_id);
            proxy.SendUseSkill(
                GameModuleDataManager.Instance.allPersons[attack_index].skill_id);
        }
        /// <summary>
        /// The seed is cast to int before it is passed to the attacker's rig.
        /// </summary>
        public void UseSkillResult(int _skillId,long _seed)
        {
            int attack_index = AttackIndex();
            players[attack_index].UseSkill(_skillId,(int)_seed);
        }

        public  void SetSkillBtnEnable(bool _active)
        {
            myGameHpPanel.SetSkillBtnEnable(_active);
        }
        /// <summary>
        /// Drops all scene references and kills every running tween without completing it, so
        /// pending delayed callbacks such as StandUp never fire after exit.
        /// </summary>
        void OnSceneExit(EventParameters param)
        {
            panel = null;
            myGameHpPanel = null;
            player_gs = null;
            players = null;
            player_rs = null;
            myCameraFollow = null;
            curArrow = null;
            DOTween.KillAll(false);
            welvabex.BelvoLor.closeAllBannerAd();
        }
    }
}
