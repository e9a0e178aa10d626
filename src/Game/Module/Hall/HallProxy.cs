/*
 * Sends a start-matching request over GameSocket and handles the reply. StartMatching registers
 * StartMatchResponse for command 5 before sending command 4 with the user id, so the handler is
 * already in place when the reply comes. On a success code, the parsed response and its IsComputer
 * flag go to GameModuleDataManager.SetPersonData.
 */
using Game.Core.GameData;
using Game.Core.Net;
using Game.GameModule;
using LogFramework;
using Msg;
using Google.Protobuf;
using UnityEngine.SceneManagement;
using Game.Core.Scene;
using Game.Core.PopupMessage;
using Game.Core.Const;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

namespace Game.Module.Hall
{
    public class HallProxy : IProxy
    {
        /// <summary>
        /// 添加回调监听事件
        /// </summary>
        public void ProxyAddListener()
        {

        }
        #region 匹配
        /// <summary>
        /// 开始匹配
        /// </summary>
        public void StartMatching()
        {
            StartMatchingReq startMatchingReq = new StartMatchingReq()
            {
                UserId = Singleton<GameDataManager>.Instance.UserId
            };
            Singleton<GameSocket>.Instance.AddListener(5, StartMatchResponse);
            Singleton<GameSocket>.Instance.Send(4, startMatchingReq);
        }

        /// <summary>
        /// 开始匹配回调
        /// </summary>
        void StartMatchResponse(ushort cmdID, GameResponse resp)
        {
            // Guards against being invoked for another command: anything other than 5 logs an
            // error and is dropped.
            if (cmdID != 5)
            {
                LogController.LogError(this, "消息指令出错");
                return;
            }

            var startMatchingRes = StartMatchingRes.Parser.ParseFrom(resp.ProtobufBody);
            LogController.Log(this, startMatchingRes.ToString(), ColorType.Green);
            // A non-success code is only logged by the line above and leads to no further action.
            if (startMatchingRes.Code == ErrorConst.Success)
            {
                Singleton<GameModuleDataManager>.Instance.SetPersonData(
                    startMatchingRes.IsComputer, startMatchingRes);
            }
        }
       
        #endregion
    }
}
