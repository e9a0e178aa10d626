/*
 * Moves the attached camera each physics step toward one of two targets: a followed transform, or
 * a fixed midpoint once follow is null and followPos is set. The x and y of the result are clamped
 * to bounds that Start reads from AppConst. The SetFollow overloads choose the mode and start an
 * orthographic size tween through ChangeTheSize, which also records curCameraSize for
 * SetCameraSizeWithLarge.
 */
using DG.Tweening;
using DG.Tweening.Core;
using Game.Core.Const;
using Game.Core.GameData;
using LogFramework;
using UnityEngine;

public class CameraFollow:MonoBehaviour
{
    /// <summary>
    /// Start never changes these three, so only the SetFollow overloads change m_Height, and
    /// m_Distance applies only while a transform is followed.
    /// </summary>
    private float m_Height = 3f;
    private float m_Distance = 5f;
    private float m_Speed = 7f;

    private Vector3 m_TargetPosition;
    

    /// <summary>
    /// Start replaces each of these bounds, so the values here only hold until then.
    /// </summary>
    private float yMax = 10.2f;

    private float yMin = 2.7f;

    private float xMax = 22.2f;
    private float xMin = -22.2f;

    private void Start()
    {
        yMax=AppConst.CameraYMax ;

        yMin=AppConst.CameraYMin;
        LogController.Log(this,"当前游戏  "+Singleton<GameDataManager>.Instance.curGameType);
        // Reward games get their own right-hand limit, and every other game type uses CameraXMax.
        if (Singleton<GameDataManager>.Instance.curGameType==GameType.Game_Reward)
        {
            xMax = AppConst.CameraXMax_Reword;
        }
        else
        {
            xMax = AppConst.CameraXMax;
        }
        xMin = AppConst.CameraXMin;
        
        myCamera = GetComponent<Camera>();
        myTransform = transform;
    }

    private Camera myCamera;

    private Vector3 tempPos;


    private Transform myTransform;
    private Vector3 targetPos;

    private bool followPos = false;

    private void FixedUpdate()
    {
        if (follow == null)
        {
            if (followPos)
            {
                m_TargetPosition = targetPos + Vector3.up * m_Height;
                // Each step, Lerp covers the fraction m_Speed * deltaTime of the remaining gap, so
                // the camera eases in instead of snapping. With 7 and a 0.02 step that is 14%.
                tempPos = Vector3.Lerp(myTransform.position, m_TargetPosition, m_Speed * Time.deltaTime);
                // Midpoint mode pins z at -10 instead of keeping the lerped depth.
                myTransform.position = new Vector3(Mathf.Clamp(tempPos.x, xMin, xMax), Mathf.Clamp(tempPos.y, yMin, yMax), -10f);
            }

            return;
        }


        // Places the camera m_Height above the target and m_Distance behind it along the target's
        // forward axis.
        m_TargetPosition = follow.position + Vector3.up * m_Height - follow.forward * m_Distance;
        tempPos = Vector3.Lerp(myTransform.position, m_TargetPosition, m_Speed * Time.deltaTime);


        myTransform.position = new Vector3(Mathf.Clamp(tempPos.x, xMin, xMax), Mathf.Clamp(tempPos.y, yMin, yMax), tempPos.z);
    }

    public Transform follow;

    

    private float curCameraSize;
    
    public void SetFollow(Transform _follow)
    {
        // Both size tweens start on the same frame, and curCameraSize ends at MinCameraSize
        // because that call comes last.
        SetFollow(_follow, 0);
        ChangeTheSize(AppConst.MinCameraSize, 1.5f);
    }

    public void SetFollow(Transform _follow, float _height)
    {
        follow = _follow;
        m_Height = _height;
        
        ChangeTheSize(AppConst.MaxCameraSize, 0.8f);
    }

    public void SetFollow(Vector3 pos0, Vector3 pos1)
    {
        follow = null;
        m_Height = 0;
        targetPos = (pos0 + pos1) * 0.5f;
        followPos = true;
        // For example, a gap of 28 gives 8 + 8 * 0.25 = 10. Any gap of 20 or less, including a
        // negative one when pos1 lies left of pos0, gives 8.
        float dis = pos1.x - pos0.x;
        float s = 5;
        if (dis <= 20)
        {
            s = 8;
        }
        else
        {
            s = 8 + (dis - 20) * 0.25f;
        }
        ChangeTheSize(s, 1.5f);
    }

    public void SetCameraSize(float _size)
    {
        // Mathf.Lerp clamps _size to 0..1, so the size stays between 5 and 8.
        myCamera.orthographicSize = Mathf.Lerp(5f, 8f, _size);
    }

    public void SetCameraSizeWithLarge(float _size)
    {
        myCamera.orthographicSize = Mathf.Lerp(curCameraSize, curCameraSize + 2f, _size);
    }

    public void ChangeTheSize(float _size,float _time=1.5f)
    {
        // Stored before the tween runs, so SetCameraSizeWithLarge scales from the target size up
        // to that size plus 2.
        curCameraSize = _size;
        DOTween.To(() => myCamera.orthographicSize, (v) =>
        {
            myCamera.orthographicSize = v;
        }, _size, _time);
    }
}
