/*
 * Turns a pointer drag into the aim and power of a shot during the local player's turn and poses
 * the character to match. Update polls mouse and touch only while isMyRound is set: a press that
 * is not over UI starts aiming, holding feeds WhenPointMove the vector from the current pointer
 * back to the press point, and release calls PointUp. WhenPointMove mirrors the character, rotates
 * and lowers its body bone, and reports angle and force to the current game module. PointUp fires
 * through PlayerRigController in PVE, reward and guide scenes, or sends the throw to the PVP
 * proxy, and then ends the turn.
 */
using LogFramework;
using Game.GameModule;
using Game.Core.Scene;
using Game.Core;
using Game.Core.Const;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine;

namespace Game.Module.Player {
    public class PlayerRotate : MonoBehaviour {
        private bool isMyRound;
        private bool toRight = true;

        private bool rotatable;
        private Vector3 lastPoint = Vector3.zero;
        private Vector3 curDirection;

        private PlayerRigController myRigController;
        private Transform myTransform;


        private float moveValue_y = 0.4f;
        private Transform body_T;
        private Vector3 bodyPos;
        private Vector3 bodyAngle;
        
        /// <summary>
        /// The sign of x scale picks the facing: leftScale keeps the character as built, and
        /// rightScale mirrors it.
        /// </summary>
        private Vector3 leftScale = new Vector3(AppConst.playerScale, AppConst.playerScale, 1);
        private Vector3 rightScale = new Vector3(-1 * AppConst.playerScale, AppConst.playerScale, 1);
        private float showAngle;
        private float showForce;
        private void Awake() {
            myTransform = transform;
            // Needs a child named "body bone"; its starting local position and angles are the base
            // that the aiming pose is added to.
            body_T = transform.Find("body bone");
            myRigController = this.GetComponent<PlayerRigController>();
            bodyPos = body_T.localPosition;
            bodyAngle = body_T.localEulerAngles;
            // Input is ignored until SetMyRound(true) hands this player a turn.
            SetMyRound(false);
        }

