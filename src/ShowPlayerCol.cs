using UnityEngine;

public class ShowPlayerCol : MonoBehaviour
{
    Animator animator;//动画组件

    private void Start()
    {
        animator = GetComponent<Animator>();//获取动画组件
        // The upper bound of the int overload is exclusive, so type is 1 or 2.
        int type = Random.Range(1,3);
        animator.SetInteger("type", type);
    }

    private void Update()
    {

    }
}
