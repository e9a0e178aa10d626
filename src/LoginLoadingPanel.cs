/*
 * Spinner panel that turns ring around its z axis at speed degrees per second and destroys itself
 * after 10 seconds unless DestroySelf is called earlier.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Core.Canvas;
using Game.Core.Const;
using Game.Core.Event;
using DG.Tweening;
using Game.Module;
using Game.Module.Login;


public class LoginLoadingPanel : MonoBehaviour , IPanel
{

    public Transform ring;
    float speed = 360f;

    public bool IsOpen { get; set; }

    public void HidePanel(bool destroyAfterAnimation = true)
    {
    }

    public void ShowPanel()
    {

    }
    // Use this for initialization
    void Start()
    {
        Invoke("DestroySelf", 10);
    }

    // Update is called once per frame
    void Update()
    {
        // Subtracting from the z angle each frame turns the ring at 360 degrees per second
        // whatever the frame rate.
        ring.transform.localRotation = Quaternion.Euler(ring.transform.localRotation.eulerAngles - (Vector3.forward * speed * Time.deltaTime));
    }

    public void DestroySelf()
    {
        // Cancelling the pending Invoke lets DestroySelf be called early without a second call.
        CancelInvoke("DestroySelf");
        Destroy(gameObject);
    }
}
