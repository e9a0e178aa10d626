/*
 * Runs one thrown weapon from launch to the end of its flight. A StartFly overload loads the
 * weapon's stats, sets the Rigidbody2D velocity and registers the flight with the current game
 * module. The physics callbacks then turn the sprite along its path, update the distance meter and
 * end the flight. A flight ends when the weapon leaves the x range, which destroys it, or on a
 * trigger hit with a player, shield or ground, which applies knockback or records a landed arrow.
 * A click, or a random timer in PVE, fires the weapon's skill once: split spawns extra arrows and
 * explode destroys the weapon. flyAble gates the per-frame, collision and skill steps, and StopFly
 * clears it.
 */
using Game.Core.Const;
using Game.Core.GameData;
using Game.Core.Music;
using Game.Core.Resource;
using Game.Core.Scene;
using Game.GameModule;
using Game.Module.Loading;
using LogFramework;
using UnityEngine;

namespace Game.Module.Player {
    public class PlayerArrow : MonoBehaviour {
        /// <summary>
        /// Extra multiplier on knockback in OnTriggerEnter2D; nothing shown changes it from 1.
        /// </summary>
        private float force = 1;
        public float attackValue = 1;
        WeaponType myType;
        /// <summary>
        /// True for arrows spawned by the split skill. These skip the auto skill, the click skill
        /// and the curArrow slot. Both StartFly overloads overwrite this default.
        /// </summary>
        bool splited = true;
        /// <summary>
        /// Launch velocity kept only to give the knockback direction on a hit; rotation and skills
        /// read the rigidbody's live velocity instead.
        /// </summary>
        Vector3 MoveSpeed;
        /// <summary>
        /// Loaded from attack_type_value. The split skill spawns one fewer arrow than this, and the
        /// explode skill passes it to WeaponExplode.
        /// </summary>
        int attackNumber = 3;
        float attackForce = 1;
        float dTime;
        Vector3 currentAngle;
        bool flyAble;
        Vector3 curForce;
        Collider2D myColloder;
        /// <summary>
        /// Local pose captured in Awake and restored by ResetPos.
        /// </summary>
        Vector3 myLocalPos;
        Quaternion myLocalRotation;
        Rigidbody2D myRig;
        Vector3 speed;
        float distance;
        /// <summary>
        /// Set once the arrow comes within 2 units of the other player on x; the meter then stays
        /// hidden for the rest of the flight.
        /// </summary>
        bool hideMeter;
        Transform myTransform;
        /// <summary>
        /// Set by the first skill, whether from a click or from AutoSkill, so a weapon fires its
        /// skill at most once.
        /// </summary>
        bool useSkill;
        /// <summary>
        /// Round of the current module, stored when the arrow lands in PVE or PVP.
        /// </summary>
        public int myRound;
        int weaponId;


        Transform tuowei;
        Transform kuangbao;
        Transform effectPos_T;

        private void Awake() {
            myColloder = GetComponent<Collider2D>();
            // The collider stays off until RestoreCollider runs, so no trigger can fire right at
            // launch.
            myColloder.enabled = false;
            myRig = GetComponent<Rigidbody2D>();
            myLocalPos = transform.localPosition;
            myLocalRotation = transform.localRotation;
            myTransform = transform;

            tuowei = myTransform.Find("tuowei");
            kuangbao = myTransform.Find("kuangbao");
            effectPos_T = myTransform.Find("e_pos");
        }

        void Init(int _weaponId) {
            weaponId = _weaponId;
            myType = (WeaponType)GameDataManager.Instance.weaponsDic[_weaponId].attack_type;
            attackNumber = GameDataManager.Instance.weaponsDic[_weaponId].attack_type_value;
            LogController.Log(this, "武器类型 " + myType + "          " + GameDataManager.Instance.weaponsDic[_weaponId].attack_type);
            // The table value is scaled by 0.01, so 150 gives a damage factor of 1.5, which is
            // passed to AddForce on a hit.
            attackValue = GameDataManager.Instance.weaponsDic[_weaponId].attack_value * 0.01f;
            attackForce = GameDataManager.Instance.weaponsDic[_weaponId].repel_distance * 1;
        }

