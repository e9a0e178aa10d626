/*
 * Waiting screen shown while a match is being found. ShowPanel must be called after the object is
 * created. It looks up its children by path, starts a once-per-second timer and wires the cancel
 * button. It then fills the first MatchItem with the player's name, persona id and win rate.
 * Cancelling closes the game socket and destroys the panel, and OnDestroy stops the timer.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Core.Net;
using Game.Core.GameData;
using Google.Protobuf;
using LogFramework;

public class MatchPanel : MonoBehaviour, IPanel {

    public Button cancel;
    private MatchItem[] matches;
    private Text time_t;
    private int time;

    void Awake()
    {

    }

    private void CancelMatch()
    {
       // Closing the socket comes before destroying the panel, and destroying it triggers
       // OnDestroy, which stops AddTime.
       Singleton<GameSocket>.Instance.CloseSocket();
       this.HidePanel();
    }


    public void HidePanel(bool destroyAfterAnimation = true)
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // InvokeRepeating is cancelled by method name, so renaming AddTime requires changing both
        // strings.
        CancelInvoke("AddTime");
    }

    public void ShowPanel()
    {
        matches = new MatchItem[2];
        matches[0] = transform.Find("grid/matchItem_0").GetComponent<MatchItem>();
        // The inspector value of cancel is replaced by the Button found on the child named
        // "close".
        cancel = transform.Find("close").GetComponent<Button>();
        time_t = transform.Find("time_t").GetComponent<Text>();
        time = 0;
        time_t.text = "00:00";
        // The first tick comes after one second and then repeats every second until CancelInvoke
        // runs.
        InvokeRepeating("AddTime",1,1);

        cancel.onClick.AddListener(CancelMatch);

        // The persona is looked up by the player's PersonaId; an id missing from personasDic
        // throws KeyNotFoundException.
        Game.Module.Hall.PersonaObj persona = GameDataManager.Instance.personasDic[GameDataManager.Instance.PersonaId];

        int winrate = 0;
        if (GameDataManager.Instance.GameTime == 0)
        {
            winrate = 0;
        }
        else
        {
            // The 100f factor makes the division floating point and the cast truncates. For
            // example, 7 wins in 9 games gives 77.77, shown as 77%.
            winrate = (int)(100f * GameDataManager.Instance.WinTime / GameDataManager.Instance.GameTime);
        }
        LogController.Log(this, "胜率  " + GameDataManager.Instance.WinTime+"         "+ GameDataManager.Instance.GameTime);
        matches[0].SetValue(GameDataManager.Instance.UserName,persona.persona_id ,string.Format("胜率：{0}%", winrate));


    }

    void AddTime()
    {
        time++;
        // The seconds are split into minutes and seconds, each padded to two digits, for example
        // 75 gives "01:15".
        time_t.text = string.Format("{0}:{1}", (time / 60).ToString("00"), (time % 60).ToString("00"));
    }
}
