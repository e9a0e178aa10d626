using Game.Core.Scene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class StartTests
{
    [Fact]
    public void Explore()
    {
        Play.Start();
        for (int i = 0; i < 200; i++)
        {
            Play.Frames(1);
            System.Console.WriteLine("## frame " + i + " login=" + (GameObject.Find("UICanvas/ViewLayer/LoginPanel(Clone)/loginBtn") != null) + " overlay=" + (GameObject.Find("LoadingCanvas(Clone)") != null) + " scene=" + AppSceneManager.Instance.CurrentSceneType);
        }
        GameServer.State.Login(SystemInfo.deviceUniqueIdentifier);
        GameObject.Find("UICanvas/ViewLayer/LoginPanel(Clone)/loginBtn").GetComponent<Button>().onClick.Invoke();
        for (int i = 0; i < 600; i++)
        {
            Play.Frames(1);
            System.Threading.Thread.Sleep(5);
            Text t = GameObject.Find("UICanvas/MainLayer/HallPanel(Clone)/txtName")?.GetComponent<Text>();
            System.Console.WriteLine("## frame " + i + " name=" + t?.text + " overlay=" + (GameObject.Find("LoadingCanvas(Clone)") != null) + " scene=" + AppSceneManager.Instance.CurrentSceneType);
        }
    }
}
