namespace Game.Core.Const
{
    /// <summary>
    /// 错误
    /// </summary>
    public class ErrorConst
    {
        /// <summary>
        /// Server result code meaning the request succeeded.
        /// </summary>
        public static readonly int Success = 0;     // 成功
    }
}
