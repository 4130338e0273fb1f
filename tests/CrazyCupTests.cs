/*
 * Plays whole crazycup matches through the test host to check the CCManager match flow: countdown
 * and clock, goals and coin pay, victory, the golden ball round after a draw, the rematch offers
 * after a defeat, pause and the saved match. Most tests shorten a match by writing a save first,
 * such as saveTimeCC = 3 for three seconds left. They then read the outcome from Save,
 * Time.timeScale and the manager's texts and popups.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CrazyCupTests : SceneTest
{
    private static CCManager Manager
    {
        get { return Find<CCManager>(); }
    }

    [Fact]
    public void MatchStartSpawnsTheStageBotsCountsDownAndRunsTheClock()
    {
        Start("crazycup");
        // The ball stays kinematic through the countdown and is released by 2.2 seconds in.
        Assert.True(Body.isKinematic);
        Wait(1f);
        Assert.Equal(GameManagers.instance.listPoints.Count, Bots.Count);
        Assert.All(Bots, b => Assert.True(b.GetComponent<EnemyIdleBot>() != null || b.GetComponent<EnemyMoveBot>() != null));
        Assert.Equal(new[] { "Enemy6", "Enemy5", "Enemy4", "Enemy3", "Enemy2", "Enemy1", "Enemy0" }, Bots.Select(b => b.name));

        Wait(1.2f);
        Assert.False(Body.isKinematic);
        Put(0, 0);
        Wait(5f);
        Assert.Equal("55", Text(Manager, "matchTimerText"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void GoalsScoreForTheRightSidePayCoinsAndTheClockGoesOnFromTheTimeLeft()
    {
        Start("crazycup");
        Wait(2.5f);
        Put(0, 0);
        Wait(20f);
        // A ball moving up at 10 from y = 8.6 enters the upper goal, which counts for the player
        // and pays 3 coins; the ball is held again after the goal.
        Put(0, 8.6f, 0, 10);
        Wait(0.1f);
        Assert.Equal("1:0", Text(Manager, "scoreGoalText"));
        Assert.Equal(3, Save.softCurrency);
        Assert.Equal("3", Text(Manager, "softCurrency"));
        Assert.True(Body.isKinematic);
        int left = int.Parse(Text(Manager, "matchTimerText"));

        Wait(4.5f);
        Assert.False(Body.isKinematic);
        // After the goal pause the clock goes on from the seconds left, losing at most one more,
        // rather than starting over; a goal in the lower goal counts for the enemy and pays
        // nothing.
        Assert.InRange(int.Parse(Text(Manager, "matchTimerText")), left - 1, left);
        Put(0, -8.6f, 0, -10);
        Wait(0.1f);
        Assert.Equal("1:1", Text(Manager, "scoreGoalText"));
        Assert.Equal(3, Save.softCurrency);

        Wait(4.5f);
        Put(0, 0);
        // Waits until 1.5 seconds before the clock ends; at 1:1 the end brings the golden ball
        // popup.
        Wait(int.Parse(Text(Manager, "matchTimerText")) - 1.5f);
        Assert.Equal(1f, Time.timeScale);
        Wait(2f);
        Assert.True(Shown(Manager, "goldenBallPopup"));
    }

    [Fact]
    public void VictoryAfterTheNinthStageAdvancesAndReadiesTheReward()
    {
        // A saved match at stage 8, leading 1:0 with 3 seconds left, ends in a victory within the
        // 4-second wait.
        WriteSave(c =>
        {
            c.levelStage = 8;
            c.saveTimeCC = 3;
            c.saveScorePlayerCC = 1;
        });
        Start("crazycup");
        Wait(1f);
        Assert.Equal(8, Bots.Count);
        Wait(1.5f);
        Put(0, 0);
        Wait(4f);
        // Victory moves the stage on, readies the reward, stops time and resets the saved clock to
        // 60.
        Assert.Equal(9, Save.levelStage);
        Assert.True(Save.ccRewardisReady);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("VICTORY", Text(Manager, "titleEndMatch"));
        Assert.Equal(60f, Save.saveTimeCC);

        Wait(3f);
        Program.Click("shareBtn");
        // In a PNG, bytes 16 to 19 and 20 to 23 hold the width and height from the IHDR chunk.
        byte[] png = SharedImage();
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        // The card is the square read from the screen: its width and height are equal.
        Assert.Equal(png.Skip(16).Take(4), png.Skip(20).Take(4));
        Program.Click("backMenu");
        Assert.True(Scenes.Get<CCRewardPanel>(Manager, "cCRewardPanel").gameObject.activeSelf);
        Program.Click("continueBtn");
        Assert.Equal("CrazyCupMenu", Host.LoadedScene);
        Assert.False(Save.ccRewardisReady);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void DrawStartsTheGoldenBallRoundWhichTheNextGoalDecides()
    {
        WriteSave(c => c.saveTimeCC = 3);
        Start("crazycup");
        Wait(2.5f);
        Put(0, 0);
        Wait(3f);
        Assert.True(Shown(Manager, "goldenBallPopup"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0, Save.levelStage);

        Wait(5f);
        Assert.False(Shown(Manager, "goldenBallPopup"));
        // In the golden ball round the clock text reads null, and the first goal settles both the
        // score and the stage.
        Assert.Null(Text(Manager, "matchTimerText"));
        Put(0, 8.6f, 0, 10);
        Wait(0.1f);
        Assert.Equal(1, Save.levelStage);
        Assert.Equal("1:0", Text(Manager, "scoreGoalText"));
    }

    [Fact]
    public void DefeatOffersTheRematchThenTheCoinRematchWhichNeedsCoins()
    {
        WriteSave(c =>
        {
            c.saveTimeCC = 3;
            c.saveScoreEnemyCC = 1;
        });
        Start("crazycup", 1, null, ("ads_rate", 0));
        Wait(2.5f);
        Put(0, 0);
        Wait(3f);
        Assert.True(Shown(Manager, "continueADS"));
        Put(0, 8.6f, 0, 10);
        Wait(0.5f);
        Assert.Equal("0:1", Text(Manager, "scoreGoalText"));
        // The first rematch is taken with playADS and restarts the match at 0:0 in normal time.
        Program.Click("playADS");
        Wait(0.5f);
        Assert.Equal("0:0", Text(Manager, "scoreGoalText"));
        Assert.Equal(1f, Time.timeScale);

        Wait(2f);
        Put(0, -8.6f, 0, -10);
        Wait(5f);
        Put(0, 0);
        Wait(60f);
        Assert.True(Shown(Manager, "continueADS"));
        // The second defeat offers a coin rematch: without enough coins it shows the popup and
        // keeps time stopped, and with 250 it costs 200 and resets the score.
        Program.Click("playADS");
        Assert.Equal("Not enough coins", Scenes.Get<TMPro.TextMeshProUGUI>(Scenes.Get<PopUpUI>(Manager, "popUp"), "text").text);
        Assert.Equal(0f, Time.timeScale);
        Program.Click("closeBtn");
        Assert.False(Shown(Manager, "popUp"));

        Save.softCurrency = 250;
        Program.Click("playADS");
        Assert.Equal(50, Save.softCurrency);
        Assert.Equal("0:0", Text(Manager, "scoreGoalText"));
    }

    [Fact]
    public void DefeatOnTimeIgnoresTheBackKeyAndSharesTheOpponentJustPlayed()
    {
        WriteSave(c =>
        {
            c.levelStage = 3;
            c.saveTimeCC = 3;
            c.saveScoreEnemyCC = 1;
        });
        Start("crazycup", 1, null, ("ads_rate", 0));
        Wait(2.5f);
        Put(0, 0);
        Wait(3f);
        Assert.True(Shown(Manager, "continueADS"));
        Program.Run(new[] { "key", "escape" });
        Assert.False(Shown(Manager, "pausePopup"));

        Wait(10.5f);
        // With the offer left alone, the share popup follows within 10.5 s and names PIRATES as
        // the opponent for this stage-3 save.
        Assert.True(Shown(Manager, "sharePopup"));
        Assert.Equal("PIRATES", Scenes.Get<TMPro.TextMeshProUGUI>(Manager, "team2Txt").text);
    }

    [Fact]
    public void PauseFreezesTheClockAndLeavingSavesAMatchThatResumesAfterARestart()
    {
        Start("crazycup");
        Wait(2.5f);
        Put(0, 8.6f, 0, 10);
        Wait(5f);
        Put(0, 0);
        Wait(3f);
        Program.Click("pauseBtn");
        Assert.Equal(0f, Time.timeScale);
        string clock = Text(Manager, "matchTimerText");
        Wait(3f);
        Assert.Equal(clock, Text(Manager, "matchTimerText"));
        Program.Click("resumeBtn");
        Wait(1.5f);
        Assert.Equal(1f, Time.timeScale);

        Program.Click("pauseBtn");
        Program.Click("backBtnPause");
        Assert.Equal("Menu", Host.LoadedScene);
        // Leaving from pause saves the seconds left, here between 50 and 58, together with the 1:0
        // score that the restart shows.
        float saved = Save.saveTimeCC;
        Assert.InRange(saved, 50f, 58f);
        Host.SendToAll("OnApplicationQuit");

        Start("crazycup");
        Assert.Equal("1:0", Text(Manager, "scoreGoalText"));
        // ToString("00") rounds to whole seconds in at least two digits, so 53.4 shows as "53".
        Assert.Equal(saved.ToString("00"), Text(Manager, "matchTimerText"));
    }

    [Fact]
    public void TheClockTurnsYellowOrangeAndRedInTheLastSeconds()
    {
        WriteSave(c => c.saveTimeCC = 9.5f);
        Start("crazycup");
        var clock = Scenes.Get<TMPro.TextMeshProUGUI>(Manager, "matchTimerText");
        Wait(2.5f);
        Put(0, 0);
        // Starting from 9.5 seconds, the clock goes yellow, then orange 3.5 seconds later and red
        // 3 seconds after that.
        Assert.Equal((Color)new Color32(255, 218, 0, 255), clock.color);
        Wait(3.5f);
        Assert.Equal((Color)new Color32(255, 112, 0, 255), clock.color);
        Wait(3f);
        Assert.Equal((Color)new Color32(255, 21, 0, 255), clock.color);
    }
}
