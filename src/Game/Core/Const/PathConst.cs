using UnityEngine;

namespace Game.Core.Const
{
    /// <summary>
    /// 路径常量
    /// </summary>
    public class PathConst : MonoBehaviour
    {

    }
}
