/*
 * Press-and-hold tooltip for a weapon or skill icon. A pointer down records the position and time.
 * Update then spawns one tip from the WeaponTipsItem prefab under the scene object named TipLayer
 * once the press has lasted longer than delay, filling it from weaponsDic or skillDic by bagId
 * according to tipType. Releasing the pointer or leaving the icon clears isDown, and the next
 * Update destroys the tip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.Core.Resource;
using Game.Core.GameData;

public enum TipType
{
    weapon = 0,
    skill=1,
}
public class WeaponTipsCol : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public TipType tipType;
    private bool isDown = false;
    GameObject tips;
    /// <summary>
    /// Indexed by a weapon's attack_type, so valid values are 0 to 4.
    /// </summary>
    public static string[] names = new string[] { "", "普通", "爆炸", "分裂", "激光" };
    string attackName;
    GameObject it;
    Vector3 pressPos;
    private Sprite SpriteItem;
    Transform TipLayer;
    /// <summary>
    /// Key into weaponsDic or skillDic, chosen by tipType.
    /// </summary>
    public int bagId = 1;
    #region 点击事件
    void Start()
    {
        // Needs an object named TipLayer in the scene; if there is none, Find returns null and
        // reading its transform throws.
        TipLayer = GameObject.Find("TipLayer").transform;
        tips =Resources.Load("Prefabs/UI/Bag/WeaponTipsItem", typeof(GameObject)) as GameObject;
    }
    private Sprite GetTipsSpr(string path)
    {
        ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/HeadIcon/{0}", path), go =>
        {
            SpriteItem = go;
        }, false, true);
        return SpriteItem;
    }
    /// <summary>
    /// Hold time in seconds. For example, a press at 1.00 s spawns the tip on the first frame after
    /// 1.20 s.
    /// </summary>
    float delay = 0.2f;
    float lastIsDownTime;
    bool isHave;
    void Update()
    {
        // A held press on an icon whose first child is inactive shows nothing, and an existing tip
        // is kept until release.
        if (isDown && transform.GetChild(0).gameObject.activeInHierarchy)
        {
            if (Time.time - lastIsDownTime > delay)
            {
                // isHave limits the tip to one instance per press. lastIsDownTime keeps advancing
                // below, but no second tip is made.
                if (!isHave)
                {
                    it = GameObject.Instantiate(tips, TipLayer);
                    if (tipType == TipType.weapon)
                    {
                        attackName = names[GameDataManager.Instance.weaponsDic[bagId].attack_type];
                        it.transform.GetChild(1).GetComponent<Text>().text = "武器技能：";
                        it.transform.GetChild(2).GetComponent<Text>().text = attackName;
                        // Below the required level, the use-level text is red and the TipRed
                        // sprite is used; otherwise the text is blue and TipBlue is used. For
                        // example, UserLevel 5 with use_level 8 takes the red branch.
                        if (GameDataManager.Instance.UserLevel < GameDataManager.Instance.weaponsDic[bagId].use_level)
                        {
                            it.transform.GetChild(3).GetComponent<Text>().text = "<color=#E86C6C>使用等级：" + GameDataManager.Instance.weaponsDic[bagId].use_level + "</color>";
                            it.transform.GetChild(5).GetComponent<Image>().sprite =GetTipsSpr("TipRed");
                        }
                        else
                        {
                            it.transform.GetChild(3).GetComponent<Text>().text = "<color=#23B8E3>使用等级：" + GameDataManager.Instance.weaponsDic[bagId].use_level + "</color>";
                            it.transform.GetChild(5).GetComponent<Image>().sprite =GetTipsSpr("TipBlue");
                        }
                    }
                    else if (tipType == TipType.skill)
                    {
                        attackName = GameDataManager.Instance.skillDic[bagId].skill_memo;
                        it.transform.GetChild(1).GetComponent<Text>().text = "技能介绍：";
                        it.transform.GetChild(2).GetComponent<Text>().text = attackName;
                        if (GameDataManager.Instance.UserLevel < GameDataManager.Instance.skillDic[bagId].use_level)
                        {
                            it.transform.GetChild(3).GetComponent<Text>().text = "<color=#E86C6C>使用等级：" + GameDataManager.Instance.skillDic[bagId].use_level + "</color>";
                            it.transform.GetChild(5).GetComponent<Image>().sprite =GetTipsSpr("TipRed");
                        }
                        else
                        {
                            it.transform.GetChild(3).GetComponent<Text>().text = "<color=#23B8E3>使用等级：" + GameDataManager.Instance.skillDic[bagId].use_level + "</color>";
                            it.transform.GetChild(5).GetComponent<Image>().sprite = GetTipsSpr("TipBlue");
                        }
                    }
                    // The tip is placed at the screen position recorded in OnPointerDown and drawn
                    // above its siblings.
                    it.transform.position = pressPos;
                    it.transform.SetAsLastSibling();
                    isHave = true;
                }
                lastIsDownTime = Time.time;
            }

        }
        else
        {
            // Destroying the tip only once the pointer is up keeps it visible for as long as the
            // press lasts.
            if (!isDown && it != null)
            {
                Destroy(it);
                isHave = false;
            }
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        pressPos = Input.mousePosition;
        isDown = true;
        lastIsDownTime = Time.time;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isDown = false;
    }
    #endregion
}