        /// <summary>
        /// 开始飞行
        /// </summary>
        /// <param name="_direction">_direction.</param>
        public void StartFly(int _id, Vector3 _direction, bool _splited = false) {
            Init(_id);
            splited = _splited;
            // MoveSpeed is scaled by MaxArrowForce, while Fly gets _direction unscaled as the
            // velocity; here MoveSpeed only feeds the knockback direction.
            MoveSpeed = _direction * AppConst.MaxArrowForce;
            Fly(_direction);
            if (splited) {
                // Split arrows spawn in mid-air and enable their collider at once instead of
                // waiting for the delayed call that Fly schedules.
                RestoreCollider();
            }

            // Only main arrows in PVE get a skill timer; SkillContent ignores it if the flight has
            // already ended, and StopFly and OnDestroy cancel it.
            if (!_splited && AppSceneManager.Instance.CurrentSceneType == SceneType.PVEGameScene) {
                float time = Random.Range(0.5f, 4.5f);
                LogController.Log(this, "自动技能时间 " + time);
                Invoke("AutoSkill", time);
            }

        }

        void AutoSkill() {
            SkillContent();
        }

        public void UseTail(bool _active) {
            if (tuowei == null) {
                LogController.Log(this, "找不到");
                return;
            }
            tuowei.gameObject.SetActive(_active);
            // Shows or hides the normal trail and the fury effect together.
            kuangbao.gameObject.SetActive(_active);
        }


        private void OnDestroy() {
            CancelInvoke("AutoSkill");
        }

        /// <summary>
        /// 复合过的
        /// </summary>
        /// <param name="_direction">_direction.</param>
        /// <param name="_power">_power.</param>
        /// <param name="_isLeft">If set to <c>true</c> is left.</param>
        public void StartFly(int _id, Vector3 _direction, float _power, bool _isLeft, bool isFury) {
            Init(_id);
            splited = false;
            // The direction is first changed by the module's wind, then scaled by the throw power
            // and MaxArrowForce.
            MoveSpeed = GameModuleDataManager.Instance.CurrentGameModule().AfterWind(_direction) * _power * AppConst.MaxArrowForce;
            LogController.Log(this, "武器速度 " + MoveSpeed + "  武器位置" + transform.position +
            "武器原始速度 " + _direction);
            if (isFury) {
                // A fury throw shows the fury effect in place of the normal trail.
                tuowei.gameObject.SetActive(false);
                kuangbao.gameObject.SetActive(true);

            }
            // If the wind result cancels the velocity completely, the arrow falls back to half the
            // windless speed so it still moves.
            if (MoveSpeed.x == 0 && MoveSpeed.y == 0) {
                LogController.Log(this, "计算有误");
                MoveSpeed = _direction * _power * AppConst.MaxArrowForce * 0.5f;
            }
            Fly(MoveSpeed);
        }

        /// <summary>
        /// 开始飞了
        /// </summary>
        void Fly(Vector3 _direction) {
            // Turns the collider on after the module's ArcherTime delay.
            Invoke("RestoreCollider", GameModuleDataManager.Instance.CurrentGameModule().ArcherTime());
            myRig.velocity = _direction;
            myRig.gravityScale = AppConst.ArrowGravity;
            // Leftward flight mirrors the sprite on x; ToRotate depends on this flip to point the
            // nose the right way.
            if (Vector3.Dot(_direction, Vector3.right) < 0) {
                transform.localScale = new Vector3(-1, 1, 1);
            }
            flyAble = true;
            // Each flight, including each split arrow, reports one weapon to the module;
            // CollectWeapon reports its end, and the code treats splitNum of zero as all weapons
            // done.
            GameModuleDataManager.Instance.CurrentGameModule().WeaponSplit(1);

            if (!splited) {
                // Only the main arrow is stored as the module's curArrow; StopFly clears it.
                GameModuleDataManager.Instance.CurrentGameModule().curArrow = this;
            }
        }

        void RestoreCollider() {
            myColloder.enabled = true;
            // Sorting order is set to 0 when the collider turns on.
            GetComponent<SpriteRenderer>().sortingOrder = 0;
        }

        /// <summary>
        /// 回收了
        /// </summary>
        public void ResetPos() {
            LogController.Log(this, "重置位置");
            transform.localPosition = myLocalPos;
            transform.localRotation = myLocalRotation;
        }


