/*
 * Drives the enemy bots of the crazycup scene frame by frame. Each test starts the scene, waits
 * past the opening countdown and places the ball. It then checks the ball's velocity against bot
 * positions, and the pass counter and pass list on GameManagers. KickFrom is the common probe: it
 * sets the ball on a bot and returns the first non-zero velocity, so a kick can be compared with
 * where it should go.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BotTests : SceneTest
{
    private static Vector2 Pos(GameObject bot)
    {
        return bot.transform.position;
    }

    // Puts the ball on a bot and runs frames until the bot has kicked it.
    private static Vector2 KickFrom(GameObject bot)
    {
        Put(Pos(bot).x, Pos(bot).y);
        // A bot that never kicks within one second fails here instead of returning a zero
        // velocity.
        Assert.True(WaitFor(() => Body.velocity != Vector2.zero, 1f));
        return Body.velocity;
    }

    private void StartStandingBots()
    {
        Start("crazycup");
        Spine.Unity.SkeletonAnimation.DefaultDuration = 1000f;
        Wait(2.5f);
        Put(0, 0);
    }

    [Fact]
    public void PassingChainPassesWithinTheBudgetThenClearsAndTheLastBotShoots()
    {
        StartStandingBots();
        Vector2 v = KickFrom(Bots[0]);
        Assert.Equal(1, GameManagers.numberPass);
        // A pass is sized for one second of flight: ball position plus velocity lands exactly on
        // the next bot.
        Assert.Equal(Pos(Bots[1]), (Vector2)Ball.transform.position + v);

        GameObject second = Bots[1];
        v = KickFrom(second);
        Vector2 clear = GameManagers.instance.lastPassEnemyBot;
        // The second bot clears instead of passing: lastPassEnemyBot scaled to length 10, with x
        // mirrored when that bot stands at x >= 0, so (3, 4) from a bot at x = 1 gives (-6, 8).
        Assert.Equal(new Vector2(Pos(second).x >= 0 ? -clear.x : clear.x, clear.y).normalized * 10f, v);
        Assert.Equal(0, GameManagers.numberPass);
        Assert.Empty(GameManagers.instance.listNamesBotsForPass);

        v = KickFrom(Bots[Bots.Count - 1]);
        Assert.Equal(10f, v.magnitude, 3);
        Vector2 ball = Ball.transform.position;
        // The shot's line is extended to y = -8.7: with the ball at (6, -0.7) and v = (-6, -8) the
        // flight time is 1 and x there is 0, the middle of the gate.
        float xAtGate = ball.x + v.x * (-8.7f - ball.y) / v.y;
        Assert.InRange(xAtGate, -0.01f, 0.01f);
    }

    [Fact]
    public void ManyCollisionsShrinkTheBudgetAndAWallHitResetsTheChain()
    {
        StartStandingBots();
        GameManagers.instance.countCollisionBots = 3;
        Vector2 v = KickFrom(Bots[0]);
        Assert.Equal(10f, v.magnitude, 3);
        Assert.Equal(0, GameManagers.numberPass);

        GameManagers.numberPass = 1;
        GameManagers.instance.listNamesBotsForPass.Add(Bots[2].name);
        // Fakes a chain in progress, then sends the ball left at speed 5 from x = -4.2; within
        // 0.05 s the chain is cleared and the ball leaves at (7, 7).
        Put(-4.2f, 0, -5, 0);
        Wait(0.05f);
        Assert.Equal(0, GameManagers.numberPass);
        Assert.Empty(GameManagers.instance.listNamesBotsForPass);
        Assert.Equal(new Vector2(7, 7), Body.velocity);
    }

    [Fact]
    public void WalkingBotWalksItsRouteTakesLeadingPassesAndFreezesForFiveSeconds()
    {
        WriteSave(c => c.levelStage = 17);
        Start("crazycup", 3);
        Wait(3.5f);
        Put(0, 0);
        int k = Bots.FindIndex(1, b => b.GetComponent<EnemyMoveBot>() != null);
        Assert.True(k > 0);
        GameObject walker = Bots[k];
        float root = walker.transform.parent.position.x;
        var xs = new List<float>();
        for (int i = 0; i < 120; i++)
        {
            Host.Frame();
            xs.Add(walker.transform.position.x);
        }
        Assert.True(xs.Max() - xs.Min() > 1f);
        Assert.InRange(xs.Min(), root - 1.51f, root + 1.51f);
        Assert.InRange(xs.Max(), root - 1.51f, root + 1.51f);

        // The pass flies at ballSpeed and reaches the route where the walker is by then.
        Vector2 pass = KickFrom(Bots[k - 1]);
        Assert.Equal(10f, pass.magnitude, 3);
        float t = (Pos(walker).y - Ball.transform.position.y) / pass.y;
        Vector2 aim = (Vector2)Ball.transform.position + pass * t;
        Assert.InRange(aim.x, root - 1.51f, root + 1.51f);
        // The pass leads the walker: it is aimed away from the walker's present x, yet within 0.25
        // of where CalculatePredefinePath puts it after flight time t.
        Assert.True(Mathf.Abs(aim.x - Pos(walker).x) > 0.05f);
        Assert.InRange(Vector2.Distance(aim, walker.GetComponent<EnemyMoveBot>().CalculatePredefinePath(t)), 0f, 0.25f);

        Transform freeze = Find<FreezeBuff>().transform;
        // One frame on the freeze buff holds the walker still for between 4.5 and 5.5 seconds.
        Put(freeze.position.x, freeze.position.y);
        Host.Frame();
        Put(0, 0);
        float frozen = Pos(walker).x;
        Wait(4.5f);
        Assert.Equal(frozen, Pos(walker).x);
        Wait(1f);
        Assert.NotEqual(frozen, Pos(walker).x);
    }

    [Fact]
    public void KeepersPatrolTrackANearBallAndDeflectIt()
    {
        StartStandingBots();
        Transform keeper = GameObject.Find("GoalkeeperEnemy").transform;
        var xs = new List<float>();
        for (int i = 0; i < 300; i++)
        {
            Host.Frame();
            xs.Add(keeper.position.x);
        }
        Assert.Equal(-2.5f, xs.Min(), 2);
        Assert.Equal(2.5f, xs.Max(), 2);
        Assert.All(xs, x => Assert.Equal(7.5f, keeper.position.y));

        Put(1f, 6f);
        Wait(2f);
        Assert.Equal(1f, keeper.position.x, 2);

        Put(1f, 6.6f, 0, 5);
        Wait(0.05f);
        Assert.Equal(new Vector2(-1, -8), Body.velocity);
    }

    [Fact]
    public void KickOffBotPassesToTheFirstLowerBotAfterAPlayerGoal()
    {
        StartStandingBots();
        Put(0, 8.6f, 0, 10);
        Wait(0.1f);
        Assert.True(GameManagers.instance.IsPlayerGoal);
        Assert.True(WaitFor(() => Body.velocity != Vector2.zero, 5f));
        GameObject target = Bots.First(b => b.transform.position.y < 0);
        Assert.Equal(Pos(target), (Vector2)Ball.transform.position + Body.velocity);
        Assert.False(GameManagers.instance.IsPlayerGoal);
    }
}
