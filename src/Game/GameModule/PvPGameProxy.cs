/*
 * Connects the PvP match to the game socket in both directions. Send methods build a protobuf
 * request and send it under a fixed command ID. Handlers registered in ProxyAddListener parse the
 * matching broadcast and pass its fields to the PVPGameModule singleton. Requests and broadcasts
 * mostly pair up, for example 14 out and 15 back for a weapon change; 18 and 19 only arrive. The
 * class keeps no state of its own, so the only required order is that ProxyAddListener runs before
 * any broadcast is expected.
 */
using UnityEngine;
using System;
using LogFramework;
using Msg;
using Game.Core.Net;
using Google.Protobuf;
using Game.Core.GameData;

namespace Game.GameModule
{
    public class PvPGameProxy : IProxy
    {
        /// <summary>
        /// Every Notify handler below is reached only through these registrations, so a broadcast
        /// arriving before this call has no handler here.
        /// </summary>
        public void ProxyAddListener()
        {
            LogController.Log(this, "添加监听");
            GameSocket.Instance.AddListener(9, GameUserReadyBroadcast);
            GameSocket.Instance.AddListener(18, NotifyGameStart);
            GameSocket.Instance.AddListener(15, NotifyChangeWeapon);
            GameSocket.Instance.AddListener(11, NotifyChangeAngle);
            GameSocket.Instance.AddListener(13, NotifyThrowWeapon);
            GameSocket.Instance.AddListener(17, NotifyWeapEnd);
            GameSocket.Instance.AddListener(19, NotifyGameEnd);
            GameSocket.Instance.AddListener(22, NotifyPos);
            GameSocket.Instance.AddListener(24, NotifyUseWeaponSkill);
            GameSocket.Instance.AddListener(26, NotifyUseSkill);
        }


        /// <summary>
        /// IsReady is always true, so this can only report ready and never withdraw it. The reply
        /// comes back as command 9.
        /// </summary>
        public void GameUserReady()
        {
            GameUserReadyReq _data = new GameUserReadyReq();
            _data.IsReady = true;
            GameSocket.Instance.Send(8, _data);
        }
        /// <summary>
        /// The body of command 9 is never parsed; its arrival alone tells the module that loading
        /// can proceed.
        /// </summary>
        private void GameUserReadyBroadcast(ushort cmdID, GameResponse resp)
        {
            // Each handler repeats this guard, so a handler registered under the wrong ID logs an
            // error and drops the message instead of misparsing the body.
            if (cmdID != 9)
            {
                LogController.LogError(this, "消息指令出错");
                return;
            }
            GameModuleSingleton<PVPGameModule>.Instance.LoadSceneResult();
        }

        private void NotifyGameStart(ushort cmdID, GameResponse resp)
        {
            if (cmdID != 18)
            {
                LogController.LogError(this, "消息指令出错");
                return;
            }
            // The command 18 body carries the next user to act, the new game state and the wind
            // type, and all three go to ToNextGame.
            ChangeActivityUserBroadcast _got = ChangeActivityUserBroadcast.Descriptor.Parser.ParseFrom(resp.ProtobufBody) as ChangeActivityUserBroadcast;
            
           
            // The local time is appended to the log so that turn switches can be lined up against
            // other logs.
            LogController.Log(this, _got.ToString() + System.DateTime.Now, ColorType.Red);
            GameModuleSingleton<PVPGameModule>.Instance.ToNextGame(_got.NextUserId, _got.GameState, _got.WindType);


        }

        //发送自己的位置
        public void SendMyPos(Vector3 pos)
        {
            // Only x and y go on the wire, so any z value is lost. The request is stamped with the
            // local user's ID so that receivers know whom to move.
            SynchronizationPositionReq _data = new SynchronizationPositionReq();
            _data.PositionX = pos.x;
            _data.PositionY = pos.y;
            _data.UserId = GameDataManager.Instance.UserId;
            GameSocket.Instance.Send(21, _data);
        }
        //接收同步的位置
        private void NotifyPos(ushort cmdID, GameResponse resp)
        {
            if (cmdID != 22)
            {
                LogController.LogError(this, "消息指令出错");
                return;
            }
            SynchronizationPositionBroadcast _got = SynchronizationPositionBroadcast.Descriptor.Parser.ParseFrom(resp.ProtobufBody) as SynchronizationPositionBroadcast;
            // The user ID is passed through, so the module, not this proxy, decides which player
            // object to move.
            GameModuleSingleton<PVPGameModule>.Instance.ResetPlayerPos(_got.UserId, _got.PositionX, _got.PositionY);
        }

