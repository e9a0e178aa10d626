/*
 * When a 2D trigger is entered, calls InTrap on the entering collider's PlayerRigidbodyItem and
 * ignores colliders without one.
 */
using Game.Module.Player;
using UnityEngine;

public class TrapTrigger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        PlayerRigidbodyItem playerItem = collision.GetComponent<PlayerRigidbodyItem>();
        if(playerItem != null)
        {
            playerItem.InTrap();
        }
    }
}
