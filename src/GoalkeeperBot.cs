/*
 * Goalkeeper that patrols between x = -2.5 and x = 2.5 on its starting row and switches to
 * following the ball's x once the ball is within distanceDetection. Start picks the skin for the
 * current mode and subscribes to the endless, WC and crazy-mode managers. Goal and game-over
 * events stop and idle it, next-round events restart it, and OnDisable removes the handlers. On
 * contact it sends the ball sideways away from its centre, plays Top then Run, and posts the Kick
 * sound. Player and enemy keepers use separate manager speeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class GoalkeeperBot : Bot
{
    /// <summary>
    /// Only y is used, as the vertical component of the ball's velocity on contact; x is replaced
    /// by +1 or -1.
    /// </summary>
    public Vector2 directionPass;
    private Vector2 Pos1;
    private Vector2 Pos2;
    /// <summary>
    /// Distance below which a patrol end counts as reached, after which the direction flips.
    /// </summary>
    private float minDst = 0.01f;
    /// <summary>
    /// Patrol direction: true heads to Pos2 (x = 2.5), false heads to Pos1 (x = -2.5).
    /// </summary>
    private bool isRight;

    /// <summary>
    /// Set true in Start and NextRound and false in StopMoving. Update moves the keeper only while
    /// it is true.
    /// </summary>
    private bool isMove;

    /// <summary>
    /// Selects both the kit (bottom for PLAYER, top for ENEMY) and which manager speed drives
    /// movement.
    /// </summary>
    public TypeGoalkeeper type;
    /// <summary>
    /// Ball distance within which the keeper stops patrolling and tracks the ball. With 4, a ball
    /// 3.5 units away is tracked and a ball 5 units away is not.
    /// </summary>
    [SerializeField] private float distanceDetection = 4;
        
    
    public enum TypeGoalkeeper
    {
        ENEMY,
        PLAYER
    }
    void Start()
    {
        base.Start();
        // StartMove must run before the first Update so that Pos1, Pos2 and isRight are already
        // set.
        StartMove();
        anim.state.SetAnimation(0, "Run", true);
        EndlessManager.gameOver += StopMoving;
        EndlessManager.goalPlayer += StopMoving;
        EndlessManager.NextRoundGame += NextRound;
        WCManager.NextRoundGame += NextRound;
        WCManager.ScoreGoalEnemy += StopMoving;
        WCManager.ScoreGoalPlayer += StopMoving;
        
        CCManager.NextRoundGame += NextRound;
        CCManager.ScoreGoalEnemy += StopMoving;
        CCManager.ScoreGoalPlayer += StopMoving;
        
        isMove = true;
        
        if (MainRoot.Instance.gameMode == GAMEMODE.CLASSIC)
        {
            if (type == TypeGoalkeeper.PLAYER)
            {
                TeamUniform.ChangePlayerSkinKeeperBottom(MainRoot.Instance.userConfig.currentPlayerTeam, anim);
            }
            else
            {
                TeamUniform.ChangePlayerSkinKeeperTop(GameManagers.instance.enemyTeam, anim);
            } 
        }
        else if (MainRoot.Instance.gameMode == GAMEMODE.WC)
        {
            if (type == TypeGoalkeeper.PLAYER)
            {
                TeamUniform.ChangePlayerSkinKeeperBottom(MainRoot.Instance.userConfig.wcPlayerTeamId, anim);
            }
            else
            {
                TeamUniform.ChangePlayerSkinKeeperTop(MainRoot.Instance.userConfig.wcEnemyTeamId, anim);
            } 
        }
        else if (MainRoot.Instance.gameMode == GAMEMODE.CRAZY)
        {
            if (type == TypeGoalkeeper.PLAYER)
            {
                TeamUniform.ChangePlayerSkinKeeperBottom(MainRoot.Instance.userConfig.ccPlayerTeamId, anim);
            }
            else
            {
                var data = ServiceXML.Instance.GetCCConfigInfo(MainRoot.Instance.userConfig.levelStage);
                // As with the enemy field bot, the Alt kit is used when the stage team equals the
                // player's crazy-mode team.
                if (MainRoot.Instance.userConfig.ccPlayerTeamId == data.teamId)
                {
                    TeamUniform.ChangePlayerSkinKeeperTop(data.teamId + "Alt", anim);
                }
                else
                {
                    TeamUniform.ChangePlayerSkinKeeperTop(data.teamId, anim);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the subscriptions made in Start, so a disabled or destroyed keeper no longer
    /// receives manager events.
    /// </summary>
    void OnDisable()
    {
        EndlessManager.gameOver -= StopMoving;
        EndlessManager.goalPlayer -= StopMoving;
        EndlessManager.NextRoundGame -= NextRound;
        WCManager.NextRoundGame -= NextRound;
        WCManager.ScoreGoalEnemy -= StopMoving;
        WCManager.ScoreGoalPlayer -= StopMoving;
        
        CCManager.NextRoundGame -= NextRound;
        CCManager.ScoreGoalEnemy -= StopMoving;
        CCManager.ScoreGoalPlayer -= StopMoving;
    }
    
    void Update()
    {
        if (isMove)
        {
            Moving();
        }
        
    }
    
    private void StartMove()
    {
        // The keeper heads toward the side it is not on. A keeper at x = 1 goes left to Pos1, and
        // one at x = 0 or less goes right to Pos2.
        if (transform.position.x > 0)
        {
            isRight = false;
        }
        else
            isRight = true;
        
        // Both patrol ends keep the starting y, so patrolling moves the keeper along x only.
        Pos1 = new Vector2(-2.5f, transform.position.y);
        Pos2 = new Vector2(2.5f, transform.position.y);    
    }
    protected override void Moving()
    {
        if (Vector2.Distance(GameManagers.instance.ball.transform.position, transform.position) >distanceDetection)
        {
            if (isRight)
            {
                if (type == TypeGoalkeeper.PLAYER)
                {
                    transform.position =
                        Vector2.MoveTowards(transform.position, Pos2, Time.deltaTime * GameManagers.instance.goalkeeperSpeed);    
                }
                else
                {
                    transform.position =
                        Vector2.MoveTowards(transform.position, Pos2, Time.deltaTime * GameManagers.instance.goalkeeperEnemySpeed);  
                }
                // X scale is set to scaleBot when heading right and to -scaleBot when heading
                // left, mirroring the skeleton.
                CSTransform.SetLocalScaleX(transform,scaleBot);
                // MoveTowards never overshoots its target, so the keeper lands on the end point
                // and flips direction within minDst of it.
                if (Vector2.Distance(transform.position,Pos2)<minDst)
                {
                    isRight = !isRight;
                }
            
            }
            else
            {
                if (type == TypeGoalkeeper.PLAYER)
                {
                    transform.position =
                        Vector2.MoveTowards(transform.position, Pos1, Time.deltaTime * GameManagers.instance.goalkeeperSpeed);    
                }
                else
                {
                    transform.position =
                        Vector2.MoveTowards(transform.position, Pos1, Time.deltaTime * GameManagers.instance.goalkeeperEnemySpeed);  
                }
                
                CSTransform.SetLocalScaleX(transform,-scaleBot);
                if (Vector2.Distance(transform.position,Pos1)<minDst)
                {
                    isRight = !isRight;
                }
            
            }   
        }
        else
        {
            // While tracking, the keeper faces the ball's side rather than its own direction of
            // motion.
            if (GameManagers.instance.ball.transform.position.x > transform.position.x)
            {
                CSTransform.SetLocalScaleX(transform,scaleBot);    
            }
            else
            {
                CSTransform.SetLocalScaleX(transform,-scaleBot);
            }
            
            // Tracking keeps the keeper's own y and chases only the ball's x, at most speed times
            // deltaTime per frame. For example, speed 3 at 60 fps moves at most 0.05 units per
            // frame.
            if (type == TypeGoalkeeper.PLAYER)
            {
                transform.position =
                    Vector2.MoveTowards(transform.position, 
                        new Vector2(GameManagers.instance.ball.transform.position.x,transform.position.y), 
                        Time.deltaTime * GameManagers.instance.goalkeeperSpeed);
            }
            else
            {
                transform.position =
                    Vector2.MoveTowards(transform.position, 
                        new Vector2(GameManagers.instance.ball.transform.position.x,transform.position.y), 
                        Time.deltaTime * GameManagers.instance.goalkeeperEnemySpeed);  
            }

        }
            
    }

    protected override IEnumerator Pass(GameObject obj)
    {
        yield return null;
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag =="Ball")
        {
            if (other.transform.position.x > transform.position.x)
            {
                CSTransform.SetLocalScaleX(transform,scaleBot);
            }
            else
            {
                CSTransform.SetLocalScaleX(transform,-scaleBot);
            }

            // A ball right of centre is sent right (x = 1); otherwise it goes left (x = -1),
            // including the exactly-centred case.
            if (other.transform.position.x > transform.position.x)
            {
                other.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(1, directionPass.y);
            }
            else
            {
                other.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(-1, directionPass.y);
            }
            
            // Run is restored when Top completes its first cycle.
            anim.state.SetAnimation(0, "Top", true).Complete +=
                a =>
                {
                    anim.state.SetAnimation(0, "Run", true);
                };
            
            // Posts the Wwise Kick event on this game object.
            AkSoundEngine.PostEvent("Kick", gameObject);
        }
    }

    /// <summary>
    /// Halts both patrol and tracking until NextRound sets isMove again.
    /// </summary>
    private void StopMoving()
    {
        isMove = false;
        anim.state.SetAnimation(0, "Idle", true);
    }

    /// <summary>
    /// Only classic mode re-applies the kit here; WC and crazy modes keep the kit chosen in Start.
    /// </summary>
    private void NextRound()
    {
        isMove = true;
        if (MainRoot.Instance.gameMode == GAMEMODE.CLASSIC)
        {
            if (type == TypeGoalkeeper.PLAYER)
            {
                TeamUniform.ChangePlayerSkinKeeperBottom(MainRoot.Instance.userConfig.currentPlayerTeam, anim);
            }
            else
            {
                TeamUniform.ChangePlayerSkinKeeperTop(GameManagers.instance.enemyTeam, anim);
            }  
        }
        anim.state.SetAnimation(0, "Run", true);
    }
}