        public void SendChangeWeapon(int _weaponId)
        {
            // The request carries only the weapon ID; the server's broadcast adds the user ID that
            // NotifyChangeWeapon reads.
            ChangeWeaponsReq _data = new ChangeWeaponsReq();
            _data.WeaponId = _weaponId;
            GameSocket.Instance.Send(14, _data);
        }
        private void NotifyChangeWeapon(ushort cmdID, GameResponse resp)
        {
            if (cmdID != 15)
            {
                LogController.LogError(this, "消息指令出错");
                return;
            }
            ChangeWeaponsBroadcast _got = ChangeWeaponsBroadcast.Descriptor.Parser.ParseFrom(resp.ProtobufBody) as ChangeWeaponsBroadcast;
            LogController.Log(this, _got.ToString(), ColorType.Red);
            GameModuleSingleton<PVPGameModule>.Instance.ChangeWeaponResult(_got.UserId, _got.WeaponId);
        }

        public void SendChangeAngle(Vector3 _angle,float _force)
        {
            // The _force argument travels in the CameraView field, and NotifyChangeAngle hands
            // that field back as the third value.
            PreconditioningReq _data = new PreconditioningReq();
            _data.RotateX = _angle.x;
            _data.RotateY = _angle.y;
            _data.CameraView = _force;
            GameSocket.Instance.Send(10, _data);
        }

        private void NotifyChangeAngle(ushort cmdID, GameResponse resp)
        {
            if (cmdID != 11)
            {
                LogController.LogError(this, "消息指令出错");
                return;
            }
            PreconditioningBroadcast _got = PreconditioningBroadcast.Descriptor.Parser.ParseFrom(resp.ProtobufBody) as PreconditioningBroadcast;
            // No user ID is forwarded here, unlike NotifyChangeWeapon, so the module gets only the
            // two rotations and the CameraView value.
            GameModuleSingleton<PVPGameModule>.Instance.ChangeAngleResult(_got.RotateX, _got.RotateY, _got.CameraView);
        }


        public void SendThrowWeapon(Vector3 _angle, float _force)
        {
            // Only the x and y of the angle vector are sent, with _force as Power; the echo on
            // command 13 goes to ThrowWeaponResult.
            ShootArrowReq _data = new ShootArrowReq();
            _data.RotateX = _angle.x;
            _data.RotateY = _angle.y;
            _data.Power = _force;
            GameSocket.Instance.Send(12, _data);
        }
        private void NotifyThrowWeapon(ushort cmdID, GameResponse resp)
        {
            if (cmdID != 13)
            {
                LogController.LogError(this, "消息指令出错");
                return;
            }
            ShootArrowBroadcast _got = ShootArrowBroadcast.Descriptor.Parser.ParseFrom(resp.ProtobufBody) as ShootArrowBroadcast;
            GameModuleSingleton<PVPGameModule>.Instance.ThrowWeaponResult(_got.RotateX, _got.RotateY, _got.Power);
        }


