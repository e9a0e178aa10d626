/*
 * One player's header in the battle UI, with an hp bar, head icon, level and nickname. Awake finds
 * the four children. SetInfo fills the static parts from a GamePlayerInfo once, and SetHp is then
 * called whenever health changes.
 */
using Game.Core.GameData;
using Game.Core.Resource;
using LogFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GameModule
{
    public class PlayerHpItem : MonoBehaviour
    {
        public Image hp_i;
        public Image icon;//头像
        public Text level_t;
        public Text nickName_t;
        void Awake()
        {
            hp_i = transform.Find("hp").GetComponent<Image>();
            icon = transform.Find("iconBack/icon").GetComponent<Image>();
            level_t = transform.Find("iconBack/leve_t").GetComponent<Text>();
            nickName_t = transform.Find("iconBack/nickName_t").GetComponent<Text>();
        }

        /// <summary>
        /// 刷新hp
        /// </summary>
        /// <param name="_value"></param>
        public void SetHp(float _value)
        {
            // The hp image is a filled image: 1 is full and 0 empty, so callers pass a fraction
            // rather than raw hit points.
            hp_i.fillAmount = _value;
        }
        /// <summary>
        /// 设置个人信息
        /// </summary>
        /// <param name="_player"></param>
        public void SetInfo(GamePlayerInfo _player)
        {
            
                // The persona id must be in personasDic. The icon is set only when the loader's
                // callback runs, while the level and name are set at once below.
                string personName = GameDataManager.Instance.personasDic[_player.userPersonId].persona_file;
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/Sprite/Person/Hp/{0}", personName), (sprite) =>
            {
                LogController.Log(this, string.Format("Prefabs/Sprite/Person/Hp/{0}", personName));
                icon.sprite = sprite;

                }, false, true);
            level_t.text = _player.level.ToString();
            nickName_t.text = _player.userName+"";
        }
    }
}
