/*
 * On contact, sets the ball's velocity to the inspector vector and raises the wall-collision
 * event. It then rotates the ball using the reversed direction from the wall to the ball.
 */
using UnityEngine;

public class WallController : MonoBehaviour 
{
    [Tooltip("Angle Ball Bounce")]
    [SerializeField] Vector2 angle;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Ball")
        {
            other.gameObject.GetComponent<Rigidbody2D>().velocity = angle;

            if(GameManagers.ballCollisionWall != null)
            {
                GameManagers.ballCollisionWall();
            }

            LookRotation2D(other.transform, 180f, transform.position, other.transform.position);
        }
    }

    void LookRotation2D(Transform t, float offset, Vector2 start, Vector2 end)
    {
        // Angle of the line from the wall to the ball: a ball straight to the right gives 0, and
        // the 180 offset makes it 180 degrees about z.
        var angle = Mathf.Atan2((end - start).y, (end - start).x) * Mathf.Rad2Deg;
        t.rotation = Quaternion.AngleAxis(angle + offset ,  Vector3.forward);
    }
}
