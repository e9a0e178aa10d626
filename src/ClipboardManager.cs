/*
 * Copies a string to the device clipboard through a Java-side object, then shows a short centred
 * tip confirming the copy.
 */
using Game.Core.PopupMessage;
using UnityEngine;

public class ClipboardManager : Singleton<ClipboardManager>
{
    public ClipboardManager()
    {
    }

    public void CopyToClipboard(string _value)
    {
        Singleton<JavaObjectController>.Instance.javaObject.Call("SetClipbord", _value);

        Singleton<PopupMessageManager>.Instance.ShowTip("复制成功", TipPosition.Middle, 0.5f);
    }
}
