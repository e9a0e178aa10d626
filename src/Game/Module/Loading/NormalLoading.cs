/*
 * Spins rotateImage around its z axis at 360 degrees per second, one full turn each second
 * whatever the frame rate.
 */
using UnityEngine;
using Game.Module.Login;

namespace Game.Module.Loading
{
    public class NormalLoading : MonoBehaviour
    {
        public Transform rotateImage;
        private void Start()
        {
        }

        private void Update()
        {
            rotateImage.Rotate(Vector3.forward * Time.deltaTime * 360);
        }
    }

}
