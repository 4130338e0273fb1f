/*
 * Enemy that moves down at speed units per second. When the ball hits it, it knocks the ball
 * downward and dies once its hit counter is zero.
 */
using UnityEngine;

public class EnemyMoveZombie : MonoBehaviour
{
    public enum Type
    {
        standart,
        strong,
        fast
    }
    public int coll;
    public Type type;
    public float speed = 1;
    
    void Start()
    {
        if (type == Type.strong)
        {
            coll = 1;
        }
    }
    
    void Update()
    {
        transform.Translate(Vector2.down* Time.deltaTime * speed);
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Ball"))
        {
            var rb = other.GetComponent<Rigidbody2D>();
            rb.velocity = new Vector2(CSRandom.Range(-1, 1), -1);         
            // Trace for the strong type: coll starts at 1, so the first hit skips the destroy and
            // drops coll to 0, and the second hit destroys it. Only the strong type ever
            // decrements coll.
            if (coll == 0)
            {
                Destroy(gameObject);    
            }

            if (type == Type.strong)
            {
                coll--;
            }
            
          
        }
    }
}
