/*
 * Shows a short-lived tooltip for a weapon or skill when the attached button is clicked. Start
 * finds TipLayer, loads the tip prefab and hooks the click. Each click removes any existing
 * WeaponTips-tagged object and creates a fresh tip under TipLayer. It fills the tip from
 * GameDataManager using bagId and tipType, places it at the pointer and destroys it after delay
 * seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LogFramework;
using Game.Core.Resource;
using Game.Core.GameData;
using Game.Core.Net;

public class InfoTipsColClick : MonoBehaviour {
	public TipType tipType;
    public int bagId = 1;
    GameObject tips;
    string attackName;
    GameObject it;
    Vector3 v3;
    Transform TipLayer;
    float delay = 1f;
    float lastIsDownTime = 0;
    Sprite SpriteItem;
    /// <summary>
    /// Indexed by a weapon's attack_type. Entry 0 is empty, so types 1 to 4 get labels and any
    /// other value throws IndexOutOfRangeException.
    /// </summary>
    public static string[] names = {"", "普通", "爆炸", "分裂", "激光" };

    // Use this for initialization
    void Start () {
        TipLayer = GameObject.Find("TipLayer").transform;
        tips = Resources.Load("Prefabs/UI/Bag/WeaponTipsItem", typeof(GameObject)) as GameObject;
        gameObject.GetComponent<Button>().onClick.AddListener(BtnClick);
	}

    private Sprite GetTipsSpr(string path)
    {
        Singleton<ResourcesManager>.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/HeadIcon/{0}", path), (go) =>
        {
            SpriteItem = go;
        }, false, true);
        return SpriteItem;
    }

    void BtnClick()
    {
        // Only one tip shows at a time: a tip still on screen from an earlier click is destroyed
        // first.
        it = GameObject.FindGameObjectWithTag("WeaponTips");
        if (it != null)
        {
            UnityEngine.Object.Destroy(it);
        }
        it = Instantiate(tips, TipLayer);
        if (tipType == TipType.weapon)
        {
            attackName = names[Singleton<GameDataManager>.Instance.weaponsDic[bagId].attack_type];
            it.transform.GetChild(1).GetComponent<Text>().text = "武器技能：";
            it.transform.GetChild(2).GetComponent<Text>().text = attackName;
            // Below the required level, the level line and badge use the red style (TipRed);
            // otherwise they use the blue one (TipBlue).
            if (Singleton<GameDataManager>.Instance.UserLevel < Singleton<GameDataManager>.Instance.weaponsDic[bagId].use_level)
            {
                it.transform.GetChild(3).GetComponent<Text>().text = "<color=#E86C6C>使用等级：" + Singleton<GameDataManager>.Instance.weaponsDic[bagId].use_level + "</color>";
                it.transform.GetChild(5).GetComponent<Image>().sprite = GetTipsSpr("TipRed");
            }
            else
            {
                it.transform.GetChild(3).GetComponent<Text>().text = "<color=#23B8E3>使用等级：" + Singleton<GameDataManager>.Instance.weaponsDic[bagId].use_level + "</color>";
                it.transform.GetChild(5).GetComponent<Image>().sprite = GetTipsSpr("TipBlue");
            }
        }
        else if (tipType == TipType.skill)
        {
            attackName = Singleton<GameDataManager>.Instance.skillDic[bagId].skill_memo;
            it.transform.GetChild(1).GetComponent<Text>().text = "技能介绍：";
            it.transform.GetChild(2).GetComponent<Text>().text = attackName;
            if (Singleton<GameDataManager>.Instance.UserLevel < Singleton<GameDataManager>.Instance.skillDic[bagId].use_level)
            {
                it.transform.GetChild(3).GetComponent<Text>().text = "<color=#E86C6C>使用等级：" + Singleton<GameDataManager>.Instance.skillDic[bagId].use_level + "</color>";
                it.transform.GetChild(5).GetComponent<Image>().sprite = GetTipsSpr("TipRed");
            }
            else
            {
                it.transform.GetChild(3).GetComponent<Text>().text = "<color=#23B8E3>使用等级：" + Singleton<GameDataManager>.Instance.skillDic[bagId].use_level + "</color>";
                it.transform.GetChild(5).GetComponent<Image>().sprite = GetTipsSpr("TipBlue");
            }
        }
        // Placed at the pointer and moved to last sibling so it draws above the rest of TipLayer,
        // then removed after delay, which is 1 second by default.
        it.transform.position = Input.mousePosition;
        it.transform.SetAsLastSibling();
        Destroy(it,delay);
    }

    /// <summary>
    /// Destroys the current tip at once instead of waiting for the timed removal.
    /// </summary>
    void DesIt()
    {
        Destroy(it);
    }

    // Update is called once per frame
    void Update () {
        
    }
}
