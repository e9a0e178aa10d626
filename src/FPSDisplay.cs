/*
 * Shows a red frame-rate readout at a fixed screen rectangle: Update keeps an exponential moving
 * average of unscaled frame time and rewrites fpsDisplay every updateInterval seconds, and OnGUI
 * draws that string on each GUI pass.
 */
using UnityEngine;
using Game.Utils;

public class FPSDisplay : MonoBehaviour
{

    //每间隔updateInterval刷新一次，为防止刷新的过快  
    private float updateInterval = 0.1f;
    //上次刷新到现在的秒数，因为Time.deltaTime为每帧的秒数，所以累加Time.deltaTime即为上次刷新到现在的秒数  
    private float timeLeft;

    //最近updateInterval秒里每帧的平均用时  
    private float deltaTime;

    public string fpsDisplay;

    private void Start()
    {
        //因为需要刷新FPS，所以开始之前需要该参数  
        timeLeft = updateInterval;

    }

    private void OnGUI()
    {
        GUIStyle style = new GUIStyle();
        style.normal.background = null;
        style.normal.textColor = new Color(1.0f, 0.0f, 0.0f);
        style.fontSize = 40;

        GUI.Label(new Rect(200, 200, 300, 100), fpsDisplay, style);
    }

    // Update is called once per frame
    void Update()
    {
        //每帧的持续时间为deltaTime  
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;

        //将秒转化为毫秒  
        float ms = deltaTime * 1000.0f;
        //计算FPS  
        float fps = 1.0f / deltaTime;

        //开始时，timeLeft = updateInterval，一直倒数，小于0时刷新  
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0.0)
        {
            // fps is the reciprocal of the smoothed frame time, so a 0.016 s average gives 62.5;
            // the value is printed unrounded.
            fpsDisplay = "FPS: " + fps;
            //每updateInterval秒刷新一次fps  
            timeLeft = updateInterval;
        }

    }
}
