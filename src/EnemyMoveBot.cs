/*
 * Moves an enemy bot back and forth through the points waypoint list once a mode manager raises
 * StartRoundGame, and passes or shoots like the stationary enemy when it receives the ball. The
 * index properties wrap any index past the last waypoint back to 0, so NextNumber keeps cycling
 * through the list. CalculatePredefinePath lets a passing teammate predict this bot's future
 * position by stepping the helper transform movingPoint along the same waypoints, using separate
 * index and direction copies so the real motion is untouched. Freeze and Pass pause movement by
 * clearing isMove, and CustomInvoke sets it again after a delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class EnemyMoveBot : Bot
{
    #region Variables

    [HideInInspector]
    public bool isRight;    
    
    /// <summary>
    /// Scratch transform moved only by CalculatePredefinePath; its final position is the
    /// prediction.
    /// </summary>
    [SerializeField] private Transform movingPoint;
    [SerializeField] private Transform pointLeg;

   
    /// <summary>
    /// Waypoints in travel order; Start reads indices 0 and 1, so at least two are needed.
    /// </summary>
    [SerializeField] private List<Transform> points = new List<Transform>();

    /// <summary>
    /// Raw index storage, always read through the wrapping properties below.
    /// </summary>
    private int _currentNumber;
    private int _nextNumber;
    private int _movingPointCurrentNumber;
    private int _movingPointNextNumber;
    /// <summary>
    /// Serves both as the arrival threshold for a waypoint and as the step length of the path
    /// prediction.
    /// </summary>
    private float minDst = 0.01f;
    /// <summary>
    /// Gates this bot's own motion, while the inherited isMoving tells passers to use path
    /// prediction.
    /// </summary>
    private bool isMove;
    /// <summary>
    /// Copy of isRight used only during prediction.
    /// </summary>
    private bool isRightPoint;
    private bool isStartRound;

    #endregion

    #region Properties

    public int CurrentNumber
    {
        // Only values above the last index wrap; negative values pass through. With 3 points,
        // NextNumber++ from 2 stores 3, which reads as 0, so the next ++ stores 1 and the reads
        // cycle 1, 2, 0, 1.
        get { if (_currentNumber > points.Count - 1) { return 0; } else { return _currentNumber; } }
        set { _currentNumber = value; }
    }

    public int NextNumber
    {
        get { if (_nextNumber > points.Count - 1) { return 0; } else { return _nextNumber; } }
        set { _nextNumber = value; }
    }

    public int MovingPointCurrentNumber
    {
        get { if (_movingPointCurrentNumber > points.Count - 1) { return 0;} else { return _movingPointCurrentNumber; } }
        set { _movingPointCurrentNumber = value; }
    }
    
    public int MovingPointNextNumber
    {
        get { if (_movingPointNextNumber > points.Count - 1) { return 0; } else { return _movingPointNextNumber; } }
        set { _movingPointNextNumber = value; }
    }
    #endregion

    void Start()
    {
        base.Start();
        CurrentNumber = 0;
        NextNumber = 1;
        MovingPointCurrentNumber = 0;
        MovingPointNextNumber = 1;

        // All four handlers are removed in OnDisable.
        GameManagers.ballCollisionWall += SetZeroNumberPass;
        EndlessManager.StartRoundGame += StartRound;
        WCManager.StartRoundGame += StartRound;
        CCManager.StartRoundGame += StartRound;

        if (MainRoot.Instance.gameMode == GAMEMODE.Endless)
        {
            TeamUniform.ChangePlayerSkin(GameManagers.instance.enemyTeam, anim);
        }
        else if(MainRoot.Instance.gameMode == GAMEMODE.WC)
        {
            TeamUniform.ChangePlayerSkin(MainRoot.Instance.userConfig.wcEnemyTeamId, anim);
        }
        else if (MainRoot.Instance.gameMode == GAMEMODE.CRAZY)
        {
            CCConfig ccConfig = ServiceXML.Instance.GetCCConfigInfo(MainRoot.Instance.userConfig.levelStage);

            if (MainRoot.Instance.userConfig.ccPlayerTeamId == ccConfig.teamId)
            {
                TeamUniform.ChangePlayerSkin(ccConfig.teamId + "Alt", anim);
            }
            else
            {
                TeamUniform.ChangePlayerSkin(ccConfig.teamId, anim);
            }
        }

        // After the entry animation the bot runs, and isMoving becomes true so passers predict its
        // path. Actual motion still waits for isStartRound.
        anim.state.SetAnimation(0, "Appearance", false).Complete += delegate
        {
            anim.state.SetAnimation(0, "Run", true);
            isMove = true;
            isMoving = true;
        };

        // movingPoint starts at the first waypoint, and StartMove snaps the bot itself there.
        movingPoint.position = points[0].position;
        StartMove();
    }

    private void StartRound()
    {
        // Nothing in this class sets this back to false, so once a round starts Update keeps
        // moving the bot.
        isStartRound = true;
    }

    private void OnEnable()
    {
        FreezeBuff.freezeBuffCollision += Freeze;
    }

    private void OnDisable()
    {
        GameManagers.ballCollisionWall -= SetZeroNumberPass;
        EndlessManager.StartRoundGame -= StartRound;
        WCManager.StartRoundGame -= StartRound;
        CCManager.StartRoundGame -= StartRound;
        FreezeBuff.freezeBuffCollision -= Freeze;
    }

    /// <summary>
    /// Stops walking for 5 s, after which SetMove sets isMove again.
    /// </summary>
    private void Freeze()
    {
        isMove = false;
        CustomInvoke.Invoke(this, SetMove, 5f);
    }

    private void SetMove()
    {
        isMove = true;
    }

    void Update()
    {
        if(isStartRound)
        Moving();
    }

    void StartMove()
    {        

        // isRight starts false when the second point lies to the right of the first, and true
        // otherwise.
        if (points[CurrentNumber].position.x < points[NextNumber].position.x)
        {
            isRight = false;
            isRightPoint = false;
        }
        else
        {
            isRight = true;
            isRightPoint = true;
        }
        transform.position = points[CurrentNumber].position;
    }

    protected override void Moving()
    {        
        if (isMove)
        {
            // Speed is enemyBotSpeed units per second, e.g. speed 2 at 60 fps moves about 0.033
            // units per frame.
            transform.position = Vector2.MoveTowards(transform.position, points[NextNumber].position, Time.deltaTime * GameManagers.instance.enemyBotSpeed);
            // Positive scale while the target waypoint is to the right.
            if (transform.position.x < points[NextNumber].position.x)
            {
                CSTransform.SetLocalScaleX(transform, scaleBot);
            }
            else
            {
                CSTransform.SetLocalScaleX(transform, -scaleBot);
            }

            // On arrival NextNumber advances and wraps through the property; CurrentNumber is not
            // advanced here.
            if (Vector2.Distance(transform.position, points[NextNumber].position) < minDst)
            {
                isRight = !isRight;
                NextNumber++;
            }            
        }
    }

    protected override IEnumerator Pass(GameObject obj)
    {        
        Rigidbody2D rb = obj.GetComponent<Rigidbody2D>();
        rb.velocity = Vector2.zero;
        // The bot halts while it holds the ball, and MovingBot resumes it 0.2 s after the kick.
        isMove = false;
        if (obj.transform.position.x >= transform.position.x)
        {
            CSTransform.SetLocalScaleX(transform, scaleBot);
        }
        else
        {
            CSTransform.SetLocalScaleX(transform, -scaleBot);
        }
        anim.state.SetAnimation(0, "BallReceive", false);


        int pos = GameManagers.instance.listBots.IndexOf(gameObject);
        // From here the outcome logic matches the stationary enemy: relay while numberPass <
        // countPass, clear when the chain is used up, and shoot at gatePlayer from the last bot.
        if (pos < GameManagers.instance.listBots.Count - 1)//не последний бот в команде
        {
            GameManagers.instance.listNamesBotsForPass.Add(gameObject.name);
            GameManagers.numberPass++;
            int countPass = 0;
            if (MainRoot.Instance.gameMode == GAMEMODE.Endless)
            {
                countPass = ServiceXML.Instance.GetCountPass(EndlessManager.instance.countGoal, GameManagers.instance.countCollisionBots);
            }
            else if (MainRoot.Instance.gameMode == GAMEMODE.WC)
            {

                if (MainRoot.Instance.userConfig.wcStage < 3)
                {
                    int complexity = ServiceXML.Instance.GetWCComplexity(MainRoot.Instance.userConfig.wcEnemyTeamId);
                    countPass = ServiceXML.Instance.WCGetCountPass(complexity, GameManagers.instance.countCollisionBots);
                }
                else
                {
                    countPass = ServiceXML.Instance.WCGetCountPass(levelPass(), GameManagers.instance.countCollisionBots);
                }
            }
            else if (MainRoot.Instance.gameMode == GAMEMODE.CRAZY)
            {
                countPass = ServiceXML.Instance.CCGetCountPass(MainRoot.Instance.userConfig.levelStage, GameManagers.instance.countCollisionBots);
            }

            // countPass is 0 for modes not listed, so the relay test fails and the ball is
            // cleared.
            if (GameManagers.numberPass < countPass)
            {
                bool isMovingNextBot = GameManagers.instance.listBots[pos + 1].GetComponent<Bot>().isMoving;

                Vector2 calcutePass = Vector2.zero;
                if (isMovingNextBot)
                {                
                    // Computed once to set the facing, then again after the wait from the ball's
                    // new position.
                    calcutePass = CalculateDynamicBotPass(pos, obj);

                    if (calcutePass.x > 0)
                    {
                        CSTransform.SetLocalScaleX(transform, scaleBot);
                    }
                    else
                    {
                        CSTransform.SetLocalScaleX(transform, -scaleBot);
                    }

                    // A receiver within 0.1 units horizontally takes the field-side facing rule
                    // instead of the pass direction.
                    if (Math.Abs(transform.position.x - GameManagers.instance.listBots[pos + 1].transform.position.x) < 0.1f)
                    {
                        if (transform.position.x > 0)
                        {
                            CSTransform.SetLocalScaleX(transform, -scaleBot);
                        }
                        else
                        {
                            CSTransform.SetLocalScaleX(transform, scaleBot);
                        }
                    }

                    // The 0.2 s tween to pointLeg finishes inside the 0.3 s real-time wait.
                    rb.transform.DOMove(pointLeg.position, 0.2f).SetEase(Ease.Linear);
                    yield return new WaitForSecondsRealtime(0.3f);

                    calcutePass = CalculateDynamicBotPass(pos, obj);
                    // The pass travels at ballSpeed, the speed that the lead time assumes.
                    rb.velocity = calcutePass.normalized * GameManagers.instance.ballSpeed;
                }
                else
                {
                    calcutePass = CalculateStaticBotPass(pos, obj);
                    if (calcutePass.x > 0)
                    {
                        CSTransform.SetLocalScaleX(transform, scaleBot);
                    }
                    else
                    {
                        CSTransform.SetLocalScaleX(transform, -scaleBot);
                    }

                    if (Math.Abs(transform.position.x - GameManagers.instance.listBots[pos + 1].transform.position.x) < 0.1f)
                    {
                        if (transform.position.x > 0)
                        {
                            CSTransform.SetLocalScaleX(transform, -scaleBot);
                        }
                        else
                        {
                            CSTransform.SetLocalScaleX(transform, scaleBot);
                        }
                    }

                    rb.transform.DOMove(pointLeg.position, 0.2f).SetEase(Ease.Linear);
                    yield return new WaitForSecondsRealtime(0.3f);

                    calcutePass = CalculateStaticBotPass(pos, obj);
                    // Not normalised, so the ball speed equals the distance to the receiver.
                    rb.velocity = calcutePass;
                }
            }
            else
            {
                // The chain is used up; the counters reset and the ball is cleared at speed 10
                // from lastPassEnemyBot, mirrored in x on the right half.
                GameManagers.numberPass = 0;
                GameManagers.instance.listNamesBotsForPass.Clear();

                Vector2 calcutePass = Vector2.zero;
                if (transform.position.x >= 0)
                {
                    calcutePass = new Vector2(-GameManagers.instance.lastPassEnemyBot.x, GameManagers.instance.lastPassEnemyBot.y).normalized * 10f;
                    if (calcutePass.x > 0)
                    {
                        CSTransform.SetLocalScaleX(transform, scaleBot);
                    }
                    else
                    {
                        CSTransform.SetLocalScaleX(transform, -scaleBot);
                    }

                    rb.transform.DOMove(pointLeg.position, 0.2f).SetEase(Ease.Linear);
                    yield return new WaitForSecondsRealtime(0.3f);

                    calcutePass = new Vector2(-GameManagers.instance.lastPassEnemyBot.x, GameManagers.instance.lastPassEnemyBot.y).normalized * 10f;
                    
                    rb.velocity = calcutePass;
                }
                else
                {
                    calcutePass = new Vector2(GameManagers.instance.lastPassEnemyBot.x, GameManagers.instance.lastPassEnemyBot.y).normalized * 10f;
                    if (calcutePass.x > 0)
                    {
                        CSTransform.SetLocalScaleX(transform, scaleBot);
                    }
                    else
                    {
                        CSTransform.SetLocalScaleX(transform, -scaleBot);
                    }

                    rb.transform.DOMove(pointLeg.position, 0.2f).SetEase(Ease.Linear);
                    yield return new WaitForSecondsRealtime(0.3f);

                    calcutePass = new Vector2(GameManagers.instance.lastPassEnemyBot.x, GameManagers.instance.lastPassEnemyBot.y).normalized * 10f;
                    rb.velocity = calcutePass;
                }
            }            
        }
        else//последний бот забивает
        {           
            GameManagers.instance.listNamesBotsForPass.Clear();
            GameManagers.numberPass = 0;
            // The last bot shoots at gatePlayer at speed 10.
            Vector2 calcutePass = (gatePlayer.transform.position - GameManagers.instance.ball.transform.position).normalized * 10f;
            if (calcutePass.x > 0)
            {
                CSTransform.SetLocalScaleX(transform, scaleBot);
            }
            else
            {
                CSTransform.SetLocalScaleX(transform, -scaleBot);
            }

            rb.transform.DOMove(pointLeg.position, 0.2f).SetEase(Ease.Linear);
            yield return new WaitForSecondsRealtime(0.3f);

            calcutePass = (gatePlayer.transform.position - GameManagers.instance.ball.transform.position).normalized * 10f;
            rb.velocity = calcutePass;
        }
        // Bottom returns to the Run loop after its first cycle, matching the restart of movement.
        anim.state.SetAnimation(0, "Bottom", true).Complete += delegate
        {
            anim.state.SetAnimation(0, "Run", true);
        };     

        AkSoundEngine.PostEvent("Kick", gameObject);

        // Motion resumes 0.2 s after the kick through MovingBot.
        CustomInvoke.Invoke(this, MovingBot, 0.2f);

        GameManagers.instance.IsEnemyBall = false;
    }
    
    /// <summary>
    /// Called on the receiving bot by a passer. Example: time 0.5 s at enemyBotSpeed 2 gives 1
    /// unit, so the loop walks about 100 steps of 0.01 along the same waypoints the bot follows.
    /// </summary>
    public Vector2 CalculatePredefinePath(float time)
    {   
        float distance = time * GameManagers.instance.enemyBotSpeed;
        // Starts from the live position and target, so each call gives the same answer while the
        // bot stands still.
        movingPoint.position = transform.position;
        MovingPointNextNumber = NextNumber;
        isRightPoint = isRight;

        while (distance > minDst)
        {
            // Each step moves minDst toward the current target, so the loop's distance bookkeeping
            // matches the movement.
            movingPoint.position = movingPoint.position + (points[MovingPointNextNumber].position - movingPoint.position).normalized * minDst;

            // Reaching a waypoint advances the prediction's own index, which wraps like
            // NextNumber.
            if (Vector2.Distance(movingPoint.position, points[MovingPointNextNumber].position) < minDst)
            {
                isRightPoint = !isRightPoint;
                MovingPointNextNumber++;
            }
            distance -= minDst;
        }
       
        // As a side effect, movingPoint and isRightPoint keep the predicted state until the next
        // call.
        return movingPoint.position;
    }


    private void MovingBot()
    {
        // Re-enables motion after a kick; a pending Freeze timer can still set isMove later.
        isMove = true;
    }

    /// <summary>
    /// Same lead-pass calculation as in the stationary enemy: the distance to the receiver over
    /// ballSpeed gives the time fed to the receiver's CalculatePredefinePath.
    /// </summary>
    private Vector2 CalculateDynamicBotPass(int pos, GameObject ball)
    {
        float time = Vector2.Distance(GameManagers.instance.listBots[pos + 1].transform.position, GameManagers.instance.ball.transform.position) / GameManagers.instance.ballSpeed;
        EnemyMoveBot enemy = GameManagers.instance.listBots[pos + 1].GetComponent<EnemyMoveBot>();

        Vector2 calcutePass = enemy.CalculatePredefinePath(time) - (Vector2)GameManagers.instance.ball.transform.position;
        LookRotation2D(GameManagers.instance.ball.transform, 90f, GameManagers.instance.ball.transform.position, enemy.CalculatePredefinePath(time));
        return calcutePass;
    }
    /// <summary>
    /// Straight pass to the receiver's current position, with the ball turned to face it.
    /// </summary>
    private Vector2 CalculateStaticBotPass(int pos, GameObject ball)
    {
        Vector2 calcutePass = GameManagers.instance.listBots[pos + 1].transform.position - GameManagers.instance.ball.transform.position;
        LookRotation2D(GameManagers.instance.ball.transform, 90f, GameManagers.instance.ball.transform.position, GameManagers.instance.listBots[pos + 1].transform.position);
        return calcutePass;
    }
    /// <summary>
    /// Handler for ballCollisionWall, which clears the shared pass chain.
    /// </summary>
    private void SetZeroNumberPass()
    {
        GameManagers.numberPass = 0;
        GameManagers.instance.listNamesBotsForPass.Clear();
    }
}
