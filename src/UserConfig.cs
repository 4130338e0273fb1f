/*
 * Holds the saved settings and progress as public members so XmlSerializer writes them; the soft
 * currency goes through a property that raises a static event only when the amount really changes.
 */
using System.Collections.Generic;

/// <summary>
/// The saved game: progress, settings and the match state that the cup managers keep for a resume.
/// MainRoot writes it to userConfig.xml.
/// </summary>
[System.Serializable]
public class UserConfig
{
    public delegate void SoftCurrencyAmountChanged();
    /// <summary>
    /// Static, so it is not saved, and its subscribers are shared by every UserConfig instance.
    /// </summary>
    public static SoftCurrencyAmountChanged OnSoftCurrencyAmountChanged;

    private int _softCurrency;

    public int softCurrency
    {
        get
        {
            return _softCurrency;
        }
        set
        {
            // Setting 50 over 50 raises nothing; 50 to 60 stores 60 first and then raises the
            // event, so listeners read 60. Loading a saved file also goes through this setter.
            bool changed = _softCurrency != value;
            _softCurrency = value;
            if (changed && OnSoftCurrencyAmountChanged != null)
            {
                OnSoftCurrencyAmountChanged();
            }
        }
    }

    public bool isSound = true;
    public bool isMusic = true;

    public string currentPlayerTeam = "BRA";

    public int levelStage;
    public string ccPlayerTeamId = "BRA";
    public bool isCrazyModeInProgress;
    public bool ccRewardisReady;
    public float saveTimeCC;
    public int saveScorePlayerCC;
    public int saveScoreEnemyCC;
    public bool isSaveRewardADSCC;
    public bool isSaveSoftCurrencyCC;
    public bool isSaveLastRoundCC;

    public bool rateUsIsReady;
    public bool stopShowingRateUs;

    public int wcStage;
    public string wcPlayerTeamId = "BRA";
    public string wcEnemyTeamId = "ARG";
    public bool wcIsMatchFinished;
    public bool wcRewardIsReady;
    public bool isFirstWin;
    public float saveTimeWC;
    public int saveScorePlayerWC;
    public int saveScoreEnemyWC;
    public bool isSaveWatchADSWC;
    public bool isSaveLastRoundWC;
    /// <summary>
    /// Team is serialized with its table record and remembered result, so a reverted match still
    /// works after a resume.
    /// </summary>
    public List<Team> wcTeams = new List<Team>();
    public List<Team> wcPlayOffTeams = new List<Team>();
    public List<Game> wcPlayOffGames = new List<Game>();
}