        public void SendUseWeaponSkill(Vector3 _pos,int type,Vector3 _direction)
        {
            // Position and direction are both cut to x and y, and type is sent as it stands.
            ArrowSplitReq _data = new ArrowSplitReq();
            _data.PositionX = _pos.x;
            _data.PositionY = _pos.y;
            _data.Type = type;
            _data.DirectionX = _direction.x;
            _data.DirectionY = _direction.y;
            GameSocket.Instance.Send(23, _data);
        }
        private void NotifyUseWeaponSkill(ushort cmdID,GameResponse resp)
        {
            if (cmdID != 24)
            {
                LogController.LogError(this, "消息指令出错");
                return;
            }
            ArrowSplitBroadcast _got = ArrowSplitBroadcast.Descriptor.Parser.ParseFrom(resp.ProtobufBody) as ArrowSplitBroadcast;
            // Both vectors are rebuilt with z set to 0, so a send of (1, 2, 5) comes back as (1,
            // 2, 0).
            Vector3 _pos = new Vector3(_got.PositionX, _got.PositionY, 0);
            Vector3 _direction = new Vector3(_got.DirectionX, _got.DirectionY, 0);
            GameModuleSingleton<PVPGameModule>.Instance.UseWeaponSkillResult(_pos, _got.Type, _direction);
        }

        public void SendWeapEnd(int _hp, int bodyType = 0)
        {
            // Only the client whose user is the current attacker reports damage, so a hit is not
            // reported twice. Here _hp is sent as Damage and bodyType as HitPart, which defaults
            // to 0.
            if(GameDataManager.Instance.UserId == GameModuleSingleton<PVPGameModule>.Instance.curAttackUserid)
            {
                CalculationDamageReq _data = new CalculationDamageReq();
                _data.Damage = _hp;
                _data.HitPart = bodyType;
                GameSocket.Instance.Send(16, _data);
            }
            
        }
        private void NotifyWeapEnd(ushort cmdID, GameResponse resp)
        {
            if (cmdID != 17)
            {
                LogController.LogError(this, "消息指令出错");
                return;
            }
            CalculationDamageBroadcast _got = CalculationDamageBroadcast.Descriptor.Parser.ParseFrom(resp.ProtobufBody) as CalculationDamageBroadcast;
            LogController.Log(this, _got.ToString(), ColorType.Red);
            // The server's remaining HP and damage are what the module applies, not the values
            // this client sent.
            GameModuleSingleton<PVPGameModule>.Instance.CalculateHp(_got.RemainderHp, _got.Damage);
        }

        private void NotifyGameEnd(ushort cmdID, GameResponse resp)
        {
            if (cmdID != 19)
            {
                LogController.LogError(this, "消息指令出错");
                return;
            }
            GameEndBroadcast _got = GameEndBroadcast.Descriptor.Parser.ParseFrom(resp.ProtobufBody) as GameEndBroadcast;
            LogController.Log(this, _got.ToString(), ColorType.Red);
            // The winner's user ID from the broadcast decides the outcome shown by GameOver.
            GameModuleSingleton<PVPGameModule>.Instance.GameOver(_got.WinUserId);
        }

        public void SendDeath(int type,long userId)
        {
            // Each client reports only its own death: a call for any other user ID returns without
            // sending.
            if(userId != GameDataManager.Instance.UserId)
            {
                return;
            }
            UsersDeadReq _data = new UsersDeadReq();
            _data.DeadType = type;
            _data.DeadUserId = userId;
            GameSocket.Instance.Send(20, _data);
        }

        public void SendUseSkill(int id)
        {
            // As with SendWeapEnd, only the current attacker's client can send a skill use.
            if (GameDataManager.Instance.UserId == GameModuleSingleton<PVPGameModule>.Instance.curAttackUserid)
            {
                UseSkillReq _data = new UseSkillReq();
                _data.SkillId = id;
                GameSocket.Instance.Send(25, _data);
            }

        }
        private void NotifyUseSkill(ushort cmdID, GameResponse resp)
        {
            if (cmdID != 26)
            {
                LogController.LogError(this, "消息指令出错");
                return;
            }
            UseSkillBroadcast _got = UseSkillBroadcast.Descriptor.Parser.ParseFrom(resp.ProtobufBody) as UseSkillBroadcast;
            LogController.Log(this, _got.ToString(), ColorType.Red);
            // The skill ID and the random seed from the broadcast are passed on together to
            // UseSkillResult.
            GameModuleSingleton<PVPGameModule>.Instance.UseSkillResult(_got.SkillId, _got.RandomSeed);
        }

    }
}
