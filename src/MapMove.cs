/*
 * Parallax for a map layer: each physics step eases the layer's x toward the main camera's x times
 * 0.5 for the background or 0.9 otherwise, keeping its starting y and z.
 */
using UnityEngine;
using DG.Tweening;
using Game.Core.Scene;
using Game.Core.Const;
using Game.Core.GameData;

public class MapMove : MonoBehaviour {
    private bool moveable;
    public MapType myLayer;
    private Transform _followTransform;
    private Vector3 m_TargetPosition;
    private Vector3 tempPos;
    private Vector3 myPosition;
    private Transform myTransform;
    private float moveValue = 1;
    float speed = 10.0f;

    // Use this for initialization
    void Start() {
        _followTransform = GameObject.Find("Main Camera").transform;
        myPosition = transform.position;
        myTransform = transform;
    }

    private void FixedUpdate() {
        m_TargetPosition = _followTransform.position;

        if (myLayer == MapType.Map_Background) {
            // The lerp factor is speed × deltaTime, which is 0.2 at a 0.02 s step, so each step
            // closes a fifth of the remaining gap.
            tempPos = Vector3.Lerp(myTransform.position, m_TargetPosition * 0.5f, speed * Time.deltaTime);
        } else {
            tempPos = Vector3.Lerp(myTransform.position, m_TargetPosition * 0.9f, speed * Time.deltaTime);
        }

        myTransform.position = new Vector3(tempPos.x, myPosition.y, myPosition.z);

    }
}
