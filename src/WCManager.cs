/*
 * Runs one World Cup match scene from countdown to result. Each round starts with SetTimer, which
 * plays the TimerDT countdown and then starts or resumes the StartMatchTimer clock. Invoking the
 * static ScoreGoalPlayer or ScoreGoalEnemy delegates updates the score, rebuilds the enemy bots
 * and restarts the round through NextRound. In the last round, or when the clock runs out,
 * EndMatch freezes time and hands off to Victory, Draw or Defeat. Those write the result through
 * SaveDataMatch and offer continuing by rewarded ad or coins, plus share cards captured from the
 * screen. Unfinished match state is kept in MainRoot.Instance.userConfig and restored by Init.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Firebase.Analytics;
using Fabric.Crashlytics;

/// <summary>
/// Lifecycle order: Awake sets the game mode, OnEnable subscribes the goal delegates and ad
/// callbacks, and Start runs Init once. After that, all flow is driven by goals, the clock, button
/// listeners and DOTween callbacks.
/// </summary>
public class WCManager : MonoBehaviour
{
    #region GUI
    /// <summary>
    /// Text and image references wired in the Inspector. Only their text, colour, scale and active
    /// state are changed here.
    /// </summary>
    [Header("---Game GUI---")]
    [SerializeField]
    private TextMeshProUGUI softCurrency;
    [SerializeField]
    private TextMeshProUGUI matchTimerText;
    [SerializeField]
    private TextMeshProUGUI scoreGoalText;
    [SerializeField]
    private TextMeshProUGUI timerText1;
    [SerializeField]
    private TextMeshProUGUI timerText2;
    [SerializeField]
    private TextMeshProUGUI timerText3;
    [SerializeField]
    private TextMeshProUGUI goalStaticText0;
    [SerializeField]
    private TextMeshProUGUI goalStaticText1;
    [SerializeField]
    private TextMeshProUGUI goalStaticText2;
    [SerializeField]
    private TextMeshProUGUI goalCoinText;
    [SerializeField]
    private TextMeshProUGUI titleEndMatch;
    [SerializeField]
    private GameObject backgroundStaticGoal;
    //flag
    [SerializeField]
    private Image playerFlag;
    [SerializeField]
    private Image enemyFlag;
    //Animation victory
    [SerializeField]
    private WCWinAnimation winAnimation;
    [SerializeField]
    private Button shareChBtn;

    #endregion

    /// <summary>
    /// True from the end of SetTimer until a goal or EndMatch. While it is true, the Escape key in
    /// Update routes to HardWareBtn.
    /// </summary>
    [Header("GamePlay")]
    private bool isStartGame;
    /// <summary>
    /// Set while the pause popup holds the game. HardWareBtn needs both this and isOpenPause to
    /// treat Escape as resume.
    /// </summary>
    private bool isPause;
    /// <summary>
    /// Stays true from opening the pause popup until one frame after the resume countdown ends.
    /// Escape is ignored in that window.
    /// </summary>
    private bool isOpenPause;
    /// <summary>
    /// Gate read by StartMatchTimer each frame. When false, the running clock keeps looping but its
    /// remaining time freezes.
    /// </summary>
    private bool isTickTimer;
    /// <summary>
    /// True in every play-off stage, and set again on any continue when the stage is above 2. It
    /// turns a full-time draw into a sudden-death last round instead of a final draw.
    /// </summary>
    private bool isGoldenBall;
    /// <summary>
    /// When true, no clock is started, and the next goal by either side calls EndMatch instead of
    /// NextRound. Set by Draw in golden-ball mode and cleared by any continue.
    /// </summary>
    private bool isLastRound;
    //Вы смотрели ADS
    private static bool isWatchADS;

    /// <summary>
    /// Length of a full match in seconds. It is also the "nothing saved" marker: a saved time equal
    /// to it is not restored by Init.
    /// </summary>
    [SerializeField] private int startTimerMatch = 60;

    /// <summary>
    /// Clock length that SetTimer passes to a newly started StartMatchTimer. It is not updated
    /// while ticking; the live remainder goes to timerMatchTick instead.
    /// </summary>
    public float timerMatch = 0;
    private int _scorePlayer;
    private int _scoreEnemy;
    /// <summary>
    /// Plain wrappers over the score fields. The methods here mostly write the underscored fields
    /// directly, and the wrappers are read when saving.
    /// </summary>
    public int scorePlayer
    {
        get { return _scorePlayer; }
        set { _scorePlayer = value; }
    }
    public int scoreEnemy
    {
        get { return _scoreEnemy; }
        set { _scoreEnemy = value; }
    }

    //Score
    public delegate void GoalPlayer();
    /// <summary>
    /// While this component is enabled, invoking the delegate runs SetPlayerGoal, because OnEnable
    /// adds it and OnDisable removes it.
    /// </summary>
    public static GoalPlayer ScoreGoalPlayer;
    public delegate void GoalEnemy();
    /// <summary>
    /// While this component is enabled, invoking it runs SetEnemyGoal.
    /// </summary>
    public static GoalEnemy ScoreGoalEnemy;
    public delegate void StartRoundLoad();
    /// <summary>
    /// Invoked by SetTimer at the moment the countdown ends and the ball is released, if any
    /// listener is attached.
    /// </summary>
    public static StartRoundLoad StartRoundGame;
    public delegate void NextRoundLoad();
    /// <summary>
    /// Invoked by NextRound and WatchADS before the ball and camera are reset for a restart, if any
    /// listener is attached.
    /// </summary>
    public static NextRoundLoad NextRoundGame;

    /// <summary>
    /// Scaled seconds accumulated in Update. Each goal handler zeroes it once it passes 60 in later
    /// stages.
    /// </summary>
    private float matchTime;
    /// <summary>
    /// Parent of all bots made by CreateTeam, so DestroyTeam can remove the whole set with one
    /// Destroy.
    /// </summary>
    GameObject enemyContainer;

    /// <summary>
    /// Set after the first group-stage save. A later save in the same scene then reverts the
    /// previous team results before writing new ones.
    /// </summary>
    bool dataWasSavedBefore;

    //Пауза
    [Header("---Pause Popup---")]
    [SerializeField]
    private GameObject pausePopup;
    [SerializeField]
    private Button pauseBtn;
    [SerializeField]
    private Button resumeBtn;
    [SerializeField]
    private Button backBtnPause;

    //GoalPopup
    [Header("---End Match Popup---")]
    [SerializeField]
    private GameObject endMatchPopup;
    [SerializeField]
    private GameObject continueADS;
    [SerializeField]
    private GameObject buttons;
    [SerializeField]
    private GameObject sharePopup;
    /// <summary>
    /// Countdown bar for the continue offer. EndMatch fills it, and Draw and Defeat tween it to 0
    /// over 10 real seconds.
    /// </summary>
    [SerializeField]
    private Slider timeSlider;
    [SerializeField]
    private Button backBtn;
    [SerializeField]
    private Button playADS;
    [SerializeField]
    private Button playForCoins;
    [SerializeField]
    private GameObject adLoading;
    [SerializeField]
    private GameObject backgroundVictory;
    [SerializeField]
    private GameObject backgroundEndMatch;
    /// <summary>
    /// Shown on the continue button instead of the ad artwork when ads are removed or the ads rate
    /// is 0, because continuing is then free.
    /// </summary>
    [SerializeField]
    private Sprite replaySpr;
    [SerializeField]
    private Button backMenu;
    //Share
    [SerializeField]
    private Button shareBtn;
    [Header("---Share Panel---")]
    [SerializeField]
    private GameObject sharePanel;
    [SerializeField]
    private Image player1Img;
    [SerializeField]
    private Image player2Img;
    [SerializeField]
    private Image flag1Img;
    [SerializeField]
    private Image flag2Img;
    [SerializeField]
    private TextMeshProUGUI team1Txt;
    [SerializeField]
    private TextMeshProUGUI team2Txt;
    [SerializeField]
    private TextMeshProUGUI score1Txt;
    [SerializeField]
    private TextMeshProUGUI score2Txt;
    [SerializeField]
    private Image sharePreviewImg;
    /// <summary>
    /// Sprite built from the last match-card capture. It is kept so TakeSS can destroy it and its
    /// texture before the next capture.
    /// </summary>
    private Sprite sharePreviewSprite;
    [SerializeField]
    private GameObject shareChPanel;
    [SerializeField]
    private Image player1ChImg;
    [SerializeField]
    private Image flag1ChImg;
    [SerializeField]
    private TextMeshProUGUI team1ChTxt;
    [SerializeField]
    private Image sharePreviewChImg;
    [SerializeField]
    private Image sharePreviewChBorderImg;
    [SerializeField]
    private Image placeImg;
    /// <summary>
    /// Champion-card counterpart of sharePreviewSprite, freed the same way by TakeChampSS.
    /// </summary>
    private Sprite sharePreviewSpriteCh;
    /// <summary>
    /// Indexed by place minus one, so places 1 to 3 need at least three entries.
    /// </summary>
    [SerializeField]
    private Sprite [] placesSprites;
    [SerializeField]
    private TextMeshProUGUI placeChTxt;
    [SerializeField]
    private TextMeshProUGUI title0;
    [SerializeField]
    private TextMeshProUGUI title1;
    [SerializeField]
    private TextMeshProUGUI title2;
    [SerializeField]
    private PopUpUI popUp;
    [Header("---Golden Ball Popup---")]
    [SerializeField]
    private GameObject goldenBallPopup;
    //SOUND
    [Header("---SOUND---")]
    [SerializeField] private Button soundBtn;
    [SerializeField] private Button musicBtn;


    //Теням
    private float timerMatchTick;
    /// <summary>
    /// Handle of the running StartMatchTimer. SetTimer starts a new clock only while this is null,
    /// and EndMatch nulls it after stopping all coroutines. timerMatchTick, declared just above,
    /// holds the seconds left as last written by that clock; pause-quit and focus changes save it.
    /// </summary>
    private Coroutine matchTimer;
    /// <summary>
    /// The current delayed end-of-match UI sequence. The continue buttons kill it so popups
    /// scheduled before the continue do not reappear during play.
    /// </summary>
    private Sequence tweenDelay;
    
    //Не сохранять матч
    private bool isNoSave;

    //Второй шанс после поражения
    private bool secondChance;

    //Таймер пульсация
    private bool isPulse;
    /// <summary>
    /// Colour band last applied to the clock text: 0 white, 1 yellow, 2 orange, 3 red.
    /// FormatTimeMatch compares against it.
    /// </summary>
    private int timerColor;

    /// <summary>
    /// Last captured square image. Both share coroutines encode this texture, and capture a fresh
    /// one only when it is null.
    /// </summary>
    [SerializeField]
    private Texture2D screenshot;
    //Tweeners
    private Tweener ssScaleTween;
    /// <summary>
    /// Tweens that shrink and move the share panels. They are stored so StopSSTweens can kill them
    /// when a goal, EndMatch or an ad continue interrupts them.
    /// </summary>
    private Tweener ssYTween;
    private Tweener ssChScaleTween;
    private Tweener ssChYTween;

    //Место команды
    private int currentPlace;

    /// <summary>
    /// Awake runs before any Start in the loaded scene, so components that read gameMode in their
    /// own Start already see WC.
    /// </summary>
    private void Awake()
    {
        MainRoot.Instance.gameMode = GAMEMODE.WC;
    }

    /// <summary>
    /// Init must run first, because it wires the buttons that the position shift below moves.
    /// </summary>
    private void Start()
    {
        Init();

        //Настроить позицию кнопок если AdsRate > 1
        if (ServiceFirebaseAnalytics.Instance.GetAdsRate() > 1)
        {
            // With an ads rate above 1, the resume, pause-back and end-back buttons are raised by
            // 100 local units.
            resumeBtn.transform.localPosition += new Vector3(0f, 100f, 0f);
            backBtnPause.transform.localPosition += new Vector3(0f, 100f, 0f);
            backBtn.transform.localPosition += new Vector3(0f, 100f, 0f);
        }

        // The banner is removed for the match. If no rewarded video is ready and ads are still on,
        // the ad button is swapped for the loading indicator until AdLoadedCallback fires.
        GoogleMobileAdsDemoScript.Instance.CallDestroyBanner();
        if (!GoogleMobileAdsDemoScript.Instance.CheckRewardBasedVideo() && PlayerPrefs.GetInt("ads_removed", 0) != 1 && PlayerPrefs.GetInt("ads_rate", 1) != 0)
        {
            AdLoading();
        }
    }

    /// <summary>
    /// Sets up match state, restores a saved unfinished match, builds the enemy team, starts the
    /// first countdown and attaches every button listener. It is called once from Start.
    /// </summary>
    private void Init()
    {
        // isWatchADS is static, so it would survive a scene reload. It is cleared here and then
        // set only from the save below.
        isWatchADS = false;
        //Если второй этап LastWinnerTakesAll - сделать ForLifeBall
        if (MainRoot.Instance.userConfig.wcStage > 2)
        {
            // Every play-off stage starts in golden-ball mode, so a full-time draw leads to a
            // sudden-death round.
            isGoldenBall = true;
        }
        // Default to a fresh full-length clock. It is overwritten only if the saved state below
        // counts as unfinished.
        timerMatch = startTimerMatch;
        //Был сохранен матч
        if ((int)MainRoot.Instance.userConfig.saveTimeWC != 0 && (int)MainRoot.Instance.userConfig.saveTimeWC != startTimerMatch ||
            MainRoot.Instance.userConfig.isSaveLastRoundWC)
        {
            // Reached when the saved time truncated to an int is neither 0 nor startTimerMatch, or
            // when a last round was saved. For example, a saved 23.7 gives 23, so the time and
            // score are restored. A saved 60, or 0.6 (which truncates to 0), restores nothing
            // unless isSaveLastRoundWC is true.
            timerMatch = MainRoot.Instance.userConfig.saveTimeWC;
            scorePlayer = MainRoot.Instance.userConfig.saveScorePlayerWC;
            scoreEnemy = MainRoot.Instance.userConfig.saveScoreEnemyWC;
            isWatchADS = MainRoot.Instance.userConfig.isSaveWatchADSWC;
            isLastRound = MainRoot.Instance.userConfig.isSaveLastRoundWC;
            scoreGoalText.text = _scorePlayer + ":" + _scoreEnemy;
            FormatTimeMatch(timerMatch);
            if (isLastRound)
            {
                matchTimerText.gameObject.SetActive(false);
            }
        }

        // Group stages build the team from the enemy team's complexity. Play-off stages use a
        // fixed config per stage from LevelConfig.
        int wcComplexity = ServiceXML.Instance.GetWCComplexity(MainRoot.Instance.userConfig.wcEnemyTeamId);

        // Stage less than 3 equals to WC Group Stages
        // If not then - it is WC Play Off
        if(MainRoot.Instance.userConfig.wcStage < 3)
        {
            CreateTeam(wcComplexity);
        }
        else
        {
            CreateTeam(LevelConfig());
        }

        // The first round starts here. Its countdown also starts the clock, because matchTimer is
        // still null.
        StartCoroutine(SetTimer());
        softCurrency.text = MainRoot.Instance.userConfig.softCurrency.ToString();
        FormatTimeMatch(timerMatch);
        // Pausing shows the popup and freezes time through SetPause. The pause button is hidden so
        // it cannot be pressed twice.
        pauseBtn.onClick.AddListener(() =>
        {
            AkSoundEngine.PostEvent("ButtonUI", gameObject);
            pausePopup.SetActive(true);
            pauseBtn.gameObject.SetActive(false);
            SetPause(true);
        });
        // Resume hides the popup at once, but play restarts only after the 1.33 second countdown
        // in StartTimerPause.
        resumeBtn.onClick.AddListener(() =>
        {
            AkSoundEngine.PostEvent("ButtonUI", gameObject);
            pauseBtn.gameObject.SetActive(true);
            pausePopup.SetActive(false);
            SetPause(false);
        });
        // Continue-by-ad button on the draw or defeat popup. With ads active it asks for a
        // rewarded video and, only if one is shown, closes the popups and marks the ad as watched.
        // The actual restart happens when WatchAdCallback reports the result.
        playADS.onClick.AddListener(() =>
        {
            matchTimerText.gameObject.SetActive(true);
            AkSoundEngine.PostEvent("ButtonUI", gameObject);

            if (ServiceFirebaseAnalytics.Instance.GetAdsRate() > 0)
            {
                // A false return means no video could be shown. The player gets the "No Ads"
                // popup, and the end screen stays as it is.
                if (!GoogleMobileAdsDemoScript.Instance.CallShowRewardedVideo(WatchAdCallback))
                {
                    ShowPopUp(Lean.Localization.LeanLocalization.GetTranslationText("No Ads"));
                    return;
                }
                else
                {
                    // Killing tweenDelay stops any pending end-of-match popup from reopening over
                    // the resumed match.
                    tweenDelay.Kill();
                    //Выключаем у шарика анимацию свечения
                    if (GameManagers.instance != null && GameManagers.instance.ball != null)
                    {
                        GameManagers.instance.ball.StopAnimation();
                    }
                    GameManagers.instance.ball.StopVelocityBall();
                    isLastRound = false;
                    //Если второй этап LastWinnerTakesAll - сделать ForLifeBall
                    if (MainRoot.Instance.userConfig.wcStage > 2)
                    {
                        isGoldenBall = true;
                    }

                    buttons.SetActive(false);
                    continueADS.SetActive(false);
                    endMatchPopup.SetActive(false);
                    sharePopup.SetActive(false);
                    // From now on, a later draw or defeat skips the continue offer and goes
                    // straight to the result screen.
                    isWatchADS = true;
                    FormatTimeMatch(timerMatch);
                    Time.timeScale = 1;
                    }
            }
            else
            {
                // With an ads rate of 0, continuing is free. The same UI reset runs and
                // WatchAdCallback(true) is called directly instead of waiting for a video.
                tweenDelay.Kill();
                //Выключаем у шарика анимацию свечения
                if (GameManagers.instance != null && GameManagers.instance.ball != null)
                {
                    GameManagers.instance.ball.StopAnimation();
                }
                GameManagers.instance.ball.StopVelocityBall();
                isLastRound = false;
                //Если второй этап LastWinnerTakesAll - сделать ForLifeBall
                if (MainRoot.Instance.userConfig.wcStage > 2)
                {
                    isGoldenBall = true;
                }

                buttons.SetActive(false);
                continueADS.SetActive(false);
                endMatchPopup.SetActive(false);
                sharePopup.SetActive(false);
                isWatchADS = true;
                FormatTimeMatch(timerMatch);
                Time.timeScale = 1;

                WatchAdCallback(true);
            }

        });

        // Continue-for-coins button, shown only by the second-chance path in Defeat. It costs 200
        // soft currency. For example, with 150 coins the "NoMoney" popup opens and nothing
        // changes; with 250 coins, 50 remain and the match restarts 0.2 real seconds later through
        // ResumeAfterAdsCour.
        playForCoins.onClick.AddListener(() =>
        {
            matchTimerText.gameObject.SetActive(true);
            AkSoundEngine.PostEvent("ButtonUI", gameObject);
            //Если денег нет, выдать поп-ап с ошибкой
            if (MainRoot.Instance.userConfig.softCurrency < 200)
            {
                // Returning here keeps the end popup open so the player can still go back.
                ShowPopUp(Lean.Localization.LeanLocalization.GetTranslationText("NoMoney"));
                return;
            }
            else
            {
                // ResumeAfterAdsCour waits in real time, so starting it before Time.timeScale is
                // set back to 1 below is harmless.
                StartCoroutine(ResumeAfterAdsCour());
                MainRoot.Instance.userConfig.softCurrency -= 200;
                SetScore();
                tweenDelay.Kill();
                //Выключаем у шарика анимацию свечения
                if (GameManagers.instance != null && GameManagers.instance.ball != null)
                {
                    GameManagers.instance.ball.StopAnimation();
                    GameManagers.instance.ball.StopVelocityBall();
                }
                isLastRound = false;
                //Если второй этап LastWinnerTakesAll - сделать ForLifeBall
                if (MainRoot.Instance.userConfig.wcStage > 2)
                {
                    isGoldenBall = true;
                }

                buttons.SetActive(false);

                continueADS.SetActive(false);
                endMatchPopup.SetActive(false);
                sharePopup.SetActive(false);
                isWatchADS = true;
                FormatTimeMatch(timerMatch);
                Time.timeScale = 1;
                // The coin button is hidden after use. Setting isWatchADS also stops a later
                // defeat from offering any continue.
                playForCoins.gameObject.SetActive(false);
                ServiceFirebaseAnalytics.Instance.LogSoftCurrencyRematch();
                ServiceGameAnalytics.Instance.LogSoftCurrencyRematch();
            }
            
        });

        // Leaving from the end popup clears the save (BackMenu). Leaving from the pause popup
        // keeps it (BackMenuPause).
        backMenu.onClick.AddListener(BackMenu);
        backBtnPause.onClick.AddListener(BackMenuPause);
        // Sharing writes the last captured card to a PNG and opens the native share sheet.
        // sharePanel is shown so TakeSSAndShare can hide it afterwards.
        shareBtn.onClick.AddListener(() => {
            sharePanel.SetActive(true);
            StartCoroutine(TakeSSAndShare());
            ServiceFirebaseAnalytics.Instance.LogShareScore();
            ServiceGameAnalytics.Instance.LogShareScore();
        });
        // Same as shareBtn, but for the champion card panel.
        shareChBtn.onClick.AddListener(() => {
            shareChPanel.SetActive(true);
            StartCoroutine(TakeChSSAndShare());
            ServiceFirebaseAnalytics.Instance.LogShareScore();
            ServiceGameAnalytics.Instance.LogShareScore();
        });

        #region SOUND
        // Full alpha marks sound as on and half alpha as off. SetEnableSound applies the same rule
        // when toggled.
        if(MainRoot.Instance.userConfig.isSound)
        {
            soundBtn.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
        else
        {
            soundBtn.GetComponent<Image>().color = new Color(1, 1, 1, .5f);
        }

        if(MainRoot.Instance.userConfig.isMusic)
        {
            musicBtn.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
        else
        {
            musicBtn.GetComponent<Image>().color = new Color(1, 1, 1, .5f);
        }

        soundBtn.onClick.AddListener(SetEnableSound);
        musicBtn.onClick.AddListener(SetEnableMusic);

        #endregion

        //Флаги игрока и врага
        playerFlag.sprite = ServiceSprites.Instance.GetFlag(MainRoot.Instance.userConfig.wcPlayerTeamId);
        // Flags come from the team ids stored for this World Cup match.
        enemyFlag.sprite = ServiceSprites.Instance.GetFlag(MainRoot.Instance.userConfig.wcEnemyTeamId);
        
        //Если удалена реклама или Ads Rate == 0
        if(PlayerPrefs.GetInt("ads_removed", 0) == 1 ||
            PlayerPrefs.GetInt("ads_rate", 1) == 0)
        {
            // With ads removed or rate 0, continuing calls WatchAdCallback(true) without a video,
            // so the button shows replaySpr instead.
            playADS.image.sprite = replaySpr;
        }
    }

    /// <summary>
    /// Counts scaled match time and maps the device back key to pause or resume during play, or to
    /// leaving for the menu from the final result screen.
    /// </summary>
    private void Update()
    {
        matchTime += Time.deltaTime;
        //Выход из игры
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // isStartGame is false between a goal and the next kickoff, so the back key does
            // nothing during those transitions.
            if (isStartGame)
            {
                HardWareBtn();
            }
            // Both the share popup and the end-match background are up only on the final result
            // screen. There, Escape leaves for the menu without touching saved match state.
            if (sharePopup.activeSelf && backgroundEndMatch.activeSelf)
            {
                Preloader.Instance.LoadNewScene("Menu");
                FirebaseAnalytics.SetCurrentScreen("Menu", "Menu");
                Crashlytics.Log("quit_wc_match_to_menu");
            }
        }
    }

    /// <summary>
    /// Subscriptions are paired with removals in OnDisable, so a disabled manager no longer reacts
    /// to goals or ad-loading events.
    /// </summary>
    private void OnEnable()
    {
        ScoreGoalPlayer += SetPlayerGoal;
        ScoreGoalEnemy += SetEnemyGoal;
        GoogleMobileAdsDemoScript.Instance.AddRewardedVideoLoadedCallback(AdLoadedCallback);
        GoogleMobileAdsDemoScript.Instance.AddRewardedVideoLoadingCallback(AdLoading);
    }
    /// <summary>
    /// Removes the listeners added in Init and the delegate and ad-callback subscriptions added in
    /// OnEnable.
    /// </summary>
    private void OnDisable()
    {
        pauseBtn.onClick.RemoveAllListeners();
        playADS.onClick.RemoveAllListeners();
        resumeBtn.onClick.RemoveAllListeners();
        backMenu.onClick.RemoveAllListeners();
        backBtnPause.onClick.RemoveAllListeners();
        ScoreGoalPlayer -= SetPlayerGoal;
        ScoreGoalEnemy -= SetEnemyGoal;
        soundBtn.onClick.RemoveAllListeners();
        musicBtn.onClick.RemoveAllListeners();
        shareBtn.onClick.RemoveAllListeners();
        shareChBtn.onClick.RemoveAllListeners();

        GoogleMobileAdsDemoScript.Instance.RemoveRewardedVideoLoadedCallback(AdLoadedCallback);
        GoogleMobileAdsDemoScript.Instance.RemoveRewardedVideoLoadingCallback(AdLoading);
    }

    /// <summary>
    /// Rebuilds all enemy bots for the given config: some spawn points get the fixed type 20 bot,
    /// the rest get a weighted random type. It then resets ball, camera and pass counters for a
    /// fresh kickoff. It is called at start and after every goal.
    /// </summary>
    public void CreateTeam(int config)
    {
        // The previous container and the listBots entries are removed first, so bots never pile up
        // across rounds.
        DestroyTeam();
        // Looks up how many spawn points get the fixed type 20 bot for this config. When that
        // count is 3, the points are chosen by the alternating pattern below.
        int countZeroBot = ServiceXML.Instance.WCCountZeroBot(config, "20");
        List<int> zeroBotIds = new List<int>();

        // Zero bots on alternating points
        if(countZeroBot == 3)
        {
            // Random.Range with int bounds returns 0 or 1 here. A start of 0 gives points 0, 2, 4,
            // 6 (four ids), and a start of 1 gives 1, 3, 5 (three ids).
            for (int i = Random.Range(0, 2); i < 7; i += 2)
            {
                 zeroBotIds.Add(i);     // 0 2 4 6 or 1 3 5
            }
        }
        else
        {
            // Otherwise CSRandom chooses countZeroBot numbers from the range of 7 points.
            zeroBotIds = CSRandom.GetRandomNumbers(countZeroBot, 7);
        }

        // One container holds every bot prefab instance, so DestroyTeam can remove the whole team
        // in one call.
        enemyContainer = new GameObject("EnemyContrainer");

        int n = 0;
        for (int i = 0; i < GameManagers.instance.listPoints.Count; i++)
        {
            // The weighted config table is fetched for each point, and ServiceWeightedRandom draws
            // a type string from it.
            var dictConf = ServiceXML.Instance.WCGetCongfig(config);
            // FindIndex returns -1 when this point is not one of the chosen fixed-bot points.
            var index = zeroBotIds.FindIndex(t => t == i);

            string enemyType = string.Empty;
            GameObject prefab = null;
            if (index == -1)
            {
                enemyType = ServiceWeightedRandom.From(dictConf).TakeOne("20");
                // The weighted draw returns a type string that becomes part of the resource path,
                // for example "Prefabs/Enemy/EnemyBotType5" if it returns "5".
                prefab = Resources.Load<GameObject>($"Prefabs/Enemy/EnemyBotType{enemyType}");
            }
            else
            {
                prefab = Resources.Load<GameObject>("Prefabs/Enemy/EnemyBotType20");
            }

            // Each bot prefab is spawned at its point with no rotation, and its children are
            // scanned for Bot components.
            GameObject bot = Instantiate(prefab, GameManagers.instance.listPoints[i].position, Quaternion.identity);
            // Only children carrying a Bot component are named and registered. n counts across all
            // prefabs, so names run Enemy0, Enemy1 and so on for the whole team.
            for (int f = 0; f < bot.transform.childCount; f++)
            {
                if (bot.transform.GetChild(f).GetComponent<Bot>() != null)
                {
                    bot.transform.GetChild(f).gameObject.name = "Enemy" + n;
                    GameManagers.instance.listBots.Add(bot.transform.GetChild(f).gameObject);
                    n++;
                }
            }
            // The container goes under the dynamic object container, and each new bot goes under
            // the container.
            enemyContainer.transform.SetParent(GameManagers.instance.dynamicObjectContainer);
            bot.transform.SetParent(enemyContainer.transform);
        }

        // The list is reversed, so the last-registered bot comes first in listBots.
        GameManagers.instance.listBots.Reverse();
        GameManagers.numberPass = 0;
        GameManagers.instance.countCollisionBots = 0;
        GameManagers.instance.ball.transform.position = Vector2.zero;
        GameManagers.instance.cam.transform.position = new Vector3(0, 0, -10);
        // EnableEnemy waits 0.1 scaled seconds. If EndMatch has already set the time scale to 0,
        // it waits until time runs again.
        StartCoroutine(EnableEnemy());
    }

    //Конфиг для плей офф
    private int LevelConfig()
    {
        // Play-off stages 3 to 7 map to configs 0 to 4. Any other stage value falls through to 0.
        int value = 0;
        // Stages 3 to 7 are the round of 16, quarter-final, semi-final, final and third-place
        // match, as the case comments name them.
        switch (MainRoot.Instance.userConfig.wcStage)
        {
            // 1/8
            case 3: value = 0;
                break;

            // 1/4
            case 4: value = 1;
                break;

            // 1/2
            case 5: value = 2;
                break;

            // Для Final
            case 6: value = 3;
                break;

            // Для третьего места
            case 7: value = 4;
                break;
        }
        return value;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, but listBots is cleared at once, so the new
    /// bots can be added right after.
    /// </summary>
    private void DestroyTeam()
    {
        if (enemyContainer != null)
        {
            Destroy(enemyContainer);
        }
        GameManagers.instance.listBots.Clear();
    }
    /// <summary>
    /// Picks an enemy team id at random: either from the World Cup team list or from the crazy team
    /// list, with equal odds.
    /// </summary>
    private string RandomIDEnemyTeam()
    {
        // With int bounds, Random.Range(0, 2) returns 0 or 1, which selects the team list.
        var typeRandom = Random.Range(0, 2);
        var id = string.Empty;
        
        //Номыльная команда
        if (typeRandom == 0)
        {
            // When the player's current team is in the list, its index is passed as the third
            // argument to CSRandom.RandomNumber together with the range bounds.
            int _currentTeamIndex = MainRoot.Instance.userConfig.wcTeams.FindIndex(x => x.id == MainRoot.Instance.userConfig.currentPlayerTeam);
            if (_currentTeamIndex != -1)
                id = MainRoot.Instance.userConfig.wcTeams[CSRandom.RandomNumber(0, MainRoot.Instance.userConfig.wcTeams.Count - 1, _currentTeamIndex)].id;
            else
                id = MainRoot.Instance.userConfig.wcTeams[Random.Range(0, MainRoot.Instance.userConfig.wcTeams.Count - 1)].id;
        }
        else
        {
            //Психованная комадна
            int _currentTeamIndex = ServiceXML.Instance.crazyTeams.FindIndex(x => x.id == MainRoot.Instance.userConfig.currentPlayerTeam);
            // The same selection is applied to the crazy team list.
            if (_currentTeamIndex != -1)
                id = ServiceXML.Instance.crazyTeams[CSRandom.RandomNumber(0, ServiceXML.Instance.crazyTeams.Count - 1, _currentTeamIndex)].id;
            else
                id = ServiceXML.Instance.crazyTeams[Random.Range(0, ServiceXML.Instance.crazyTeams.Count - 1)].id;
        }
        return id;
    }

    /// <summary>
    /// Handles an enemy goal: stops the ball and all tweens, adds a point to the enemy, then either
    /// restarts the round or ends the match if this was the last round. The enemy team is rebuilt
    /// in both cases.
    /// </summary>
    private void SetEnemyGoal()
    {
        // Player scrolling is locked until the next SetTimer turns it back on.
        GameManagers.instance.isScrollPlayerController = false;

        AkSoundEngine.PostEvent("TimerPause", gameObject);
        GameManagers.instance.countCollisionBots = 0;
        GameManagers.instance.ball.StopVelocityBall();
        GameManagers.instance.ball.IsKinematic(true);
        
        // KillAll also stops the clock pulse (tween id 45), any pending tweenDelay and the
        // share-card tweens. StopSSTweens then resets the share panels those tweens were moving.
        DOTween.KillAll();
        StopSSTweens();

        //Если не последний раунд
        if (!isLastRound)
        {
            // Turning off the tick freezes the running clock at its current remainder. SetTimer
            // turns it back on without starting a second clock.
            isTickTimer = false;
            _scoreEnemy++;
            scoreGoalText.text = _scorePlayer + ":" + _scoreEnemy;
            isStartGame = false;
            AkSoundEngine.PostEvent("GoalScored", gameObject);
            pauseBtn.gameObject.SetActive(false);
            // NextRound waits 2 real seconds while the goal text animation plays, then runs
            // SetTimer for the next kickoff.
            StartCoroutine(NextRound());
            StartCoroutine(TextAnimationStaticGoal(Lean.Localization.LeanLocalization.GetTranslationText("GoalEnemy")));
        }
        //Если последний раунд или шарик.
        //Второй или третий этап. Нет переигровки и шарика
        else
        {
            // In the last round any goal decides the match, so golden-ball mode is cleared before
            // EndMatch. That way the result cannot loop into another sudden-death round.
            isTickTimer = false;
            AkSoundEngine.PostEvent("GoalScored", gameObject);
            _scoreEnemy++;
            isStartGame = false;
            scoreGoalText.text = _scorePlayer + ":" + _scoreEnemy;
            pauseBtn.gameObject.SetActive(false);
            isGoldenBall = false;
            // EndMatch stops all coroutines, so only coroutines started after it, like the
            // EnableEnemy started by the rebuild below, keep running.
            EndMatch();
        }

        // The rebuild uses the same stage rule as Init, so the next kickoff faces a fresh team of
        // the same config.
        int wcComplexity = ServiceXML.Instance.GetWCComplexity(MainRoot.Instance.userConfig.wcEnemyTeamId);

        // Stage less than 3 equals to WC Group Stages
        // If not then - it is WC Play Off
        if (MainRoot.Instance.userConfig.wcStage < 3)
        {
            CreateTeam(wcComplexity);
        }
        else
        {
            CreateTeam(LevelConfig());
        }
        //Прогресс по ачивменту "Голов в WC"
        ServiceGooglePlay.Instance.IncrementAchievement("YOUR_ACHIEVEMENT_ID_1", 1);
        ServiceGooglePlay.Instance.IncrementAchievement("YOUR_ACHIEVEMENT_ID_2", 1);
        ServiceGooglePlay.Instance.IncrementAchievement("YOUR_ACHIEVEMENT_ID_3", 1);

        // This handler resets matchTime only after stage 3. SetPlayerGoal uses stage 2 as its
        // bound.
        if(MainRoot.Instance.userConfig.wcStage > 3 && matchTime > 60f)
        {
            matchTime = 0;
        }
    }

    /// <summary>
    /// Handles a player goal the same way as SetEnemyGoal. In addition, it pays 3 soft currency,
    /// plays the coin popup and logs the earning.
    /// </summary>
    private void SetPlayerGoal()
    {
        GameManagers.instance.isScrollPlayerController = false;

        GameManagers.instance.ball.IsKinematic(true);

        DOTween.KillAll();
        StopSSTweens();
        
        AkSoundEngine.PostEvent("TimerPause", gameObject);
        GameManagers.instance.countCollisionBots = 0;
        GameManagers.instance.ball.StopVelocityBall();

        // Sets IsPlayerGoal on GameManagers.instance, a flag the enemy-goal path never sets.
        GameManagers.instance.IsPlayerGoal = true;
        //Если не последний раунд
        if (!isLastRound)
        {
            isTickTimer = false;
            _scorePlayer++;
            scoreGoalText.text = _scorePlayer + ":" + _scoreEnemy;
            isStartGame = false;
            AkSoundEngine.PostEvent("GoalScored", gameObject);
            // The reward is paid per goal and shown immediately by SetScore. For example, 97 coins
            // become 100.
            MainRoot.Instance.userConfig.softCurrency += 3;
            AkSoundEngine.PostEvent("Coin", gameObject);
            SetScore();
            pauseBtn.gameObject.SetActive(false);
            // The coin popup tweens run on scaled time, while the goal banner uses unscaled time.
            ScoreGoalDT();
            StartCoroutine(NextRound());
            StartCoroutine(TextAnimationStaticGoal(Lean.Localization.LeanLocalization.GetTranslationText("Goal")));
            ServiceFirebaseAnalytics.Instance.LogEarnSoftCurrency("wc_goals", 3);
            ServiceGameAnalytics.Instance.LogEarnSoftCurrency("wc_goals", 3);
        }
        //Если последний раунд или шарик
        //Второй или третий этап. Нет переигровки и шарика
        else
        {
            isTickTimer = false;
            AkSoundEngine.PostEvent("GoalScored", gameObject);
            MainRoot.Instance.userConfig.softCurrency += 3;
            AkSoundEngine.PostEvent("Coin", gameObject);
            _scorePlayer++;
            isStartGame = false;
            scoreGoalText.text = _scorePlayer + ":" + _scoreEnemy;
            SetScore();
            pauseBtn.gameObject.SetActive(false);
            ScoreGoalDT();
            // Same last-round rule as the enemy path: the deciding goal clears golden-ball mode,
            // then EndMatch picks the result from the updated score.
            isGoldenBall = false;
            EndMatch();
            ServiceFirebaseAnalytics.Instance.LogEarnSoftCurrency("wc_goals", 3);
            ServiceGameAnalytics.Instance.LogEarnSoftCurrency("wc_goals", 3);
        }
        // The team is rebuilt even after EndMatch, so the field is ready if the player continues
        // by ad or coins.
        int wcComplexity = ServiceXML.Instance.GetWCComplexity(MainRoot.Instance.userConfig.wcEnemyTeamId);

        // Stage less than 3 equals to WC Group Stages
        // If not then - it is WC Play Off
        if (MainRoot.Instance.userConfig.wcStage < 3)
        {
            CreateTeam(wcComplexity);
        }
        else
        {
            CreateTeam(LevelConfig());
        }
        //Прогресс по ачивменту "Голов в WC"
        ServiceGooglePlay.Instance.IncrementAchievement("YOUR_ACHIEVEMENT_ID_4", 1);
        ServiceGooglePlay.Instance.IncrementAchievement("YOUR_ACHIEVEMENT_ID_5", 1);
        ServiceGooglePlay.Instance.IncrementAchievement("YOUR_ACHIEVEMENT_ID_6", 1);
        // Here the reset bound is stage 2 rather than 3, and matchTime must be over 60 seconds.
        if (MainRoot.Instance.userConfig.wcStage > 2 && matchTime > 60f)
        {
            matchTime = 0;
        }
    }
    //Повторный запуск матча
    private IEnumerator NextRound()
    {
        // Glow stops right away. The restart itself waits so the goal banner from
        // TextAnimationStaticGoal can play first.
        if (GameManagers.instance != null && GameManagers.instance.ball != null)
        {
            GameManagers.instance.ball.StopAnimation();
        }
        // A real-time wait, so the delay holds even when the time scale is 0.
        yield return new WaitForSecondsRealtime(2);
        // Listeners reposition play for the new round before the ball and camera are reset here.
        if (NextRoundGame != null)
            NextRoundGame();
        if (!isGoldenBall)
        {
            matchTimerText.gameObject.SetActive(true);
        }
        // The ball returns to the origin, and the camera returns to the origin at z -10.
        GameManagers.instance.ball.transform.position = Vector2.zero;
        GameManagers.instance.cam.transform.position = new Vector3(0, 0, -10);
        // SetTimer sees matchTimer still set, so it resumes the frozen clock instead of starting a
        // new one. The goal texts are hidden right after the countdown starts.
        StartCoroutine(SetTimer());
        backgroundStaticGoal.SetActive(false);
        goalStaticText0.gameObject.SetActive(false);
        goalStaticText1.gameObject.SetActive(false);
        goalStaticText2.gameObject.SetActive(false);
    }
    //Повторный запуск матча после того как посмотрели ADS
    private void WatchADS()
    {
        // Restarts the match from 0:0 after a continue, by ad or by coins. EndMatch has already
        // nulled matchTimer and reset timerMatch, so SetTimer starts a fresh full-length clock.
        AkSoundEngine.PostEvent("TimerPause", gameObject);
        // For example, a 1:2 defeat continued by ad replays from 0:0 with startTimerMatch seconds
        // on the clock.
        _scorePlayer = 0;
        _scoreEnemy = 0;
        isPulse = false;
        scoreGoalText.text = _scorePlayer + ":" + _scoreEnemy;
        GameManagers.instance.ball.StopVelocityBall();
        //Если не голден бол
        if (!isGoldenBall)
        {
            matchTimerText.gameObject.SetActive(true);
        }
        //Выключить пульсацию таймера
        DOTween.Kill(45);
        // Listeners get the same round-restart signal as after a goal, then the ball and camera
        // are reset.
        if (NextRoundGame != null)
            NextRoundGame();
        GameManagers.instance.ball.transform.position = Vector2.zero;
        GameManagers.instance.cam.transform.position = new Vector3(0, 0, -10);
        // The timer text shown above stays visible unless this is a golden-ball continue.
        StartCoroutine(SetTimer());
        backgroundStaticGoal.SetActive(false);
        goalStaticText0.gameObject.SetActive(false);
        goalStaticText1.gameObject.SetActive(false);
        goalStaticText2.gameObject.SetActive(false);
    }
    /// <summary>
    /// Leaving from the end popup marks the saved match as fresh. startTimerMatch and false are
    /// values Init treats as nothing to restore, so the next entry starts a new match.
    /// </summary>
    private void BackMenu()
    {
        // saveTimeWC equals startTimerMatch, which fails Init's restore test.
        MainRoot.Instance.userConfig.saveTimeWC = startTimerMatch;
        MainRoot.Instance.userConfig.saveScorePlayerWC = 0;
        MainRoot.Instance.userConfig.saveScoreEnemyWC = 0;
        MainRoot.Instance.userConfig.isSaveWatchADSWC = false;
        MainRoot.Instance.userConfig.isSaveLastRoundWC = false;
        AkSoundEngine.PostEvent("ButtonUI", gameObject);
        Time.timeScale = 1;
        // The time scale is restored first, because EndMatch left it at 0 and the next scene would
        // inherit it.
        Preloader.Instance.LoadNewScene("Table");
        FirebaseAnalytics.SetCurrentScreen("Table", "Table");
        Crashlytics.Log("back_to_wc_table");
    }
    /// <summary>
    /// Leaving from pause keeps the match resumable. It saves the live clock remainder, score, ad
    /// flag and last-round flag for Init to restore.
    /// </summary>
    private void BackMenuPause()
    {
        AkSoundEngine.PostEvent("ButtonUI", gameObject);
        // For example, quitting with 23.7 seconds left at 1:2 saves 23.7. Init later truncates
        // that to 23, which passes its restore test. If quitting during the first countdown,
        // timerMatchTick is still 0, so nothing is restored unless a last round was saved.
        MainRoot.Instance.userConfig.saveTimeWC = timerMatchTick;
        MainRoot.Instance.userConfig.saveScoreEnemyWC = scoreEnemy;
        MainRoot.Instance.userConfig.saveScorePlayerWC = scorePlayer;
        MainRoot.Instance.userConfig.isSaveWatchADSWC = isWatchADS;
        MainRoot.Instance.userConfig.isSaveLastRoundWC = isLastRound;
        Time.timeScale = 1;
        Preloader.Instance.LoadNewScene("Menu");
        FirebaseAnalytics.SetCurrentScreen("Menu", "Menu");
        Crashlytics.Log("quit_wc_match_to_menu");
    }

    //Выход из приложения
    private void OnApplicationFocus(bool hasFocus)
    {
        // OnApplicationFocus fires both when focus is lost and when it returns; each time the
        // current state is saved unless isNoSave is set. isNoSave is set by EndMatch and cleared
        // at the end of each TimerDT countdown.
        if (!isNoSave)
        {
            MainRoot.Instance.userConfig.saveTimeWC = timerMatchTick;
            MainRoot.Instance.userConfig.saveScoreEnemyWC = scoreEnemy;
            MainRoot.Instance.userConfig.saveScorePlayerWC = scorePlayer;
            MainRoot.Instance.userConfig.isSaveWatchADSWC = isWatchADS;
            MainRoot.Instance.userConfig.isSaveLastRoundWC = isLastRound;
        }
    }

    /// <summary>
    /// Writes the final score into the World Cup data: group stages update both teams' table
    /// results, and play-off stages update the matching game. It also marks the match as finished.
    /// </summary>
    private void SaveDataMatch()
    {
        // Stage less than 3 equals to WC Group Stages
        // If not then - it is WC Play Off
        if (MainRoot.Instance.userConfig.wcStage < 3)
        {
            // Both teams are looked up by id in wcTeams.
            Team player = MainRoot.Instance.userConfig.wcTeams.Find(t => t.id == MainRoot.Instance.userConfig.wcPlayerTeamId);
            Team enemy = MainRoot.Instance.userConfig.wcTeams.Find(t => t.id == MainRoot.Instance.userConfig.wcEnemyTeamId);

            // A second save in the same scene reverts the previous result on both teams first.
            // This happens after a continue, or when Defeat runs again for the second chance, and
            // it replaces the earlier result instead of counting both.
            if (dataWasSavedBefore)
            {
                player.RevertPrevious();
                enemy.RevertPrevious();
            }

            // Each team gets its own goals first: for a 2:1 win, player gets (2, 1) and enemy gets
            // (1, 2).
            player.SetResult(_scorePlayer, _scoreEnemy);
            enemy.SetResult(_scoreEnemy, _scorePlayer);

            dataWasSavedBefore = true;
        }
        else
        {
            // Finds the play-off game of the current stage that has the player's team on either
            // side.
            Game currentGame = MainRoot.Instance.userConfig.wcPlayOffGames
                .Find(g => g.stage == MainRoot.Instance.userConfig.wcStage &&
                           (g.team1.id == MainRoot.Instance.userConfig.wcPlayerTeamId ||
                            g.team2.id == MainRoot.Instance.userConfig.wcPlayerTeamId));

            // The score is ordered by the game's team slots. For example, if the player is team2
            // and loses 1:3, SetScore(3, 1) is stored.
            if (currentGame.team1.id == MainRoot.Instance.userConfig.wcPlayerTeamId)
            {
                currentGame.SetScore(_scorePlayer, _scoreEnemy);
            }
            else
            {
                currentGame.SetScore(_scoreEnemy, _scorePlayer);
            }
        }
        MainRoot.Instance.userConfig.wcIsMatchFinished = true;
    }
    /// <summary>
    /// Counts time down from the given seconds and then invokes the action, which is EndMatch. Each
    /// frame with the tick gate on, it subtracts scaled delta time, redraws the clock and stores
    /// the remainder in timerMatchTick.
    /// </summary>
    private IEnumerator StartMatchTimer(float time, System.Action action)
    {
        // The clock starts ticking immediately, though SetTimer sets the same flag just before
        // starting it.
        isTickTimer = true;
        float timer = time;
        // The loop exits once the remainder is below 0. For example, a remainder of 0.01 with a
        // 0.016 second frame gives -0.006, and the action runs.
        while (timer >= 0)
        {
            // While a goal has the gate off, the coroutine still yields every frame but the
            // remaining time stays put.
            if (isTickTimer)
            {
                timer -= Time.deltaTime;
                FormatTimeMatch(timer);
                timerMatchTick = timer;
            }
            yield return null;
        }
        // EndMatch starts with StopAllCoroutines, which also ends this finished coroutine.
        action?.Invoke();
    }
    //Таймер перед началом матча
    private IEnumerator SetTimer()
    {
        // Kickoff sequence: plays the countdown, restarts time, releases the ball and starts or
        // resumes the clock. All waits are real time, so it works while the time scale is 0.
        AkSoundEngine.PostEvent("Countdown", gameObject);
        GameManagers.instance.isScrollPlayerController = true;

        // TimerDT starts 0.5 seconds in, and its final callback lands about 1.33 seconds later.
        // Together with the 1.33 second wait below, the ball is released at about 1.83 seconds,
        // the same moment the countdown ends.
        yield return new WaitForSecondsRealtime(0.5f);
        StartCoroutine(TimerDT());
        yield return new WaitForSecondsRealtime(1.33f);
        // Time resumes before the start signal is raised, so listeners see a running game.
        Time.timeScale = 1f;
        if (StartRoundGame != null)
            StartRoundGame();

        //Обнуление команды забившую ГОЛ
        BallController.namePlayer = string.Empty;

        // This turns the tick back on for a clock frozen by a goal, and also for a clock about to
        // start below.
        isTickTimer = true;
        // The ball's velocity is set through AddVelocity(0) as play resumes.
        GameManagers.instance.ball.AddVelocity(0);
        // In the last round (golden ball) no clock is started, so the round ends only with a goal.
        // After a goal the frozen clock goes on from the time left; a new one starts only when none runs.
        if (!isLastRound && matchTimer == null)
        {
            matchTimer = StartCoroutine(StartMatchTimer(timerMatch, EndMatch));
        }
        // Only from here does Escape open pause. The pause button returns as the countdown
        // finishes.
        isStartGame = true;
        pauseBtn.gameObject.SetActive(true);
        if (GameManagers.instance != null && GameManagers.instance.ball != null)
        {
            GameManagers.instance.ball.StartAnimation();
        }
        GameManagers.instance.ball.EnableCollider(true);
        if (!isGoldenBall)
        {
            matchTimerText.gameObject.SetActive(true);
        }
    }
    //Обновить монеты
    public void SetScore()
    {
        // Redraws the soft currency counter from userConfig. It is called after every change to
        // the coin total.
        softCurrency.text = MainRoot.Instance.userConfig.softCurrency.ToString();
    }
    //Таймер в начале матча
    private IEnumerator TimerDT()
    {
        // Plays the three-two-one countdown with unscaled tweens, then hides it, shows pause and
        // releases the ball. It is started by SetTimer and by resuming from pause.
        pauseBtn.gameObject.SetActive(false);
        //3
        timerText3.gameObject.SetActive(true);
        // Each digit starts at half scale and fully transparent. It pops to 1.2 and settles to 1
        // over 0.5 seconds.
        timerText3.transform.localScale = Vector3.one * 0.5f;
        timerText3.alpha = 0;
        // SetUpdate(true) makes the sequences run on unscaled time, so the countdown plays while
        // the time scale is still 0.
        Sequence seq3Scale = DOTween.Sequence().SetUpdate(true);
        seq3Scale.Append(timerText3.transform.DOScale(1.2f, 0.25f)).SetEase(Ease.OutCubic);
        seq3Scale.Append(timerText3.transform.DOScale(1, 0.25f)).SetEase(Ease.InCubic);
        Sequence seq3Alpha = DOTween.Sequence().SetUpdate(true);
        seq3Alpha.Append(timerText3.DOFade(1, 0.17f));
        seq3Alpha.AppendInterval(0.25f);
        seq3Alpha.Append(timerText3.DOFade(0, 0.08f));
        //2
        yield return new WaitForSecondsRealtime(0.46f);
        // The "2" starts 0.46 seconds after the "3", and the "1" starts 0.37 seconds after that,
        // at about 0.83 seconds.
        timerText2.gameObject.SetActive(true);
        timerText2.transform.localScale = Vector3.one * 0.5f;
        timerText2.alpha = 0;
        Sequence seq2Scale = DOTween.Sequence().SetUpdate(true);
        seq2Scale.Append(timerText2.transform.DOScale(1.2f, 0.25f)).SetEase(Ease.OutCubic);
        seq2Scale.Append(timerText2.transform.DOScale(1, 0.25f)).SetEase(Ease.InCubic);
        Sequence seq2Alpha = DOTween.Sequence().SetUpdate(true);
        seq2Alpha.Append(timerText2.DOFade(1, 0.17f));
        seq2Alpha.AppendInterval(0.25f);
        seq2Alpha.Append(timerText2.DOFade(0, 0.08f));
        //1
        yield return new WaitForSecondsRealtime(0.37f);
        // The "1" fades in for 0.17 seconds, holds for 0.25 and fades out for 0.08. The callback
        // therefore fires about 1.33 seconds after the countdown began.
        timerText1.gameObject.SetActive(true);
        timerText1.transform.localScale = Vector3.one * 0.5f;
        timerText1.alpha = 0;
        Sequence seqScale = DOTween.Sequence().SetUpdate(true);
        seqScale.Append(timerText1.transform.DOScale(1.2f, 0.25f)).SetEase(Ease.OutCubic);
        seqScale.Append(timerText1.transform.DOScale(1, 0.25f)).SetEase(Ease.InCubic);
        Sequence seqAlpha = DOTween.Sequence().SetUpdate(true);
        seqAlpha.Append(timerText1.DOFade(1, 0.17f));
        seqAlpha.AppendInterval(0.25f);
        seqAlpha.Append(timerText1.DOFade(0, 0.08f));
        // Only the last digit's sequence carries the callback that ends the countdown for all
        // three digits.
        seqAlpha.AppendCallback(() =>
        {
            timerText1.gameObject.SetActive(false);
            timerText2.gameObject.SetActive(false);
            timerText3.gameObject.SetActive(false);
            pauseBtn.gameObject.SetActive(true);
            // Saving on focus change resumes here, after any EndMatch had blocked it.
            isNoSave = false;
            BallController.namePlayer = string.Empty;
            // The ball was made kinematic by the goal or EndMatch. It is freed only here, so it
            // cannot move during the countdown.
            GameManagers.instance.ball.IsKinematic(false);
            // The ticking sound resumes only when 10 seconds or fewer remain on the saved clock.
            if (timerMatchTick <= 10)
            {
                AkSoundEngine.PostEvent("TimerResume", gameObject);
            }
        });
    }
    //Попап анимация
    private void ScoreGoalDT()
    {
        // Coin reward popup after a player goal. It pops from 0.3 scale to 1.2 and back to 1,
        // holds for 0.5 seconds, then hides. Total: about 1 second of scaled time.
        goalCoinText.gameObject.SetActive(true);
        goalCoinText.transform.localScale = Vector3.one * 0.3f;
        goalCoinText.alpha = 0;
        goalCoinText.DOFade(1, 0.17f);
        // Unlike the goal banner, this sequence uses scaled time and would stall if the time scale
        // were 0.
        Sequence seq = DOTween.Sequence();
        seq.Append(goalCoinText.transform.DOScale(1.2f, 0.25f).SetEase(Ease.OutCubic));
        seq.Append(goalCoinText.transform.DOScale(1, 0.25f).SetEase(Ease.InCubic));
        seq.AppendInterval(0.5f);
        seq.AppendCallback(() =>
        {
            goalCoinText.gameObject.SetActive(false);
        });
    }
    //Анимация текста
    private IEnumerator TextAnimationStaticGoal(string title)
    {
        // Goal banner: three layered copies of the title pop in one after another at different
        // alphas. The background and texts stay up until NextRound hides them.
        backgroundStaticGoal.SetActive(true);
        goalStaticText0.gameObject.SetActive(true);
        goalStaticText0.text = title;
        goalStaticText0.DOColor(new Color32(255, 255, 255, 255), 0.17f).SetUpdate(true);
        // Copy 0 pops in over 0.17 seconds, then settles to scale 1 at alpha 153 of 255. At that
        // point copy 2 pops and settles at alpha 76.
        goalStaticText0.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.17f).SetEase(Ease.OutCubic).SetUpdate(true).OnComplete(() =>
        {
            goalStaticText0.transform.DOScale(new Vector3(1, 1, 1), 0.25f).SetEase(Ease.InCubic).SetUpdate(true);
            goalStaticText0.DOColor(new Color32(255, 255, 255, 153), 0.25f).SetUpdate(true);
            goalStaticText2.gameObject.SetActive(true);
            goalStaticText2.text = title;
            goalStaticText2.DOColor(new Color32(255, 255, 255, 255), 0.16f).SetUpdate(true);
            goalStaticText2.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.16f).SetEase(Ease.OutCubic).SetUpdate(true).OnComplete(() =>
            {
                goalStaticText2.transform.DOScale(new Vector3(1, 1, 1), 0.25f).SetEase(Ease.InCubic).SetUpdate(true);
                goalStaticText2.DOColor(new Color32(255, 255, 255, 76), 0.25f).SetUpdate(true);
            });
        });
        // Copy 1 enters 0.33 seconds in and ends at full alpha, so it reads as the front layer.
        yield return new WaitForSecondsRealtime(0.33f);
        goalStaticText1.gameObject.SetActive(true);
        goalStaticText1.text = title;
        goalStaticText1.DOColor(new Color32(255, 255, 255, 255), 0.17f).SetUpdate(true);
        goalStaticText1.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.17f).SetEase(Ease.OutCubic).SetUpdate(true).OnComplete(() =>
        {
            goalStaticText1.transform.DOScale(new Vector3(1, 1, 1), 0.25f).SetEase(Ease.InCubic).SetUpdate(true);
            goalStaticText1.DOColor(new Color32(255, 255, 255, 255), 0.25f).SetUpdate(true);
        });
        // After 2 seconds all copies go back to half scale and transparent, which is the starting
        // state the next banner expects.
        yield return new WaitForSecondsRealtime(2f);
        goalStaticText0.transform.localScale = new Vector2(0.5f, 0.5f);
        goalStaticText1.transform.localScale = new Vector2(0.5f, 0.5f);
        goalStaticText2.transform.localScale = new Vector2(0.5f, 0.5f);
        goalStaticText0.color = new Color(1, 1, 1, 0);
        goalStaticText1.color = new Color(1, 1, 1, 0);
        goalStaticText2.color = new Color(1, 1, 1, 0);
    }
    /// <summary>
    /// End-match version of the goal banner: swaps the end background for the victory background,
    /// animates the three title layers, and swaps back after about 2.33 seconds.
    /// </summary>
    private IEnumerator TextAnimation(string title)
    {
        // While backgroundVictory is active, HardWareBtn will not open pause.
        backgroundEndMatch.SetActive(false);
        backgroundVictory.SetActive(true);
        title0.gameObject.SetActive(true);
        title0.DOColor(new Color32(255, 255, 255, 255), 0.17f).SetUpdate(true);
        title0.text = title;
        title0.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.17f).SetEase(Ease.OutCubic).SetUpdate(true).OnComplete(() =>
        {
            title0.transform.DOScale(new Vector3(1, 1, 1), 0.25f).SetEase(Ease.InCubic).SetUpdate(true);
            title0.DOColor(new Color32(255, 255, 255, 153), 0.25f).SetUpdate(true);
            title2.gameObject.SetActive(true);
            title2.text = title;
            title2.DOColor(new Color32(255, 255, 255, 255), 0.16f).SetUpdate(true);
            title2.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.16f).SetEase(Ease.OutCubic).SetUpdate(true).OnComplete(() =>
            {
                title2.transform.DOScale(new Vector3(1, 1, 1), 0.25f).SetEase(Ease.InCubic).SetUpdate(true);
                title2.DOColor(new Color32(255, 255, 255, 76), 0.25f).SetUpdate(true);
            });
        });
        yield return new WaitForSecondsRealtime(0.33f);
        title1.gameObject.SetActive(true);
        title1.text = title;
        title1.DOColor(new Color32(255, 255, 255, 255), 0.17f).SetUpdate(true);
        title1.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.17f).SetEase(Ease.OutCubic).SetUpdate(true).OnComplete(() =>
        {
            title1.transform.DOScale(new Vector3(1, 1, 1), 0.25f).SetEase(Ease.InCubic).SetUpdate(true);
            title1.DOColor(new Color32(255, 255, 255, 255), 0.25f).SetUpdate(true);
        });
        // The reset of scale and alpha matches the starting values used at the next call.
        yield return new WaitForSecondsRealtime(2f);
        title0.transform.localScale = new Vector2(0.5f, 0.5f);
        title1.transform.localScale = new Vector2(0.5f, 0.5f);
        title2.transform.localScale = new Vector2(0.5f, 0.5f);
        title0.color = new Color(1, 1, 1, 0);
        title1.color = new Color(1, 1, 1, 0);
        title2.color = new Color(1, 1, 1, 0);
        // The end background returns for the result buttons shown by Victory's delayed callback.
        backgroundVictory.SetActive(false);
        backgroundEndMatch.SetActive(true);
    }

    /// <summary>
    /// Ends the match: freezes play, stops every coroutine of this component, resets the clock
    /// display, then dispatches on the score to Victory, Draw or Defeat. Those build the result UI
    /// and save the result.
    /// </summary>
    private void EndMatch()
    {
        // Blocks saving on focus change until the next countdown finishes, so a finished match is
        // not saved as resumable.
        isNoSave = true;
        GameManagers.instance.isScrollPlayerController = false;
        GameManagers.instance.countCollisionBots = 0;
        // This stops the running clock, pending NextRound or SetTimer routines and banner
        // animations. matchTimer is nulled so the next SetTimer starts a new clock.
        StopAllCoroutines();
        matchTimer = null;
        // A match that ends on time has no goal to clear this, so the back key would open pause.
        isStartGame = false;
        GameManagers.instance.ball.IsKinematic(true);

        // Pending DOTween work from the match, such as the timer pulse, the coin popup and old
        // delays, is dropped before the result UI starts its own tweens.
        DOTween.KillAll();
        StopSSTweens();
        // All result tweens and waits use unscaled time, so they keep running while the game stays
        // frozen.
        Time.timeScale = 0f;
        // The clock is reset to full length here. That is why continuing after a result restarts
        // with a full clock.
        timerMatch = startTimerMatch;
        FormatTimeMatch(timerMatch);
        isTickTimer = false;
        sharePopup.SetActive(false);
        endMatchPopup.SetActive(true);
        pauseBtn.gameObject.SetActive(false);
        // The continue offer's bar starts full. Draw and Defeat drain it over 10 seconds.
        timeSlider.value = timeSlider.maxValue;
        matchTimerText.gameObject.SetActive(false);
        matchTimerText.color = Color.white;

        //Если выиграл игрок
        if (_scorePlayer > _scoreEnemy)
        {
            Victory();
        }
        //Если ничья
        else if (_scorePlayer == _scoreEnemy)
        {
            Draw();
        }
        //Если проиграл игрок
        else
        {
            Defeat();
        }
        //AchievementResult
        ServiceGooglePlay.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_7");
        // Achievement and analytics calls run for every result, including a golden-ball draw that
        // leads into another round.
        ServiceGooglePlay.Instance.IncrementAchievement("YOUR_ACHIEVEMENT_ID_8", 1);
        ServiceGooglePlay.Instance.IncrementAchievement("YOUR_ACHIEVEMENT_ID_9", 1);
        ServiceGooglePlay.Instance.IncrementAchievement("YOUR_ACHIEVEMENT_ID_10", 1);

        ServiceFirebaseAnalytics.Instance.LogMatchScore(_scorePlayer + ":" + _scoreEnemy);
        ServiceGameAnalytics.Instance.LogMatchScore(_scorePlayer + ":" + _scoreEnemy);
    }
    /// <summary>
    /// Handles a win: clears the resumable save, shows the victory title, and after 2.5 real
    /// seconds shows either a champion card (final) or the normal share screen. It saves the result
    /// either way.
    /// </summary>
    private void Victory()
    {
        // A won match can no longer be resumed, so the save is reset to the values Init ignores.
        MainRoot.Instance.userConfig.saveTimeWC = startTimerMatch;
        MainRoot.Instance.userConfig.saveScorePlayerWC = 0;
        MainRoot.Instance.userConfig.saveScoreEnemyWC = 0;
        MainRoot.Instance.userConfig.isSaveWatchADSWC = false;
        MainRoot.Instance.userConfig.isSaveLastRoundWC = false;
        AkSoundEngine.PostEvent("Victory", gameObject);
        //Финал
        if (MainRoot.Instance.userConfig.wcStage == 6)
        {
            // If player takes 1 or 2 place
            int playOffIndex = MainRoot.Instance.userConfig.wcPlayOffTeams.FindIndex(x => x.id == MainRoot.Instance.userConfig.wcPlayerTeamId);
            // playOffIndex is the player's position in wcPlayOffTeams, found by FindIndex.
            // Positions 0 and 1 in the final mark the reward as ready and set isFirstWin.
            if (playOffIndex == 0 || playOffIndex == 1)
            {
                MainRoot.Instance.userConfig.wcRewardIsReady = true;
                MainRoot.Instance.userConfig.isFirstWin = true;
            }

            endMatchPopup.SetActive(true);
            Time.timeScale = 0;
            titleEndMatch.gameObject.SetActive(false);
            titleEndMatch.text = Lean.Localization.LeanLocalization.GetTranslationText("Victory");
            StartCoroutine(TextAnimation(Lean.Localization.LeanLocalization.GetTranslationText("Victory")));
            // The delay holds until the 2.33 second title animation is done. The final-stage popup
            // then gives way to the place animation.
            tweenDelay = DOTween.Sequence().SetUpdate(true);
            tweenDelay.AppendInterval(2.5f);
            tweenDelay.AppendCallback(() =>
            {
                endMatchPopup.SetActive(false);
                // If player takes 1 or 2 place
                if (playOffIndex == 0 || playOffIndex == 1)
                {
                    winAnimation.PlayAnim(1);
                    ServiceGooglePlay.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_11");
                    AppMetrica.Instance.ReportEvent("wc_completed");
                    currentPlace = 1;
                    StartCoroutine(TakeChampSS(1));
                }
                else if (playOffIndex == 2 || playOffIndex == 3)
                {
                    currentPlace = 3;
                    winAnimation.PlayAnim(3);
                    StartCoroutine(TakeChampSS(3));
                }
            });
        }
        else
        {
            titleEndMatch.gameObject.SetActive(false);
            titleEndMatch.text = Lean.Localization.LeanLocalization.GetTranslationText("Victory");
            StartCoroutine(TextAnimation(Lean.Localization.LeanLocalization.GetTranslationText("Victory")));
            // In any other stage, the buttons and match share card appear after the same 2.5
            // second delay.
            tweenDelay = DOTween.Sequence().SetUpdate(true);
            tweenDelay.AppendInterval(2.5f);
            tweenDelay.AppendCallback(() =>
            {
                buttons.SetActive(true);
                sharePopup.SetActive(true);
                StartCoroutine(TakeSS());
            });
        }

        
        // The result is written before the delayed UI, so it is saved even if the player leaves
        // during the animation.
        SaveDataMatch();
    }

    /// <summary>
    /// Handles a full-time draw. In group stages this is a final result with a continue offer. In
    /// golden-ball mode it starts a sudden-death last round and does not save.
    /// </summary>
    private void Draw()
    {
        // Only the save time is reset here. The saved score and flags are left as they were.
        MainRoot.Instance.userConfig.saveTimeWC = startTimerMatch;
        backgroundEndMatch.SetActive(true);
        //Не последний этап
        if (!isGoldenBall)
        {
            titleEndMatch.gameObject.SetActive(false);
            titleEndMatch.text = Lean.Localization.LeanLocalization.GetTranslationText("Draw");
            // When no continue has been used yet, the continue offer is shown. The back and share
            // buttons appear after 5 seconds, and the offer closes when the bar has drained 10
            // seconds later.
            if (!isWatchADS)
            {
                continueADS.SetActive(true);
                tweenDelay = DOTween.Sequence().SetUpdate(true);
                tweenDelay.AppendInterval(5f);
                tweenDelay.AppendCallback(() =>
                {
                    buttons.SetActive(true);
                });
                //Время на просмотр рекламы
                timeSlider.DOValue(0, 10).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
                {
                    sharePopup.SetActive(true);
                    StartCoroutine(TakeSS());
                    continueADS.SetActive(false);
                });
            }
            else
            {
                // After a continue already used, the result screen appears at once with no offer.
                buttons.SetActive(true);
                sharePopup.SetActive(true);
                StartCoroutine(TakeSS());
                continueADS.SetActive(false);
            }
            // The draw is recorded right away. Continuing afterwards saves again, and the
            // group-stage branch of SaveDataMatch reverts this first.
            SaveDataMatch();
        }
        //Последний этап
        else
        {
            // With isLastRound set, SetTimer will not start a clock and the next goal ends the
            // match. The clock text stays hidden because isGoldenBall is still true.
            isLastRound = true;
            Time.timeScale = 0;
            //Дополнительное окно STICKY BALL
            goldenBallPopup.SetActive(true);
            endMatchPopup.SetActive(false);
            GameManagers.instance.ball.transform.position = Vector2.zero;
            GameManagers.instance.cam.transform.position = new Vector3(0, 0, -10);
            // The golden-ball popup shows for 3 real seconds, then time resumes and the
            // sudden-death kickoff countdown runs.
            tweenDelay = DOTween.Sequence().SetUpdate(true);
            tweenDelay.AppendInterval(3f);
            tweenDelay.AppendCallback(() =>
            {
                goldenBallPopup.SetActive(false);
                Time.timeScale = 1f;
                // matchTimer was nulled by EndMatch, but isLastRound keeps SetTimer from starting
                // a new clock.
                StartCoroutine(SetTimer());
            });
            GameManagers.instance.ball.StopVelocityBall();
            GameManagers.instance.ball.StopAnimation();
        }
    }

    /// <summary>
    /// Handles a loss: clears the resumable save, optionally offers a continue (with a one-time
    /// coin second chance), then shows the share screen or, after losing the final, the
    /// second-place card.
    /// </summary>
    private void Defeat()
    {
        // Unlike Draw, the loss clears the whole saved match state.
        MainRoot.Instance.userConfig.saveTimeWC = startTimerMatch;
        MainRoot.Instance.userConfig.saveScorePlayerWC = 0;
        MainRoot.Instance.userConfig.saveScoreEnemyWC = 0;
        MainRoot.Instance.userConfig.isSaveWatchADSWC = false;
        MainRoot.Instance.userConfig.isSaveLastRoundWC = false;

        backgroundEndMatch.SetActive(true);

        // Has not watched ad during match
        if (!isWatchADS)
        {
            titleEndMatch.gameObject.SetActive(false);
            titleEndMatch.text = Lean.Localization.LeanLocalization.GetTranslationText("Lose");
            continueADS.SetActive(true);
            // After 5 seconds the back and share buttons appear, but only in group stages.
            // Play-off losses must wait for the bar to drain.
            tweenDelay = DOTween.Sequence().SetUpdate(true);
            tweenDelay.AppendInterval(5f);
            tweenDelay.AppendCallback(() =>
            {
                // If match is group stage match
                if (MainRoot.Instance.userConfig.wcStage < 3)
                {
                    buttons.SetActive(true);
                }
            });

            // When the 10 second bar empties, the offer closes, unless an ad was watched in the
            // meantime.
            timeSlider.DOValue(0, 10).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
            {
                // This check runs again because the player may have continued while the bar was
                // draining.
                if (!isWatchADS)
                {
                    // A one-time second chance is given when CheckRewardBasedVideo returns false
                    // (the same condition under which Start shows the ad loading indicator) and
                    // ads are on. The ad button is swapped for the 200-coin button.
                    if (secondChance == false && 
                        !GoogleMobileAdsDemoScript.Instance.CheckRewardBasedVideo() && 
                        PlayerPrefs.GetInt("ads_removed", 0) != 1 && PlayerPrefs.GetInt("ads_rate", 1) != 0)
                    {
                        // Setting secondChance first makes the nested Defeat call below skip this
                        // branch when its own bar drains.
                        secondChance = true;
                        timeSlider.value = timeSlider.maxValue;
                        playADS.gameObject.SetActive(false);
                        adLoading.SetActive(false);
                        playForCoins.gameObject.SetActive(true);
                        // Defeat runs again from the start, with a full bar and coin button. It
                        // saves and logs again, and SaveDataMatch reverts its earlier group-stage
                        // result.
                        Defeat();
                        return;
                    }
                    //Если игрок во время матча не посмотрел рекламу, то корректерно закрываем попап
                    //И открываем следующий окно
                    //Выбыл из Финала
                    if (MainRoot.Instance.userConfig.wcStage == 6)
                    {
                        buttons.SetActive(false);
                        sharePopup.SetActive(false);
                        continueADS.SetActive(false);
                        endMatchPopup.SetActive(true);
                        // After losing the final, the popup holds for 2 real seconds before the
                        // outcome is chosen.
                        tweenDelay = DOTween.Sequence().SetUpdate(true);
                        tweenDelay.AppendInterval(2f);
                        tweenDelay.AppendCallback(() =>
                        {
                            // If player takes 1 or 2 place
                            int playOffIndex = MainRoot.Instance.userConfig.wcPlayOffTeams.FindIndex(x => x.id == MainRoot.Instance.userConfig.wcPlayerTeamId);
                            // The player's position in wcPlayOffTeams is read when the delay ends.
                            // Positions 0 and 1 get the second-place animation and card; other
                            // positions get the normal share screen.
                            if (playOffIndex == 0 || playOffIndex == 1)
                            {
                                endMatchPopup.SetActive(false);
                                currentPlace = 2;
                                winAnimation.PlayAnim(2);
                                StartCoroutine(TakeChampSS(2));
                            }
                            else
                            {
                                continueADS.SetActive(false);
                                buttons.SetActive(true);
                                sharePopup.SetActive(true);
                                StartCoroutine(TakeSS());
                            }
                        });
                    }
                    else
                    {
                        sharePopup.SetActive(true);
                        StartCoroutine(TakeSS());
                        continueADS.SetActive(false);
                        buttons.SetActive(true);
                    }
                }
            });
        }
        else
        {
            // After a continue already used, there is no second offer. The final loss goes
            // straight to the place check, and other stages to the share screen.
            if (MainRoot.Instance.userConfig.wcStage == 6)
            {
                endMatchPopup.SetActive(true);
                tweenDelay = DOTween.Sequence().SetUpdate(true);
                tweenDelay.AppendInterval(2f);
                buttons.SetActive(false);
                sharePopup.SetActive(false);
                continueADS.SetActive(false);
                tweenDelay.AppendCallback(() =>
                {
                    // If player takes 1 or 2 place
                    int playOffIndex = MainRoot.Instance.userConfig.wcPlayOffTeams.FindIndex(x => x.id == MainRoot.Instance.userConfig.wcPlayerTeamId);
                    if (playOffIndex == 0 || playOffIndex == 1)
                    {
                        endMatchPopup.SetActive(false);
                        currentPlace = 2;
                        winAnimation.PlayAnim(2);
                        StartCoroutine(TakeChampSS(2));
                    }
                    else
                    {
                        continueADS.SetActive(false);
                        buttons.SetActive(true);
                        sharePopup.SetActive(true);
                        StartCoroutine(TakeSS());
                    }
                });
            }
            else
            {
                
                // The continue offer is closed and the back, share and match card appear at once.
                continueADS.SetActive(false);
                buttons.SetActive(true);
                sharePopup.SetActive(true);
                StartCoroutine(TakeSS());
            }
            
        }
        // The loss is saved when Defeat is entered, before any delayed UI, and the stage is logged
        // for analytics.
        SaveDataMatch();
        ServiceFirebaseAnalytics.Instance.LogDefeatWC(MainRoot.Instance.userConfig.wcStage);
        ServiceGameAnalytics.Instance.LogDefeatWC(MainRoot.Instance.userConfig.wcStage);
    }
    
    /// <summary>
    /// Moves every registered bot with a MeshRenderer to the "Player" sorting layer, 0.1 scaled
    /// seconds after CreateTeam.
    /// </summary>
    private IEnumerator EnableEnemy()
    {
        // A scaled wait, so while EndMatch holds the time scale at 0 this step is postponed until
        // play resumes.
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < GameManagers.instance.listBots.Count; i++)
        {
            //Включаем коллайдера у ботов
            if (GameManagers.instance.listBots[i].GetComponent<MeshRenderer>() != null)
            {
                GameManagers.instance.listBots[i].GetComponent<MeshRenderer>().sortingLayerName = "Player";
            }
        }
    }
    //Формат таймера
    private void FormatTimeMatch(float time)
    {
        // Redraws the clock text and drives its warnings from the TimeSpan of the remaining
        // seconds. The pulse starts when the seconds component reaches 10, and the colour bands
        // fall at 9, 5 and 2 seconds.
        System.TimeSpan timeToFormat = System.TimeSpan.FromSeconds(time);
        //Если 10 секунд и пульсации еще нет
        if (isPulse == false && timeToFormat.Seconds == 10 && timeToFormat.Minutes == 0)
        {
            // The pulse starts once, on the first redraw whose seconds component is 10 (10.0 to
            // 10.99 seconds left). isPulse keeps it from stacking.
            AkSoundEngine.PostEvent("TimeEnds", gameObject);
            // Id 45 lets WatchADS stop just this tween with DOTween.Kill(45).
            matchTimerText.transform.DOScale(1.4f, 0.4f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).SetId(45);
            isPulse = true;
        }
        //Если цвет не белый и время больше 10 секунд
        if (timerColor != 0 && timeToFormat.Seconds > 10)
        {
            // Returns to white when the seconds component exceeds 10. At exactly 60 seconds,
            // Seconds is 0 and Minutes is 1, so this does not fire.
            matchTimerText.color = Color.white;
            timerColor = 0;
        }
        //Если цвет не желтый и время меньше или равно 9 секундам и равно 0 минутам
        if (timerColor != 1 && timeToFormat.Seconds <= 9 && timeToFormat.Minutes == 0)
        {
            // The bands are checked in order, and each call ends on the lowest band reached. For
            // example, at 4.3 seconds yellow is applied first and then orange, so timerColor ends
            // at 2.
            matchTimerText.color = new Color32(255, 218, 0, 255);
            timerColor = 1;
        }
        //Если цвет не оранжевый и время меньше или равно 5 секунд и равно 0 минутам
        if (timerColor != 2 && timeToFormat.Seconds <= 5 && timeToFormat.Minutes == 0)
        {
            // Orange band: 5 seconds or fewer in the seconds component with zero minutes.
            matchTimerText.color = new Color32(255, 112, 0, 255);
            timerColor = 2;
        }
        //Если цвет не красный и время меньше или равно 2 секундам и равно 0 минутам
        if (timerColor != 3 && timeToFormat.Seconds <= 2 && timeToFormat.Minutes == 0)
        {
            // Red band: 2 seconds or fewer. After yellow and orange, each call ends with red
            // applied.
            matchTimerText.color = new Color32(255, 21, 0, 255);
            timerColor = 3;
        }
        // The "00" format rounds to whole seconds, so 9.6 shows as "10" while the colour logic
        // already treats it as 9.
        matchTimerText.text = time.ToString("00");
    }

    /// <summary>
    /// Stops the ticking sound tied to this object when the scene is unloaded.
    /// </summary>
    private void OnDestroy()
    {
        AkSoundEngine.PostEvent("TimerPause", gameObject);
    }

    /// <summary>
    /// Runs the pause or resume sequence as a coroutine, because resuming waits in real time for
    /// the countdown.
    /// </summary>
    public void SetPause(bool isFlag)
    {
        StartCoroutine(StartTimerPause(isFlag));
    }
    //Переключение паузы
    private IEnumerator StartTimerPause(bool isFlag)
    {
        // Pausing is instant: flags set, ticking sound paused and time frozen.
        if (isFlag)
        {
            AkSoundEngine.PostEvent("ButtonUI", gameObject);
            isOpenPause = true;
            isPause = true;
            AkSoundEngine.PostEvent("TimerPause", gameObject);
            Time.timeScale = 0;
        }
        // Resuming replays the full TimerDT countdown. Time stays at 0 for its 1.33 seconds, so
        // play restarts on the final beat.
        if (!isFlag)
        {
            AkSoundEngine.PostEvent("ButtonUI", gameObject);
            isPause = false;
            // TimerDT's callback also makes the ball non-kinematic and restores the pause button
            // at the end of the countdown.
            StartCoroutine(TimerDT());
            // This wait matches the length of the TimerDT countdown.
            yield return new WaitForSecondsRealtime(1.33f);
            if (timerMatchTick <= 10)
            {
                AkSoundEngine.PostEvent("TimerResume", gameObject);
                // With 10 or fewer seconds left, the ticking sound resumes and a pulse tween with
                // id 45 is started again.
                matchTimerText.transform.DOScale(1.4f, 0.4f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).SetId(45);
            }
            Time.timeScale = 1;
            // isOpenPause is cleared one frame after time resumes, so HardWareBtn keeps ignoring
            // Escape for the whole countdown and that frame.
            yield return null;
            isOpenPause = false;
        }
    }

    /// <summary>
    /// Maps Escape to pause, resume or nothing. It pauses when no pause popup and no victory title
    /// are up. It resumes only when the popup is open and isPause is true. During the resume
    /// countdown it does nothing.
    /// </summary>
    public void HardWareBtn()
    {
        // The pause check also skips while backgroundVictory shows the end title animation.
        if (!pausePopup.activeSelf && !isOpenPause && !backgroundVictory.activeSelf)
        {
            SetPause(true);
            pausePopup.SetActive(true);
            isOpenPause = true;
            pauseBtn.gameObject.SetActive(false);
        }
        else if (isOpenPause && isPause)
        {
            // Resume hides the popup at once, and StartTimerPause restarts play after the
            // countdown.
            SetPause(false);
            pausePopup.SetActive(false);
        }
    }
    /// <summary>
    /// Shows a message in the shared popup, with null passed as the second argument.
    /// </summary>
    private void ShowPopUp(string text)
    {
        popUp.Open(text, null);
    }
    //Включить или выключить звуки
    public void SetEnableSound()
    {
        // Flips the stored sound setting, updates the button alpha, and posts the matching SFX
        // event.
        MainRoot.Instance.userConfig.isSound = !MainRoot.Instance.userConfig.isSound;
        if (MainRoot.Instance.userConfig.isSound)
        {
            soundBtn.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            AkSoundEngine.PostEvent("PlaySFX", gameObject);
        }
        else
        {
            soundBtn.GetComponent<Image>().color = new Color(1, 1, 1, .5f);
            AkSoundEngine.PostEvent("StopSFX", gameObject);
        }
        Debug.Log("SOUND " + MainRoot.Instance.userConfig.isSound);
    }
    //Включить или выключить музыку
    public void SetEnableMusic()
    {
        // Flips the stored music setting the same way, with a click sound first.
        AkSoundEngine.PostEvent("ButtonUI", gameObject);
        MainRoot.Instance.userConfig.isMusic = !MainRoot.Instance.userConfig.isMusic;
        if (MainRoot.Instance.userConfig.isMusic)
        {
            musicBtn.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            AkSoundEngine.PostEvent("PlayMusic", gameObject);
        }
        else
        {
            musicBtn.GetComponent<Image>().color = new Color(1, 1, 1, .5f);
            AkSoundEngine.PostEvent("StopMusic", gameObject);
        }
        Debug.Log("MUSIC " + MainRoot.Instance.userConfig.isMusic);
    }
    //Просмотр ADS
    public void WatchAd()
    {
        // Same ad logic as the continue button but without its UI reset. With an ads rate of 0 it
        // grants the reward directly.
        if (ServiceFirebaseAnalytics.Instance.GetAdsRate() > 0)
        {
            if (!GoogleMobileAdsDemoScript.Instance.CallShowRewardedVideo(WatchAdCallback))
            {
                ShowPopUp(Lean.Localization.LeanLocalization.GetTranslationText("No Ads"));
                return;
            }
        }
        else
        {
            WatchAdCallback(true);
        }
    }

    /// <summary>
    /// Ad-ready callback: shows the ad button and hides the loading indicator. The null checks
    /// cover callbacks that arrive after these objects are destroyed, since Unity's overloaded null
    /// check also catches destroyed objects.
    /// </summary>
    private void AdLoadedCallback()
    {
        // The ad button is shown here; AdLoading reverses the swap.
        if(playADS != null)
        {
           playADS.gameObject.SetActive(true);
        }
       if(adLoading != null)
        {
            adLoading.SetActive(false);
        }
    }

    /// <summary>
    /// Ad-loading callback, also called from Start. It hides the ad button and shows the loading
    /// indicator.
    /// </summary>
    private void AdLoading()
    {
        if (playADS != null)
        {
            playADS.gameObject.SetActive(false);
        }
        if (adLoading != null)
        {
            adLoading.SetActive(true);
        }
    }

    /// <summary>
    /// Result of a rewarded video. On success, the match restarts from 0:0 after a short real-time
    /// delay. On failure, the match stays ended and the normal result screen is shown.
    /// </summary>
    private void WatchAdCallback(bool success)
    {
        if(success)
        {
            // Either way the resumable save is reset, so leaving now cannot restore the ended
            // match.
            MainRoot.Instance.userConfig.saveTimeWC = startTimerMatch;
            MainRoot.Instance.userConfig.saveScorePlayerWC = 0;
            MainRoot.Instance.userConfig.saveScoreEnemyWC = 0;
            MainRoot.Instance.userConfig.isSaveLastRoundWC = false;
            // ResumeAfterAdsCour calls WatchADS 0.2 real seconds later. StopSSTweens then clears
            // any share panel that was mid-animation.
            StartCoroutine(ResumeAfterAdsCour());
            ServiceFirebaseAnalytics.Instance.LogRewardedAdsWatched($"continue_wc_match{MainRoot.Instance.userConfig.wcStage}");
            ServiceGameAnalytics.Instance.LogRewardedAdsWatched($"continue_wc_match{MainRoot.Instance.userConfig.wcStage}");
            Crashlytics.Log($"rewarded_ads_watched_continue_wc_match{MainRoot.Instance.userConfig.wcStage}");
            StopSSTweens();
        }
        else
        {
            // The failure path resets the same save fields as the success path.
            MainRoot.Instance.userConfig.saveTimeWC = startTimerMatch;
            MainRoot.Instance.userConfig.saveScorePlayerWC = 0;
            MainRoot.Instance.userConfig.saveScoreEnemyWC = 0;
            MainRoot.Instance.userConfig.isSaveLastRoundWC = false;
            // Failure keeps the game frozen and stops the ball's own coroutines before showing the
            // result UI.
            Time.timeScale = 0;
            GameManagers.instance.ball.StopVelocityBall();
            GameManagers.instance.ball.StopAllCoroutines();

            // The card is filled twice, since TakeSS fills it again; the capture itself happens at
            // the end of the frame.
            PrepareScreenshot();
            StartCoroutine(TakeSS());
            buttons.SetActive(true);
            sharePopup.SetActive(true);
            continueADS.SetActive(false);
            endMatchPopup.SetActive(true);
        }
    }

    /// <summary>
    /// Delays the restart by 0.2 real seconds so the popups closed by the caller are gone before
    /// WatchADS resets the field.
    /// </summary>
    private IEnumerator ResumeAfterAdsCour()
    {
        // A real-time wait, so the delay also holds while the time scale is 0.
        yield return new WaitForSecondsRealtime(0.2f);
        WatchADS();
    }

    /// <summary>
    /// Fills the share card with both teams' preview sprites, flags, upper-case names and the final
    /// score.
    /// </summary>
    private void PrepareScreenshot()
    {
        Sprite previewPlayer = ServiceSprites.Instance.GetTeamColoredPreviews().Find(q => q.name == MainRoot.Instance.userConfig.wcPlayerTeamId);
        // Preview sprites are matched by sprite name equal to team id. When no regular preview
        // exists for the player's team, the crazy team previews are searched.
        if(previewPlayer == null)
        {
            previewPlayer = ServiceSprites.Instance.GetCrazyTeamColoredPreviews().Find(q => q.name == MainRoot.Instance.userConfig.wcPlayerTeamId);
        }
        player1Img.sprite = previewPlayer;
        // The enemy preview is looked up only among the regular previews.
        player2Img.sprite = ServiceSprites.Instance.GetTeamColoredPreviews().Find(q => q.name == MainRoot.Instance.userConfig.wcEnemyTeamId);
        flag1Img.sprite = ServiceSprites.Instance.GetFlag(MainRoot.Instance.userConfig.wcPlayerTeamId);
        flag2Img.sprite = ServiceSprites.Instance.GetFlag(MainRoot.Instance.userConfig.wcEnemyTeamId);
        // Team names come from the World Cup team list in userConfig.
        Team pTeam = MainRoot.Instance.userConfig.wcTeams.Find(t => t.id == MainRoot.Instance.userConfig.wcPlayerTeamId);
        Team eTeam = MainRoot.Instance.userConfig.wcTeams.Find(t => t.id == MainRoot.Instance.userConfig.wcEnemyTeamId);
        team1Txt.text = pTeam.name.ToUpper();
        team2Txt.text = eTeam.name.ToUpper();
        score1Txt.text = scorePlayer.ToString();
        score2Txt.text = scoreEnemy.ToString();
    }

    /// <summary>
    /// Fills the champion card with the player's preview, flag, name and the place graphic and
    /// caption for place 1, 2 or 3.
    /// </summary>
    private void PrepareChampionScreenshot(int place)
    {
        Sprite previewPlayer = ServiceSprites.Instance.GetTeamColoredPreviews().Find(q => q.name == MainRoot.Instance.userConfig.wcPlayerTeamId);
        if (previewPlayer == null)
        {
            previewPlayer = ServiceSprites.Instance.GetCrazyTeamColoredPreviews().Find(q => q.name == MainRoot.Instance.userConfig.wcPlayerTeamId);
        }
        player1ChImg.sprite = previewPlayer;
        flag1ChImg.sprite = ServiceSprites.Instance.GetFlag(MainRoot.Instance.userConfig.wcPlayerTeamId);
        Team pTeam = ServiceXML.Instance.teams.Find(t => t.id == MainRoot.Instance.userConfig.wcPlayerTeamId);
        CrazyTeam pCrazyTeam = ServiceXML.Instance.crazyTeams.Find(t => t.id == MainRoot.Instance.userConfig.wcPlayerTeamId);
        // The name comes from ServiceXML.Instance.teams; if the id is not there, the crazy team
        // list supplies it.
        if (pTeam == null)
        {
            team1ChTxt.text = pCrazyTeam.name.ToUpper();
        }
        else
        {
            team1ChTxt.text = pTeam.name.ToUpper();
        }

        // Place 1 uses element 0, place 2 uses element 1, and place 3 uses element 2.
        placeImg.sprite = placesSprites[place - 1];
        if (place == 1)
        {
            placeChTxt.text = Lean.Localization.LeanLocalization.GetTranslationText("ChampionShare");
        }
        else if (place == 2)
        {
            placeChTxt.text = Lean.Localization.LeanLocalization.GetTranslationText("SecondShare");
        }
        else
        {
            placeChTxt.text = Lean.Localization.LeanLocalization.GetTranslationText("ThirdShare");
        }
    }

    /// <summary>
    /// Captures the match share card: shows the filled panel full size at the centre, grabs a
    /// centred square of the screen at the end of the frame, then shrinks the panel away.
    /// </summary>
    private IEnumerator TakeSS()
    {
        PrepareScreenshot();
        sharePanel.SetActive(true);
        sharePanel.transform.localPosition = Vector3.zero;
        sharePanel.transform.localScale = Vector3.one;
        // ReadPixels must run after rendering, so the capture waits for the end of the frame with
        // the panel on screen.
        yield return new WaitForEndOfFrame();
        // The card this capture replaces is shown nowhere else.
        if (sharePreviewSprite != null)
        {
            // The previous sprite and its texture are destroyed before they are replaced.
            Destroy(sharePreviewSprite.texture);
            Destroy(sharePreviewSprite);
        }
        // The capture is a square as wide as the screen, in RGB24 format without mipmaps.
        screenshot = new Texture2D(Screen.width, Screen.width, TextureFormat.RGB24, false);
        // The square is centred vertically. For example, on a 1080 by 1920 screen it starts at y =
        // 960 - 540 = 420 and covers 1080 by 1080 pixels.
        screenshot.ReadPixels(new Rect(0, (Screen.height / 2) - (Screen.width / 2), Screen.width, Screen.width), 0, 0);
        screenshot.Apply();
        // The sprite uses the full square, a centred pivot and 100 pixels per unit.
        sharePreviewSprite = Sprite.Create(screenshot, new Rect(0.0f, 0.0f, screenshot.width, screenshot.width), new Vector2(0.5f, 0.5f), 100.0f);
        sharePreviewImg.sprite = sharePreviewSprite;
        // The panel shrinks to 0.29 and moves to y 120 over 0.5 real seconds, then hides. Both
        // tweens are stored so StopSSTweens can cut them short.
        ssScaleTween = sharePanel.transform.DOScale(0.29f, 0.5f).SetEase(Ease.InCubic).SetUpdate(true);
        ssYTween = 
        sharePanel.transform.DOLocalMoveY(120, 0.5f).SetEase(Ease.InCubic).SetUpdate(true).OnComplete(() =>
        {
            sharePanel.SetActive(false);
        });
    }

    /// <summary>
    /// Kills whichever share tweens are running and resets both share panels to hidden, centred and
    /// full scale. A later capture therefore starts from a known layout.
    /// </summary>
    private void StopSSTweens()
    {
        if(ssScaleTween != null)
        {
            ssScaleTween.Kill();
        }
        if (ssYTween != null)
        {
            ssYTween.Kill();
        }
        if(ssChScaleTween != null)
        {
            ssChScaleTween.Kill();
        }
        if (ssChYTween != null)
        {
            ssChYTween.Kill();
        }
        // Resetting position and scale matters because an interrupted tween leaves the panel
        // partly shrunk and moved.
        sharePanel.SetActive(false);
        sharePanel.transform.localPosition = Vector3.zero;
        sharePanel.transform.localScale = Vector3.one;

        shareChPanel.SetActive(false);
        shareChPanel.transform.localPosition = Vector3.zero;
        shareChPanel.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Captures the champion card after a place animation: waits 1 real second, shows the panel,
    /// grabs the centred square, fades the preview in and shrinks the panel away.
    /// </summary>
    private IEnumerator TakeChampSS(int place)
    {
        // The preview and border start transparent, so the capture does not include an old preview
        // image.
        sharePreviewChImg.color = new Color(1, 1, 1, 0f);
        sharePreviewChBorderImg.color = new Color(1, 1, 1, 0f);
        shareChPanel.transform.localPosition = Vector3.zero;
        shareChPanel.transform.localScale = Vector3.one;
        PrepareChampionScreenshot(place);
        // This 1-second wait happens before the panel is shown and captured.
        yield return new WaitForSecondsRealtime(1);
        shareChPanel.SetActive(true);
        // As in TakeSS, the capture waits for the end of the frame so ReadPixels sees the rendered
        // card.
        yield return new WaitForEndOfFrame();
        if (sharePreviewSpriteCh != null)
        {
            Destroy(sharePreviewSpriteCh.texture);
            Destroy(sharePreviewSpriteCh);
        }
        screenshot = new Texture2D(Screen.width, Screen.width, TextureFormat.RGB24, false);
        screenshot.ReadPixels(new Rect(0, (Screen.height / 2) - (Screen.width / 2), Screen.width, Screen.width), 0, 0);
        screenshot.Apply();
        sharePreviewSpriteCh = Sprite.Create(screenshot, new Rect(0.0f, 0.0f, screenshot.width, screenshot.width), new Vector2(0.5f, 0.5f), 100.0f);
        sharePreviewChImg.sprite = sharePreviewSpriteCh;
        sharePreviewChImg.DOFade(1f, 1f).SetEase(Ease.OutCubic).SetUpdate(true);
        sharePreviewChBorderImg.DOFade(1f, 1f).SetEase(Ease.OutCubic).SetUpdate(true);
        // Same shrink as the match card, but the panel moves to y -375 and its tweens go into the
        // Ch handles.
        ssChScaleTween = shareChPanel.transform.DOScale(0.29f, 0.5f).SetEase(Ease.InCubic).SetUpdate(true);
        ssChYTween = 
        shareChPanel.transform.DOLocalMoveY(-375, 0.5f).SetEase(Ease.InCubic).SetUpdate(true).OnComplete(() => {
            shareChPanel.SetActive(false);
        });
    }

    /// <summary>
    /// Encodes the last captured texture to a PNG in the temporary cache and opens the native share
    /// sheet with a localized text. A fresh capture happens only when no capture exists yet.
    /// </summary>
    private IEnumerator TakeSSAndShare()
    {
        yield return new WaitForEndOfFrame();
        // With a capture from TakeSS or TakeChampSS available, that card image is shared rather
        // than the current screen.
        if(screenshot == null)
        {
            screenshot = new Texture2D(Screen.width, Screen.width, TextureFormat.RGB24, false);
            screenshot.ReadPixels(new Rect(0, (Screen.height / 2) - (Screen.width / 2), Screen.width, Screen.width), 0, 0);
            screenshot.Apply();
        }
        // The same file name is used every time, so each share overwrites the previous file.
        string filePath = Path.Combine(Application.temporaryCachePath, "shared img.png");
        File.WriteAllBytes(filePath, screenshot.EncodeToPNG());

        // NativeShare receives the file, a subject and the "ShareDefault" text, then the share
        // panel is hidden.
        new NativeShare().AddFile(filePath)
            .SetSubject("Scroll Soccer").SetText(Lean.Localization.LeanLocalization.GetTranslationText("ShareDefault")).Share();
        sharePanel.SetActive(false);
    }

    /// <summary>
    /// Champion-card version of TakeSSAndShare. It writes the same file and hides the champion
    /// panel afterwards.
    /// </summary>
    private IEnumerator TakeChSSAndShare()
    {
        yield return new WaitForEndOfFrame();
        if (screenshot == null)
        {
            screenshot = new Texture2D(Screen.width, Screen.width, TextureFormat.RGB24, false);
            screenshot.ReadPixels(new Rect(0, (Screen.height / 2) - (Screen.width / 2), Screen.width, Screen.width), 0, 0);
            screenshot.Apply();
        }
        string filePath = Path.Combine(Application.temporaryCachePath, "shared img.png");
        File.WriteAllBytes(filePath, screenshot.EncodeToPNG());

        new NativeShare().AddFile(filePath)
            .SetSubject("Scroll Soccer").SetText(Lean.Localization.LeanLocalization.GetTranslationText("ShareDefault")).Share();
        shareChPanel.SetActive(false);
    }

}
