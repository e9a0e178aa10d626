/*
 * Sends socket messages for login and heartbeat and routes their replies. Login sends the source
 * together with the UserId that the HTTP login stored in GameDataManager, and OnLogin parses the
 * reply and calls LoginModule.LoginSuccess or LoginFail. SendHeart sends a keep-alive request
 * whose reply handler does nothing.
 */
using Game.Core;
using Game.Core.Net;
using Game.Core.Scene;
using Msg;
using UnityEngine;
using Game.Core.Const;
using Google.Protobuf;
using Game.Core.GameData;
using Game.Core.Event;

namespace Game.Module.Login
{
    public class LoginProxy : IProxy
    {
        /// <summary>
        /// 添加监听
        /// </summary>
        public void ProxyAddListener()
        {
        }

        /// <summary>
        /// 用户信息验证登录
        /// </summary>
        /// <param name="_source">登录来源</param>
        public void Login(string _source)
        {
            LoginReq loginReq = new LoginReq();
            loginReq.Source = _source;
            // Depends on the HTTP login having run first, because UserId is read from
            // GameDataManager.
            loginReq.UserId = Singleton<GameDataManager>.Instance.UserId;

            Singleton<GameSocket>.Instance.Send(2, loginReq, 3, OnLogin);
        }

        private void OnLogin(ushort cmdID, GameResponse resp)
        {
            // The body is parsed as LoginRes; any Code other than ErrorConst.Success counts as
            // failure, and LoginFail logs out.
            LoginRes loginRes = LoginRes.Descriptor.Parser.ParseFrom(resp.ProtobufBody) as LoginRes;
            LogFramework.LogController.Log(this, loginRes.ToString());
            
            if (loginRes.Code == ErrorConst.Success)
            {
                //登陆成功
                Singleton<LoginModule>.Instance.LoginSuccess();
            }
            else
            {
                Singleton<LoginModule>.Instance.LoginFail();
            }
        }

        public void SendHeart()
        {
            // 使用有返回的心跳
            KeepAliveReq heartReq = new KeepAliveReq();
            // Every heartbeat carries Alive = 1 and expects its reply at OnGetHeart.
            heartReq.Alive = 1;
            Singleton<GameSocket>.Instance.Send(0, heartReq, 1, OnGetHeart);
        }

        private void OnGetHeart(ushort cmdID, GameResponse resp)
        {
        }
        private void LoginError(ushort cmdID, GameResponse resp)
        {
        }
        #region 测试用


        public void SendTest()
        {
        }

        private void OnGetTest(ushort cmdID, GameResponse resp)
        {
        }
        #endregion
    }
}
