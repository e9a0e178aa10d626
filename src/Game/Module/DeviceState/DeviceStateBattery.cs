/*
 * Shows the Android battery state: reads the level and charging state at Start and then every
 * second, shows one of three coloured bars filled to the level, and toggles the charging icon.
 */
using Game.Core.DeviceInfo;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Module.DeviceState
{
    /// <summary>
    /// 安卓电量的显示
    /// </summary>
    public class DeviceStateBattery : MonoBehaviour
    {
        [SerializeField] private Image chargingImage;

        [SerializeField] private Image batteryRed;
        [SerializeField] private Image batteryYellow;
        [SerializeField] private Image batteryGreen;

        private int batteryLevel;
        private bool isCharging;

        private void Start()
        {
            RefreshBattery();
            // InvokeRepeating finds the method by its name string, so renaming RefreshBattery
            // would silently stop the updates. The direct call before it avoids a one-second
            // blank.
            InvokeRepeating("RefreshBattery", 1, 1);
        }

        private void RefreshBattery()
        {
            batteryLevel = DeviceInfoManager.Instance.GetAndroidBatteryLevel();
            // Only a state value of 1 counts as charging.
            isCharging = DeviceInfoManager.Instance.GetAndroidBatteryState() == 1;

            RefreshUI();
        }

        private void RefreshUI()
        {
            // Level 42 gives a fill of 0.42 on the green bar. Levels up to 15 use red, 16 to 30
            // use yellow, and anything higher uses green.
            float fill = batteryLevel / 100f;
            if (batteryLevel <= 15)
            {
                EnableOneImage(batteryRed, fill);
            }
            else if (batteryLevel <= 30)
            {
                EnableOneImage(batteryYellow, fill);
            }
            else
            {
                EnableOneImage(batteryGreen, fill);
            }

            chargingImage.enabled = isCharging;
        }

        private void EnableOneImage(Image image, float fill)
        {
            // All three bars are hidden first, so only the chosen one is visible.
            batteryRed.enabled = false;
            batteryYellow.enabled = false;
            batteryGreen.enabled = false;

            image.enabled = true;
            image.fillAmount = fill;
        }

        private void OnDestroy()
        {
            // Stops the repeating call that Start set up.
            CancelInvoke("RefreshBattery");
        }
    }
}
