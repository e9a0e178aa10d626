/*
 * Drives one 2D ragdoll character that switches between Animator clips, IK targets and physics
 * rigidbodies, and runs its turn flow of drawing a weapon, aiming, firing and taking hits.
 * SetMyDate finds the bones, places and mirrors the character and loads its weapon. Start then
 * caches the IK targets and rigidbody items and plays a standby clip. Start's clip reaches
 * weaponPos_T, which only SetMyDate assigns, so SetMyDate must run before Start. The string
 * PlayOneAnim always forces Animation_All before cross-fading, and SetAnimaorState sets the IK,
 * rigidbody and Animator flags for each AnimationType. Delays are chained with DOTween sequences
 * and string-based Invoke calls, and hits, skills and traps report to the current game module.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Core.Const;
using Game.Core.Event;
using Game.Core.GameData;
using Game.Core.Music;
using Game.Core.Resource;
using Game.Core.Scene;
using Game.GameModule;
using LogFramework;
using UnityEngine;

namespace Game.Module.Player
{
    public class PlayerRigController : MonoBehaviour
    {
        /// <summary>
        /// Anchor under the right hand bone: the held weapon is parented here, projectiles spawn at
        /// its pose, and toggling it active shows or hides the weapon.
        /// </summary>
        private Transform weaponPos_T;

        /// <summary>
        /// Head, body and foot are the three hit points tested by WhenExplode; the head also takes
        /// the explosion impulse and is the origin of the trap stand-up raycast.
        /// </summary>
        private Transform head_T;
        private Transform foot_T;
        private Transform body_T;

        /// <summary>
        /// Rest local position of the anchor, captured in SetMyDate and restored by ReSetBodyPos
        /// after physics has moved the arm.
        /// </summary>
        private Vector3 weaponLocalPos;

        /// <summary>
        /// The held weapon instance; SetWeapon destroys it and creates a new one.
        /// </summary>
        private GameObject weapon_g;

        /// <summary>
        /// Written into the module's AttackUserId by PrepareForAttack and passed to the module's
        /// GameOver and to SendDeath.
        /// </summary>
        public long userId;

        private Animator myAnimator;
        /// <summary>
        /// Four IK targets in fixed order: 0 left arm, 1 right arm, 2 left foot, 3 right foot;
        /// ik_poss keeps their rest local positions so Animation_All can put them back.
        /// </summary>
        private GameObject[] ik_gs;
        private Vector3[] ik_poss;
        private int ikNum = 4;

        /// <summary>
        /// Filled once in Start; every SetAllRigidbody and ResetItemsPos call goes through this
        /// list.
        /// </summary>
        private List<PlayerRigidbodyItem> rigItems = new List<PlayerRigidbodyItem>();

        private Transform myTransform;

        private Vector3 bodyPos;
        private Transform bodyTransform;
        private PlayerRotate myRotate;
        private AnimationType curAnimType = AnimationType.Animation_All;
        private Rigidbody2D bodyRig;
        /// <summary>
        /// Projectiles stuck in this body, oldest first; StickArrow keeps at most two.
        /// </summary>
        private Queue<GameObject> arrowOfBodys;

        /// <summary>
        /// Weapon anchor world position as of SetMyDate or the last ReSetBodyPos; unlike
        /// CurWeaponPos it does not follow the anchor between those calls.
        /// </summary>
        private Vector3 arrowPos;

        public Vector3 ArrowPos => arrowPos;

        public bool IsLeft => isLeft;

        public AnimationType CurAnimType
        {
            get { return curAnimType; }
        }

        /// <summary>
        /// Child lookups are by exact name, so renaming "body bone" or an IK object in the prefab
        /// makes Find return null and this method throws.
        /// </summary>
        private void Start()
        {
            myTransform = transform;
            arrowOfBodys = new Queue<GameObject>();
            bodyTransform = myTransform.Find("body bone");
            bodyRig = bodyTransform.GetComponent<Rigidbody2D>();


            ik_gs = new GameObject[ikNum];
            ik_poss = new Vector3[ikNum];
            ik_gs[0] = myTransform.Find("L Arm Ik").gameObject;
            ik_gs[1] = myTransform.Find("R Arm Ik").gameObject;
            ik_gs[2] = myTransform.Find("L Foot Ik").gameObject;
            ik_gs[3] = myTransform.Find("R Foot Ik").gameObject;
            // Rest positions are read here, before any clip or physics step has moved the targets.
            for (int i = 0; i < ikNum; i++)
            {
                ik_poss[i] = ik_gs[i].transform.localPosition;
            }

            myAnimator = GetComponent<Animator>();
            // GetComponentsInChildren without includeInactive skips items on inactive children, so
            // only those active at Start are driven later.
            foreach (var c in GetComponentsInChildren<PlayerRigidbodyItem>())
            {
                rigItems.Add(c);
            }

            // Goes through the enum overload, which reaches weaponPos_T; this is why SetMyDate has
            // to run first.
            PlayOneAnim(AnimationName.AnimName_Standby);
        }

        /// <summary>
        /// Resource path of the current weapon prefab; both Archery overloads load it again to
        /// spawn the projectile.
        /// </summary>
        private string weaponName;
        private int weaponId;

        private bool isLeft;

        public PlayerInfo myPlayerInfo;

        /// <summary>
        /// attacked is cleared in PrepareForBeAttack; isFury is passed into StartFly by the player
        /// Archery overload and cleared by LoseFury.
        /// </summary>
        public bool attacked;
        public bool isFury;

        public bool isShield;

        public bool useSkill;
        private GameObject shield_g;

        /// <summary>
        /// Sets up side, id, HP and weapon. dir is -1 for the left side and 1 for the right, so the
        /// spawn x is mirrored and localScale.x = -dir * playerScale. Example: left with
        /// playerScale 0.5 gives x in [-Max, -Min] and scale (0.5, 0.5, 1); right gives positive x
        /// and scale (-0.5, 0.5, 1).
        /// </summary>
        public void SetMyDate(bool _isLeft, long _userId, int weapon)
        {
            myTransform = transform;
            head_T = myTransform.Find("body bone/Head bone/head");
            foot_T = myTransform.Find("body bone/L Upper leg bone/L Leg bone/L Foot bone/foot");
            body_T = myTransform.Find("body bone/body");

            weaponPos_T = myTransform.Find("body bone/R Upper arm bone/R Arm bone/R Hand bone/hand/weapon");
            // Captured before any physics can move the hand, so ReSetBodyPos has a true rest
            // position to restore.
            weaponLocalPos = weaponPos_T.localPosition;
            arrowPos = weaponPos_T.position;

            myRotate = myTransform.GetComponent<PlayerRotate>();
            myPlayerInfo = myTransform.GetComponent<PlayerInfo>();
            myPlayerInfo.SetHp(100);
            isLeft = _isLeft;
            userId = _userId;
            if (myRotate == null)
            {
                myRotate = GetComponent<PlayerRotate>();
            }

            myRotate.SetRight(_isLeft);
            // SetWeapon loads asynchronously, so weapon_g is still the old instance or null when
            // this method returns.
            SetWeapon(weapon);
            float dir = _isLeft ? -1 : 1;
            
            float _x;
            // PVE, guide and PVP scenes pick a random start distance; every other scene uses the
            // fixed StartPositionReward.
            if (AppSceneManager.Instance.CurrentSceneType==SceneType.PVEGameScene||
                AppSceneManager.Instance.CurrentSceneType==SceneType.GuideScene||
                AppSceneManager.Instance.CurrentSceneType==SceneType.PVPGameScene
                )
            {
                _x = UnityEngine.Random.Range(AppConst.StartPosition_Min, AppConst.StartPosition_Max) * dir;
                LogController.Log(this, "随机得到的数值 " + _x);
            }
            else
            {
                _x = AppConst.StartPositionReward * dir;
            }

            // The root starts at y = 0; ground height is only found later, through ReSetBodyPos.
            myTransform.position = new Vector3(_x, 0, 0);
            myTransform.localScale = new Vector3(-1 * dir * AppConst.playerScale, AppConst.playerScale, 1);
            if (_isLeft)
            {
                // The object name is also printed in most log lines of this class.
                myTransform.name = "left";
            }
            else
            {
                myTransform.name = "right";
            }

            LogController.Log(this, "我的userId  " + userId + "  " + name);
        }


        /// <summary>
        /// Live world position of the anchor, read when it is called, unlike the cached ArrowPos.
        /// </summary>
        public Vector3 CurWeaponPos()
        {
            return weaponPos_T.position;
        }

        /// <summary>
        /// Builds the prefab path from weaponsDic[_weaponId]. In the load callback the old weapon
        /// is destroyed at once, and 0.1 s later a new copy is parented to the anchor at local
        /// (-0.3, 0, 0) with unit scale and no rotation. The prefab must carry a PlayerArrow, whose
        /// tail is turned off for the held copy.
        /// </summary>
        public void SetWeapon(int _weaponId)
        {
            LogController.Log(this, "切换武器 " + _weaponId);
            weaponId = _weaponId;
            weaponName = string.Format("Prefabs/weapon/{0}",
                GameDataManager.Instance.weaponsDic[weaponId].weapon_file);

            Vector3 pos = new Vector3(-.3f, 0, 0);
            ResourcesManager.Instance.LoadAsset(weaponName, delegate(GameObject go)
            {
                if (weapon_g != null)
                {
                    Destroy(weapon_g);
                    LogController.Log(this, "先删除武器");
                }

                // Destroy takes effect at the end of the frame; the new instance is created 0.1 s
                // after the old one is removed.
                var s = DOTween.Sequence();
                s.InsertCallback(0.1f, () =>
                {
                    weapon_g = Instantiate(go);
                    weapon_g.transform.SetParent(weaponPos_T);
                    weapon_g.transform.localPosition = pos;
                    weapon_g.transform.localScale = Vector3.one;
                    weapon_g.transform.localRotation = Quaternion.identity;
                    weapon_g.GetComponent<PlayerArrow>().UseTail(false);
                });
            }, false, true);
        }

        private void Update()
        {
        }


        //1设置运动状态的动画   2每个动画之间的动画变化
        public void SetAllRigidbody(AnimationType _type)
        {
            for (int i = rigItems.Count, j = 0; j < i; j++)
            {
                rigItems[j].SetMyState(_type);
            }

            if (_type == AnimationType.Animation_None)
            {
                bodyRig.simulated = true;
            }
            else
            {
                bodyRig.simulated = false;
            }
        }


        /// <summary>
        /// Records the type and hides the anchor first, so only the Rotate branch shows the weapon.
        /// None gives a ragdoll with IK and Animator off. Rotate turns arm IK off and foot IK on,
        /// with the Animator off. All re-snaps the body and restores IK with the Animator on.
        /// Static freezes the items with IK and Animator off. Any other value only records the type
        /// and hides the anchor.
        /// </summary>
        public void SetAnimaorState(AnimationType _type)
        {
            curAnimType = _type;
            weaponPos_T.gameObject.SetActive(false);
            if (_type == AnimationType.Animation_None)
            {
                for (int i = 0; i < ikNum; i++)
                {
                    ik_gs[i].SetActive(false);
                }

                SetAllRigidbody(_type);
                myAnimator.enabled = false;
            }
            else if (_type == AnimationType.Animation_Rotate)
            {
                weaponPos_T.gameObject.SetActive(true);
                // SetWeapon places the held weapon at local (-0.3, 0, 0); aiming snaps it back to
                // the anchor origin.
                if (weapon_g != null && weapon_g.transform.localPosition != Vector3.zero)
                {
                    weapon_g.transform.localPosition = Vector3.zero;
                }

                ik_gs[0].SetActive(false);
                ik_gs[1].SetActive(false);
                ik_gs[2].SetActive(true);
                ik_gs[3].SetActive(true);
                SetAllRigidbody(_type);
                myAnimator.enabled = false;
                // Interactive aiming is enabled only when the local user is the current attacker;
                // otherwise the character only takes the rotate pose.
                if (GameDataManager.Instance.UserId == GameModuleDataManager.Instance.CurrentGameModule().AttackUserId)
                {
                    myRotate.SetMyRound(true);
                }
            }
            else if (_type == AnimationType.Animation_All)
            {
                //身体由有状态刚体变成无状态刚体然后再到有状态的.
                ReSetBodyPos();
                // Targets go back to their recorded rest positions before being re-enabled, so the
                // Animator starts from a known pose.
                for (int i = 0; i < ikNum; i++)
                {
                    ik_gs[i].transform.localPosition = ik_poss[i];
                    ik_gs[i].SetActive(true);
                }

                myAnimator.enabled = true;
            }
            else if (_type == AnimationType.Animation_Static)
            {
                SetAllRigidbody(_type);
                for (int i = 0; i < ikNum; i++)
                {
                    ik_gs[i].SetActive(false);
                }

                myAnimator.enabled = false;
            }
        }

        private AnimationName curAnimationName;

        /// <summary>
        /// Maps a logical animation to a clip name. Anchor and weapon are hidden first. r is 0 or 1
        /// (int Range excludes the upper bound) and is shared by Standby and Win, while Survive
        /// rerolls over four clips. StandUp, LastShot and Win ignore _time and use the 0.2 default.
        /// Names not in the switch only hide the weapon and record curAnimationName.
        /// </summary>
        public void PlayOneAnim(AnimationName _name, float _time = 0.2f)
        {
            var animName = string.Empty;
            curAnimationName = _name;
            weaponPos_T.gameObject.SetActive(false);
            if (weapon_g != null)
            {
                weapon_g.SetActive(false);
            }
            LogController.Log(this, name + string.Empty+ false);
            
            var r =UnityEngine.Random.Range(0, 2);
            switch (_name)
            {
                case AnimationName.AnimName_Standby:
                    if (r == 0)
                    {
                        PlayOneAnim("standby", _time);
                    }
                    else
                    {
                        PlayOneAnim("standby_1", _time);
                    }

                    break;
                // The body is frozen in Static at once, and 0.1 s later switched to All and given
                // the draw clip with no cross-fade. The clip is the arrow variant when
                // WeaponIsArrow is true.
                case AnimationName.AnimName_TakeOut:
                    weaponPos_T.gameObject.SetActive(true);
                    if (weapon_g != null)
                    {
                        weapon_g.SetActive(true);
                    }
                    LogController.Log(this, name + "  " + true);

                    SetAnimaorState(AnimationType.Animation_Static);
                    var s = DOTween.Sequence();
                    s.InsertCallback(0.1f, () =>
                    {
                        SetAnimaorState(AnimationType.Animation_All);
                        animName = "takeout";
                        // Only the weapon id checked by WeaponIsArrow selects the arrow variant of
                        // a clip.
                        if (WeaponIsArrow())
                        {
                            animName = "takeoutarrow";
                        }

                        PlayOneAnim(animName, 0f);
                        // The state changes hide the anchor, so it is shown again for the clip.
                        weaponPos_T.gameObject.SetActive(true);
                    });

                    break;
                case AnimationName.AnimName_Throw:
                    animName = "throw";
                    if (WeaponIsArrow())
                    {
                        animName = "throwarrow";
                    }

                    PlayOneAnim(animName, _time);
                    // The anchor stays hidden after a throw; the flying projectile is a separate
                    // instance.
                    weaponPos_T.gameObject.SetActive(false);


                    break;
                case AnimationName.AnimName_Survive:
                    // Four equally likely reactions: 0 fear, 1 fear_1, 2 angry, 3 angry_1.
                    r = UnityEngine.Random.Range(0, 4);
                    if (r == 0)
                    {
                        PlayOneAnim("fear", _time);
                    }
                    else if (r == 1)
                    {
                        PlayOneAnim("fear_1", _time);
                    }
                    else if (r == 2)
                    {
                        PlayOneAnim("angry", _time);
                    }
                    else
                    {
                        PlayOneAnim("angry_1", _time);
                    }

                    break;
                case AnimationName.AnimName_StandUp:
                    PlayOneAnim("relive_1");
                    break;
                case AnimationName.AnimName_LastShot:
                    PlayOneAnim("lastshot");

                    break;
                case AnimationName.AnimName_Win:
                    if (r == 0)
                    {
                        PlayOneAnim("happyful");
                    }
                    else
                    {
                        PlayOneAnim("happyful_1");
                    }

                    break;
            }
        }

        /// <summary>
        /// Swaps the weapon, plays the draw clip and enters the aiming pose 0.7 s later. The new
        /// weapon instance appears 0.1 s after its asset loads, independent of the clip timing.
        /// </summary>
        public void ChangeWeapon(int _id)
        {
            SetWeapon(_id);
            PlayOneAnim(AnimationName.AnimName_TakeOut);
            // Invoke finds the method by its string name, so renaming ChangeToRotateState breaks
            // this with no compile error.
            Invoke("ChangeToRotateState", .7f);
        }

        /// <summary>
        /// Claims the attacker slot right away. After 0.3 s it plays the draw clip and 0.7 s after
        /// that enters Rotate, so aiming starts about 1.0 s after the call. Both steps are skipped
        /// if a PVP game has ended by then.
        /// </summary>
        public void PrepareForAttack(bool Attack = true)
        {
            GameModuleDataManager.Instance.CurrentGameModule().AttackUserId = userId;
            LogController.Log(this,
                name+ "准备攻击" + GameModuleDataManager.Instance.CurrentGameModule().AttackUserId);
            var seq = DOTween.Sequence();
            seq.InsertCallback(.3f, () =>
            {
                if (AppSceneManager.Instance.CurrentSceneType == SceneType.PVPGameScene &&
                    PVPGameModule.Instance.curGameState == GameState.Game_End)
                {
                    return;
                }

                PlayOneAnim(AnimationName.AnimName_TakeOut);
                Invoke("ChangeToRotateState", .7f);
            });
        }

        /// <summary>
        /// The defender stops aiming, snaps to standby with no fade and 0.2 s later freezes in
        /// Static, so it holds still while it is hit.
        /// </summary>
        public void PrepareForBeAttack()
        {
            attacked = false;
            myRotate.SetMyRound(false);
            PlayOneAnim("standby", 0f);
            Invoke("ChangeToStatic", .2f);
        }

        private void ChangeToStatic()
        {
            LogController.Log(this, "准备被打 " + name);
            SetAnimaorState(AnimationType.Animation_Static);
        }

        private void ChangeToRelive()
        {
            PlayOneAnim(AnimationName.AnimName_Survive);
        }

        //取消当前弓箭状态.改变角色动画姿态
        private void ChangeToRotateState()
        {
            if (AppSceneManager.Instance.CurrentSceneType == SceneType.PVPGameScene &&
                PVPGameModule.Instance.curGameState == GameState.Game_End)
            {
                return;
            }
            GameModuleDataManager.Instance.CurrentGameModule().ShowRound(true);
            SetAnimaorState(AnimationType.Animation_Rotate);
        }

        /// <summary>
        /// Moves the root to where physics left the body. The items go through None and then All,
        /// which also turns body simulation on and off. The root takes the body's x and the ground
        /// y from GetBodyPos, and then the body is zeroed under it. Example: body at (3.2, -1.5)
        /// with ground hit at y -2 puts the root at (3.2, -2) and the body on it. Last, the anchor
        /// is restored and arrowPos is refreshed.
        /// </summary>
        private void ReSetBodyPos()
        {
            SetAllRigidbody(AnimationType.Animation_None);
            SetAllRigidbody(AnimationType.Animation_All);
            bodyPos = bodyTransform.position;
            myTransform.position = new Vector3(bodyPos.x, GetBodyPos().y, myTransform.position.z);
            bodyTransform.localPosition = Vector3.zero;


            weaponPos_T.localPosition = weaponLocalPos;
            arrowPos = weaponPos_T.position;
        }

        /// <summary>
        /// Casts down from 10 units above the body for 30 units, so ground from body y + 10 to body
        /// y - 20, against layer 11 only. A miss returns point (0, 0), which is treated as no
        /// ground, and the body position is returned; a real hit exactly at the world origin is
        /// handled the same way.
        /// </summary>
        private Vector3 GetBodyPos()
        {
            RaycastHit2D hit2D = Physics2D.Raycast(bodyTransform.position + Vector3.up * 10, Vector3.down, 30,
                1 << 11);
            if (hit2D.point == Vector2.zero)
            {
                return bodyTransform.position;
            }

            return hit2D.point;
        }

        /// <summary>
        /// Every clip first forces Animation_All, so playing any clip re-snaps the body to the
        /// ground and restores the IK targets. _time is CrossFade's normalized transition duration,
        /// a fraction of the clip length.
        /// </summary>
        public void PlayOneAnim(string _name, float _time = 0.2f)
        {
            SetAnimaorState(AnimationType.Animation_All);
            LogController.Log(this, name+"播放动画 " + _name, ColorType.Color_DarkBlue);
            myAnimator.CrossFade(_name, _time);
        }

        //战斗结束时候,还原动画位置.
        public void ResetItemsPos()
        {
            for (int i = rigItems.Count, j = 0; j < i; j++)
            {
                rigItems[j].ResetMyPos();
            }
        }

        /// <summary>
        /// Player shot: posts CloseGameTime at once. The projectile is spawned only when the weapon
        /// prefab has loaded, at the anchor's pose at that moment, and is sent with direction,
        /// force, side and fury. The camera follows it, and the throw clip plays with a 0.1 fade.
        /// </summary>
        public void Archery(Vector3 curDirection, float _force)
        {
            EventBus.Instance.Post(EventID.CloseGameTime);
            ResourcesManager.Instance.LoadAsset(weaponName, delegate(GameObject go)
            {
                var arrow_G = Instantiate(go, weaponPos_T.position, weaponPos_T.rotation);
                LogController.Log(this, "身体角度 " + bodyTransform.eulerAngles);
                arrow_G.GetComponent<PlayerArrow>().StartFly(weaponId, curDirection, _force, isLeft, isFury);
                GameModuleDataManager.Instance.CurrentGameModule().StartFollow(arrow_G.transform);
                MusicManager.Instance.PlayFxSound("Audios/FxSounds/arrow");
                PlayOneAnim(AnimationName.AnimName_Throw, 0.1f);
            });
        }

        //人机专用
        public void Archery(Vector3 curDirection)
        {
            EventBus.Instance.Post(EventID.CloseGameTime);
            PlayOneAnim(AnimationName.AnimName_TakeOut);
            var seq = DOTween.Sequence();
            // Float Range includes both ends, so the shot fires between 0.5 and 1.5 s, never
            // before the aiming step scheduled at 0.5 s.
            var random = UnityEngine.Random.Range(.5f, 1.5f);
            seq.InsertCallback(.5f, () =>
            {
                // Aims itself through AutoRotate instead of player input, after the draw clip has
                // had 0.5 s.
                SetAnimaorState(AnimationType.Animation_Rotate);
                myRotate.AutoRotate(curDirection);
            });
            seq.InsertCallback(random, () =>
            {
                ResourcesManager.Instance.LoadAsset(weaponName, delegate(GameObject go)
                {
                    var arrow_G = Instantiate(go, weaponPos_T.position, weaponPos_T.rotation);
                    // Uses the three-argument StartFly: no force is given, and the fury flag is
                    // not passed.
                    arrow_G.GetComponent<PlayerArrow>().StartFly(weaponId, curDirection, false);
                    MusicManager.Instance.PlayFxSound("Audios/FxSounds/arrow");
                    GameModuleDataManager.Instance.CurrentGameModule().StartFollow(arrow_G.transform);
                    PlayOneAnim(AnimationName.AnimName_Throw, 0.1f);
                });
            });
        }

        /// <summary>
        /// Turns off the projectile's tail when it has a PlayerArrow, then keeps it stuck. With two
        /// already stuck, the oldest is destroyed first. Example: A and B are stuck, C arrives, so
        /// A is destroyed and the queue is B, C.
        /// </summary>
        public void StickArrow(GameObject _arrow)
        {
            PlayerArrow arrow = _arrow.GetComponent<PlayerArrow>();
            if (arrow != null)
            {
                arrow.UseTail(false);
            }

            if (arrowOfBodys.Count >= 2)
            {
                UnityEngine.Object.Destroy(arrowOfBodys.Dequeue());
            }

            arrowOfBodys.Enqueue(_arrow);
            BeAttck();
        }

        /// <summary>
        /// Two independent checks, and both can fire on one hit. GameOver is called only when HP is
        /// already 0 during the last PVE game, and LookatAnother(true) is called whenever the
        /// module's splitNum is 0.
        /// </summary>
        private void BeAttck()
        {
            // 暂时让最后一发也能够打死人
            if (myPlayerInfo.Hp == 0 && AppSceneManager.Instance.CurrentSceneType == SceneType.PVEGameScene &&
                PVEGameModule.Instance.curGameState == GameState.Game_LastGame)
            {
                GameModuleDataManager.Instance.CurrentGameModule().GameOver(userId);
            }

            if (GameModuleDataManager.Instance.CurrentGameModule().splitNum == 0)
            {
                LogController.Log(this, "收集到足够数量");
                GameModuleDataManager.Instance.CurrentGameModule().LookatAnother(true);
            }
        }

        //掉进陷阱
        public bool IsInTrap = false;

        /// <summary>
        /// A repeat call returns at once. The booster tip is shown only when the local user is the
        /// attacker. PVE ends the game and PVP reports the death with this userId; in other scenes
        /// only the flag is set.
        /// </summary>
        public void InTrap()
        {
            if (IsInTrap)
            {
                return;
            }

            LogController.Log(this, "掉进陷阱");
            IsInTrap = true;
            if (GameModuleDataManager.Instance.CurrentGameModule().AttackUserId == GameDataManager.Instance.UserId)
            {
                GameModuleDataManager.Instance.CurrentGameModule().myGameHpPanel.ShowTip("助推器");
            }

            if (AppSceneManager.Instance.CurrentSceneType == SceneType.PVEGameScene)
            {
                PVEGameModule.Instance.GameOver(-2);
            }
            else if (AppSceneManager.Instance.CurrentSceneType == SceneType.PVPGameScene)
            {
                PVPGameModule.Instance.SendDeath(2, userId);
            }
        }

        /// <summary>
        /// Stands the character up before PlayerInfo.Relive, but only when it is in a trap.
        /// </summary>
        public void Relive()
        {
            if (IsInTrap)
            {
                StandUpFromTrap();
            }

            myPlayerInfo.Relive();
        }

        private void StandUpFromTrap()
        {
            // The ray starts 7 units to the right of and 10 above the head, whatever the facing,
            // and searches 30 units down on layer 11.
            Vector3 rayPos = head_T.position + new Vector3(7f, 10f);
            RaycastHit2D hit2D = Physics2D.Raycast(rayPos, Vector3.down, 30, 1 << 11);
            myTransform.position = hit2D.point;
            bodyTransform.localPosition = Vector3.zero;
            IsInTrap = false;
        }

        private bool WeaponIsArrow()
        {
            return weaponId == 5;
        }

        /// <summary>
        /// Strict comparison: a point at exactly _distance does not count as hit.
        /// </summary>
        private bool TheirDistanceRight(Vector3 _pos, Vector3 _otherPos, float _distance)
        {
            return Vector3.Distance(_pos, _otherPos) < _distance;
        }

        /// <summary>
        /// The body point is tested too. On a miss the meter is hidden and the view changes 0.5 s
        /// later through DontExpldePeople.
        /// </summary>
        public void WhenExplode(Vector3 _pos, float _distance)
        {
            //判断炸弹有没有炸到自己.头部或者脚部炸到就死.
            if (TheirDistanceRight(_pos, head_T.position, _distance) ||
                TheirDistanceRight(_pos, body_T.position, _distance) ||
                TheirDistanceRight(_pos, foot_T.position, _distance)
            )
            {
                BeExplode(_pos);
                LogController.Log(this, "炸到了");
            }
            else
            {
                GameModuleDataManager.Instance.CurrentGameModule().HideMeter();
                LogController.Log(this, "没炸到");
                Invoke("DontExpldePeople", .5f);
            }
        }

        private void DontExpldePeople()
        {
            GameModuleDataManager.Instance.CurrentGameModule().LookatAnother(false);
        }

        /// <summary>
        /// Goes full ragdoll before pushing, so the head rigidbody is free to fly. Damage is
        /// HeadHarm * (1 + ShowAngle * ShowForce * 0.01), truncated to int. Example: HeadHarm 20,
        /// angle 30, force 2 gives 20 * 1.6 = 32. The impulse is (±1, 1, 0) * MaxExplodeForce * 10,
        /// on the head only. It pushes right when the explosion is left of the head.
        /// </summary>
        private void BeExplode(Vector3 _pos)
        {
            //我在_pos左边就往右飞,反之相反   
            Vector3 curPos = Vector3.zero;

            if ((_pos - head_T.position).x < 0)
            {
                curPos = new Vector3(1, 1, 0);
            }
            else
            {
                curPos = new Vector3(-1, 1, 0);
            }

            SetAllRigidbody(AnimationType.Animation_None);

            float harm = AppConst.HeadHarm * (1 + (GameModuleDataManager.Instance.CurrentGameModule().ShowAngle *
                                                   GameModuleDataManager.Instance.CurrentGameModule().ShowForce) *0.01f);
            GameModuleDataManager.Instance.CurrentGameModule().LoseHp((int) harm, 0);
            Vector3 force = curPos * AppConst.MaxExplodeForce * 10;
            head_T.GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);

            GameModuleDataManager.Instance.CurrentGameModule().StartFollow(transform);
            LogController.Log(this, "爆炸完毕" + GameModuleDataManager.Instance.CurrentGameModule().splitNum + "   " +
                                    force);
            BeAttck();
        }

        //使用技能
        public void UseSkill(int _skill, int value = 50)
        {
            useSkill = true;
            MusicManager.Instance.PlayFxSound("Audios/FxSounds/skill/" + _skill);
            if (_skill == 1)
            {
                DisplaceSkill(value);
            }
            else if (_skill == 2)
            {
                CureSkill(value);
            }
            else if (_skill == 3)
            {
                FurySkill();
            }
            else if (_skill == 4)
            {
                ShieldSkill();
            }
            else
            {
                LogController.LogWorning(this, "根本找不到技能 " + _skill);
            }
        }

        //闪现技能   直接到指定位置的技能!
        public void DisplaceSkill(int _seed)
        {
            LogController.Log(this, "闪现", ColorType.Color_Violet);
            CreateEffect("Prefabs/effect/skill/shanxian");
            float dir = -1f;
            if (!IsLeft)
            {
                dir = 1;
            }

            UnityEngine.Random.InitState(_seed);
            float _x = dir * UnityEngine.Random.Range(AppConst.DisPlace_Min, AppConst.DisPlace_Max);
            int _dis = 0;
            // A target closer than DisPlaceMinDistance is moved by that distance in a random
            // direction, and to the other side if it leaves the range. Example: left player at x
            // -8, Min 5, Max 15, MinDistance 4, roll 7 gives -7; a shift of +4 gives -3, which is
            // above -5, so it becomes -11.
            if (Mathf.Abs(_x - transform.position.x) < AppConst.DisPlaceMinDistance)
            {
                _dis = UnityEngine.Random.Range(0, 2);
                if (_dis == 0)
                {
                    _x += AppConst.DisPlaceMinDistance;
                    if ((_x > AppConst.DisPlace_Max && !IsLeft) || _x > AppConst.DisPlace_Min * -1 && IsLeft)
                    {
                        _x -= AppConst.DisPlaceMinDistance * 2;
                    }
                }
                else
                {
                    _x -= AppConst.DisPlaceMinDistance;
                    if ((_x < AppConst.DisPlace_Max * -1 && IsLeft) || _x < AppConst.DisPlace_Min && !IsLeft)
                    {
                        _x += AppConst.DisPlaceMinDistance * 2;
                    }
                }
            }

            // The ray starts at height 20 above the chosen x; Displace drops it onto layer 11.
            Vector3 rayPos = new Vector3(_x, 20);
            // The character is hidden during the 0.3 s jump; Displace shows it again when the ray
            // finds ground.
            gameObject.SetActive(false);
            Sequence seq = DOTween.Sequence();
            seq.InsertCallback(.3f, () =>
            {
                Displace(rayPos);
                CreateEffect("Prefabs/effect/skill/shanxian_1");

                GameModuleDataManager.Instance.CurrentGameModule().ShowMyMeter();
            });
        }

        private void Displace(Vector3 rayPos)
        {
            RaycastHit2D hit2D = Physics2D.Raycast(rayPos, Vector3.down, 30, 1 << 11);

            if (hit2D.point == Vector2.zero)
            {
                LogController.LogWorning(this, "位移失败");
                return;
            }

            myTransform.position = hit2D.point;
            gameObject.SetActive(true);
        }

        //回复
        public void CureSkill(int _hp)
        {
            LogController.Log(this, "治疗", ColorType.Color_Violet);
            myPlayerInfo.BeHit(_hp * -1);
            CreateEffect("Prefabs/effect/skill/cure");
        }

        //狂暴
        public void FurySkill()
        {
            isFury = true;
            LogController.Log(this, "狂暴", ColorType.Color_Violet);
            CreateEffect("Prefabs/effect/skill/power_up");
        }

        public void LoseFury()
        {
            if (isFury)
            {
                isFury = false;
            }
        }

        /// <summary>
        /// A shield already present is destroyed before the new one loads. The new one is spawned
        /// at the current position with no parent, so it does not move with the character.
        /// </summary>
        public void ShieldSkill()
        {
            //护盾
            LogController.Log(this, "护盾", ColorType.Color_Violet);
            isShield = true;
            CreateEffect("Prefabs/effect/skill/hudun");
            if (shield_g != null)
            {
                Destroy(shield_g);
            }

            ResourcesManager.Instance.LoadAsset("Prefabs/effect/skill/hudun_1", delegate(GameObject go)
            {
                shield_g = Instantiate(go, transform.position, Quaternion.identity);
            });
        }

        /// <summary>
        /// Only acts while shielded, so a second call does not replay the break effect.
        /// </summary>
        public void LoseShield()
        {
            if (isShield)
            {
                isShield = false;
                LogController.Log(this, "护盾消失");
                CreateEffect("Prefabs/effect/skill/hudun_2");
                Destroy(shield_g);
            }
        }

        //最后一击演示
        private void ShowLastFight()
        {
            ResourcesManager.Instance.LoadAsset("Prefabs/effect/last_hit_yan", delegate(GameObject go)
            {
                Instantiate(go, transform.position, Quaternion.identity);
            });
        }

        //创造特效
        private void CreateEffect(string fileName)
        {
            ResourcesManager.Instance.LoadAsset(fileName, delegate(GameObject go)
            {
                Instantiate(go, transform.position, Quaternion.identity);
            });
        }
    }
}
