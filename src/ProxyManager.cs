/*
 * ProxyAddListener asks the login module and then the break-line manager to add their network
 * listeners; Init does nothing.
 */
using Game.Core.BreakLine;
using Game.Module.Login;
using LogFramework;

/// <summary>
/// 网络代理类
/// </summary>
public class ProxyManager : Singleton<ProxyManager>, IProxy
{
    public ProxyManager()
    {
    }

    public void Init()
    {
    }

    //添加监听
    public void ProxyAddListener()
    {
        LogController.Log(this, "[ProxyManager] ProxyAddListener() 添加监听");
        Singleton<LoginModule>.Instance.ProxyAddListener();

        Singleton<BreakLineManager>.Instance.ProxyAddListener();
    }
}