        private void Update() {
            if (!flyAble) {
                return;
            }
            if (LoadingModule.Instance.isLoading) {
                return;
            }

            // Only the main arrow reacts to a click, and only once per flight. A click is down
            // for one frame, which may run no FixedUpdate step, so it is read here.
            if (Input.GetMouseButtonDown(0) && !useSkill && !splited) {
                UseSkill();
            }
        }

        private void FixedUpdate() {
            if (!flyAble) {
                return;
            }
            if (LoadingModule.Instance.isLoading) {
                return;
            }

            ToRotate();
            // Leaving the horizontal bounds ends the flight through OverTheScene; the return skips
            // the meter for a destroyed arrow.
            if (myTransform.position.x > AppConst.ArrowXMax || myTransform.position.x < AppConst.ArrowXMin) {
                OverTheScene();
                return;
            }
            if (!hideMeter) {
                // The reward game shows no distance meter.
                if (GameDataManager.Instance.curGameType != GameType.Game_Reward) {
                    distance = GameModuleDataManager.Instance.CurrentGameModule().anOtherPlayerPos.x - myTransform.position.x;
                    // With the other player at x 10 and the arrow at x 3, distance is 7 and the
                    // meter shows 7. At x 8.5 distance is 1.5, so the meter hides for good.
                    if (distance < 2 && distance > -2) {
                        GameModuleDataManager.Instance.CurrentGameModule().HideMeter();
                        hideMeter = true;
                    } else {
                        distance = distance > 0 ? distance : -1 * distance;
                        // The cast truncates, so a distance of 7.9 shows as 7.
                        GameModuleDataManager.Instance.CurrentGameModule().ShowMeter((int)distance);
                    }
                }
            }
        }

        void ToRotate() {
            var movePos = (Vector3)myRig.velocity;
            // A vertical velocity would divide by zero, so the last angle is kept.
            if (movePos.x == 0) {
                LogController.Log(this, "除数为0");
                return;
            }
            // Atan gives only -90 to 90 degrees. For a velocity of (-3, 3) it gives -45, whose
            // right vector points down-right; the x flip from Fly mirrors the sprite so it points
            // up-left along the path.
            float tangle = Mathf.Atan(movePos.y / movePos.x) * Mathf.Rad2Deg;
            myTransform.eulerAngles = new Vector3(0, 0, tangle);
        }

        void StopFly() {
            LogController.Log(this, "不飞了");
            // Turning off simulation freezes the body where it is; the arrow stays as a landed
            // object unless another path destroys it.
            myRig.simulated = false;
            flyAble = false;
            myColloder.enabled = false;
            if (!splited) {
                GameModuleDataManager.Instance.CurrentGameModule().curArrow = null;
            }

            if (AppSceneManager.Instance.CurrentSceneType == SceneType.GuideScene) {
                GuideGameModule.Instance.ToNextStep();
            }
            // Disabling the component stops Update and FixedUpdate for this arrow.
            this.enabled = false;
            CancelInvoke("AutoSkill");

        }

        /// <summary>
        /// 飞出去了
        /// </summary>
        void OverTheScene() {
            LogController.Log(this, "位置 " + transform.position);
            // An arrow leaving the scene still counts as collected, so the turn can finish with
            // splitNum at zero.
            GameModuleDataManager.Instance.CurrentGameModule().CollectWeapon();
            if (GameModuleDataManager.Instance.CurrentGameModule().splitNum == 0) {
                LogController.Log(this, "收集到足够数量");
                GameModuleDataManager.Instance.CurrentGameModule().LookatAnother(false);
            }
            StopFly();
            Destroy(gameObject);

        }

