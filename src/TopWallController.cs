/*
 * When the ball enters, sends it downward with an x velocity of -1 or 1 at even odds, then raises
 * the wall-collision event if it has listeners.
 */
using UnityEngine;

public class TopWallController : MonoBehaviour 
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Ball")
        {
            other.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(CSRandom.Range(-1, 1), -1);

            if(GameManagers.ballCollisionWall != null)
            {
                GameManagers.ballCollisionWall();
            }
        }
    }
}
