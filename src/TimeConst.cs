using UnityEngine;

public class TimeConst
{
    /// <summary>
    /// Seconds; PostHeart sleeps this long between heartbeats.
    /// </summary>
    public const int HEART = 10;//心跳包间隔时间（秒）
    public const int SocketResponseTimeOut = 10;
}
