/*
 * A matchmaking entry with a name, persona icon and an optional win label. Awake finds the
 * children and hides the name and win parts until data arrives. SetValue shows the name, loads the
 * persona icon from the Match folder and shows the win label only when a value is given.
 */
using Game.Core.GameData;
using Game.Core.Resource;
using LogFramework;
using UnityEngine;
using UnityEngine.UI;

public class MatchItem : MonoBehaviour
{
    private Text name_t;
    private Image icon_i;
    private GameObject winback_g;
    private Text win_t;
    private GameObject winBack_g;
    void Awake()
    {
        name_t = transform.Find("name_t").GetComponent<Text>();
        icon_i = transform.Find("ImageBack/icon").GetComponent<Image>();
        winback_g = transform.Find("winBack").gameObject;
        win_t = transform.Find("winBack/Text").GetComponent<Text>();
        name_t.gameObject.SetActive(false);
        win_t.gameObject.SetActive(false);
        winback_g.gameObject.SetActive(false);
    }

    public void SetValue(string _name,int personId, string _win)
    {
        name_t.gameObject.SetActive(true);
        name_t.text = _name;
        string IconPath = GameDataManager.Instance.personasDic[personId].persona_file;
        ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/Sprite/Person/Match/{0}",IconPath), (go) =>
        {
            icon_i.sprite = go;
        }, false, true);
        name_t.gameObject.SetActive(true);
        // A null _win hides the win background; any other string, including an empty one, shows it
        // with that text.
        if (_win!=null)
        {
       
            win_t.text = _win;
            win_t.gameObject.SetActive(true);
            winback_g.gameObject.SetActive(true);
        }
        else
        {
            winback_g.gameObject.SetActive(false);
        }
    }
}
