/*
 * Runs a stationary enemy bot: at start it picks a team skin for the current game mode, plays an
 * entry animation and idles, and its Pass coroutine handles the ball when this bot receives it.
 * Pass either relays the ball to the next bot in GameManagers.listBots, clears it away, or shoots
 * at gatePlayer. The choice depends on the shared static counter GameManagers.numberPass and
 * listNamesBotsForPass, which every bot updates and which are reset when a chain ends or when the
 * ballCollisionWall event fires. Each kick pulls the ball to pointLeg, waits, then recomputes the
 * direction and sets the ball's velocity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class EnemyIdleBot : Bot
{
    /// <summary>
    /// Spot the ball is tweened to before every kick, so the final velocity is applied from there.
    /// </summary>
    [SerializeField]
    private Transform pointLeg;    

    void Start()
    {
        base.Start();
        // Left false so that a teammate passing to this bot aims at its current position instead
        // of predicting a path.
        isMoving = false;
        // Resets the shared pass chain whenever the ball hits a wall; OnDisable removes the
        // handler.
        GameManagers.ballCollisionWall += SetZeroNumberPass;

        // The skin source depends on the mode; any mode not listed keeps the default skin.
        if (MainRoot.Instance.gameMode == GAMEMODE.Endless)
        {
            TeamUniform.ChangePlayerSkin(GameManagers.instance.enemyTeam, anim);
        }
        else if (MainRoot.Instance.gameMode == GAMEMODE.WC)
        {
            TeamUniform.ChangePlayerSkin(MainRoot.Instance.userConfig.wcEnemyTeamId, anim);
        }
        else if (MainRoot.Instance.gameMode == GAMEMODE.CRAZY)
        {
            CCConfig ccConfig = ServiceXML.Instance.GetCCConfigInfo(MainRoot.Instance.userConfig.levelStage);

            // When the stage's team is also the player's team, the enemy wears the "Alt" variant
            // of that skin.
            if(MainRoot.Instance.userConfig.ccPlayerTeamId == ccConfig.teamId)
            {
                TeamUniform.ChangePlayerSkin(ccConfig.teamId + "Alt", anim);
            }
            else
            {
                TeamUniform.ChangePlayerSkin(ccConfig.teamId, anim);
            }
        }

        // The entry animation plays once, and its Complete callback switches to a looping Idle.
        anim.state.SetAnimation(0, "Appearance", false).Complete += delegate
        {
            anim.state.SetAnimation(0, "Idle", true);
        };
    }

    private void OnEnable()
    {
        // Subscribed on every enable and removed in OnDisable.
        FreezeBuff.freezeBuffCollision += Freeze;
    }

    private void OnDisable()
    {
        GameManagers.ballCollisionWall -= SetZeroNumberPass;
        FreezeBuff.freezeBuffCollision -= Freeze;
    }

    private void Freeze()
    {
    }

    private void SetMove()
    {
    }

    protected override void Moving()
    {

    }

    protected override IEnumerator Pass(GameObject obj)
    {
        // Zeroing the velocity stops the ball at the receiver before it is repositioned for the
        // kick.
        Rigidbody2D rb = obj.GetComponent<Rigidbody2D>();
        rb.velocity = Vector2.zero;
        // Faces the incoming ball: positive x scale when the ball is at or to the right of this
        // bot.
        if(obj.transform.position.x >= transform.position.x)
        {
            CSTransform.SetLocalScaleX(transform, scaleBot);
        }
        else
        {
            CSTransform.SetLocalScaleX(transform, -scaleBot);
        }
        if(anim != null)
        anim.state.SetAnimation(0, "BallReceive", false);
        // The bot's index in listBots sets the chain order; the bot at the last index never relays
        // and shoots instead.
        int pos = GameManagers.instance.listBots.IndexOf(gameObject);
        if (pos < GameManagers.instance.listBots.Count - 1)//не последний бот в команде
        {
            GameManagers.instance.listNamesBotsForPass.Add(gameObject.name);
            // numberPass counts relays in the current chain across all bots, so it is at least 1
            // by the check below.
            GameManagers.numberPass++;


            // countPass stays 0 in any mode not listed, so the relay test fails and the ball is
            // cleared.
            int countPass = 0;
            if (MainRoot.Instance.gameMode == GAMEMODE.Endless && EndlessManager.instance != null)
            {
                countPass = ServiceXML.Instance.GetCountPass(EndlessManager.instance.countGoal, GameManagers.instance.countCollisionBots);
            }
            else if (MainRoot.Instance.gameMode == GAMEMODE.WC)
            {

                // Stages below 3 take complexity from the enemy team's config, and later stages
                // use levelPass() from Bot.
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
           
            // Example: with countPass 3, the first two receivers relay (numberPass 1 and 2), and
            // the third receiver's increment to 3 sends it to the clearance branch.
            if (GameManagers.numberPass < countPass)
            {
                // A walking receiver gets a lead pass aimed at its predicted spot, and a still one
                // gets a pass aimed at its current position.
                bool isMovingNextBot = GameManagers.instance.listBots[pos + 1].GetComponent<Bot>().isMoving;

                Vector2 calcutePass = Vector2.zero;
                if(isMovingNextBot)
                {
                    // This first computation only sets the facing. The real direction is computed
                    // again after the wait, because the ball and the receiver have moved by then.
                    calcutePass = CalculateDynamicBotPass(pos, obj);
                    if (calcutePass.x > 0)
                    {
                        CSTransform.SetLocalScaleX(transform, scaleBot);
                    }
                    else
                    {
                        CSTransform.SetLocalScaleX(transform, -scaleBot);
                    }                   

                    // When the receiver is within 0.1 units horizontally, facing follows this
                    // bot's side of the field instead of the pass direction: negative scale for x
                    // > 0.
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

                    // The ball slides to pointLeg over 0.2 s. The 0.3 s wait outlasts that tween
                    // and runs on real time, ignoring Time.timeScale.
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
                    // The vector is not normalised, so the speed equals the distance: a receiver 5
                    // units away gets a ball moving at 5 units/s.
                    rb.velocity = calcutePass;
                }
            }           
            else
            {
                // The chain ends here, so the shared counters restart from zero for the next
                // possession.
                GameManagers.numberPass = 0;
                GameManagers.instance.listNamesBotsForPass.Clear();
                Vector2 calcutePass = Vector2.zero;
                // The clearance uses lastPassEnemyBot at fixed speed 10, with its x negated on the
                // right half. Example: (3, 4) normalises to (0.6, 0.8) and scales to (6, 8), or
                // (-6, 8) when x >= 0.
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
            // Shoots from the ball's current position toward gatePlayer at speed 10. The shot is
            // recomputed after the wait because the ball has moved to pointLeg by then.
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
        // Bottom is set to loop, but its Complete handler switches back to Idle after the first
        // cycle.
        anim.state.SetAnimation(0, "Bottom", true).Complete += delegate
        {
            anim.state.SetAnimation(0, "Idle", true);
        };

        AkSoundEngine.PostEvent("Kick", gameObject);

        // Cleared only at the end, after the kick velocity has been applied.
        GameManagers.instance.IsEnemyBall = false;
    }

    /// <summary>
    /// The lead time is the straight-line distance from receiver to ball divided by ballSpeed, e.g.
    /// 6 units at ballSpeed 12 gives 0.5 s. The receiver's predicted spot after that time, minus
    /// the ball position, is the pass vector. The ball is also rotated toward that spot. The next
    /// bot must carry EnemyMoveBot.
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
    /// Aims at the receiver's current position and turns the ball to face it.
    /// </summary>
    private Vector2 CalculateStaticBotPass(int pos, GameObject ball)
    {
        Vector2 calcutePass = GameManagers.instance.listBots[pos + 1].transform.position - GameManagers.instance.ball.transform.position;
        LookRotation2D(GameManagers.instance.ball.transform, 90f, GameManagers.instance.ball.transform.position, GameManagers.instance.listBots[pos + 1].transform.position);        
        return calcutePass;
    }

    /// <summary>
    /// Handler for ballCollisionWall, doing the same reset as the end of a chain.
    /// </summary>
    private void SetZeroNumberPass()
    {
        GameManagers.numberPass = 0;
        GameManagers.instance.listNamesBotsForPass.Clear();
    }
}
