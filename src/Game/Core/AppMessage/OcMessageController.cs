using System.Runtime.InteropServices;

using UnityEngine;
using LogFramework;
using Game.Core.PopupMessage;

namespace Game.Core.AppMessage
{
    public class OcMessageController : MonoSingleton<OcMessageController>
    {
        [DllImport("__Internal")]
        private static extern void InitIAPManager();

        [DllImport("__Internal")]
        private static extern bool IsProductAvailable();

        [DllImport("__Internal")]
        private static extern void RequstProductInfo(string s);

        [DllImport("__Internal")]
        private static extern void BuyProduct(string s);
        [DllImport("__Internal")]
        private static extern int GetBatteryLevel();//读取ios电量
        [DllImport("__Internal")]
        private static extern int GetBatteryState();//读取ios充电状态
        [DllImport("__Internal")]
        private static extern int GetIOSWifiSignal();//读取wifi状态
        [DllImport("__Internal")]
        private static extern int DeviceIsIphoneX();//是否是异性全面屏
        [DllImport("__Internal")]
        private static extern int _copyTextToClipboard(string s);
        [DllImport("__Internal")]
        private static extern void _HasAudioAuth();
        [DllImport("__Internal")]
        private static extern void SettingAvaterFormiOS(string pstrObjectName, string pstrFuncName, string pstrFileName);
        [DllImport("__Internal")]
        private static extern void IosBuyDiamondWithWechat(string s);
        [DllImport("__Internal")]
        private static extern void _GotoWechat();
        

        private void Awake() {
            base.Awake();
            DontDestroyOnLoad(this.gameObject);
        }
        /// <summary>
        /// 内购
        /// </summary>
        /// <param name="_id"></param>
        public void IosBuyGood(string _id) {
            LogController.Log(this, "[OcMessageController] 内购商品id ==>>" + _id);
            if (!IsProductAvailable()) {
                LogController.Log(this, "[OcMessageController]IAP not enabled不能内购");
                return;
            }
            BuyProduct(_id);
        }

        public void AskAudioAuth()
        {
            _HasAudioAuth();
        }
        /// <summary>
        /// 微信支付回调
        /// </summary>
        /// <param name="_info"></param>
        void WechatPayCallback(string _info) {
          
        }

        public void IosOpenPhoto(string pstrFileName)
        {
            SettingAvaterFormiOS("AppMessage", "SetAboutPhotoCallback", pstrFileName);
        }

        void SetAboutPhotoCallback(string _result)
        {
            Debug.LogWarning("[OcMessageControlller]  收到相册回调" + _result);
            if (_result=="error")
            {
                PopupMessageManager.Instance.ShowTip("获取图片失败", TipPosition.Middle, 0.5f);
                
            }
            else
            {
              
            }
            
        }
        /// <summary>
        /// 游戏通知
        /// </summary>
        /// <param name="_tip"></param>
        void ShowGameTip(string _tip) {
            PopupMessageManager.Instance.ShowTip(_tip, TipPosition.Middle, 0.5f);
        }

        public  void HasNoAuth(string _s)
        {
            Debug.LogWarning("[AppmesageController]没权限");
        }

        void ShowProductList(string s) {//解析商品信息    
            LogController.Log(this, "[OcMessageController] 得到ios消息 ==>>商品信息" + s);
        }

        void ProvideContent(string s) {//初始化分发商品
            LogController.Log(this, "[OcMessageController]商品回执 买到什么 : " + s);
        }

        void GotProductInfo(string _info) {
            LogController.Log(this, "[OcMessageController]订单信息 : " + _info);
        }

        void PayFailed(string _value) {
            LogController.Log(this, "[OcMessageController] ==>> 交易失败 " + _value);
            if (_value == string.Empty) {
                PopupMessageManager.Instance.ShowTip("交易失败", TipPosition.Middle, 0.5f);
#if UNITY_ANDROID
                LogController.Log(this, "[Appmessage]安卓的微信支付交易失败或者取消");
#endif
            }
            else {
                PopupMessageManager.Instance.ShowTip(_value, TipPosition.Middle, 0.5f);
            }
        }

        void Start() {
        }

        /// <summary>
        /// 获取电量
        /// </summary>
        /// <returns>The battery number.</returns>
        public int GetBatteryNum() {
            int temp = GetBatteryLevel();
            if (temp < 0)
            {
                return -1;
            }
            else {
                return temp;
            }
        }
        /// <summary>
        /// 获取是否充电状态
        /// </summary>
        /// <returns>The battery status.</returns>
        public int GetBatteryStatus() {
            return GetBatteryState();
        }
        /// <summary>
        /// 获取wifi状态
        /// </summary>
        /// <returns>The wifi number.</returns>
        public int GetWifiNum() {
            switch (GetIOSWifiSignal()) {
                case 0:return 0;
                case 1:return 1;
                case 2:return 3;
                case 3:return 5;
                default:
                    return 0;
            }
        }

        public bool IosDeviceIsIphoneX()
        {
            if (DeviceIsIphoneX() == 1)
            {
                return true;
            }
            return false;
        }

        public void CopyToClipboard(string _value) {
            _copyTextToClipboard(_value);

            PopupMessageManager.Instance.ShowTip("复制成功", TipPosition.Middle, 0.5f);
        }

        public void IosGotoWechat() {
            _GotoWechat();
        }

        public void BuyDiamondWithWechatForIos(string _data) {
            IosBuyDiamondWithWechat(_data);
        }
    }
}
