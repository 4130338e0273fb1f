/*
 * Builds one shared instance the first time Instance is read, and its constructor loads all ten
 * XML tables from Resources into lists kept for the rest of the run. The Crazy Cup, World Cup,
 * classic and endless lookups then filter those lists by level. All four pass-count methods
 * project their tables to (level, collisionNumber, pass) tuples, so one CountPass rule serves
 * them. WCGetCountPass also reads the saved wcStage, so MainRoot must be up before it is called.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Loads every XML config once from Resources and answers the lookups of the managers and bots.
/// </summary>
public class ServiceXML
{
    private static ServiceXML instance;

    public static ServiceXML Instance
    {
        get
        {
            if (instance == null)
            {
                // Every load runs here on first access; if one throws, instance stays null and the
                // next read tries all the loads again.
                instance = new ServiceXML();
            }
            return instance;
        }
    }

    public List<Team> teams;
    public List<CrazyTeam> crazyTeams;

    private readonly List<CCConfig> ccConfigs;
    private readonly List<WCConfig> wcConfigs;
    private readonly List<NEConfig> neConfigs;
    private readonly List<BuffConfig> buffConfigs;
    private readonly List<EnemyPass> enemyPasses;
    private readonly List<CCEnemyPass> ccEnemyPasses;
    private readonly List<WCEnemyPass> wcEnemyPasses;
    private readonly List<WCEnemyPassGroup> wcEnemyPassesGroup;

    private ServiceXML()
    {
        teams = TeamsContainer.Load("Configs/Teams").teams;
        crazyTeams = CrazyTeamsContainer.Load("Configs/CrazyTeams").crazyTeams;
        ccConfigs = CCConfigsContainer.Load("Configs/CCConfigs").configs;
        wcConfigs = WCConfigsContainer.Load("Configs/WCConfigs").configs;
        neConfigs = NEConfigsContainer.Load("Configs/NEConfigs").configs;
        buffConfigs = BuffContainer.Load("Configs/BuffConfigs").configs;
        enemyPasses = EnemyPassContainer.Load("Configs/EnemyPass").enemyPasses;
        ccEnemyPasses = CCEnemyPassContainer.Load("Configs/CCEnemyPass").ccEnemyPasses;
        wcEnemyPasses = WCEnemyPassContainer.Load("Configs/WCEnemyPass").wcEnemyPasses;
        wcEnemyPassesGroup = WCEnemyPassContainerGroup.Load("Configs/WCEnemyPassGroup").wcEnemyPasses;
    }

    /// <summary>
    /// Every three stages share one config; null past the last one.
    /// </summary>
    public CCConfig GetCCConfigInfo(int levelStage)
    {
        // Integer division groups the stages: levelStage 7 gives config level 7 / 3 = 2, and
        // GetCCCongfig then takes its stage 7 % 3 = 1.
        return ccConfigs.Find(c => c.level == levelStage / 3);
    }

    public List<CCConfig> GetAllCCConfigs()
    {
        return ccConfigs;
    }

    /// <summary>
    /// Bot id to probability for stage levelStage % 3 of the stage's config.
    /// </summary>
    public Dictionary<string, int> GetCCCongfig(int levelStage)
    {
        // A levelStage with no config or no such stage makes this line throw rather than return
        // null.
        CCStageconf stage = GetCCConfigInfo(levelStage).stages.Find(s => s.stageNumber == levelStage % 3);
        // Ids are the keys, so two bots with one id in a stage make ToDictionary throw.
        return stage.bots.ToDictionary(b => b.id, b => b.probability);
    }

    public int CCGetCountPass(int levelStage, int collisions)
    {
        // Projecting to tuples lets differently typed pass tables share the one CountPass rule.
        return CountPass(ccEnemyPasses.Select(p => (p.level, p.collisionNumber, p.pass)), levelStage, collisions);
    }

    public int GetCountPass(int level, int collisions)
    {
        return CountPass(enemyPasses.Select(p => (p.level, p.collisionNumber, p.pass)), level, collisions);
    }

    /// <summary>
    /// The group stages (wcStage below 3) and the play-off have their own tables.
    /// </summary>
    public int WCGetCountPass(int level, int collisions)
    {
        // wcStage 0 to 2 are group matches; from 3 on, the play-off table is used.
        if (MainRoot.Instance.userConfig.wcStage < 3)
        {
            return CountPass(wcEnemyPassesGroup.Select(p => (p.level, p.collisionNumber, p.pass)), level, collisions);
        }
        return CountPass(wcEnemyPasses.Select(p => (p.level, p.collisionNumber, p.pass)), level, collisions);
    }

    /// <summary>
    /// The entry of that level with the highest collision number not above collisions; 0 when none.
    /// </summary>
    private static int CountPass(IEnumerable<(int level, int collisionNumber, int pass)> table, int level, int collisions)
    {
        var entries = table.Where(p => p.level == level && p.collisionNumber <= collisions).ToList();
        // With entries at collision numbers 0, 3 and 6 and collisions 5, entries 0 and 3 remain
        // and the pass of 3 is returned; because OrderBy is stable, among equal collision numbers
        // the later table entry wins.
        return entries.Count == 0 ? 0 : entries.OrderBy(p => p.collisionNumber).Last().pass;
    }

    /// <summary>
    /// The catalogue team's complexity; 0 for a team outside the catalogue.
    /// </summary>
    public int GetWCComplexity(string teamId)
    {
        Team team = teams.Find(t => t.id == teamId);
        return team == null ? 0 : team.complexity;
    }

    public Dictionary<string, int> WCGetCongfig(int level)
    {
        // A level missing from the World Cup configs makes this throw.
        return wcConfigs.Find(c => c.level == level).bots.ToDictionary(b => b.id, b => b.probability);
    }

    public int WCCountZeroBot(int level, string id)
    {
        WCBotconf bot = wcConfigs.Find(c => c.level == level).bots.Find(b => b.id == id);
        // A bot id absent from that level counts as 0.
        return bot == null ? 0 : bot.count;
    }

    public List<NEConfig> GetAllNEConfig()
    {
        return neConfigs;
    }

    public List<TypeBuffConfLow> GetBuffLow(int group)
    {
        // Each buff getter throws for a group with no config.
        return buffConfigs.Find(c => c.level == group).typeBuffsLow;
    }

    public List<TypeBuffConfMiddle> GetBuffMiddle(int group)
    {
        return buffConfigs.Find(c => c.level == group).typeBuffsMiddle;
    }

    public List<TypeBuffConfHard> GetBuffHard(int group)
    {
        return buffConfigs.Find(c => c.level == group).typeBuffsHard;
    }
}
