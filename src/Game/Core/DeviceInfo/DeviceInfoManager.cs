/*
 * Reads battery level, battery state, WiFi strength and phone signal strength for the device. The
 * Android getters call static Java methods on two helper classes in one package through
 * AndroidJavaObject. The iOS getters ask OcMessageController, except for phone signal strength,
 * which is a constant.
 */
using UnityEngine;
using Game.Core.AppMessage;

namespace Game.Core.DeviceInfo
{
    public class DeviceInfoManager : Singleton<DeviceInfoManager>
    {
        private const string ToolPackageName = "com.unitytool.deviceinfo";
        private const string BatteryToolClassName = "BatteryTool";
        private const string BatteryStateMethodName = "BatteryState";
        private const string BatteryLevelMethodName = "BatteryLevel";

        private const string SignalToolClassName = "SignalTool";
        private const string WifiStrengthMethodName = "GetWIFISignalStrength";
        private const string SignalStrengthMethodName = "GetTeleSignalStrength";
        public DeviceInfoManager()
        {
        }

        /// <summary> 获取Android电量等级 </summary>
        public int GetAndroidBatteryLevel()
        {
            return CallStaticAndroidMethod<int>(ToolPackageName, BatteryToolClassName, BatteryLevelMethodName);
        }

        /// <summary> 获取Android电池当前状态 </summary>
        public int GetAndroidBatteryState()
        {
            return CallStaticAndroidMethod<int>(ToolPackageName, BatteryToolClassName, BatteryStateMethodName);
        }

        /// <summary> 获取Android无线信号强度 </summary>
        public int GetAndroidWifiStrength()
        {
            return CallStaticAndroidMethod<int>(ToolPackageName, SignalToolClassName, WifiStrengthMethodName);
        }

        /// <summary> 获取Android手机信号强度 </summary>
        public int GetAndroidSingalStrength()
        {
            return CallStaticAndroidMethod<int>(ToolPackageName, SignalToolClassName, SignalStrengthMethodName);
        }


        /// <summary>
        /// Joins the package and class names into a fully qualified Java name, for example the
        /// package constant followed by ".BatteryTool", creates an instance of that class and
        /// invokes the named static method through it. Any exception, such as a missing class, is
        /// logged as a warning and default(T) is returned, so the int getters report 0 on failure.
        /// </summary>
        private T CallStaticAndroidMethod<T>(string packageName, string className, string methodName)
        {
            try
            {
                // The using declaration releases the Java object's reference when the try block
                // exits, including on return.
                string fullClassName = packageName + "." + className;
                using AndroidJavaObject androidClass = new AndroidJavaObject(fullClassName);
                return androidClass.CallStatic<T>(methodName);
            }
            catch (System.Exception ex)
            {
                Debug.LogWarning(ex.Message);
            }

            return default;
        }


        /// <summary> 获取iOS电量等级 </summary>
        public int GetIosBatteryLevel()
        {
            return OcMessageController.Instance.GetBatteryNum();
        }

        /// <summary>
        /// Returns -1 on every call instead of querying the device.
        /// </summary>
        public int GetIOSSingalStrength()
        {
            //ios没有信号强度
            return -1;
        }

        /// <summary> 获取iOS电池状态 </summary>
        public int GetIOSBatteryState()
        {
            // The native status is shifted down by one, so a status of 1 becomes 0 and 2 becomes
            // 1.
            return OcMessageController.Instance.GetBatteryStatus() - 1;
        }

        /// <summary> 获取iOS无线信号强度 </summary>
        public int GetIOSWifiStrength()
        {
            return OcMessageController.Instance.GetWifiNum();
        }
    }
}
