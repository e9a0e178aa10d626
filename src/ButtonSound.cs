/*
 * Adds click sound to a UI object: Awake hooks any Button and any Toggle found on the same
 * GameObject, so each click or toggle change plays the same effect clip through MusicManager.
 */
using UnityEngine.UI;
using Game.Core.Music;

/// <summary>
/// 按钮音效, 游戏物体挂载该组件,自动监听点击,并播放按钮音效
/// </summary>
public class ButtonSound : UnityEngine.MonoBehaviour
{
    private Button button;
    private Toggle toggle;

    private void Awake()
    {
        if (gameObject.GetComponent<Button>() != null)
        {
            button = gameObject.GetComponent<Button>();
            button.onClick.AddListener(PlayButtonSound);
        }

        if (gameObject.GetComponent<Toggle>() != null)
        {
            toggle = gameObject.GetComponent<Toggle>();
            // This listener fires on every value change, so switching on and switching off both
            // play the sound, and isOn is ignored.
            toggle.onValueChanged.AddListener(PlayToggleSound);
        }

    }

    /// <summary>
    /// 播放按钮声音
    /// </summary>
    public void PlayButtonSound()
    {
        MusicManager.Instance.PlayFxSound("Audios/FxSounds/button");
    }

    public void PlayToggleSound(bool isOn)
    {
        MusicManager.Instance.PlayFxSound("Audios/FxSounds/button");
    }
}