        private void Update() {
            if (isMyRound) {
                if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)) {
                    // -1 is the mouse pointer id for IsPointerOverGameObject when no touch is
                    // active, so a press on a UI element does not start aiming.
                    int pointerId = Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1;
                    if (EventSystem.current.IsPointerOverGameObject(pointerId)) {
                        return;
                    }
                    PointDown();
                }
                if (Input.GetMouseButton(0) && rotatable) {
                    // The direction is the press point minus the current pointer, so it points
                    // opposite to the drag.
                    WhenPointMove(lastPoint - Input.mousePosition);
                    if (AppSceneManager.Instance.CurrentSceneType == SceneType.PVPGameScene) {
                        // In PVP the aim is sent only on frames whose count is a multiple of 5.
                        if (Time.frameCount % 5 == 0) {
                            GameModuleSingleton<PVPGameModule>.Instance.proxy.SendChangeAngle(curDirection, showForce);
                        }
                    }
                }
                if (Input.GetMouseButtonUp(0)) {
                    PointUp();
                }
            }
        }

        public void SetMyRound(bool _active) {
            isMyRound = _active;
        }

        public void PointDown() {
            // The press point is stored even outside the player's turn, but only a turn enables
            // rotatable.
            lastPoint = Input.mousePosition;
            if (isMyRound == true) {
                rotatable = true;
                if (AppSceneManager.Instance.CurrentSceneType == SceneType.GuideScene) {
                    if (GuideGameModule.Instance.guide_mu == 1) {
                        GuideGameModule.Instance.ToNextStep();
                    }
                }
            }
        }

        public void PointUp() {
            // Any exception while reading the current game module ends the release with nothing
            // done, as does a finished game.
            try {
                if (Singleton<GameModuleDataManager>.Instance.CurrentGameModule().curGameState == GameState.Game_End) {
                    LogController.Log(this, "游戏已经结束");
                    return;
                }
            } catch {
                return;
            }
            
            if (rotatable == true) {
                // A zero direction counts as a tap: rotatable stays true and the turn goes on, so
                // the player can drag again.
                if (curDirection.magnitude == 0) {
                    Debug.LogWarning("就是点了一下");
                    if (AppSceneManager.Instance.CurrentSceneType == SceneType.GuideScene) {
                        GuideGameModule.Instance.ShowStep1_3();
                    }
                    return;
                }
                // Clearing isMyRound stops Update from polling, so each turn fires only one shot.
                if (isMyRound == true) {
                    rotatable = false;
                    SetMyRound(false);
                }
                
                if (AppSceneManager.Instance.CurrentSceneType == SceneType.GuideScene) {
                    GuideGameModule.Instance.HideTips();
                    myRigController.Archery(curDirection, showForce);
                }
                // The guide check above is keyed to a different scene type, so at most one of the
                // guide, local and PVP shots runs.
                if (AppSceneManager.Instance.CurrentSceneType == SceneType.PVEGameScene || AppSceneManager.Instance.CurrentSceneType == SceneType.RewardGameScene) {
                    myRigController.Archery(curDirection, showForce);
                } else if (AppSceneManager.Instance.CurrentSceneType == SceneType.PVPGameScene) {
                    GameModuleSingleton<PVPGameModule>.Instance.proxy.SendThrowWeapon(curDirection, showForce);
                }

                Singleton<GameModuleDataManager>.Instance.CurrentGameModule().HideAngle();
            }
        }

        public void SetRight(bool _right) {
            this.toRight = _right;
        }

        /// <summary>
        /// A drag shorter than 100 pixels leaves no direction, so PointUp takes it as a tap.
        /// </summary>
        private void WhenPointMove(Vector3 _curDirection) {
            curDirection = _curDirection;
            float _val = curDirection.magnitude;
            
            if (_val < 100) {
                //滑动距离太短，不处理
                curDirection = Vector3.zero;
                return;
            }

            // Force is the pointer's distance from the press point, capped at 200 pixels and
            // scaled by 0.005. For example, 150 pixels give 0.75 and anything past 200 gives 1. It
            // comes from the pointer positions, not from the argument.
            showForce = Mathf.Clamp(Vector3.Distance(lastPoint, Input.mousePosition), 0, 200f) * 0.005f;
            if (isMyRound == true) {
                Singleton<GameModuleDataManager>.Instance.CurrentGameModule().SetCameraSize(showForce);
            }
            
            curDirection.Normalize();
            float _pullValue = Vector3.Dot(curDirection, Vector3.right);
            float _angle;

            // showAngle is measured from the side set by SetRight and is positive when the aim
            // points up. For a direction of (-0.6, 0.8) it is about 127 with toRight true and
            // about 53 with toRight false.
            if (toRight == true)
                _angle = Vector3.Angle(curDirection, Vector3.right);
            else
                _angle = Vector3.Angle(curDirection, Vector3.left);

            _angle *= Mathf.Sign(Vector3.Dot(curDirection, Vector3.up));
            showAngle = _angle;
            // The pose uses the direction's own x instead: a rightward aim keeps leftScale and
            // measures from right, while a leftward one mirrors the character and measures from
            // left.
            if (_pullValue > 0) {
                myTransform.localScale = leftScale;

                _angle = Vector3.Angle(curDirection, Vector3.right);
                _angle *= Mathf.Sign(Vector3.Dot(curDirection, Vector3.up));
                body_T.localEulerAngles = bodyAngle + new Vector3(0, 0, _angle);

                // The body sinks as the aim turns from horizontal toward vertical: x = 1 gives no
                // offset, and x = 0.5 lowers it by 0.2 in local y.
                body_T.localPosition = bodyPos + Vector3.up * (_pullValue - 1) * moveValue_y;

            } else {
                myTransform.localScale = rightScale;

                _angle = Vector3.Angle(curDirection, Vector3.left);
                _angle *= Mathf.Sign(Vector3.Dot(curDirection, Vector3.up));
                body_T.localEulerAngles = bodyAngle + new Vector3(0, 0, _angle);

                // Mirror of the offset above: x = -1 gives no offset, and x near 0 lowers the body
                // by about 0.4.
                body_T.localPosition = bodyPos + -1 * Vector3.up * (_pullValue + 1) * moveValue_y;
            }
            Singleton<GameModuleDataManager>.Instance.CurrentGameModule().SetAngleAndForce(showAngle, showForce);
        }

        /// <summary>
        /// Aims through the same path as a drag; in the PVE scene it also widens the camera to its
        /// maximum.
        /// </summary>
        public void AutoRotate(Vector3 _direction) {
            // The scaling by 200 is well over the minimum drag length, so a unit direction that
            // rounds a little short is never skipped.
            WhenPointMove(_direction * 200);
            if (AppSceneManager.Instance.CurrentSceneType == SceneType.PVEGameScene) {
                Singleton<GameModuleDataManager>.Instance.CurrentGameModule().ChangeCameraSizeToMax();
            }
        }
    }
}
