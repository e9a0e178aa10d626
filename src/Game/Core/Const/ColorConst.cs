/*
 * Names colour values as hex strings for shared use. The eight-digit values follow the RRGGBBAA
 * layout, ending in FF for full opacity. The six-digit ping, base-score, exchange-code and
 * room-info values carry no alpha part, so code reading these strings has to handle both lengths.
 */
namespace Game.Core.Const
{
    public class ColorConst
    {
        public const string White = "FFFFFFFF";
        public const string Red = "FF0000FF";
        public const string LightRed = "FF7272FF";
        public const string Green = "16FF00FF";
        public const string LightGreen = "8AFF7FFF";
        public const string Blue = "0080FFFF";
        public const string LightBlue = "00FFFFFF";


        public const string PingRed = "EC3232";
        public const string PingYellow = "FF9F00";
        public const string PingGreen = "14E358";


        public const string ZJKFBaseScoreColor = "43e26e";
        public const string ZJKFSettlementAdd = "FF7200FF";
        public const string ZJKFSettlementReduce = "919191FF";
        public const string ZJKFSettlementSelf = "FFFFFFFF";


        public const string ClubDissolve = "DD3015FF";
        public const string ClubId = "7B8187FF";

        public const string ReliefWord = "FC7400FF";

        public const string RedPacketExchangeCode = "ec3530";

        public const string BRDZBankerTurnNum = "FFE35FFF";

        public const string RunfastRoomInfoBlue = "00F0FF";
    }
}
