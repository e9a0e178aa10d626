using UnityEngine;

/// <summary>
/// A plain MonoBehaviour with no singleton behaviour of its own.
/// </summary>
public class ManagerSingleton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
