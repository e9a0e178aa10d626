using UnityEngine;

public class ExploreBoom : MonoBehaviour {

    public float DestoryTime = 1;
    // Use this for initialization
    void Start () {
        // Removes the whole GameObject DestoryTime seconds after it starts, so the effect cleans
        // itself up.
        Destroy(this.gameObject, DestoryTime);
	}
}
