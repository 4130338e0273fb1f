/*
 * Event-driven field bot. On startMoving it plays Bottom, then runs up at 10 units per second for
 * 4 seconds before snapping back to its start position. On playerGoal it sends the ball to the
 * first listed bot below y = 0, leading a moving bot along its predicted path. Skins come from the
 * WC or crazy-mode team data, and the Alt skin is used when the enemy team matches the player's.
 * OnDestroy removes every handler added in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyStartPassBot : Bot
{
    private MeshRenderer mesh;
    private Vector2 startPos;
    
    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        mesh = GetComponent<MeshRenderer>();
        startPos = transform.position;
        WCManager.NextRoundGame += EnableBot;
        CCManager.NextRoundGame += EnableBot;
        
        BallController.startMoving += StartMovingUP;
        BallController.playerGoal += StartPass;
        
        if (MainRoot.Instance.gameMode == GAMEMODE.WC)
        {
            TeamUniform.ChangePlayerSkin(MainRoot.Instance.userConfig.wcEnemyTeamId, anim);
        }
        else if (MainRoot.Instance.gameMode == GAMEMODE.CRAZY)
        {
            var data = ServiceXML.Instance.GetCCConfigInfo(MainRoot.Instance.userConfig.levelStage);
            // When the stage's team equals the player's chosen team, the Alt variant of the skin
            // is applied instead.
            if (MainRoot.Instance.userConfig.ccPlayerTeamId == data.teamId)
            {
                TeamUniform.ChangePlayerSkin(data.teamId + "Alt", anim);
            }
            else
            {
                TeamUniform.ChangePlayerSkin(data.teamId, anim);
            }
        }
    }

    private void OnDestroy()
    {
        WCManager.NextRoundGame -= EnableBot;
        CCManager.NextRoundGame -= EnableBot;
        BallController.startMoving -= StartMovingUP;
        BallController.playerGoal -= StartPass;
    }

    // Update is called once per frame
    void Update()
    {
       if (isMoving)
       {
           transform.Translate( Vector3.up * Time.deltaTime * 10);
       }  
    }
    
    private void EnableBot()
    {
        // Reacts only while the manager flags a player goal. It moves the bot to the Player
        // sorting layer; StopMoving returns it to Default.
        if (GameManagers.instance.IsPlayerGoal)
        {
            mesh.sortingLayerName = "Player";
            anim.state.SetAnimation(0, "Idle", true);
        }
    }
    
    private void StartMovingUP()
    {
        // Run, the movement flag and the 4-second stop are chained on Bottom's Complete event, so
        // the run starts only after Bottom finishes its first cycle.
        anim.state.SetAnimation(0, "Bottom", true).Complete +=
            a =>
            {
                anim.state.SetAnimation(0, "Run", true);
                isMoving = true;
                CustomInvoke.Invoke(this, StopMoving, 4f);
            };
    }

    private void StopMoving()
    {
        isMoving = false;
        mesh.sortingLayerName = "Default";
        // Snaps back to the position captured in Start, ready for the next run.
        transform.position = startPos;
        anim.state.SetAnimation(0, "Idle", true);
    }

    private void StartPass()
    {
        for (int i = 0; i < GameManagers.instance.listBots.Count; i++)
        {
            // The first bot below y = 0 in list order is chosen. If there is none, the ball is
            // left alone and IsPlayerGoal stays set.
            if (GameManagers.instance.listBots[i].transform.position.y < 0)
            {
                // IndexOf returns the first occurrence of this same element, so pos equals i
                // unless that object also appears earlier in the list.
                var pos = GameManagers.instance.listBots.IndexOf(GameManagers.instance.listBots[i]);

                // The bot's isMoving flag decides between aiming at where the bot is now and
                // aiming at where its path will take it.
                var isDynamic = GameManagers.instance.listBots[i].GetComponent<Bot>().isMoving;
                if (!isDynamic)
                {
                    GameManagers.instance.ball.Velocity(CalculateStaticBotPass(pos,
                        GameManagers.instance.ball.gameObject));    
                }
                else
                {
                    GameManagers.instance.ball.Velocity(CalculateDynamicBotPass(pos,
                        GameManagers.instance.ball.gameObject));

                }
                
                GameManagers.instance.IsPlayerGoal = false;
                break;
            }
        }
    }
    /// <summary>
    /// Overridden as no-ops because movement happens in Update and passing happens in StartPass.
    /// </summary>
    protected override void Moving() { }

    protected override IEnumerator Pass(GameObject obj)
    {
        yield return null;
    }
    
    private Vector2 CalculateDynamicBotPass(int pos, GameObject ball)
    {
        var distance = Vector2.Distance(GameManagers.instance.listBots[pos].transform.position,
            GameManagers.instance.ball.transform.position);

        // Lead time is the ball's travel time to the bot's current position. For example, a
        // distance of 6 at ballSpeed 3 gives t = 2, and the target becomes the bot's predefined
        // path point at t.
        var t = distance / GameManagers.instance.ballSpeed;
        var botCoord = GameManagers.instance.listBots[pos].GetComponent<EnemyMoveBot>();     
        // The result is the raw offset from the ball to the predicted point, not normalized.
        var distanceForPath = 
            botCoord.CalculatePredefinePath(t) - 
            (Vector2)GameManagers.instance.ball.transform.position;
        
        // The ball is also turned toward the same point it is being sent to.
        LookRotation2D(GameManagers.instance.ball.transform,90,
            GameManagers.instance.ball.transform.position,
            botCoord.CalculatePredefinePath(t));
        return distanceForPath;
    }

    /// <summary>
    /// Offset straight from the ball to the bot's current position; the Vector3 difference narrows
    /// to Vector2 on return, dropping z.
    /// </summary>
    private Vector2 CalculateStaticBotPass(int pos, GameObject ball)
    {
        var distanceForPath =
            GameManagers.instance.listBots[pos].transform.position -
            GameManagers.instance.ball.transform.position;
       
        LookRotation2D(GameManagers.instance.ball.transform,90,
            GameManagers.instance.ball.transform.position,
            GameManagers.instance.listBots[pos].transform.position);
        return distanceForPath;
    }
}
