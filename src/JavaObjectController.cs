/*
 * Forwards requests from Unity to the current Android activity by Java method name. The activity
 * is looked up through UnityPlayer on first use, cached, and then shared by every call below.
 */
using UnityEngine;
using Game.Core.PopupMessage;
using DG.Tweening;
using Msg;
public class JavaObjectController : Singleton<JavaObjectController> {
    AndroidJavaClass jc;
    AndroidJavaObject jo;


   
    /// <summary>
    /// The activity is looked up only while jo is null, so later reads reuse the cached object and
    /// skip the JNI lookup.
    /// </summary>
    public AndroidJavaObject javaObject {
        get {
            if (jo == null)
            {
                jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
            return jo;
        }
    }
    public void WechatPay(string _value) {

    }

    public void GotoWechat() {
        javaObject.Call("GotoWechat");
    }

    public bool HasAudioAuth() {
        return javaObject.Call<bool>("checkRecorderPermission");
    }

    /// <summary>
    /// The first argument is the name of the callback method the Java side is told to answer,
    /// followed by the file name.
    /// </summary>
    public void SetIconByPhoto(string _filename) {
        javaObject.Call("SetIconByPhoto", "SetAboutPhotoCallback", _filename);
    }
}
