/*
 * Meets IPanel with empty show and hide methods, so the panel keeps its loaded state, and IsOpen
 * is only stored.
 */
using UnityEngine;

namespace Game.Module.DeviceState
{
    public class DeviceStatePanel : MonoBehaviour, IPanel
    {
        public bool IsOpen { get; set; }

        public void HidePanel(bool destroyAfterAnimation = true)
        {
            
        }

        public void ShowPanel()
        {
           
        }
    }
}
