/*
 * Configures one physics piece of the player ragdoll and switches it between free physics and
 * posed modes. Awake records the piece's starting local pose and sets drag, gravity and a
 * layer-based mass. SetMyState then chooses which of collider, rigidbody simulation and hinge are
 * active for an AnimationType, and SetRigEnable restores the recorded pose whenever physics is
 * turned off. AddForce handles an arrow hit: it asks the root PlayerRigController to stick the
 * arrow and switch the rig to Animation_None, works out damage from the part hit, and pushes this
 * piece with an impulse.
 */
using LogFramework;
using Game.Core;
using Game.Core.Const;
using Game.GameModule;
using Game.Core.Scene;
using UnityEngine;

namespace Game.Module.Player {
    /// <summary>
    /// 玩家刚体小块
    /// </summary>
    public class PlayerRigidbodyItem : MonoBehaviour {
        private Rigidbody2D myRig;
        private Collider2D myCollider;
        private HingeJoint2D myJoint;
        /// <summary>
        /// Local pose captured in Awake; ResetMyPos and SetRigEnable(false) snap the piece back to
        /// it.
        /// </summary>
        private Quaternion myRotation;
        private Vector3 myPos;

        private Transform myTransform;

        /// <summary>
        /// Selects the damage values in AddForce: Body_Head and Body_Body have their own, and any
        /// other type uses the foot values.
        /// </summary>
        [HideInInspector]
        public BodyType myBodyType = BodyType.Body_Body;

        private PlayerRigController clr;
        private int myLayer;

        private void Awake() {
            myTransform = transform;
            myRig = GetComponent<Rigidbody2D>();
            myJoint = GetComponent<HingeJoint2D>();
            myCollider = GetComponent<Collider2D>();
            myRotation = myTransform.localRotation;
            myPos = myTransform.localPosition;
            myRig.drag = AppConst.lineDrag;
            myRig.angularDrag = 0.2f;
            myRig.gravityScale = 2f;
            myLayer = this.gameObject.layer;
            SetMass();
        }

        /// <summary>
        /// Layer 12 gets mass 2, layer 13 gets mass 3 and every other layer gets mass 8; myLayer
        /// must be set before this runs, as Awake does.
        /// </summary>
        private void SetMass() {
            switch (myLayer) {
                default:
                    myRig.mass = 8;
                    break;
                case 12:
                    myRig.mass = 2;
                    break;
                case 13:
                    myRig.mass = 3;
                    break;
            }
        }

        public void ResetMyPos() {
            myTransform.localRotation = myRotation;
            myTransform.localPosition = myPos;
        }

        /// <summary>
        /// Turning physics off zeroes gravity and restores the recorded pose, while turning it on
        /// restores gravity 2 and a solid collider. Both paths stop the body and set angular drag
        /// to 10, replacing the 0.2 from Awake.
        /// </summary>
        private void SetRigEnable(bool _active) {
            if (_active) {
                myRig.gravityScale = 2f;
                myCollider.isTrigger = false;
            } else {
                myRig.gravityScale = 0;
                ResetMyPos();
            }
            myRig.velocity = Vector2.zero;
            myRig.simulated = _active;
            myRig.angularDrag = 10f;
            myJoint.enabled = _active;
        }

        public void SetSimulated() {
            myCollider.isTrigger = true;
            myRig.simulated = true;
            myRig.simulated = true;
        }

        /// <summary>
        /// Types other than these four leave the piece unchanged.
        /// </summary>
        public void SetMyState(AnimationType _type) {
            if (_type == AnimationType.Animation_None) {
                this.myCollider.enabled = true;
                this.myCollider.isTrigger = false;
                SetRigEnable(true);
            } else if (_type == AnimationType.Animation_Rotate) {
                SetRigEnable(false);
                this.myCollider.enabled = false;
            } else if (_type == AnimationType.Animation_All) {
                SetRigEnable(false);
                this.myCollider.enabled = true;
                this.myCollider.isTrigger = true;
            } else if (_type == AnimationType.Animation_Base) {
                this.myCollider.enabled = true;
                // SetSimulated must come after SetRigEnable(false), which clears simulated; the
                // result is a simulated trigger collider with gravity 0 and the hinge off.
                SetRigEnable(false);
                SetSimulated();  
            }
        }

        /// <summary>
        /// 添加力方法
        /// </summary>
        /// <param name="_force"></param>
        public void AddForce(Vector3 _force, GameObject _arrow, float _attack) {
            // The controller is looked up from the hierarchy root on each hit and kept in clr.
            clr = transform.root.GetComponent<PlayerRigController>();
            clr.StickArrow(_arrow);
            clr.SetAllRigidbody(AnimationType.Animation_None);

            int _harm = 0; int _code = 0;
            if (myBodyType == BodyType.Body_Head) {
                _harm = AppConst.HeadHarm;
                _code = AppConst.HeadCode;
            } else if (myBodyType == BodyType.Body_Body) {
                _harm = AppConst.BodyHarm;
                _code = AppConst.BodyCode;
            } else {
                _harm = AppConst.FootHarm;
                _code = AppConst.FootCode;
            }
            // Example: harm 10, ShowAngle 30, ShowForce 0.5 and attack 1 give 10 * (1 + 30 * 0.5 *
            // 0.01) * 1 = 11.5, and LoseHp receives 11 after the int cast.
            float _value = _harm * (1 + GameModuleDataManager.Instance.CurrentGameModule().ShowAngle * GameModuleDataManager.Instance.CurrentGameModule().ShowForce * 0.01f) * _attack;

            LogFramework.LogController.Log(this, string.Format("伤害{0}角度{1}力度{2}，推力{3}, 攻击系数{4}，击中部位伤害{5}", _value, GameModuleDataManager.Instance.CurrentGameModule().ShowAngle, GameModuleDataManager.Instance.CurrentGameModule().ShowForce, _force, _attack, _harm));

            // HP is reduced only when the controller's isShield is false; a shielded hit still
            // attaches the arrow and applies the impulse.
            if (!clr.isShield == true) {
                GameModuleDataManager.Instance.CurrentGameModule().LoseHp((int)_value, _code);
            }
            _arrow.transform.SetParent(transform);
            myRig.AddForce(_force, ForceMode2D.Impulse);
        }

        /// <summary>
        /// 停止陷阱
        /// </summary>
        public void InTrap() {
            clr = transform.root.GetComponent<PlayerRigController>();

            clr.InTrap();
        }

        /// <summary>
        /// 铰链
        /// </summary>
        /// <param name="_left"></param>
        public void SetHinge(bool _left) {
            string str = transform.name;
            if (str == "arm" || str == "arm (1)" || str == "leg" || str == "leg (1)") {
                HingeJoint2D hinge = transform.GetComponent<HingeJoint2D>();
                hinge.useLimits = false;
            }
        }
    }
}
