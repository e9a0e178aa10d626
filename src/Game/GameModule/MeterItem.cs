/*
 * A distance meter showing one player's head icon and a distance in metres. Awake finds its text
 * and icon children. GuidePanel turns it on or off with SetEnable and fills it with SetHeadImage
 * and SetMeter.
 */
using Game.Core.GameData;
using Game.Core.Resource;
using LogFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GameModule
{
    public class MeterItem : MonoBehaviour
    {
        public Image headImage;
        public Text meter_t;
        void Awake()
        {
            meter_t = transform.Find("Text").GetComponent<Text>();
            headImage = transform.Find("iconBack/icon").GetComponent<Image>();
        }
        /// <summary>
        /// 是否激活
        /// </summary>
        /// <param name="_enable"></param>
        public void SetEnable(bool _enable)
        {
            gameObject.SetActive(_enable);
        }
        /// <summary>
        /// 更新头像
        /// </summary>
        /// <param name="personId"></param>
        public void SetHeadImage(int personId)
        {
            // personasDic must contain personId; the sprite from the Hp person folder is assigned
            // in the loader's callback.
            string path = GameDataManager.Instance.personasDic[personId].persona_file;
            LogController.Log(this, "显示头像      " + path);
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/Sprite/Person/Hp/{0}", path), (sprite) =>
            {
                headImage.sprite = sprite;
            }, false, true);
        }
        public void SetMeter(int _meter)
        {

            // For example, 12 shows "12米".
            meter_t.text = string.Format("{0}米", _meter);
        }
    }
}
