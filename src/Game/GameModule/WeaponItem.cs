/*
 * One slot in the weapon choice window. SetInfo binds a weapon id, shows its memo text and loads
 * its icon at native size. A click passes that id to the current game module's ChangeWeapon.
 */
using Game.Core.GameData;
using Game.Core.Resource;
using LogFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GameModule
{
    /// <summary>
    /// 武器切换按钮
    /// </summary>
    public class WeaponItem : MonoBehaviour
    {
        public Button choose_b;
        public Image icon;
        public Text words;
        private int weaponId;

        private void Awake()
        {
            choose_b = GetComponent<Button>();
            icon = transform.Find("icon").GetComponent<Image>();
            words = transform.Find("words").GetComponent<Text>();
        }

        public void SetInfo(int _weaponId)
        {
            weaponId = _weaponId;
            // Listeners are cleared before adding, so calling SetInfo each time the window opens
            // never stacks duplicate handlers.
            choose_b.onClick.RemoveAllListeners();
            choose_b.onClick.AddListener(OnChoose);
            string iconName = GameDataManager.Instance.weaponsDic[_weaponId].weapon_file;
            words.text = GameDataManager.Instance.weaponsDic[_weaponId].weapon_memo;
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/Sprite/weapon/Game/{0}", iconName), (sprite) =>
            {
                icon.sprite = sprite;
                icon.SetNativeSize();
            }, false, true);
        }

        /// <summary>
        /// Reads the weaponId stored by the latest SetInfo call, so a slot that was never filled
        /// sends 0.
        /// </summary>
        private void OnChoose()
        {
            //切换武器
            GameModuleDataManager.Instance.CurrentGameModule().ChangeWeapon(weaponId);
        }
    }
}
