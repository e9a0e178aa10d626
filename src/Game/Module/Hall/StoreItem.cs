using UnityEngine;

namespace Game.Module.Hall
{
    /// <summary>
    /// Holds the character and weapon ids for one shop entry.
    /// </summary>
    public class StoreItem : MonoBehaviour
    {
        public int personID;
        public int weaponID;

        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            
        }
    }
}
