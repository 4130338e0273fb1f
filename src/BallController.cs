/*
 * Moves the ball and reports what it hits, through static delegates that all its listeners share.
 * AddVelocity kicks off a rally: it raises startMoving, then either hands the pass to the
 * playerGoal listeners or sends the ball straight down. OnTriggerEnter2D turns a hit on a gate tag
 * into a score callback for the current game mode, and a hit on a "Player" tag into a bounce away
 * from that player. While the ball is enabled, the speed-up buff's event multiplies its velocity.
 * AddVelocity, the bounce and Goal read GameManagers.instance or MainRoot.Instance, so those must
 * exist before a kick-off or a trigger.
 */
using UnityEngine;

/// <summary>
/// The ball: kicks off at the end of each countdown, bounces off the player's players and scores
/// when it enters a gate.
/// </summary>
public class BallController : MonoBehaviour
{
    /// <summary>
    /// Holds the name of the last "Player"-tagged collider the ball touched. It is static, so it is
    /// shared by every ball.
    /// </summary>
    public static string namePlayer;

    public delegate void StartMoving();
    /// <summary>
    /// These delegates are static, so listeners subscribe once for all balls and must check for
    /// null before raising, as done below.
    /// </summary>
    public static StartMoving startMoving;
    public delegate void PlayerGoal();
    public static PlayerGoal playerGoal;
    public delegate void BallCollision();
    public static BallCollision ballCollision;

    [SerializeField] private GameObject glow;
    /// <summary>
    /// A speed-up buff multiplies the current velocity by this factor, so (0,-4) becomes (0,-6).
    /// </summary>
    [SerializeField] private float speedUpFactor = 1.5f;

    private Rigidbody2D rb;
    private Collider2D coll;

    private void Awake()
    {
        // Both references are cached once here. Every method below needs a Rigidbody2D and a
        // Collider2D on the same object.
        rb = GetComponent<Rigidbody2D>();
        coll = GetComponent<Collider2D>();
    }

    private void OnEnable()
    {
        // The subscription is paired with the removal in OnDisable, so a disabled ball is not sped
        // up and its handler is not left attached.
        SpeedUpBuff.speedUpBuffCollision += SpeedUp;
    }

    private void OnDisable()
    {
        SpeedUpBuff.speedUpBuffCollision -= SpeedUp;
    }

    public void Velocity(Vector2 velocity)
    {
        rb.velocity = velocity;
    }

    public void StopVelocityBall()
    {
        rb.velocity = Vector2.zero;
    }

    public void IsKinematic(bool isFlag)
    {
        rb.isKinematic = isFlag;
    }

    public void EnableCollider(bool isFlag)
    {
        coll.enabled = isFlag;
    }

    public void StartAnimation()
    {
        glow.SetActive(true);
    }

    public void StopAnimation()
    {
        glow.SetActive(false);
    }

    /// <summary>
    /// The kick-off: after a player goal the enemy's kick-off bot passes, otherwise the ball goes
    /// down toward the player's side.
    /// </summary>
    public void AddVelocity(float extra)
    {
        if (startMoving != null)
        {
            startMoving();
        }

        // After a player goal, the velocity is not set here. The pass is left to the playerGoal
        // listeners.
        if (GameManagers.instance.IsPlayerGoal)
        {
            if (playerGoal != null)
            {
                playerGoal();
            }
        }
        else
        {
            // With ballSpeed 5 and extra 1, the ball starts at (0,-6).
            rb.velocity = Vector2.down * (GameManagers.instance.ballSpeed + extra);
        }
    }

    private void SpeedUp()
    {
        rb.velocity = rb.velocity * speedUpFactor;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("GateEnemy"))
        {
            // Entering the enemy's gate counts as a player goal, and entering the player's gate
            // counts as an enemy goal.
            Goal(true);
        }
        else if (other.CompareTag("GatePlayer"))
        {
            Goal(false);
        }
        else if (other.CompareTag("Player"))
        {
            namePlayer = other.name;
            if (ballCollision != null)
            {
                ballCollision();
            }
            // The ball leaves along the line from the player's centre to the ball, at ballSpeed. A
            // ball at (0,1) hitting a player at (0,0) with speed 5 gets (0,5). If the two centres
            // coincide, the normalized vector is zero and the ball stops.
            rb.velocity = ((Vector2)(transform.position - other.transform.position)).normalized * GameManagers.instance.ballSpeed;
        }
    }

    private void Goal(bool isPlayerGoal)
    {
        // Only the crazy cup and world cup modes report goals. In any other mode, entering a gate
        // does nothing.
        if (MainRoot.Instance.gameMode == GAMEMODE.CRAZY)
        {
            if (isPlayerGoal && CCManager.ScoreGoalPlayer != null)
            {
                CCManager.ScoreGoalPlayer();
            }
            else if (!isPlayerGoal && CCManager.ScoreGoalEnemy != null)
            {
                CCManager.ScoreGoalEnemy();
            }
        }
        else if (MainRoot.Instance.gameMode == GAMEMODE.WC)
        {
            if (isPlayerGoal && WCManager.ScoreGoalPlayer != null)
            {
                WCManager.ScoreGoalPlayer();
            }
            else if (!isPlayerGoal && WCManager.ScoreGoalEnemy != null)
            {
                WCManager.ScoreGoalEnemy();
            }
        }
    }
}
