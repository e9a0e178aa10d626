// Stand-in for Unity's first scene and player: creates the scene's GameManager, runs the frame loop, and takes a player's taps and looks from standard input.
using System;
using System.Linq;
using System.Text;
using System.Threading;
using Game.Core.AppMessage;
using Game.Core.NetworkState;
using Game.Core.SleepWakeup;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        GameObject manager = new GameObject("GameManager");
        manager.AddComponent<GameManager>();
        // The first scene's objects that nothing in the code creates; the two watchers sit under
        // GameManager, which is kept across scenes, and "AppMessage" keeps itself.
        new GameObject("NetworkStateManager").AddComponent<NetworkStateManager>().transform.SetParent(manager.transform);
        new GameObject("SleepWakeupManager").AddComponent<SleepWakeupManager>().transform.SetParent(manager.transform);
        new GameObject("AppMessage").AddComponent<OcMessageController>();
        new Thread(ReadCommands) { IsBackground = true }.Start();
        Host.Run();
        // The player's process ends on quit, whatever threads are still running.
        Environment.Exit(0);
    }

    private static void ReadCommands()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string command = line.Trim();
            Host.Post(() => Execute(command));
        }
    }

    /// <summary>
    /// tap PATH, type PATH TEXT, key NAME, screen.
    /// </summary>
    private static void Execute(string command)
    {
        string[] words = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        GameObject target = words.Length > 1 ? Find(words[1]) : null;
        switch (words[0])
        {
            case "tap":
                if (target != null && EventSystem.current != null)
                {
                    EventSystem.current.SetSelectedGameObject(target);
                }
                if (target != null && target.GetComponent<Button>() != null)
                {
                    target.GetComponent<Button>().onClick.Invoke();
                }
                else if (target != null && target.GetComponent<Toggle>() != null)
                {
                    target.GetComponent<Toggle>().isOn = !target.GetComponent<Toggle>().isOn;
                }
                else
                {
                    Console.WriteLine("no button or toggle at " + (words.Length > 1 ? words[1] : ""));
                }
                break;
            case "type":
                if (target != null && target.GetComponent<InputField>() != null)
                {
                    target.GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                }
                else
                {
                    Console.WriteLine("no input field at " + (words.Length > 1 ? words[1] : ""));
                }
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
                break;
            case "screen":
                Print(GameObject.Find("UICanvas"), 0);
                Print(GameObject.Find("LoadingCanvas(Clone)"), 0);
                break;
            default:
                Console.WriteLine("commands: tap PATH, type PATH TEXT, key NAME, screen");
                break;
        }
    }

    /// <summary>
    /// The active object at the path, as GameObject.Find; a name ending in #N is the N-th active
    /// child of that name, for rows and cells that repeat one, e.g. Grids/StoreItem(Clone)#2/card.
    /// </summary>
    private static GameObject Find(string path)
    {
        if (!path.Contains('#'))
        {
            return GameObject.Find(path);
        }
        string[] parts = path.Split('/');
        GameObject go = GameObject.Find(parts[0]);
        for (int i = 1; go != null && i < parts.Length; i++)
        {
            string[] name = parts[i].Split('#');
            int n = name.Length > 1 ? int.Parse(name[1]) : 1;
            go = go.transform.Cast<Transform>().Where(c => c.name == name[0] && c.gameObject.activeInHierarchy).Skip(n - 1).FirstOrDefault()?.gameObject;
        }
        return go;
    }

    private static void Print(GameObject go, int depth)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return;
        }
        Text text = go.GetComponent<Text>();
        Console.WriteLine(new string(' ', depth * 2) + go.name + (text != null ? ": " + text.text : ""));
        foreach (Transform child in go.transform)
        {
            Print(child.gameObject, depth + 1);
        }
    }
}