        private void OnTriggerEnter2D(Collider2D collision) {
            if (!flyAble) {
                return;
            }
            if (LoadingModule.Instance.isLoading) {
                return;
            }
            // Any trigger contact hides the trail effects, even one that then returns early as an
            // apple hit.
            UseTail(false);

            /// 碰到了盾牌
            if (collision.transform.CompareTag("Sheild")) {
                GameModuleDataManager.Instance.CurrentGameModule().AttackSheild();
                Destroy(gameObject);
            }

            ///碰到了玩家
            PlayerRigidbodyItem playerItem = collision.GetComponent<PlayerRigidbodyItem>();
            LogController.Log(this, collision.transform.name);
            // An explosive weapon explodes on any contact, and UseExplodeSkill destroys it.
            if (myType == WeaponType.Skill_Explode) {
                UseExplodeSkill();
            }

            if (GameDataManager.Instance.curGameType == GameType.Game_Reward) {
                var apple = collision.GetComponent<Apple>();
                // A normal weapon that hits an apple removes the apple and returns without
                // collecting or stopping, so the arrow keeps flying.
                if (apple != null) {
                    if (myType != WeaponType.Skill_Explode) {
                        LogController.Log(this, "打到苹果");
                        GameModuleSingleton<RewardGameModule>.Instance.AttackApple();
                        Destroy(apple.gameObject);
                        return;
                    }

                }
            }

            // An explosive weapon was already collected by UseExplodeSkill.
            if (myType != WeaponType.Skill_Explode) {
                GameModuleDataManager.Instance.CurrentGameModule().CollectWeapon();
            }
            if (myType == WeaponType.Skill_Explode) {
                //武器炸弹
            } else {
                if (playerItem != null) {
                    var soundPath = "Audios/FxSounds/Weapon/" + GameDataManager.Instance.weaponsDic[weaponId].weapon_file;
                    if (Resources.Load<AudioClip>(soundPath) == null) {
                        LogController.LogWorning(this, "没有这个资源 ");
                        MusicManager.Instance.PlayFxSound("Audios/FxSounds/hitperson");
                    } else {
                        MusicManager.Instance.PlayFxSound(soundPath);
                    }

                    GameModuleDataManager.Instance.CurrentGameModule().attacking = true;
                    //帮助写方向

                    Vector3 _direction = new Vector3(MoveSpeed.x, MoveSpeed.y * -1, MoveSpeed.z);

                    LogController.Log(this, "击中了     " + playerItem.transform.position + "                   " + transform.position);
                    // Push strength is force × MaxForce × 10 × attackForce along the normalized
                    // direction; with force 1 and repel_distance 2 that is 20 × MaxForce, with
                    // attackValue passed to AddForce.
                    playerItem.AddForce(_direction.normalized * force * AppConst.MaxForce * 10 * attackForce, gameObject, attackValue);
                    CreateEffect("Prefabs/effect/hit_fog", playerItem.transform.position);
                    // A hit deactivates the arrow rather than destroying it.
                    gameObject.SetActive(false);
                } else {
                    //这里是落地

                    // A weapon stopped by a shield is destroyed there: it does not land, and only
                    // the end of the turn below applies to it.
                    if (!collision.transform.CompareTag("Sheild")) {
                        MusicManager.Instance.PlayFxSound("Audios/FxSounds/hit");
                        CreateEffect("Prefabs/effect/hit_land", effectPos_T.position);
                        if (AppSceneManager.Instance.CurrentSceneType == SceneType.PVEGameScene || AppSceneManager.Instance.CurrentSceneType == SceneType.PVPGameScene) {
                            // In battle scenes a landed arrow records the current round and is
                            // handed to the module's list of ground arrows.
                            myRound = GameModuleDataManager.Instance.CurrentGameModule().round;
                            GameModuleDataManager.Instance.CurrentGameModule().AddGroundArrow(this);
                        }
                    }

                    // The last weapon to end its flight turns the camera with LookatAnother(false)
                    // and hides the meter.
                    if (GameModuleDataManager.Instance.CurrentGameModule().splitNum == 0) {
                        LogController.Log(this, "收集到足够数量");
                        GameModuleDataManager.Instance.CurrentGameModule().LookatAnother(false);
                        GameModuleDataManager.Instance.CurrentGameModule().HideMeter();
                    }
                }
            }

            StopFly();
         }

        #region 技能

        void SendUseSkill() {
            if (myType == WeaponType.Skill_None) {
                return;
            }


            // Sends the position, type and current velocity, so UseSkillResult can rebuild the
            // same state before the skill runs.
            GameModuleSingleton<PVPGameModule>.Instance.proxy.SendUseWeaponSkill(myTransform.position, (int)myType, myRig.velocity);
        }

        /// <summary>
        /// 使用技能结果
        /// </summary>
        public void UseSkillResult(Vector3 _pos, int _type, Vector3 _direction) {
            // The arrow is snapped to the sent position and velocity before the skill runs; _type
            // is not read, so the weapon's own type decides the skill.
            myTransform.position = _pos;
            myRig.velocity = _direction;
            ToRotate();

            SkillContent();
        }



