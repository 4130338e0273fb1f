/*
 * Pickup that, when a ball-tagged collider enters it, raises the static freezeBuffCollision event
 * if it has subscribers and then destroys itself.
 */
using UnityEngine;

public class FreezeBuff : MonoBehaviour
{
    public delegate void FreezeBuffCollision();
    public static FreezeBuffCollision freezeBuffCollision;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Ball"))
        {
            if (freezeBuffCollision!=null)
            {
                freezeBuffCollision();
            }
            Destroy(gameObject);
        }
    }
}
