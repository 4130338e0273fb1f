// Stand-in for the game's analytics wrappers (ServiceFirebaseAnalytics, ServiceGameAnalytics):
// each event is recorded and logged, as the remote services would receive it.
using System.Collections.Generic;
using UnityEngine;

public abstract class AnalyticsService
{
    public readonly List<string> Sent = new List<string>();

    protected abstract string Label { get; }

    private void Send(string line)
    {
        Sent.Add(line);
        Debug.Log("[" + Label + "] " + line);
    }

    public void LogDefeatCC(int levelStage) { Send("defeat_cc " + levelStage); }
    public void LogDefeatWC(int wcStage) { Send("defeat_wc " + wcStage); }
    public void LogEarnSoftCurrency(string source, int amount) { Send("earn_soft_currency " + source + " " + amount); }
    public void LogLevelUpCC(int levelStage) { Send("level_up_cc " + levelStage); }
    public void LogMatchScore(string score) { Send("match_score " + score); }
    public void LogRemoveAdsClicked(string place) { Send("remove_ads_clicked " + place); }
    public void LogRewardedAdsWatched(string place) { Send("rewarded_ads_watched " + place); }
    public void LogShareScore() { Send("share_score"); }
    public void LogSoftCurrencyRematch() { Send("soft_currency_rematch"); }
}

public class ServiceFirebaseAnalytics : AnalyticsService
{
    public static ServiceFirebaseAnalytics Instance { get; } = new ServiceFirebaseAnalytics();

    protected override string Label
    {
        get { return "FirebaseAnalytics"; }
    }

    // The remote ads setting; PlayerPrefs "ads_rate" stands in for it, 1 when unset.
    public int GetAdsRate()
    {
        return PlayerPrefs.GetInt("ads_rate", 1);
    }
}

public class ServiceGameAnalytics : AnalyticsService
{
    public static ServiceGameAnalytics Instance { get; } = new ServiceGameAnalytics();

    protected override string Label
    {
        get { return "GameAnalytics"; }
    }
}
