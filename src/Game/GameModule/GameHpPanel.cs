/*
 * Drives the in-battle HUD for exactly two players. Start binds every widget by child path, fills
 * the two health bars from the game module's player list, hides the transient elements and
 * subscribes to the close-game-time event, which OnDestroy unsubscribes. Its public methods show
 * aim angle and power, turn banners, wind, meters, damage, weapon choice and tips. Damage, tip and
 * last-shot popups hide themselves through Invoke timers, and the turn countdown runs through
 * InvokeRepeating, so restarts cancel the pending call first. The pause button appears only in PVP
 * games.
 */
using Game.Core.Event;
using Game.Core.Canvas;
using Game.Core.Resource;
using Game.Core.PopupMessage;
using LogFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GameModule
{
public class GameHpPanel : MonoBehaviour, IPanel
{
    public PlayerHpItem[] hpItems;
    public MeterItem[] meterItems;

    Transform myTransform;

    public GameObject showAngle_g;
    public Text angleInfo_t;
    public Text curPlayer_t;
    public Text wind_t;
    public Text wind_direction_t;

    public Button weaponBtn;
    public Image weaponIcon;
    public Button skillBtn;

    public GameObject weaponWindow_g;
    public WeaponItem[] weapons;
    public GameObject[] windObjs;
    public Transform wind_T;

    public Button pauseBtn;
    public Transform timeParent;
    public Text time_t;
    public Text round_t;
    public GameObject roundBack_g;
    int curTime;


    //瞄准镜
    Transform direction_T;
    RectTransform directParent_T;
    HorizontalLayoutGroup directLayout_T;
    GameObject[] directionItems;

    //Tips
    public GameObject[] tip_gs;
    public GameObject tipBack_g;

    //最后一击
    public GameObject lastShot_g;

    //扣血
    public GameObject damageBack_g;
    public Text damage_t;

    bool showLast = false;

    /// <summary>
    /// Fixed counts are assumed throughout: two players and meters, two weapon slots, four wind
    /// bars, five tip images and six aim dots. Each is found by an indexed child name such as
    /// "meter_1" or "Image (3)".
    /// </summary>
    void Start()
    {
        myTransform = transform;

        hpItems = new PlayerHpItem[2];
        meterItems = new MeterItem[2];

        for (int i = 0; i < 2; i++)
        {
            hpItems[i] = myTransform.Find("Top/hpItem_" + i).GetComponent<PlayerHpItem>();
            meterItems[i] = myTransform.Find("meter_" + i).GetComponent<MeterItem>();
            // allPersons must already hold at least two entries when Start runs, or this indexing
            // throws.
            hpItems[i].SetInfo(Singleton<GameModuleDataManager>.Instance.allPersons[i]);
        }

        showAngle_g = myTransform.Find("showAngle").gameObject;
        angleInfo_t = myTransform.Find("showAngle/Text").GetComponent<Text>();

        curPlayer_t = myTransform.Find("curPlayer/userId").GetComponent<Text>();
        wind_t = myTransform.Find("curPlayer/wind").GetComponent<Text>();
        wind_direction_t = myTransform.Find("curPlayer/wind_d").GetComponent<Text>();
        weaponBtn = myTransform.Find("weaponBtn").GetComponent<Button>();
        weaponIcon = myTransform.Find("weaponBtn/Image").GetComponent<Image>();
        weaponBtn.onClick.AddListener(ShowWeaponWindow);

        skillBtn = myTransform.Find("Guide/Skill").GetComponent<Button>();
        skillBtn.onClick.AddListener(UseSkill);
        // The skill button starts hidden, and the weapon button and weapon window start inactive.
        ShowSkillBtn(false);

        weaponWindow_g = myTransform.Find("weaponGrid").gameObject;
        weaponBtn.gameObject.SetActive(false);
        weaponWindow_g.SetActive(false);

        weapons = new WeaponItem[2];
        for (int i = 0; i < 2; i++)
        {
            weapons[i] = myTransform.Find("weaponGrid/item_" + i).GetComponent<WeaponItem>();
        }

        windObjs = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            windObjs[i] = myTransform.Find(string.Format("curPlayer/windParent/Image ({0})" , i)).gameObject;
            windObjs[i].SetActive(false);
        }

        wind_T = myTransform.Find("curPlayer/wind_T");

        wind_t.text = "0";

        pauseBtn = myTransform.Find("pauseBtn").GetComponent<Button>();

        timeParent = myTransform.Find("TimeParent");
        time_t = myTransform.Find("TimeParent/time_t").GetComponent<Text>();
        round_t = myTransform.Find("roundBack/round_t").GetComponent<Text>();
        roundBack_g = myTransform.Find("roundBack").gameObject;

        

        tip_gs = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            tip_gs[i] = myTransform.Find(string.Format("tipBack/tip ({0})", i)).gameObject;
            
        }
        tipBack_g = myTransform.Find("tipBack").gameObject;
        HideTip();

        ShowRound(false);
        timeParent.gameObject.SetActive(false);

        direction_T = myTransform.Find("Direction");
        directParent_T = direction_T.Find("directionParent").GetComponent<RectTransform>();
        directLayout_T = direction_T.Find("directionParent").GetComponent<HorizontalLayoutGroup>();

        directionItems = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            directionItems[i] = direction_T.Find(string.Format("directionParent/Image ({0})", i)).gameObject;
        }

        lastShot_g = myTransform.Find("lastShoot").gameObject;
        HideLastShoot();

        damageBack_g = myTransform.Find("damageBack").gameObject;
        damage_t = myTransform.Find("damageBack/Text").GetComponent<Text>();

        HideLoseHp();

        // Pause is offered only for Game_PVP; other game types never hook up ShowPause.
        if (Singleton<Core.GameData.GameDataManager>.Instance.curGameType == Core.GameData.GameType.Game_PVP)
        {
            pauseBtn.gameObject.SetActive(true);
            pauseBtn.onClick.AddListener(ShowPause);
        }
        else
        {
            pauseBtn.gameObject.SetActive(false);
        }

        HideMeters();
        HideAngle();

        // Loads the icon for the player's current skill id; the id must exist in skillDic or the
        // lookup throws.
        SetSkill(Core.GameData.GameDataManager.Instance.SkillId);

        // Lets another component stop the countdown through the event bus; OnDestroy removes this
        // handler.
        EventBus.Instance.Register(EventID.CloseGameTime, CloseTime);
    }

    #region  人物显示


    public void HidePanel(bool destroyAfterAnimation = true)
    {
    }

    public void ShowPanel()
    {
    }

    /// <summary>
    /// Fills the slots from the current player's weapon ids and toggles the window, so a second
    /// press closes it. An empty list shows a short bottom tip and leaves the window as it was.
    /// </summary>
    private void ShowWeaponWindow()
    {
        System.Collections.Generic.List<int> weaponIds = Singleton<GameModuleDataManager>.Instance.CurrentGameModule().CurPlayerWeapons();

        if (weaponIds.Count == 0)
        {
            LogController.Log(this, "这个人根本没武器");
            Singleton<PopupMessageManager>.Instance.ShowTip("您没有装配武器", TipPosition.Bottom, 0.5f);
            return;
        }

        for (int i = 0; i < weaponIds.Count; i++)
        {
            weapons[i].SetInfo(weaponIds[i]);
        }

        // With one weapon the second slot is hidden, and shown again when two are available.
        if (weaponIds.Count == 1)
        {
            weapons[1].gameObject.SetActive(false);
        }
        else
        {
            weapons[1].gameObject.SetActive(true);
        }
        weaponWindow_g.SetActive(!weaponWindow_g.activeSelf);
    }

    void ShowPause()
    {
        // Loads the pause prefab asynchronously and shows it on the view layer in normal mode.
        Singleton<ResourcesManager>.Instance.LoadAsset("Prefabs/UI/Game/PausePanel", (go) =>
         {
             GameObject g = null;
             Singleton<UICanvasManager>.Instance.ShowPanel(ref g, go, UICanvasManager.PanelLayer.ViewLayer, UICanvasManager.PanelMode.Normal);

         });
    }

    /// <summary>
    /// 开始倒计时
    /// </summary>
    /// <param name="_time">倒计时秒数</param>
    public void StartTime(int _time)
    {
        // Cancelling first keeps a restarted countdown from ticking twice per second.
        CancelInvoke("ChangeTime");
        timeParent.gameObject.SetActive(true);
        curTime = _time;
        time_t.text = string.Format("{0}''", curTime);
        // The first tick comes one second after the start, so StartTime(3) shows 3'', then 2'' and
        // 1'', and 0'' three seconds later.
        InvokeRepeating("ChangeTime", 1f, 1f);
    }
    
    void ChangeTime()
    {
        curTime--;
        time_t.text = string.Format("{0}''", curTime);
        // The timer stops only when the count reaches exactly zero.
        if (curTime == 0)
        {
            CancelTime();
            //代表时间到了,调用人物的看别人功能
            if (Singleton<Core.GameData.GameDataManager>.Instance.curGameType == Core.GameData.GameType.Game_PVE_like_PVP)
            {
                Singleton<GameModuleDataManager>.Instance.CurrentGameModule().LookatAnother(false);
                HideMeters();
            }
        }
    }

    void CloseTime(Core.Event.EventParameters param)
    {
        CancelTime();
    }

    /// <summary>
    /// Shared by the timeout and the CloseGameTime event; it hides the clock as well as stopping
    /// the ticks.
    /// </summary>
    void CancelTime()
    {
        CancelInvoke("ChangeTime");
        timeParent.gameObject.SetActive(false);
    }

    //显示角度
    public void ShowAngle(Vector3 _headPos, Vector3 _weaponPos, float _angle,float _force)
    {
        if (!showAngle_g.activeSelf)
        {
            showAngle_g.SetActive(true);
        }

        // The label sits 250 units above the head position, with z fixed at 0.
        showAngle_g.transform.position = new Vector3(_headPos.x, _headPos.y + 250, 0);

        // Force is a 0–1 fraction shown as a truncated percent: force 0.456 and angle 37.8 give
        // "45%  37°".
        angleInfo_t.text = string.Format("{0}%  {1}°", (int)(_force * 100) , (int)_angle);

        ShowDirectionLine(Singleton<GameModuleDataManager>.Instance.CurrentGameModule().IsLeft(), _weaponPos, _angle,_force);
    }

    /// <summary>
    /// Draws the aim dots from the weapon position. For the left side the row is rotated by the
    /// angle. For the right side it is mirrored on x and rotated by the negated angle, so it points
    /// left at the same elevation.
    /// </summary>
    void ShowDirectionLine(bool _left, Vector3 _pos, float angle,float _force)
    {
        direction_T.gameObject.SetActive(true);
        if (_left)
        {
            direction_T.localScale = Vector3.one;
            direction_T.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        }
        else
        {
            direction_T.localScale = new Vector3(-1, 1, 1);
            direction_T.rotation = Quaternion.Euler(new Vector3(0, 0, -angle));
        }

        direction_T.position = _pos;

        // Dot spacing grows with force, from 0 at no force to 50 at full force.
        directLayout_T.spacing = 50 * _force;

        for (int i = 0; i < 6; i++)
        {
            // Dot i shows while force exceeds i/6. Force 0.5 lights dots 0–2 (0, 0.17, 0.33) but
            // not dot 3 (0.5); force 1 lights all six and force 0 lights none.
            if (_force > i * 1.0f / 6)
            {
                directionItems[i].SetActive(true);
            }
            else
            {
                directionItems[i].SetActive(false);
            }
        }
    }

    public void HideAngle()
    {
        LogController.Log(this, "隐藏");
        showAngle_g.SetActive(false);
        direction_T.gameObject.SetActive(false);
    }

    #endregion
    
    /// <summary>
    /// 隐藏武器和回合提示
    /// </summary>
    public void HideWeapon()
    {
        weaponBtn.gameObject.SetActive(false);
        weaponWindow_g.SetActive(false);
        ShowRound(false);
    }

    void UseSkill()
    {
        Singleton<GameModuleDataManager>.Instance.CurrentGameModule().UseSkill();
        // The button stays disabled until SetSkillBtnEnable(true) is called.
        SetSkillBtnEnable(false);
    }

    public void ShowWeaponBtn(bool _active)
    {
        weaponBtn.gameObject.SetActive(_active);
    }

    public void ShowSkillBtn(bool _active)
    {
        skillBtn.gameObject.SetActive(_active);
    }

    public void SetSkillBtnEnable(bool _active)
    {
        skillBtn.interactable = _active;
    }

    public void ChangeWeaponResult(int _weaponId)
    {
        weaponWindow_g.SetActive(false);
        // The id must be a key in weaponsDic. The icon changes only when the sprite load calls
        // back, and is then resized to the sprite's native size.
        string fileName = Singleton<Core.GameData.GameDataManager>.Instance.weaponsDic[_weaponId].weapon_file;
        LogController.Log(this,"切换武器完成 " + _weaponId + fileName);
        Singleton<ResourcesManager>.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/Sprite/weapon/Game/{0}", fileName), (sprite) =>
        {
            weaponIcon.sprite = sprite;
            weaponIcon.SetNativeSize();
        });
    }

    public void SetSkill(int _id)
    {
        string path = string.Format("Prefabs/Sprite/Skill/{0}", Core.GameData.GameDataManager.Instance.skillDic[_id].skill_file);
        LogController.Log(this, "文件名 " + path);
        Singleton<ResourcesManager>.Instance.LoadSpriteFromGameobject(path, (sprite) =>
        {
            skillBtn.image.sprite = sprite;
        });
    }
    
    /// <summary>
    /// The banner is shown only on the opponent's turn; on the player's own turn the text is set
    /// but the banner stays hidden.
    /// </summary>
    public void SetRound(bool _isMine)
    {
        if (_isMine)
        {
            round_t.text = "你的回合";
            ShowRound(false);
        }
        else
        {
            round_t.text = "对方的回合";
            ShowRound(true);
        }
    }

    public void ShowRound(bool _active)
    {
        roundBack_g.SetActive(_active);
    }

    public void HideMeters()
    {
        for (int i = 0; i < 2; i++)
        {
            meterItems[i].SetEnable(false);
        }
    }

    /// <summary>
    /// Hides the aim display, then shows only the meter at _index and sets its head image from that
    /// player's userPersonId and its value. Indices other than 0 and 1 only log a warning.
    /// </summary>
    public void SetMeter(int _index, int _meter)
    {
        HideAngle();
        if (_index == 0 || _index == 1)
        {
            for (int i = 0; i < 2; i++)
            {
                if (i == _index)
                {
                    meterItems[i].SetEnable(true);
                }
                else
                {
                    meterItems[i].SetEnable(false);
                }
            }
            
            meterItems[_index].SetHeadImage(Singleton<GameModuleDataManager>.Instance.allPersons[_index].userPersonId);
            meterItems[_index].SetMeter(_meter);
        }
        else
        {
            Debug.LogWarning("越界");
        }
    }

    /// <summary>
    /// Updates the value without changing which meter is visible.
    /// </summary>
    public void ChangeMeter(int _index, int _meter)
    {
        if (_index == 0 || _index == 1)
        {
            meterItems[_index].SetMeter(_meter);
        }
        else
        {
            Debug.LogWarning("越界");
        }
    }

    public void SetHpItem(int _index, string _url)
    {
        
        if (_index == 0 || _index == 1)
        {
            // Resets the indexed bar to full, 1.0.
            hpItems[_index].SetHp(1);
        }
        else
        {
            Debug.LogWarning("越界");
        }
    }

    public void ShowLoseHp(Vector3 _pos , int _damage)
    {
        // Zero damage shows nothing and leaves any current popup and its timer untouched.
        if (_damage == 0)
            return;

        // Restarting the one-second timer keeps the popup up for a full second after the latest
        // hit.
        CancelInvoke("HideLoseHp");
        damageBack_g.SetActive(true);
        damage_t.text = "-" + _damage;
        Invoke("HideLoseHp" , 1f);
    }

    void HideLoseHp()
    {
        damageBack_g.SetActive(false);
    }


    public void HpChange(int _index, float _value)
    {
        if (_index == 0 || _index == 1)
        {
            hpItems[_index].SetHp(_value);
        }
        else
        {
            Debug.LogWarning("越界");
        }
    }

    /// <summary>
    /// Positive wind gets a plus sign, the downwind label and an unmirrored arrow; zero or negative
    /// wind takes the other branch. The bars show the magnitude capped at four: wind -3 mirrors the
    /// arrow and lights bars 0–2, wind 6 lights all four, and wind 0 lights none.
    /// </summary>
    public void ShowCurPlayer(string _word, int _wind)
    {
        curPlayer_t.text = _word;
        if (_wind > 0)
        {
            wind_t.text = string.Format("+{0}", _wind);
            wind_direction_t.text = "顺风";
        }
        else
        {
            wind_t.text = string.Format("{0}", _wind);
            wind_direction_t.text = "逆风";
        }
        LogController.Log(this, "风力 " + _wind);
        wind_T.localScale = _wind > 0 ? Vector3.one : new Vector3(-1, 1, 1);
        int showWind = _wind > 0 ? _wind : -_wind;
        for (int i = 0; i < 4; i++)
        {
            windObjs[i].SetActive(showWind > i);
        }
    }


    /// <summary>
    /// Runs once per panel instance: after the first call, even one passing false, later calls only
    /// log. The image hides itself three seconds later.
    /// </summary>
    public void ShowLastShoot(bool _active)
    {
        if (showLast)
        {
            LogController.Log(this, "已经显示过最后一击了");
            return;
        }

        showLast = true;
        lastShot_g.SetActive(_active);
        Invoke("HideLastShoot" , 3);

        LogController.Log(this, "最后一击");
    }

    void HideLastShoot()
    {
        lastShot_g.SetActive(false);
    }

    public void ShowTip(string _word)
    {
        LogController.Log(this, " 显示飘字                           " + _word);
        tipBack_g.SetActive(true);
        foreach (GameObject item in tip_gs)
        {
            item.SetActive(false);
        }

        // Each known word maps to one of the five tip images; an unknown word still shows the tip
        // background with no image.
        if (_word == "一击即中")
        {
            tip_gs[0].SetActive(true);
        }
        else if (_word == "爆头大师")
        {
            tip_gs[1].SetActive(true);
        }
        else if (_word == "助推器")
        {
            tip_gs[2].SetActive(true);
        }
        else if (_word == "绝地求生")
        {
            tip_gs[3].SetActive(true);
        }
        else if (_word == "百发不中")
        {
            tip_gs[4].SetActive(true);
        }
        // Restarting the timer gives the newest tip a full second on screen.
        CancelInvoke("HideTip");
        Invoke("HideTip", 1f);
     }
            
    void HideTip()
    {
        tipBack_g.SetActive(false);
    }

    void  OnDestroy()
    {
        EventBus.Instance.UnRegister(EventID.CloseGameTime , CloseTime);
    }
}
}
