/*
 * Pickup that, when a ball-tagged collider enters it, raises the static speedUpBuffCollision event
 * if it has subscribers and then destroys itself.
 */
using UnityEngine;

public class SpeedUpBuff : MonoBehaviour
{
    public delegate void SpeedUpBuffCollision();
    public static SpeedUpBuffCollision speedUpBuffCollision;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Ball"))
        {
            if (speedUpBuffCollision!=null)
            {
                speedUpBuffCollision();
            }
            Destroy(gameObject);
        }
    }
}
