/*
 * Checks the shipped rule data and the helpers that read it. The first test loads every config
 * container and checks its counts. The others check the pass lookups, the weighted draw, a team's
 * result record and the number picks against fixed expectations. The random tests seed Unity's
 * generator first, so their draws repeat from run to run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : SceneTest
{
    /// <summary>
    /// Reads the raw XML from the Resources/Configs folder next to the test binaries, for
    /// containers that are built from text rather than from a resource path.
    /// </summary>
    private static string Xml(string name)
    {
        return File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Configs", name + ".xml"));
    }

    [Fact]
    public void EveryShippedConfigLoadsThroughItsContainer()
    {
        Assert.Equal(6, CCConfigsContainer.Load("Configs/CCConfigs").configs.Count(c => c.stages.Count == 3));
        Assert.Equal(new[] { 0, 1, 2, 3, 3 }, WCConfigsContainer.Load("Configs/WCConfigs").configs.Select(c => c.bots.Find(b => b.id == "20").count));
        Assert.Equal(2, NEConfigsContainer.Load("Configs/NEConfigs").configs.Count);
        Assert.All(BuffContainer.Load("Configs/BuffConfigs").configs, c => Assert.All(c.typeBuffsHard, t => Assert.Equal(8, t.typeBuff.Count)));
        Assert.Equal(8, TeamsContainer.Load("Configs/Teams").teams.Count);
        Assert.Equal(12, CrazyTeamsContainer.Load("Configs/CrazyTeams").crazyTeams.Count);
        Assert.Equal(2, EnemyPassContainer.LoadFromText(Xml("EnemyPass")).enemyPasses[0].pass);
        Assert.Equal(36, CCEnemyPassContainer.LoadFromText(Xml("CCEnemyPass")).ccEnemyPasses.Count);
        Assert.Equal(10, WCEnemyPassContainer.LoadFromText(Xml("WCEnemyPass")).wcEnemyPasses.Count);
        Assert.Equal(6, WCEnemyPassContainerGroup.LoadFromText(Xml("WCEnemyPassGroup")).wcEnemyPasses.Count);
        Assert.Equal("DEFEAT", Lean.Localization.LeanLocalization.GetTranslationText("Lose"));
    }

    [Fact]
    public void PassLookupsTakeTheHighestCollisionStepAndTheTableOfTheStage()
    {
        Start("table");
        ServiceXML xml = ServiceXML.Instance;
        // With the same first argument, a step of 3 gives 2 and a step of 4 gives 1. Index 17
        // still gives 7, while 18 gives 0, the same index at which GetCCConfigInfo returns null.
        Assert.Equal(2, xml.CCGetCountPass(0, 3));
        Assert.Equal(1, xml.CCGetCountPass(0, 4));
        Assert.Equal(7, xml.CCGetCountPass(17, 0));
        Assert.Equal(0, xml.CCGetCountPass(18, 0));
        Assert.Equal(1, xml.GetCountPass(0, 9));
        Assert.Equal(2, xml.WCGetCountPass(1, 0));
        // The WC lookup depends on the saved stage, so the stage is set before the call. With the
        // same arguments the result would otherwise differ.
        Save.wcStage = 3;
        Assert.Equal(3, xml.WCGetCountPass(4, 0));
        Assert.Null(xml.GetCCConfigInfo(18));
        Assert.Equal(new Dictionary<string, int> { { "1", 75 }, { "2", 25 } }, xml.GetCCCongfig(4));
        Assert.Equal(0, xml.GetWCComplexity("Zombies"));
    }

    [Fact]
    public void WeightedDrawFollowsTheWeightsAndLeavesOutTheException()
    {
        Random.InitState(5);
        // Once "20" is excluded, the weights total 1 + 3 + 0 = 4. "2" should then come up about
        // 3/4 × 4000 = 3000 times, which is the window checked below, and "3" with weight 0 should
        // never come up.
        var draw = ServiceWeightedRandom.From(new Dictionary<string, int> { { "1", 1 }, { "2", 3 }, { "3", 0 }, { "20", 50 } });
        List<string> picks = Enumerable.Range(0, 4000).Select(i => draw.TakeOne("20")).ToList();
        Assert.DoesNotContain("20", picks);
        Assert.DoesNotContain("3", picks);
        Assert.InRange(picks.Count(p => p == "2"), 2800, 3200);
        // When the only key is the excluded one, nothing is left to draw, so the result is null.
        Assert.Null(ServiceWeightedRandom.From(new Dictionary<string, int> { { "20", 5 } }).TakeOne("20"));
    }

    [Fact]
    public void TeamRecordCountsResultsAndTakesOnlyTheLastOneBack()
    {
        var team = new Team();
        team.SetResult(2, 1);
        team.SetResult(1, 1);
        // A 2–1 win plus a 1–1 draw gives two played games and 3 + 1 = 4 points.
        Assert.Equal((2, 1, 1, 0, 4), (team.played, team.won, team.drawn, team.lost, team.points));
        team.RevertPrevious();
        team.RevertPrevious();
        team.SetResult(0, 3);
        // Only the draw was undone, and the second revert changed nothing. The 0–3 loss then adds
        // to the win: goals 2 + 0 = 2 for and 1 + 3 = 4 against, with 3 points.
        Assert.Equal((2, 1, 0, 1, 3, 2, 4), (team.played, team.won, team.drawn, team.lost, team.points, team.goalsFor, team.goalsAgainst));
    }

    [Fact]
    public void CSRandomPicksAnEndAndAvoidsExcludedAndAdjacentNumbers()
    {
        Random.InitState(3);
        List<int> ends = Enumerable.Range(0, 200).Select(i => CSRandom.Range(-1, 1)).ToList();
        Assert.Equal(new[] { -1, 1 }, ends.Distinct().OrderBy(x => x));
        Assert.All(Enumerable.Range(0, 200), i => Assert.NotEqual(1, CSRandom.RandomNumber(0, 2, 1)));
        for (int i = 0; i < 50; i++)
        {
            List<int> numbers = CSRandom.GetRandomNumbers(3, 7);
            Assert.Equal(3, numbers.Distinct().Count());
            Assert.All(numbers, n => Assert.DoesNotContain(n + 1, numbers));
            // Three numbers with no two adjacent, drawn from below 5, can only be 0, 2 and 4, so
            // this check is exact.
            Assert.Equal(new[] { 0, 2, 4 }, CSRandom.GetRandomNumbers(3, 5).OrderBy(n => n));
        }
    }
}
