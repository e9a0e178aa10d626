#pragma warning disable CS1591, CS0612, CS3021, IDE1006
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;
namespace Msg
{

    /// <summary>Holder for reflection information generated from game_user.proto</summary>
    public static class GameUserReflection {

        #region Descriptor
        /// <summary>File descriptor for game_user.proto</summary>
        public static pbr::FileDescriptor Descriptor {
            // Returns the field set by the static constructor, so it is never read before
            // initialization finishes.
            get { return descriptor; }
        }
        /// <summary>
        /// Assigned exactly once, in the static constructor. The runtime runs that constructor a
        /// single time even when several threads touch the class at once.
        /// </summary>
        private static pbr::FileDescriptor descriptor;

        /// <summary>
        /// Decodes the embedded descriptor and registers the message types in one step, so nothing
        /// outside this class can see a partly built descriptor.
        /// </summary>
        static GameUserReflection() {
            // The serialized descriptor is split into many string literals only so the source
            // lines stay short. Concat joins them back into one base64 string before it is decoded
            // to bytes.
            byte[] descriptorData = global::System.Convert.FromBase64String(
                string.Concat(
                  "Cg9nYW1lX3VzZXIucHJvdG8SA21zZyIzChBTdGFydE1hdGNoaW5nUmVxEg8K",
                  "B3VzZXJfaWQYASABKAMSDgoGc291cmNlGAIgASgJIqoBChBTdGFydE1hdGNo",
                  "aW5nUmVzEgwKBGNvZGUYASABKAUSDwoHcm9vbV9pZBgCIAEoAxITCgtpc19j",
                  "b21wdXRlchgDIAEoCBIOCgZtYXBfaWQYBCABKAUSEgoKY3ljbGVfdGltZRgF",
                  "IAEoBRITCgtyYW5kb21fc2VlZBgGIAEoAxIpCgV1c2VycxgHIAMoCzIaLm1z",
                  "Zy5TdGFydE1hdGNoaW5nVXNlckRhdGEinQIKFVN0YXJ0TWF0Y2hpbmdVc2Vy",
                  "RGF0YRIPCgd1c2VyX2lkGAEgASgDEhEKCXVzZXJfbmFtZRgCIAEoCRISCgp1",
                  "c2VyX2ltYWdlGAMgASgJEhAKCHVzZXJfc2V4GAQgASgFEhUKDXVzZXJfcGVy",
                  "c29uYXMYBSABKAUSGQoRdXNlcl93ZWFwb25zX21pYW4YBiABKAUSFgoOdXNl",
                  "cl93ZWFwb25zX2EYByABKAUSFgoOdXNlcl93ZWFwb25zX2IYCCABKAUSEAoI",
                  "d2luX3RpbWUYCSABKAUSEQoJZ2FtZV90aW1lGAogASgFEhIKCnJhbmtfc2Nv",
                  "cmUYCyABKAUSDQoFbGV2ZWwYDCABKAUSEAoIc2tpbGxfaWQYDSABKAUiIQoO",
                  "R2V0VXNlckluZm9SZXESDwoHdXNlcl9pZBgBIAEoAyJtCg5HZXRVc2VySW5m",
                  "b1JlcxIMCgRjb2RlGAEgASgFEhAKCHVzZXJfZXhwGAMgASgFEhEKCXVzZXJf",
                  "Z29sZBgEIAEoBRIVCg11c2VyX2RpYW1vbmRzGAUgASgFEhEKCXVzZXJfbmFt",
                  "ZRgCIAEoCSIkChBHYW1lVXNlclJlYWR5UmVxEhAKCGlzX3JlYWR5GAEgASgI",
                  "IkUKFkdhbWVVc2VyUmVhZHlCcm9hZGNhc3QSFAoMaXNfYWxsX3JlYWR5GAEg",
                  "ASgIEhUKDWFjdGl2aXR5X3VzZXIYAiABKAMiTQoSUHJlY29uZGl0aW9uaW5n",
                  "UmVxEhAKCHJvdGF0ZV94GAEgASgCEhAKCHJvdGF0ZV95GAIgASgCEhMKC2Nh",
                  "bWVyYV92aWV3GAMgASgCIlMKGFByZWNvbmRpdGlvbmluZ0Jyb2FkY2FzdBIQ",
                  "Cghyb3RhdGVfeBgBIAEoAhIQCghyb3RhdGVfeRgCIAEoAhITCgtjYW1lcmFf",
                  "dmlldxgDIAEoAiJCCg1TaG9vdEFycm93UmVxEhAKCHJvdGF0ZV94GAEgASgC",
                  "EhAKCHJvdGF0ZV95GAIgASgCEg0KBXBvd2VyGAMgASgCIkgKE1Nob290QXJy",
                  "b3dCcm9hZGNhc3QSEAoIcm90YXRlX3gYASABKAISEAoIcm90YXRlX3kYAiAB",
                  "KAISDQoFcG93ZXIYAyABKAIiJQoQQ2hhbmdlV2VhcG9uc1JlcRIRCgl3ZWFw",
                  "b25faWQYASABKAUiPAoWQ2hhbmdlV2VhcG9uc0Jyb2FkY2FzdBIPCgd1c2Vy",
                  "X2lkGAEgASgDEhEKCXdlYXBvbl9pZBgCIAEoBSI4ChRDYWxjdWxhdGlvbkRh",
                  "bWFnZVJlcRIOCgZkYW1hZ2UYASABKAUSEAoIaGl0X3BhcnQYAiABKAUiQgoa",
                  "Q2FsY3VsYXRpb25EYW1hZ2VCcm9hZGNhc3QSDgoGZGFtYWdlGAEgASgFEhQK",
                  "DHJlbWFpbmRlcl9ocBgCIAEoBSJsChtDaGFuZ2VBY3Rpdml0eVVzZXJCcm9h",
                  "ZGNhc3QSFAoMbmV4dF91c2VyX2lkGAEgASgDEhIKCmdhbWVfc3RhdGUYAiAB",
                  "KAUSEQoJd2luZF90eXBlGAMgASgFEhAKCHNraWxsX2NkGAQgASgFIoUBChBH",
                  "YW1lRW5kQnJvYWRjYXN0EhMKC3dpbl91c2VyX2lkGAEgASgDEhEKCWdhaW5f",
                  "Z29sZBgCIAEoBRIQCghnYWluX2V4cBgDIAEoBRIVCg1nYWluX2RpYW1vbmRz",
                  "GAQgASgFEg4KBmlzX3dpbhgFIAEoCBIQCghlbmRfdHlwZRgGIAEoBSI3CgxV",
                  "c2Vyc0RlYWRSZXESFAoMZGVhZF91c2VyX2lkGAEgASgDEhEKCWRlYWRfdHlw",
                  "ZRgCIAEoBSJVChpTeW5jaHJvbml6YXRpb25Qb3NpdGlvblJlcRISCgpwb3Np",
                  "dGlvbl94GAEgASgCEhIKCnBvc2l0aW9uX3kYAiABKAISDwoHdXNlcl9pZBgD",
                  "IAEoAyJbCiBTeW5jaHJvbml6YXRpb25Qb3NpdGlvbkJyb2FkY2FzdBISCgpw",
                  "b3NpdGlvbl94GAEgASgCEhIKCnBvc2l0aW9uX3kYAiABKAISDwoHdXNlcl9p",
                  "ZBgDIAEoAyJvCg1BcnJvd1NwbGl0UmVxEhIKCnBvc2l0aW9uX3gYASABKAIS",
                  "EgoKcG9zaXRpb25feRgCIAEoAhIMCgR0eXBlGAMgASgFEhMKC2RpcmVjdGlv",
                  "bl94GAQgASgCEhMKC2RpcmVjdGlvbl95GAUgASgCInUKE0Fycm93U3BsaXRC",
                  "cm9hZGNhc3QSEgoKcG9zaXRpb25feBgBIAEoAhISCgpwb3NpdGlvbl95GAIg",
                  "ASgCEgwKBHR5cGUYAyABKAUSEwoLZGlyZWN0aW9uX3gYBCABKAISEwoLZGly",
                  "ZWN0aW9uX3kYBSABKAIiHwoLVXNlU2tpbGxSZXESEAoIc2tpbGxfaWQYASAB",
                  "KAUiTwoRVXNlU2tpbGxCcm9hZGNhc3QSEAoIc2tpbGxfaWQYASABKAUSEwoL",
                  "c2tpbGxfdmFsdWUYAiABKAUSEwoLcmFuZG9tX3NlZWQYAyABKANiBnByb3Rv",
                  "Mw=="));
            // FromGeneratedCode parses the bytes and takes an empty dependency list, so this
            // descriptor imports no other proto files. The outer type info passes null for
            // top-level enums and lists 24 message entries. These are matched to the messages in
            // the descriptor by position, so the list order must follow the descriptor. Each entry
            // gives the C# type, its static Parser and its property names in field order, with
            // null for oneofs, nested enums and nested types. Most requests pair with a broadcast
            // that has the same properties, for example ShootArrowReq and ShootArrowBroadcast,
            // which both carry RotateX, RotateY and Power.
            descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
                new pbr::FileDescriptor[] { },
                new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.StartMatchingReq), global::Msg.StartMatchingReq.Parser, new[]{ "UserId", "Source" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.StartMatchingRes), global::Msg.StartMatchingRes.Parser, new[]{ "Code", "RoomId", "IsComputer", "MapId", "CycleTime", "RandomSeed", "Users" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.StartMatchingUserData), global::Msg.StartMatchingUserData.Parser, new[]{ "UserId", "UserName", "UserImage", "UserSex", "UserPersonas", "UserWeaponsMian", "UserWeaponsA", "UserWeaponsB", "WinTime", "GameTime", "RankScore", "Level", "SkillId" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.GetUserInfoReq), global::Msg.GetUserInfoReq.Parser, new[]{ "UserId" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.GetUserInfoRes), global::Msg.GetUserInfoRes.Parser, new[]{ "Code", "UserExp", "UserGold", "UserDiamonds", "UserName" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.GameUserReadyReq), global::Msg.GameUserReadyReq.Parser, new[]{ "IsReady" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.GameUserReadyBroadcast), global::Msg.GameUserReadyBroadcast.Parser, new[]{ "IsAllReady", "ActivityUser" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.PreconditioningReq), global::Msg.PreconditioningReq.Parser, new[]{ "RotateX", "RotateY", "CameraView" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.PreconditioningBroadcast), global::Msg.PreconditioningBroadcast.Parser, new[]{ "RotateX", "RotateY", "CameraView" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.ShootArrowReq), global::Msg.ShootArrowReq.Parser, new[]{ "RotateX", "RotateY", "Power" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.ShootArrowBroadcast), global::Msg.ShootArrowBroadcast.Parser, new[]{ "RotateX", "RotateY", "Power" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.ChangeWeaponsReq), global::Msg.ChangeWeaponsReq.Parser, new[]{ "WeaponId" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.ChangeWeaponsBroadcast), global::Msg.ChangeWeaponsBroadcast.Parser, new[]{ "UserId", "WeaponId" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.CalculationDamageReq), global::Msg.CalculationDamageReq.Parser, new[]{ "Damage", "HitPart" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.CalculationDamageBroadcast), global::Msg.CalculationDamageBroadcast.Parser, new[]{ "Damage", "RemainderHp" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.ChangeActivityUserBroadcast), global::Msg.ChangeActivityUserBroadcast.Parser, new[]{ "NextUserId", "GameState", "WindType", "SkillCd" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.GameEndBroadcast), global::Msg.GameEndBroadcast.Parser, new[]{ "WinUserId", "GainGold", "GainExp", "GainDiamonds", "IsWin", "EndType" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.UsersDeadReq), global::Msg.UsersDeadReq.Parser, new[]{ "DeadUserId", "DeadType" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.SynchronizationPositionReq), global::Msg.SynchronizationPositionReq.Parser, new[]{ "PositionX", "PositionY", "UserId" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.SynchronizationPositionBroadcast), global::Msg.SynchronizationPositionBroadcast.Parser, new[]{ "PositionX", "PositionY", "UserId" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.ArrowSplitReq), global::Msg.ArrowSplitReq.Parser, new[]{ "PositionX", "PositionY", "Type", "DirectionX", "DirectionY" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.ArrowSplitBroadcast), global::Msg.ArrowSplitBroadcast.Parser, new[]{ "PositionX", "PositionY", "Type", "DirectionX", "DirectionY" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.UseSkillReq), global::Msg.UseSkillReq.Parser, new[]{ "SkillId" }, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::Msg.UseSkillBroadcast), global::Msg.UseSkillBroadcast.Parser, new[]{ "SkillId", "SkillValue", "RandomSeed" }, null, null, null)
                }));
        }
        #endregion

    }
}
#endregion Designer generated code
