/*
 * Starts the worldcup scene from saved mid-match state: a clock value and scores. It lets the
 * match run out, then checks where the result lands, whether in the group records, the play-off
 * game or the final screen. Group reads the loaded save, so the checks see what the scene wrote.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldCupTests : SceneTest
{
    /// <summary>
    /// These two teams are written into each test's save.
    /// </summary>
    private static readonly Team Brazil = new Team { id = "BRA", name = "Brazil", complexity = 2 };
    private static readonly Team Argentina = new Team { id = "ARG", name = "Argentina", complexity = 2 };

    private static WCManager Manager
    {
        get { return Find<WCManager>(); }
    }

    private static Team Group(string id)
    {
        return Save.wcTeams.Find(t => t.id == id);
    }

    [Fact]
    public void GroupResultLandsInBothRecordsAndARewriteCountsOnce()
    {
        WriteSave(c =>
        {
            c.wcTeams = new List<Team> { Brazil, Argentina };
            c.saveTimeWC = 3;
            c.saveScoreEnemyWC = 1;
        });
        Start("worldcup", 1, null, ("ads_rate", 0));
        Wait(2.5f);
        Put(0, 0);
        Wait(3f);
        // The saved score of 0–1 becomes a loss for BRA and 3 points for ARG.
        Assert.Equal(1, Group("BRA").lost);
        Assert.Equal(3, Group("ARG").points);
        Program.Run(new[] { "key", "escape" });
        Assert.False(Shown(Manager, "pausePopup"));

        // A goal freezes the one clock and the next round goes on from the time left.
        Program.Click("playADS");
        Wait(2.5f);
        Put(0, 0);
        Wait(20f);
        Put(0, 8.6f, 0, 10);
        Wait(0.1f);
        int left = int.Parse(Text(Manager, "matchTimerText"));
        Wait(5f);
        // Over the 5-second wait the clock drops by only 2 to 4, so it stood still for part of
        // that time.
        Assert.InRange(int.Parse(Text(Manager, "matchTimerText")), left - 4, left - 2);
        Put(0, 0);
        Wait(60f);
        // BRA has played one game, not two. The second result, a 1–0 win, replaced the loss, and
        // ARG's 3 points went back to 0.
        Assert.Equal(new[] { 1, 1, 0, 3, 1, 0 }, new[] { Group("BRA").played, Group("BRA").won, Group("BRA").lost, Group("BRA").points, Group("BRA").goalsFor, Group("BRA").goalsAgainst });
        Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { Group("ARG").played, Group("ARG").won, Group("ARG").lost, Group("ARG").points });
        Assert.True(Save.wcIsMatchFinished);

        Host.SendToAll("OnApplicationQuit");
        // The quit message runs before the restart, and the 3 points are still there afterwards.
        Start("worldcup");
        Assert.Equal(3, Group("BRA").points);
    }

    [Fact]
    public void PlayOffMatchWritesItsGameScoreInTeamOrder()
    {
        WriteSave(c =>
        {
            c.wcStage = 3;
            c.wcTeams = new List<Team> { Brazil, Argentina };
            c.wcPlayOffGames = new List<Game> { new Game { stage = 3, team1 = Argentina, team2 = Brazil } };
            c.saveTimeWC = 3;
            c.saveScorePlayerWC = 2;
            c.saveScoreEnemyWC = 1;
        });
        Start("worldcup");
        Wait(2.5f);
        Put(0, 0);
        Wait(3f);
        Game game = Save.wcPlayOffGames[0];
        // The player scored 2 and the enemy 1, yet score1 is 1. The scores follow team1 and team2,
        // not player then enemy.
        Assert.Equal((1, 2), (game.score1, game.score2));

        Wait(3f);
        Program.Click("shareBtn");
        // In a PNG, bytes 16–19 hold the width and bytes 20–23 the height, each big-endian, after
        // the 8-byte signature and the first chunk's length and type.
        byte[] png = SharedImage();
        // The card is the square read from the screen: its width and height are equal.
        Assert.Equal(png.Skip(16).Take(4), png.Skip(20).Take(4));
    }

    [Fact]
    public void WonFinalShowsFirstPlace()
    {
        WriteSave(c =>
        {
            c.wcStage = 6;
            c.wcTeams = new List<Team> { Brazil, Argentina };
            c.wcPlayOffTeams = new List<Team> { Brazil, Argentina };
            c.wcPlayOffGames = new List<Game> { new Game { stage = 6, team1 = Brazil, team2 = Argentina } };
            c.saveTimeWC = 3;
            c.saveScorePlayerWC = 1;
        });
        Start("worldcup");
        Wait(2.5f);
        Put(0, 0);
        // The saved 1–0 lead in the stage-6 game is expected to bring up the podium with place 1,
        // a ready reward and the champion text.
        Wait(6f);
        var podium = Scenes.Get<WCWinAnimation>(Manager, "winAnimation");
        Assert.True(podium.gameObject.activeSelf);
        Assert.Equal("1", Scenes.Get<TMPro.TextMeshProUGUI>(podium, "placeText").text);
        Assert.True(Save.wcRewardIsReady);
        Assert.Equal("CHAMPION", Scenes.Get<TMPro.TextMeshProUGUI>(Manager, "placeChTxt").text);
    }
}