        /// <summary>
        /// 使用技能
        /// </summary>
        void UseSkill() {
            // Only the player whose turn it is can fire the skill by click.
            if (useSkill || GameModuleDataManager.Instance.CurrentGameModule().AttackUserId != GameDataManager.Instance.UserId) {
                return;
            }

            if (!flyAble) {
                return;
            }
            useSkill = true;
            // In PVP the skill goes out through the proxy and runs only when UseSkillResult is
            // called; in other scenes it runs at once.
            if (AppSceneManager.Instance.CurrentSceneType == SceneType.PVPGameScene) {
                SendUseSkill();
            } else {
                SkillContent();
            }
        }

        void SkillContent() {
            if (!flyAble) {
                return;
            }
            // Setting the flag here also covers AutoSkill, so a later click does nothing.
            useSkill = true;
            LogController.Log(this, "ss"+myType);
            switch (myType) {
                case WeaponType.Skill_None:
                    break;
                case WeaponType.Skill_Split:
                    UseSplitSkill();
                    break;
                case WeaponType.Skill_Explode:
                    UseExplodeSkill();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 使用分裂技能
        /// </summary>
        void UseSplitSkill() {


            // The current arrow is kept, so attackNumber 4 adds 3 new arrows, giving 4 in all; the
            // offsets spread over steps of 30/num degrees.
            int num = attackNumber - 1;
            float _angle = 30f / num;
            float[] _angles = new float[num];
            // This builds symmetric offsets that skip zero. With num 2, middle is 0.5 and the angles
            // are +15 and -15. With num 3, middle is 1 and the angles are +30, -30 and -60, because
            // the middle index falls into the negative branch.
            float middle = (num - 1) / 2f;
            for (int i = 0; i < num; i++) {
                if (middle - i > 0) {
                    _angles[i] = (int)(middle - i + 1) * _angle;
                } else {
                    _angles[i] = (int)(middle - i - 1) * _angle;
                }
                // Each clone copies this arrow's rotation and scale, then turns by its offset.
                GameObject _go = Instantiate(gameObject);
                _go.transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + _angles[i]);
                // Each clone flies at 0.9 of the parent's current speed.
                float force = myRig.velocity.magnitude;
                MusicManager.Instance.PlayFxSound("Audios/FxSounds/split");
                CreateEffect("Prefabs/effect/Weapon/split", transform.position);
                // A clone of a leftward, mirrored arrow has a negative x scale, and its right
                // vector points backward, so the direction is reversed.
                if (_go.transform.localScale.x > 0) {
                    _go.GetComponent<PlayerArrow>().StartFly(weaponId, _go.transform.right * force * 0.9f, true);
                } else {
                    _go.GetComponent<PlayerArrow>().StartFly(weaponId, _go.transform.right * -1 * force * 0.9f, true);
                }
                
                LogController.Log(this, "分裂" + _go.transform.eulerAngles + transform.eulerAngles);
            }


        }

        /// <summary>
        /// 使用爆炸技能
        /// </summary>
        void UseExplodeSkill() {
            MusicManager.Instance.PlayFxSound("Audios/FxSounds/explode");
            // The exploding arrow reports its own collection and then destroys itself, so the hit
            // path in OnTriggerEnter2D does not collect it again.
            GameModuleDataManager.Instance.CurrentGameModule().CollectWeapon();
            // The explosion effect prefab is chosen by the weapon's weapon_file entry.
            var path = string.Format("Prefabs/effect/Weapon/{0}", GameDataManager.Instance.weaponsDic[weaponId].weapon_file);
            CreateEffect(path, transform.position);

            // The module gets the explosion point and attackNumber.
            GameModuleDataManager.Instance.CurrentGameModule().WeaponExplode(transform.position, attackNumber);

            Destroy(gameObject);
        }
        #endregion

        void CreateEffect(string fileName, Vector3 _pos) {
            // Loading is asynchronous through the callback; the effect spawns at the position
            // captured at call time, with no rotation.
            ResourcesManager.Instance.LoadAsset(fileName, (GameObject go) => {
                Instantiate(go, _pos, Quaternion.identity);
            });
        }
    }
}
