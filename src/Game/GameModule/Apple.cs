/*
 * Holds an apple's type and 2D rigidbody; Start turns gravity off until UseGravity, which needs
 * Start to have run first, sets its scale to one.
 */
using UnityEngine;

namespace Game.GameModule{
    public class Apple : MonoBehaviour
    {
        private Rigidbody2D myRig;
        public AppleType myType;
        // Use this for initialization
        void Start()
        {
            myRig = GetComponent<Rigidbody2D>();
            myRig.gravityScale = 0f;
        }

        public void UseGravity()
        {
            myRig.gravityScale = 1f;
        }

        public void SetType(AppleType _type)
        {
            myType = _type;
        }
    }
}
