/*
 * Runs one match of the cup mode. It builds the bot team on one of three fields, plays a countdown
 * before each round and counts goals that arrive through static delegates. When time runs out, or
 * a goal lands in the deciding round, it settles the match as a victory, draw or defeat. A match
 * clock coroutine only counts while isTickTimer is set, so a goal freezes it and SetTimer lets it
 * run again after the 3-2-1 countdown. A draw starts a golden-ball round with no clock, and the
 * next goal ends the match. After a defeat the player can rematch twice, first through a rewarded
 * ad (or for free when ads are off) and then for 200 soft currency; userConfig keeps a resumable
 * snapshot that Init restores.
 */
using DG.Tweening;
using Lean.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TMPro;
using Fabric.Crashlytics;

public class CCManager : MonoBehaviour
{
    /// <summary>
    /// Static hooks that other scripts invoke when a goal lands; OnEnable subscribes SetPlayerGoal
    /// and SetEnemyGoal to them. SetTimer fires StartRoundGame as play begins, and NextRound and
    /// WatchADS fire NextRoundGame before a restart.
    /// </summary>
    public delegate void GoalPlayer();
    public static GoalPlayer ScoreGoalPlayer;
    public delegate void GoalEnemy();
    public static GoalEnemy ScoreGoalEnemy;
    public delegate void StartRoundLoad();
    public static StartRoundLoad StartRoundGame;
    public delegate void NextRoundLoad();
    public static NextRoundLoad NextRoundGame;
    public delegate void Reward(int stage, int index, bool isWin);
    public static Reward RewardPlayer;
    public BuffManager                                  buffManager;

    /// <summary>
    /// Keys 0 to 2 map levelStage % 3 to the spawn point list of that field, filled in Init.
    /// CreateTeam spawns one bot prefab for each point in the selected list.
    /// </summary>
    private Dictionary<int, List<Transform>>            spawnPointsBotCount;

    private bool                                        isStartGame;
    private bool                                        isPause;
    private bool                                        isOpenPause;
    private bool                                        isTickTimer;
    private bool                                        isGoldenBall;
    private bool                                        isLastRound;
    private bool                                        isDefeat;

    /// <summary>
    /// Rematch flags. isRewardADS is set once the first rematch (ad or free) has been used, and
    /// isSoftCurrency once the paid one has; together they steer Defeat and the rematch button.
    /// They are static, so they outlive this object, and Init resets them before any save is
    /// restored.
    /// </summary>
    private static bool                                 isRewardADS;
    private static bool                                 isSoftCurrency;

    /// <summary>
    /// Seconds the match clock starts from when SetTimer launches it. Init may load it from a save,
    /// and EndMatch puts it back to startTimerMatch; the live remaining value is timerMatchTick.
    /// </summary>
    private float                                       timerMatch;

    private int                                         _scorePlayer;
    private int                                         _scoreEnemy;

    [SerializeField]
    private GameObject                                  loadingCanvas;
    [SerializeField]
    private UnityEngine.UI.Image                        sceneSplash;
    private float                                       matchTime;
    private GameObject                                  enemyContainer;
    /// <summary>
    /// Remaining seconds, written by StartMatchTimer on each counting frame. It is saved on focus
    /// changes and on leaving through pause, and compared with 10 to pair the TimerPause and
    /// TimerResume sound events.
    /// </summary>
    private float                                       timerMatchTick;
    /// <summary>
    /// Handle of the running StartMatchTimer coroutine, null when none runs. EndMatch clears it
    /// after StopAllCoroutines, so the next SetTimer can start a fresh clock.
    /// </summary>
    private Coroutine                                   matchTimer;
    /// <summary>
    /// Holds the latest delayed reveal sequence from Victory, Draw or Defeat. The rematch paths
    /// kill it, so its callback cannot bring the end-of-match buttons back after play has resumed.
    /// </summary>
    private Sequence                                    tweenDelay;
    /// <summary>
    /// Set by EndMatch and cleared when the next countdown releases the ball. While it is set,
    /// OnApplicationFocus writes no snapshot, so a finished match is not saved as one that can be
    /// resumed.
    /// </summary>
    private bool                                        isNoSave;

    [Header("---GamePlay---")]
    [SerializeField]
    private List<GameObject>                            fields          = new List<GameObject>();
    [SerializeField]
    private List<GameObject>                            dynamicObject   = new List<GameObject>();
    [SerializeField]
    private int                                         startTimerMatch = 60;

    [Header("---Game GUI---")]
    [SerializeField]
    private TextMeshProUGUI                             softCurrency;
    [SerializeField]
    private TextMeshProUGUI                             matchTimerText;
    [SerializeField]
    private TextMeshProUGUI                             scoreGoalText;
    [SerializeField]
    private TextMeshProUGUI                             timerText1;
    [SerializeField]
    private TextMeshProUGUI                             timerText2;
    [SerializeField]
    private TextMeshProUGUI                             timerText3;
    [SerializeField]
    private TextMeshProUGUI                             goalStaticText0;
    [SerializeField]
    private TextMeshProUGUI                             goalStaticText1;
    [SerializeField]
    private TextMeshProUGUI                             goalStaticText2;
    [SerializeField]
    private TextMeshProUGUI                             goalCoinText;
    [SerializeField]
    private TextMeshProUGUI                             titleEndMatch;
    [SerializeField]
    private GameObject                                  backgroundStaticGoal;
    [SerializeField]
    private UnityEngine.UI.Image                        playerFlag;
    [SerializeField]
    private UnityEngine.UI.Image                        enemyFlag;

    [Header("---Pause Popup---")]
    [SerializeField]
    private GameObject                                  pausePopup;
    [SerializeField]
    private UnityEngine.UI.Button                       pauseBtn;
    [SerializeField]
    private UnityEngine.UI.Button                       resumeBtn;
    [SerializeField]
    private UnityEngine.UI.Button                       backBtnPause;

    [Header("---End Match Popup---")]
    [SerializeField]
    private GameObject                                  endMatchPopup;
    [SerializeField]
    private GameObject                                  continueADS;
    [SerializeField]
    private GameObject                                  buttons;
    [SerializeField]
    private GameObject                                  sharePopup;
    [SerializeField]
    private UnityEngine.UI.Slider                       timeSlider;
    [SerializeField]        
    private UnityEngine.UI.Button                       backBtn;
    [SerializeField]
    private UnityEngine.UI.Button                       playADS;
    [SerializeField]
    private GameObject                                  adLoading;
    [SerializeField]
    private UnityEngine.UI.Button                       replayBtn;
    [SerializeField]
    private GameObject                                  backgroundVictory;
    [SerializeField]
    private GameObject                                  backgroundEndMatch;
    [SerializeField]
    private TextMeshProUGUI                             softCurrencyText;
    [SerializeField]
    private Sprite                                      rematchWideBtnImage;
    [SerializeField]
    private Sprite                                      replaySpr;
    [SerializeField]
    private UnityEngine.UI.Button                       backMenu;
    [SerializeField]
    private UnityEngine.UI.Button                       shareBtn;

    [Header("---Share Panel---")]
    [SerializeField]
    private GameObject                                  sharePanel;
    [SerializeField]
    private UnityEngine.UI.Image                        player1Img;
    [SerializeField]
    private UnityEngine.UI.Image                        player2Img;
    [SerializeField]
    private UnityEngine.UI.Image                        flag1Img;
    [SerializeField]
    private UnityEngine.UI.Image                        flag2Img;
    [SerializeField]
    private TextMeshProUGUI                             team1Txt;
    [SerializeField]
    private TextMeshProUGUI                             team2Txt;
    [SerializeField]
    private TextMeshProUGUI                             score1Txt;
    [SerializeField]
    private TextMeshProUGUI                             score2Txt;
    [SerializeField]
    private UnityEngine.UI.Image                        sharePreviewImg;
    private Sprite                                      sharePreviewSprite;

    [SerializeField]
    private GameObject                                  shareChPanel;
    [SerializeField]
    private UnityEngine.UI.Image                        player1ChImg;
    [SerializeField]
    private UnityEngine.UI.Image                        flag1ChImg;
    [SerializeField]
    private TextMeshProUGUI                             team1ChTxt;
    [SerializeField]
    private UnityEngine.UI.Image                        sharePreviewChImg;
    [SerializeField]
    private UnityEngine.UI.Image                        sharePreviewChBorderImg;
    private Sprite                                      sharePreviewSpriteCh;
    [SerializeField]
    private TextMeshProUGUI                             placeChTxt;
    [SerializeField]
    private TextMeshProUGUI                             title0;
    [SerializeField]
    private TextMeshProUGUI                             title1;
    [SerializeField]
    private TextMeshProUGUI                             title2;

    [Header("---Win Animation---")]
    [SerializeField]
    private CCWinAnimation                              winAnimation;
    [SerializeField]
    private UnityEngine.UI.Button                       shareChBtn;

    [Header("---Reward Panel---")]
    [SerializeField]
    private CCRewardPanel                               cCRewardPanel;

    [Header("---Pop Up---")]
    [SerializeField]
    private PopUpUI                                     popUp;

    [Header("---Golden Ball Popup---")]
    [SerializeField]
    private GameObject                                  goldenBallPopup;

    [Header("---SOUND---")]
    [SerializeField]
    private UnityEngine.UI.Button                       soundBtn;
    [SerializeField]
    private UnityEngine.UI.Button                       musicBtn;

    [SerializeField]
    private Transform                                   coinsContainer;

    public int scorePlayer
    {
        get
        {
            return _scorePlayer;
        }
        set
        {
            _scorePlayer = value;
        }
    }

    public int scoreEnemy
    {
        get
        {
            return _scoreEnemy;
        }
        set
        {
            _scoreEnemy = value;
        }
    }

    /// <summary>
    /// Set in Awake so the mode is in place before any Start in the scene reads it.
    /// </summary>
    private void Awake()
    {
        MainRoot.Instance.gameMode = GAMEMODE.CRAZY;
    }

    private void Start () {
        Init ();
        // An ads rate above 1 raises three buttons by 100 local units and shows an interstitial on
        // entry.
        if (ServiceFirebaseAnalytics.Instance.GetAdsRate() > 1) {
            resumeBtn.transform.localPosition += new Vector3 (0, 100, 0);
            backBtnPause.transform.localPosition += new Vector3 (0, 100, 0);
            backBtn.transform.localPosition += new Vector3 (0, 100, 0);
        }

        if (ServiceFirebaseAnalytics.Instance.GetAdsRate() > 1) {
            GoogleMobileAdsDemoScript.Instance.CallShowInterstitial ();
        }

        GoogleMobileAdsDemoScript.Instance.CallDestroyBanner ();

        // With no rewarded video loaded yet, and ads neither removed nor switched off, the rematch
        // button is swapped for the loading marker until AdLoadedCallback fires.
        if (!GoogleMobileAdsDemoScript.Instance.CheckRewardBasedVideo () && PlayerPrefs.GetInt("ads_removed", 0) != 1 && PlayerPrefs.GetInt("ads_rate", 1) != 0) {
            AdLoading ();
        }

        sceneSplash.sprite = Preloader.Instance.lastSplashSprite;
    }

    private void Init()
    {
        isRewardADS = false;
		isSoftCurrency = false;
        isGoldenBall = true;

        spawnPointsBotCount = new Dictionary<int, List<Transform>>();
        spawnPointsBotCount.Add(0, GameManagers.instance.listPoints);
		spawnPointsBotCount.Add(1, GameManagers.instance.listPointsHard);
		spawnPointsBotCount.Add(2, GameManagers.instance.listPointsVeryHard);

        // levelStage % 3 picks the field. For example, stage 7 gives 1, which enables fields[1]
        // and dynamicObject[1] and later selects the listPointsHard spawn points.
        EnableField(MainRoot.Instance.userConfig.levelStage % 3);

        timerMatch = startTimerMatch;
		// Restores a saved match when the saved time, truncated to int, is neither 0 nor the full
		// length, or when the save is in the golden-ball round. With startTimerMatch 60, a save of
		// 37.8 gives 37 and is restored; a save of exactly 60 counts as a fresh match.
		if ((int)MainRoot.Instance.userConfig.saveTimeCC != 0 && (int)MainRoot.Instance.userConfig.saveTimeCC != startTimerMatch 
			|| MainRoot.Instance.userConfig.isSaveLastRoundCC)
		{
			timerMatch                  = MainRoot.Instance.userConfig.saveTimeCC;
			scorePlayer                 = MainRoot.Instance.userConfig.saveScorePlayerCC;
			scoreEnemy                  = MainRoot.Instance.userConfig.saveScoreEnemyCC;

			isRewardADS                 = MainRoot.Instance.userConfig.isSaveRewardADSCC;
			isSoftCurrency              = MainRoot.Instance.userConfig.isSaveSoftCurrencyCC;
			isLastRound                 = MainRoot.Instance.userConfig.isSaveLastRoundCC;

			scoreGoalText.text          = _scorePlayer + ":" + _scoreEnemy;
			FormatTimeMatch(timerMatch);

			// A restored golden-ball round has no clock, so its text stays hidden.
			if (isLastRound)
			{
				matchTimerText.gameObject.SetActive(false);
			}
		}

        // Both coroutines run side by side: the team spawns at 0.05 s intervals while the
        // countdown plays.
        StartCoroutine(CreateTeam(MainRoot.Instance.userConfig.levelStage));
        StartCoroutine(SetTimer());
        
        softCurrency.text           = MainRoot.Instance.userConfig.softCurrency.ToString();
        FormatTimeMatch(timerMatch);

        if (MainRoot.Instance.userConfig.isSound)
        {
            // A dimmed icon (alpha 0.5) marks the setting as off; SetEnableSound and
            // SetEnableMusic use the same convention.
            soundBtn.GetComponent<UnityEngine.UI.Image>().color  = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            soundBtn.GetComponent<UnityEngine.UI.Image>().color  = new Color(1f, 1f, 1f, 0.5f);
        }

        if (MainRoot.Instance.userConfig.isMusic)
        {
            musicBtn.GetComponent<UnityEngine.UI.Image>().color  = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            musicBtn.GetComponent<UnityEngine.UI.Image>().color  = new Color(1f, 1f, 1f, 0.5f);
        }

        ButtonListeners();

        CCConfig ccConfig = ServiceXML.Instance.GetCCConfigInfo(MainRoot.Instance.userConfig.levelStage);

        // When the player has picked the stage's own opponent team, the enemy gets the Alt flag so
        // the two sides look different.
        if (MainRoot.Instance.userConfig.ccPlayerTeamId != ccConfig.teamId)
        {
            playerFlag.sprite = ServiceSprites.Instance.GetFlag(MainRoot.Instance.userConfig.ccPlayerTeamId);
            enemyFlag.sprite = ServiceSprites.Instance.GetFlag(ccConfig.teamId);
        }
        else
        {
            playerFlag.sprite = ServiceSprites.Instance.GetFlag(MainRoot.Instance.userConfig.ccPlayerTeamId);
            enemyFlag.sprite = ServiceSprites.Instance.GetFlag(ccConfig.teamId + "Alt");
        }

        // With ads removed or the stored rate at 0, the rematch button shows the replay sprite
        // instead.
        if (PlayerPrefs.GetInt("ads_removed", 0) == 1 || PlayerPrefs.GetInt("ads_rate", 1) == 0)
        {
            playADS.image.sprite = replaySpr;
        }

        GameManagers.instance.ball.StopAnimation();
    }

    private void ButtonListeners()
    {
        pauseBtn.onClick.AddListener(() => {
            AkSoundEngine.PostEvent("ButtonUI", gameObject);
            pausePopup.SetActive(true);
            pauseBtn.gameObject.SetActive(false);
            SetPause(true);
        });
        resumeBtn.onClick.AddListener(() =>
        {
            AkSoundEngine.PostEvent("ButtonUI", gameObject);
            pauseBtn.gameObject.SetActive(true);
            pausePopup.SetActive(false);
            SetPause(false);
        });
        // The rematch button has three cases, checked in order. If the ad rematch is unused and
        // the ads rate is above 0, a rewarded video plays and its result goes to WatchAdCallback.
        // If the ad rematch is used but the paid one is not, it charges 200 soft currency, or
        // shows NoMoney below 200. Every other case, such as an ads rate of 0 or both rematches
        // spent, rematches at once through WatchAdCallback(true).
        playADS.onClick.AddListener(() =>
        {
            matchTimerText.gameObject.SetActive(true);
            AkSoundEngine.PostEvent("ButtonUI", gameObject);

			if (ServiceFirebaseAnalytics.Instance.GetAdsRate() > 0 && !isRewardADS)
			{
				if (!GoogleMobileAdsDemoScript.Instance.CallShowRewardedVideo(WatchAdCallback))
				{
					ShowPopUp(LeanLocalization.GetTranslationText("No Ads"));
				}
			}
			else
			{
				if (isRewardADS && !isSoftCurrency)
				{
					if (MainRoot.Instance.userConfig.softCurrency >= 200)
					{
						// ClickSoftCurrency does the charge and the state reset; WatchADS then
						// sets the score to 0:0 and starts a fresh countdown.
						ClickSoftCurrency();
						WatchADS();
					}
					else
					{
						popUp.Open(LeanLocalization.GetTranslationText("NoMoney"), null);
					}
				}
				else
				{
					WatchAdCallback(true);
				}
			}
        });
        backMenu.onClick.AddListener(BackMenu);
        backBtnPause.onClick.AddListener(BackMenuPause);
        replayBtn.onClick.AddListener(ReplayGame);
        shareBtn.onClick.AddListener(() =>
        {
            sharePanel.SetActive(true);
            // Shows the share card so that TakeSSAndShare can capture it at the end of the frame
            // when no screenshot is kept yet.
            StartCoroutine(TakeSSAndShare());
            ServiceFirebaseAnalytics.Instance.LogShareScore();
            ServiceGameAnalytics.Instance.LogShareScore();
        });
        shareChBtn.onClick.AddListener(() =>
        {
            // The champion card is refilled before it is shown and captured.
            PrepareChampionScreenshot();
            shareChPanel.SetActive(true);
            StartCoroutine(TakeChSSAndShare());
            ServiceFirebaseAnalytics.Instance.LogShareScore();
            ServiceGameAnalytics.Instance.LogShareScore();
        });
        soundBtn.onClick.AddListener(SetEnableSound);
        musicBtn.onClick.AddListener(SetEnableMusic);
    }

    /// <summary>
    /// Puts the match back into play once a rematch is granted. It resumes time, kills the pending
    /// reveal sequence, hides every end-of-match panel, leaves the golden-ball state and marks the
    /// ad rematch as used. isPulse is cleared so the 10-second pulse can start again on the new
    /// clock.
    /// </summary>
    private void ClickRewardADS()
    {
        isPulse = false;
        Time.timeScale = 1f;
        tweenDelay.Kill();
        if (GameManagers.instance != null && GameManagers.instance.ball != null)
        {
            GameManagers.instance.ball.StopAnimation();
        }
        GameManagers.instance.ball.StopVelocityBall();
        isLastRound = false;
        isGoldenBall = true;
        buttons.SetActive(false);
        continueADS.SetActive(false);
        endMatchPopup.SetActive(false);
        sharePopup.SetActive(false);
        isRewardADS = true;
        FormatTimeMatch(timerMatch);
		isDefeat = false;
    }


	/// <summary>
	/// Does the same reset as ClickRewardADS and also records the paid rematch: it sets
	/// isSoftCurrency, takes 200 from the balance and refreshes the label. Its only caller checks
	/// for a balance of at least 200 first; for example, 250 becomes 50.
	/// </summary>
	private void ClickSoftCurrency()
	{
		isPulse = false;
		Time.timeScale = 1f;
		tweenDelay.Kill();
		if(GameManagers.instance != null && GameManagers.instance.ball != null)
		{
			GameManagers.instance.ball.StopAnimation();
		}
        GameManagers.instance.ball.StopVelocityBall();
        isLastRound = false;
		isGoldenBall                    = true;
		buttons.SetActive(false);
		continueADS.SetActive(false);
		endMatchPopup.SetActive(false);
		sharePopup.SetActive(false);
		isRewardADS                     = true;
		FormatTimeMatch(timerMatch);

		isSoftCurrency = true;
		MainRoot.Instance.userConfig.softCurrency -= 200;

		isDefeat = false;
		softCurrency.text = MainRoot.Instance.userConfig.softCurrency.ToString();
        ServiceFirebaseAnalytics.Instance.LogSoftCurrencyRematch();
        ServiceGameAnalytics.Instance.LogSoftCurrencyRematch();
    }

    /// <summary>
    /// Sets the camera border for field 0, 1 or 2 and turns on that field and its dynamic objects.
    /// The caller passes levelStage % 3, so the index stays in 0 to 2, and both lists need at least
    /// three entries.
    /// </summary>
    private void EnableField(int levelStage)
	{
		if (levelStage == 0)
		{
			GameManagers.instance.borderCamPos = 34;
		}
		if (levelStage == 1)
		{
			GameManagers.instance.borderCamPos = 54;
		}
		if (levelStage == 2)
		{
			GameManagers.instance.borderCamPos = 72;
		}

		fields[levelStage].SetActive(true);
        dynamicObject [levelStage].SetActive (true);
    }

    /// <summary>
    /// In Unity, Escape also reports the Android back key. During play it toggles pause; once the
    /// end card and share popup are up, it loads the menu.
    /// </summary>
    private void Update()
    {
        matchTime += Time.deltaTime;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isStartGame)
            {
                HardWareBtn();
            }

            if (sharePopup.activeSelf && backgroundEndMatch.activeSelf)
            {
                Preloader.Instance.LoadNewScene("Menu");
            }
        }
    }

    /// <summary>
    /// The goal delegates are static, so every subscription here is undone in OnDisable; without
    /// that, they would keep pointing at this object. A coin buff pickup both refreshes the
    /// currency label and plays the coin pop.
    /// </summary>
    private void OnEnable()
    {
        ScoreGoalPlayer     += SetPlayerGoal;
        ScoreGoalEnemy      += SetEnemyGoal;
        CoinsBuff.coinBuffCollision += SetScore;
        CoinsBuff.coinBuffCollision += ScoreGoalDT;
        GoogleMobileAdsDemoScript.Instance.AddRewardedVideoLoadedCallback(AdLoadedCallback);
        GoogleMobileAdsDemoScript.Instance.AddRewardedVideoLoadingCallback(AdLoading);
    }

    private void OnDisable()
    {
        pauseBtn.onClick.RemoveAllListeners();
        playADS.onClick.RemoveAllListeners();
        resumeBtn.onClick.RemoveAllListeners();
        backMenu.onClick.RemoveAllListeners();
        backBtnPause.onClick.RemoveAllListeners();

        ScoreGoalPlayer     -= SetPlayerGoal;
        ScoreGoalEnemy      -= SetEnemyGoal;

        soundBtn.onClick.RemoveAllListeners();
        musicBtn.onClick.RemoveAllListeners();
        shareBtn.onClick.RemoveAllListeners();
        shareChBtn.onClick.RemoveAllListeners();

        CoinsBuff.coinBuffCollision -= SetScore;
        CoinsBuff.coinBuffCollision -= ScoreGoalDT;
        GoogleMobileAdsDemoScript.Instance.RemoveRewardedVideoLoadedCallback(AdLoadedCallback);
        GoogleMobileAdsDemoScript.Instance.RemoveRewardedVideoLoadingCallback(AdLoading);
    }

	/// <summary>
	/// Rebuilds the bot team as a coroutine. It clears the old bots and coins and rolls the buffs.
	/// Then, for each spawn point of the current field, it draws an enemy type by weight from the
	/// stage config and instantiates the matching EnemyBotType prefab. It registers each child that
	/// has a Bot component in listBots and places a coin and a buff at the prefab's CoinPoint. Its
	/// waits are realtime, so spawning goes on while Time.timeScale is 0 after EndMatch.
	/// </summary>
	public IEnumerator CreateTeam(int config)
	{
		DestroyTeam();

		DestroyCoins();

		enemyContainer = new GameObject("EnemyContrainer");
		buffManager.GetRandomConfBuff();

			int counter = 0;
			int countPoints = spawnPointsBotCount[MainRoot.Instance.userConfig.levelStage % 3].Count;
			for (int i = 0; i < countPoints; i++)
			{
				Dictionary<string, int> dictConf = ServiceXML.Instance.GetCCCongfig (config);
				string enemyType = ServiceWeightedRandom.From(dictConf).TakeOne("20");
				GameObject prefab = Resources.Load<GameObject>("Prefabs/Enemy/EnemyBotType" + enemyType);

				GameObject bot = Instantiate(prefab, spawnPointsBotCount[MainRoot.Instance.userConfig.levelStage % 3][i].position, Quaternion.identity);
				for (int a = 0; a < bot.transform.childCount; a++)
				{
					if (bot.transform.GetChild(a).GetComponent <Bot>() != null)
					{
						// Names run on across prefabs: with two bots per prefab, the third prefab
						// yields Enemy4 and Enemy5.
						bot.transform.GetChild(a).gameObject.name = "Enemy" + counter;
						GameManagers.instance.listBots.Add(bot.transform.GetChild(a).gameObject);
						counter++;
					}
				}

				// A null result from GetCoins leaves this bot without a coin.
				GameObject coin = CoinsCCController.instance.GetCoins();
				if (coin != null)
				{
					coin.transform.position = bot.transform.Find("CoinPoint").position;
					coin.transform.SetParent(coinsContainer);
				}

				// GetBuff(i) returns a template. A copy of it is spawned and parented with the
				// coins, so DestroyCoins clears buffs as well.
				GameObject buff = buffManager.GetBuff(i);
				if (buff != null)
				{
					buff = Instantiate(buff, bot.transform.Find("CoinPoint").position, Quaternion.identity);
					buff.transform.SetParent(coinsContainer);
				}

                enemyContainer.transform.SetParent(GameManagers.instance.dynamicObjectContainer);
				bot.transform.parent = enemyContainer.transform;
				// Spreads spawning over time: with nine spawn points the team takes about 0.45 s
				// of real time to build.
				yield return new WaitForSecondsRealtime(0.05f);			
			}

		// Reversed once every bot is spawned, so listBots runs from the last spawn point's bots
		// back to Enemy0.
		GameManagers.instance.listBots.Reverse();

		GameManagers.numberPass                 = 0;		
		GameManagers.instance.countCollisionBots= 0;

		GameManagers.instance.ball.transform.position = Vector2.zero;
		GameManagers.instance.cam.transform.position = new Vector3 (0, 0, -10);

		GameManagers.instance.ball.IsKinematic(true);
		loadingCanvas.SetActive(false);
	}

	private void DestroyTeam()
	{
		Destroy(enemyContainer);
		GameManagers.instance.listBots.Clear();
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so the children stay in place and childCount
	/// does not shrink while this loop walks them.
	/// </summary>
	private void DestroyCoins()
	{
		if (coinsContainer.childCount > 0)
		{
			for (int a = 0; a < coinsContainer.childCount; a++)
			{
				Destroy(coinsContainer.GetChild(a).gameObject);
			}
		}
	}

	/// <summary>
	/// Handles a goal against the player. It resets the ball, camera and tweens, then either counts
	/// the goal and starts NextRound, or, in the golden-ball round, counts it and ends the match.
	/// The team is rebuilt on both paths; that coroutine starts after the StopAllCoroutines in
	/// EndMatch, so it is not cancelled.
	/// </summary>
	void SetEnemyGoal()
	{
		GameManagers.instance.isScrollPlayerController = false;
        BallController.namePlayer = string.Empty;

		GameManagers.instance.countCollisionBots = 0;
        GameManagers.instance.ball.StopVelocityBall();
        GameManagers.instance.ball.transform.position = Vector2.zero;
		GameManagers.instance.cam.transform.position = new Vector3 (0, 0, -10);
		GameManagers.instance.ball.IsKinematic(true);
		// KillAll also stops the 10-second pulse and the share card tweens; StopSSTweens then puts
		// the card back at its origin, hidden.
		DOTween.KillAll ();
		StopSSTweens();

		if (!isLastRound)
		{
			// Clearing isTickTimer holds StartMatchTimer at its current value; SetTimer sets the
			// flag again after the countdown.
			isTickTimer                      = false;
			_scoreEnemy++;
			scoreGoalText.text               = _scorePlayer + ":" + _scoreEnemy;
			isStartGame                      = false;

			AkSoundEngine.PostEvent("GoalScored", gameObject);
			pauseBtn.gameObject.SetActive(false);
			StartCoroutine(NextRound());
			StartCoroutine(TextAnimationStaticGoal(LeanLocalization.GetTranslationText("GoalEnemy")));
		}
		else
		{
			isTickTimer                      = false;
			AkSoundEngine.PostEvent("GoalScored", gameObject);
			_scoreEnemy++;
			isStartGame                      = false;
			scoreGoalText.text               = _scorePlayer + ":" + _scoreEnemy;
			pauseBtn.gameObject.SetActive(false);
			isGoldenBall                     = false;
			EndMatch();
		}

		StartCoroutine (CreateTeam (MainRoot.Instance.userConfig.levelStage));
		ServiceGooglePlay.Instance.IncrementAchievement("ACHIEVEMENT_ID_CONCEDE_1", 1);
		ServiceGooglePlay.Instance.IncrementAchievement("ACHIEVEMENT_ID_CONCEDE_2", 1);
		ServiceGooglePlay.Instance.IncrementAchievement("ACHIEVEMENT_ID_CONCEDE_3", 1);

		// Below 10 s remaining the ticking sound runs. TimerPause silences it for the goal pause,
		// and TimerDT posts TimerResume when play restarts.
		if (timerMatchTick <= 10)
		{ 
			AkSoundEngine.PostEvent("TimerPause", gameObject);
		}
	}

	/// <summary>
	/// Mirrors SetEnemyGoal for a player goal. On top of that it pays 3 soft currency per goal,
	/// plays the coin pop and logs the earning.
	/// </summary>
	void SetPlayerGoal()
	{	
		GameManagers.instance.isScrollPlayerController = false;
        BallController.namePlayer = string.Empty;
        
        GameManagers.instance.countCollisionBots = 0;
        GameManagers.instance.ball.StopVelocityBall();
        GameManagers.instance.ball.transform.position = Vector2.zero;
		GameManagers.instance.cam.transform.position = new Vector3 (0, 0, -10);
		GameManagers.instance.ball.IsKinematic(true);
		DOTween.KillAll ();
		StopSSTweens();
		GameManagers.instance.IsPlayerGoal = true;

		if (timerMatchTick <= 10)
		{ 
			AkSoundEngine.PostEvent("TimerPause", gameObject);
		}

		if (!isLastRound)
		{
			isTickTimer = false;
			_scorePlayer++;
			scoreGoalText.text = _scorePlayer + ":" + _scoreEnemy;
			isStartGame = false;

			AkSoundEngine.PostEvent("GoalScored", gameObject);                
			// Example: a balance of 120 becomes 123, and SetScore shows the new value at once.
			MainRoot.Instance.userConfig.softCurrency +=  3;
			AkSoundEngine.PostEvent("Coin", gameObject);
			SetScore();
			pauseBtn.gameObject.SetActive(false);
			ScoreGoalDT();

			StartCoroutine(NextRound());
			StartCoroutine(TextAnimationStaticGoal(LeanLocalization.GetTranslationText("Goal")));

            ServiceFirebaseAnalytics.Instance.LogEarnSoftCurrency("cc_goals", 3);
            ServiceGameAnalytics.Instance.LogEarnSoftCurrency("cc_goals", 3);
		}
		else
		{
			isTickTimer = false;
			AkSoundEngine.PostEvent("GoalScored", gameObject);    
			MainRoot.Instance.userConfig.softCurrency +=  3;
			AkSoundEngine.PostEvent("Coin", gameObject);
			_scorePlayer++;
			isStartGame = false;
			scoreGoalText.text = _scorePlayer + ":" + _scoreEnemy;
			SetScore();
			pauseBtn.gameObject.SetActive(false);
			ScoreGoalDT();

			isGoldenBall = false;
			EndMatch();
            ServiceFirebaseAnalytics.Instance.LogEarnSoftCurrency("cc_goals", 3);
            ServiceGameAnalytics.Instance.LogEarnSoftCurrency("cc_goals", 3);
        }

		StartCoroutine(CreateTeam(MainRoot.Instance.userConfig.levelStage));
		ServiceGooglePlay.Instance.IncrementAchievement("ACHIEVEMENT_ID_GOAL_1", 1);
		ServiceGooglePlay.Instance.IncrementAchievement("ACHIEVEMENT_ID_GOAL_2", 1);
		ServiceGooglePlay.Instance.IncrementAchievement("ACHIEVEMENT_ID_GOAL_3", 1);
	}

	/// <summary>
	/// Waits 2 s of real time so the goal banner can play, fires NextRoundGame, resets the ball and
	/// camera, kills the tweens and starts SetTimer for the next countdown. The banner texts are
	/// hidden here at the 2 s mark; TextAnimationStaticGoal resets their scale and alpha at about
	/// 2.33 s.
	/// </summary>
	IEnumerator NextRound()
	{
        if (GameManagers.instance != null && GameManagers.instance.ball != null)
        {
            GameManagers.instance.ball.StopAnimation();
        }

        GameManagers.instance.ball.StopVelocityBall();

        yield return new WaitForSecondsRealtime(2f);

        if (NextRoundGame != null)
        {
            NextRoundGame();
        }
        if (!isGoldenBall)
        {
            matchTimerText.gameObject.SetActive(true);
        }

		GameManagers.instance.ball.transform.position = Vector2.zero;
		GameManagers.instance.cam.transform.position = new Vector3 (0, 0, -10);


		GameManagers.instance.ball.IsKinematic(true);
		DOTween.KillAll ();
		StopSSTweens();

        StartCoroutine(SetTimer());

        backgroundStaticGoal.SetActive(false);
		goalStaticText0.gameObject.SetActive(false);
		goalStaticText1.gameObject.SetActive(false);
		goalStaticText2.gameObject.SetActive(false);
	}

	/// <summary>
	/// Starts a rematch from zero. It runs the ClickRewardADS reset, sets the score to 0:0, kills
	/// the pulse tween (id 45), fires NextRoundGame and starts a fresh countdown. EndMatch has
	/// already put timerMatch back to startTimerMatch and cleared matchTimer, and isLastRound is
	/// now false, so SetTimer launches a full clock.
	/// </summary>
	private void WatchADS()
	{
		ClickRewardADS();
		_scorePlayer = 0;
		_scoreEnemy = 0;
		scoreGoalText.text = _scorePlayer + ":" + _scoreEnemy;

		GameManagers.instance.ball.StopVelocityBall();
		if (!isGoldenBall)
        {
            matchTimerText.gameObject.SetActive(true);
        }
		DOTween.Kill(45);
		if (NextRoundGame != null)
		{
			NextRoundGame();
		}
		GameManagers.instance.ball.transform.position = Vector2.zero;
		GameManagers.instance.cam.transform.position = new Vector3 (0, 0, -10);


		GameManagers.instance.ball.IsKinematic(true);
		DOTween.KillAll ();
        StartCoroutine(SetTimer());

        backgroundStaticGoal.SetActive(false);
		goalStaticText0.gameObject.SetActive(false);
		goalStaticText1.gameObject.SetActive(false);
		goalStaticText2.gameObject.SetActive(false);
		isDefeat = false;
		StopSSTweens();
	}

	/// <summary>
	/// Leaves the end-of-match screen and wipes the resumable save. After a defeat it also ends the
	/// cup run and loads Menu. When ccRewardisReady is set, the reward panel opens while levelStage
	/// / 3 is below the number of cup configs; otherwise the champion sequence plays. Victory has
	/// already advanced the stage, so after winning stage 8 the value is 9 and 9 / 3 = 3 is
	/// compared. In any other case the cup menu loads.
	/// </summary>
	private void BackMenu()
	{
		AkSoundEngine.PostEvent("ButtonUI", gameObject);

		MainRoot.Instance.userConfig.saveTimeCC = startTimerMatch;
		MainRoot.Instance.userConfig.saveScoreEnemyCC = 0;
		MainRoot.Instance.userConfig.saveScorePlayerCC = 0;
		MainRoot.Instance.userConfig.isSaveRewardADSCC = false;
		MainRoot.Instance.userConfig.isSaveSoftCurrencyCC = false;
		MainRoot.Instance.userConfig.isSaveLastRoundCC = false;

		if (isDefeat)
		{
			MainRoot.Instance.userConfig.isCrazyModeInProgress = false;
			Preloader.Instance.LoadNewScene("Menu");
		}
		else if (MainRoot.Instance.userConfig.ccRewardisReady)
		{
			if (MainRoot.Instance.userConfig.levelStage / 3 < ServiceXML.Instance.GetAllCCConfigs().Count)
			{
				cCRewardPanel.Init();
			}
			else
			{
				StartCoroutine(TakeChampSS());
				winAnimation.PlayAnim();
				ServiceGooglePlay.Instance.UnlockAchievement("ACHIEVEMENT_ID_CHAMPION");
			}
		}
		else
		{
			Time.timeScale = 1f;
			Preloader.Instance.LoadNewScene("CrazyCupMenu");
		}

		Crashlytics.Log("back_to_cc_menu");
	}

	/// <summary>
	/// Replay button. It performs the ClickRewardADS state reset inline, with the ball made
	/// kinematic and all tweens killed, then WatchADS restarts the match from 0:0. It also marks
	/// the ad rematch as used, so a later defeat offers only the paid one.
	/// </summary>
	private void ReplayGame()
	{
		matchTimerText.gameObject.SetActive(true);
		AkSoundEngine.PostEvent("ButtonUI", gameObject);
        tweenDelay.Kill();
        if (GameManagers.instance != null && GameManagers.instance.ball != null)
        {
            GameManagers.instance.ball.StopAnimation();
        }

        GameManagers.instance.ball.StopVelocityBall();
        GameManagers.instance.ball.IsKinematic(true);
        DOTween.KillAll();
		isLastRound = false;
		isGoldenBall = true;
		buttons.SetActive(false);
		continueADS.SetActive(false);
		endMatchPopup.SetActive(false);
		sharePopup.SetActive(false);
		isRewardADS = true;
		FormatTimeMatch(timerMatch);
        Time.timeScale = 1f;
		WatchADS();

		StopSSTweens();
	}

	/// <summary>
	/// Writes the live clock, the score and the rematch flags so Init can restore this match later;
	/// the saved time is timerMatchTick, not timerMatch.
	/// </summary>
	private void BackMenuPause()
	{
		AkSoundEngine.PostEvent("ButtonUI", gameObject);

		MainRoot.Instance.userConfig.saveTimeCC = timerMatchTick;
		MainRoot.Instance.userConfig.saveScoreEnemyCC = scoreEnemy;
		MainRoot.Instance.userConfig.saveScorePlayerCC = scorePlayer;
		MainRoot.Instance.userConfig.isSaveRewardADSCC = isRewardADS;
		MainRoot.Instance.userConfig.isSaveSoftCurrencyCC = isSoftCurrency;
		MainRoot.Instance.userConfig.isSaveLastRoundCC = isLastRound;

		Time.timeScale = 1f;
		Preloader.Instance.LoadNewScene("Menu");
	}

	/// <summary>
	/// Loads the menu and ends the cup run without touching the saved match fields.
	/// </summary>
	private void BackMenuResetData()
	{
		Time.timeScale = 1f;
		MainRoot.Instance.userConfig.isCrazyModeInProgress = false;
		Preloader.Instance.LoadNewScene("Menu");
	}

	/// <summary>
	/// Counts down from the given seconds, one frame at a time, only while isTickTimer is set; with
	/// Time.timeScale at 0, deltaTime is 0, so pause also holds it. The loop runs until the value
	/// drops below 0 and then invokes the action once. Starting from 60, that takes about 60 s of
	/// counting frames before EndMatch runs.
	/// </summary>
	IEnumerator StartMatchTimer(float time, Action action)
	{
		isTickTimer = true;
		float timer = time;

		while (timer >= 0)
		{
			if (isTickTimer)
			{
				timer -= Time.deltaTime;
				timerMatchTick = timer;

				FormatTimeMatch(timer);
			}
			yield return null;
		}
		if (action != null)
		{
			action();
		}
	}

	/// <summary>
	/// Starts one round: the countdown sound plays, and TimerDT's 3-2-1 starts after 0.5 s. 1.33 s
	/// later, as TimerDT's last step ends (0.46 + 0.37 + 0.17 + 0.25 + 0.08), time resumes,
	/// StartRoundGame fires, the clock counts again and the ball is enabled. Realtime waits keep
	/// this running while Time.timeScale is 0.
	/// </summary>
	IEnumerator SetTimer()
	{
		GameManagers.instance.isScrollPlayerController = true;
		if (GameManagers.instance != null && GameManagers.instance.ball != null)
		{
			GameManagers.instance.ball.StopVelocityBall();
		}

		AkSoundEngine.PostEvent("Countdown", gameObject);

		yield return new WaitForSecondsRealtime(0.5f);
		StartCoroutine(TimerDT());

		yield return new WaitForSecondsRealtime(1.33f);
		Time.timeScale = 1f;

		if (StartRoundGame != null)
		{
			StartRoundGame();
		}

        BallController.namePlayer = string.Empty;
        isTickTimer                     = true;

		if (!isLastRound && matchTimer == null)
		{
			// After a goal the frozen clock goes on from the time left; a new one starts from
			// timerMatch only when none runs (first round, rematch, resumed save).
			matchTimer = StartCoroutine(StartMatchTimer(timerMatch, EndMatch));
		}

		isStartGame                     = true;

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

	/// <summary>
	/// Public so the coin buff delegate and the goal handlers can refresh the currency label.
	/// </summary>
	public void SetScore()
	{
		softCurrency.text = MainRoot.Instance.userConfig.softCurrency.ToString();
	}

	/// <summary>
	/// Plays the 3, 2, 1 count on unscaled time. Each number scales from 0.5 to 1.2 and back to 1
	/// while it fades in, holds, and fades out. The last number's callback hides all three, shows
	/// pause, releases the ball and allows focus saving again; that is the moment play actually
	/// resumes.
	/// </summary>
	IEnumerator TimerDT()
	{
		pauseBtn.gameObject.SetActive(false);
		timerText3.gameObject.SetActive(true);
		timerText3.transform.localScale =  Vector3.one * 0.5f;
		timerText3.alpha = 0;
		Sequence seq3Scale = DOTween.Sequence().SetUpdate(true);
		seq3Scale.Append(timerText3.transform.DOScale(1.2f, 0.25f)).SetEase(Ease.OutCubic);
		seq3Scale.Append(timerText3.transform.DOScale(1f, 0.25f)).SetEase(Ease.InCubic);
		Sequence seq3Alpha = DOTween.Sequence().SetUpdate(true);
		seq3Alpha.Append(timerText3.DOFade(1f, 0.17f));
		// 15/60 = 0.25 s hold and 2/25 = 0.08 s fade-out, so each number's alpha sequence lasts
		// 0.5 s.
		seq3Alpha.AppendInterval(15f / 60f);
		seq3Alpha.Append(timerText3.DOFade(0f, 2f / 25f));

		yield return new WaitForSecondsRealtime(0.46f);

		timerText2.gameObject.SetActive(true);
		timerText2.transform.localScale = Vector3.one * 0.5f;
		timerText2.alpha = 0;
		Sequence seq2Scale = DOTween.Sequence().SetUpdate(true);
		seq2Scale.Append(timerText2.transform.DOScale(1.2f, 0.25f)).SetEase(Ease.OutCubic);
		seq2Scale.Append(timerText2.transform.DOScale(1f, 0.25f)).SetEase(Ease.InCubic);
		Sequence seq2Alpha = DOTween.Sequence().SetUpdate(true);
		seq2Alpha.Append(timerText2.DOFade(1f, 0.17f));
		seq2Alpha.AppendInterval(15f / 60f);
		seq2Alpha.Append(timerText2.DOFade(0f, 2f / 25f));

		yield return new WaitForSecondsRealtime(0.37f);
		
		timerText1.gameObject.SetActive(true);
		timerText1.transform.localScale = Vector3.one * 0.5f;
		timerText1.alpha = 0;
		Sequence seqScale = DOTween.Sequence().SetUpdate(true);
		seqScale.Append(timerText1.transform.DOScale(1.2f, 0.25f)).SetEase(Ease.OutCubic);
		seqScale.Append(timerText1.transform.DOScale(1f, 0.25f)).SetEase(Ease.InCubic);
		Sequence seqAlpha = DOTween.Sequence().SetUpdate(true);
		seqAlpha.Append(timerText1.DOFade(1f, 0.17f));
		seqAlpha.AppendInterval(15f / 60f);
		seqAlpha.Append(timerText1.DOFade(0f, 2f / 25f));
		seqAlpha.AppendCallback(() =>
		{
			timerText1.gameObject.SetActive(false);
			timerText2.gameObject.SetActive(false);
			timerText3.gameObject.SetActive(false);
			pauseBtn.gameObject.SetActive(true);

		    GameManagers.instance.ball.AddVelocity(0);
		    GameManagers.instance.ball.IsKinematic(false);
            BallController.namePlayer = string.Empty;
			isNoSave = false;

			if (timerMatchTick <= 10)
			{ 
				AkSoundEngine.PostEvent("TimerResume", gameObject);
			}
		});
	}

	/// <summary>
	/// Pops the coin reward text for 1 s (0.25 + 0.25 + 0.5). Unlike the other UI tweens here it
	/// runs on scaled time, so it halts while Time.timeScale is 0.
	/// </summary>
	private void ScoreGoalDT()
	{
		goalCoinText.gameObject.SetActive(true);
		goalCoinText.transform.localScale = Vector3.one * 0.3f;
		goalCoinText.alpha = 0;
		goalCoinText.DOFade(1f, 0.17f);
		Sequence seq = DOTween.Sequence();
		seq.Append(goalCoinText.transform.DOScale(1.2f, 0.25f).SetEase(Ease.OutCubic));
		seq.Append(goalCoinText.transform.DOScale(1f, 0.25f).SetEase(Ease.InCubic));
		seq.AppendInterval(30f / 60f);
		seq.AppendCallback(() =>
		{
			goalCoinText.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Layers three copies of the banner text. Text 0 settles at alpha 153; text 2 starts when text
	/// 0 peaks and settles at 76; text 1 starts at 0.33 s and stays opaque. After 2 s more, all
	/// three are left at half scale and alpha 0, ready for the next goal.
	/// </summary>
	IEnumerator TextAnimationStaticGoal(string title)
	{
		backgroundStaticGoal.SetActive(true);
		goalStaticText0.gameObject.SetActive(true);
		goalStaticText0.text = title;
		goalStaticText0.DOColor(new Color32(255, 255, 255, 255), 0.17f).SetUpdate(true);
		goalStaticText0.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.17f).SetEase(Ease.OutCubic).OnComplete(() =>
		{
			goalStaticText0.transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f).SetEase(Ease.InCubic).SetUpdate(true);
			goalStaticText0.DOColor(new Color32(255, 255, 255, 153), 0.25f).SetUpdate(true);

			goalStaticText2.gameObject.SetActive(true);
			goalStaticText2.text = title;
			goalStaticText2.DOColor(new Color32(255, 255, 255, 255), 0.16f).SetUpdate(true);
			goalStaticText2.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.16f).SetEase(Ease.OutCubic).OnComplete(() =>
			{
				goalStaticText2.transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f).SetEase(Ease.InCubic).SetUpdate(true);
				goalStaticText2.DOColor(new Color32(255, 255, 255, 76), 0.25f).SetUpdate(true);
			}).SetUpdate(true);
		}).SetUpdate(true);

		yield return new WaitForSecondsRealtime(0.33f);

		goalStaticText1.gameObject.SetActive(true);
		goalStaticText1.text = title;
		goalStaticText1.DOColor(new Color32(255, 255, 255, 255), 0.17f).SetUpdate(true);
		goalStaticText1.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.17f).SetEase(Ease.OutCubic).OnComplete(() =>
		{
			goalStaticText1.transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f).SetEase(Ease.InCubic).SetUpdate(true);
			goalStaticText1.DOColor(new Color32(255, 255, 255, 255), 0.25f).SetUpdate(true);
		}).SetUpdate(true);

		yield return new WaitForSecondsRealtime(2f);
		goalStaticText0.transform.localScale = new Vector2(0.5f, 0.5f);
		goalStaticText1.transform.localScale = new Vector2(0.5f, 0.5f);
		goalStaticText2.transform.localScale = new Vector2(0.5f, 0.5f);
		goalStaticText0.color = new Color(1f, 1f, 1f, 0f);
		goalStaticText1.color = new Color(1f, 1f, 1f, 0f);
		goalStaticText2.color = new Color(1f, 1f, 1f, 0f);
	}

	/// <summary>
	/// Runs the same three-layer animation for the victory title over backgroundVictory, then swaps
	/// back to backgroundEndMatch after about 2.33 s. HardWareBtn checks backgroundVictory, so the
	/// back key cannot open pause during this banner.
	/// </summary>
	IEnumerator TextAnimation(string title)
	{
		backgroundEndMatch.SetActive(false);
		backgroundVictory.SetActive(true);
		title0.gameObject.SetActive(true);
		title0.DOColor(new Color32(255, 255, 255, 255), 0.17f).SetUpdate(true);
		title0.text = title;
		title0.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.17f).SetEase(Ease.OutCubic).OnComplete(() =>
		{
			title0.transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f).SetEase(Ease.InCubic).SetUpdate(true);
			title0.DOColor(new Color32(255, 255, 255, 153), 0.25f).SetUpdate(true);

			title2.gameObject.SetActive(true);
			title2.text = title;
			title2.DOColor(new Color32(255, 255, 255, 255), 0.16f).SetUpdate(true);
			title2.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.16f).SetEase(Ease.OutCubic).OnComplete(() =>
			{
				title2.transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f).SetEase(Ease.InCubic).SetUpdate(true);
				title2.DOColor(new Color32(255, 255, 255, 76), 0.25f).SetUpdate(true);
			}).SetUpdate(true);
		}).SetUpdate(true);

		yield return new WaitForSecondsRealtime(0.33f);

		title1.gameObject.SetActive(true);
		title1.text = title;
		title1.DOColor(new Color32(255, 255, 255, 255), 0.17f).SetUpdate(true);
		title1.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.17f).SetEase(Ease.OutCubic).OnComplete(() =>
		{
			title1.transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f).SetEase(Ease.InCubic).SetUpdate(true);
			title1.DOColor(new Color32(255, 255, 255, 255), 0.25f).SetUpdate(true);
		}).SetUpdate(true);

		yield return new WaitForSecondsRealtime(2f);
		title0.transform.localScale = new Vector2(0.5f, 0.5f);
		title1.transform.localScale = new Vector2(0.5f, 0.5f);
		title2.transform.localScale = new Vector2(0.5f, 0.5f);
		title0.color = new Color(1f, 1f, 1f, 0f);
		title1.color = new Color(1f, 1f, 1f, 0f);
		title2.color = new Color(1f, 1f, 1f, 0f);
		backgroundVictory.SetActive(false);
		backgroundEndMatch.SetActive(true);
	}

	/// <summary>
	/// Settles the match. It stops every coroutine on this object, including the match clock,
	/// freezes time, resets the clock to startTimerMatch for any rematch, and passes control to
	/// Victory, Draw or Defeat by score. Because Time.timeScale is 0 from here, the end screens
	/// rely on unscaled tweens and realtime waits.
	/// </summary>
	void EndMatch()
	{
        isNoSave = true;
		GameManagers.instance.isScrollPlayerController = false;
        GameManagers.instance.IsEnemyBall = false;
		GameManagers.instance.countCollisionBots = 0;
		StopAllCoroutines();
		matchTimer = null;
		// A match that ends on time has no goal to clear this, so the back key would open pause.
		isStartGame = false;
		GameManagers.instance.ball.IsKinematic(true);
		DOTween.KillAll();
		StopSSTweens();
		Time.timeScale = 0f;
		timerMatch = startTimerMatch;
		FormatTimeMatch(timerMatch);
		isTickTimer = false;
		sharePopup.SetActive(false);
		endMatchPopup.SetActive(true);
		pauseBtn.gameObject.SetActive(false);
        timeSlider.value = timeSlider.maxValue;
        matchTimerText.gameObject.SetActive(false);
        matchTimerText.color = Color.white;

		// Example: 2:1 goes to Victory, 1:1 to Draw and the golden ball, 0:1 to Defeat.
		if (_scorePlayer > _scoreEnemy)
		{
			GameManagers.instance.ball.StopVelocityBall();
			Victory();
		}
		else if(_scorePlayer == _scoreEnemy)
		{
			GameManagers.instance.ball.StopVelocityBall();
			Draw();
		}
		else
		{
			GameManagers.instance.ball.StopVelocityBall();
			Defeat();
		}

		ServiceGooglePlay.Instance.UnlockAchievement("ACHIEVEMENT_ID_MATCH_FIRST");
		ServiceGooglePlay.Instance.IncrementAchievement("ACHIEVEMENT_ID_MATCH_1", 1);
		ServiceGooglePlay.Instance.IncrementAchievement("ACHIEVEMENT_ID_MATCH_2", 1);
		ServiceGooglePlay.Instance.IncrementAchievement("ACHIEVEMENT_ID_MATCH_3", 1);

        ServiceFirebaseAnalytics.Instance.LogMatchScore(_scorePlayer + ":" + _scoreEnemy);
        ServiceGameAnalytics.Instance.LogMatchScore(_scorePlayer + ":" + _scoreEnemy);
    }

	/// <summary>
	/// Clears the resumable save and shows the victory banner. After 2.5 s of real time it shows
	/// the buttons and the share card, and it advances levelStage by one.
	/// </summary>
	void Victory()
	{
        BallController.namePlayer = string.Empty;
        AkSoundEngine.PostEvent("Victory", gameObject);
        replayBtn.gameObject.SetActive(false);
        MainRoot.Instance.userConfig.saveTimeCC = startTimerMatch;
		MainRoot.Instance.userConfig.saveScoreEnemyCC = 0;
		MainRoot.Instance.userConfig.saveScorePlayerCC = 0;
		MainRoot.Instance.userConfig.isSaveRewardADSCC = false;
		MainRoot.Instance.userConfig.isSaveSoftCurrencyCC = false;
		MainRoot.Instance.userConfig.isSaveLastRoundCC = false;

		// levelStage % 3 == 2 is the third match of a group of three. When levelStage + 1 is a
		// multiple of 9, the block reward is unlocked: stage 8 gives 9 and unlocks it, while stage
		// 5 gives 6 and does not.
		if (MainRoot.Instance.userConfig.levelStage % 3 == 2)
		{
			endMatchPopup.SetActive(true);
			titleEndMatch.gameObject.SetActive(true);
			Time.timeScale = 0f;
			titleEndMatch.text = LeanLocalization.GetTranslationText("Victory");
			StartCoroutine(TextAnimation( LeanLocalization.GetTranslationText("Victory")));

            tweenDelay = DOTween.Sequence().SetUpdate(true);
            tweenDelay.AppendInterval(2.5f);
            tweenDelay.AppendCallback(() =>
            {
                buttons.SetActive(true);
                sharePopup.SetActive(true);
                StartCoroutine(TakeSS());
                replayBtn.gameObject.SetActive(false);
            });

			if ((MainRoot.Instance.userConfig.levelStage + 1) % 9 == 0)
			{
				MainRoot.Instance.userConfig.ccRewardisReady = true;
				if (!MainRoot.Instance.userConfig.stopShowingRateUs)
				{
					MainRoot.Instance.userConfig.rateUsIsReady = true;
				}
			}
		}
		else if(MainRoot.Instance.userConfig.levelStage % 3 != 2)
		{
			titleEndMatch.gameObject.SetActive(true);
			titleEndMatch.text = LeanLocalization.GetTranslationText("Victory");
			StartCoroutine(TextAnimation( LeanLocalization.GetTranslationText("Victory")));

            tweenDelay = DOTween.Sequence().SetUpdate(true);
            tweenDelay.AppendInterval(2.5f);
            tweenDelay.AppendCallback(() =>
            {
                buttons.SetActive(true);
                sharePopup.SetActive(true);
                StartCoroutine(TakeSS());
                replayBtn.gameObject.SetActive(false);
            });
		}

		// Advanced after the checks above, so they test the stage just won; PrepareScreenshot
		// subtracts 1 later to get it back.
		MainRoot.Instance.userConfig.levelStage += 1;
        ServiceFirebaseAnalytics.Instance.LogLevelUpCC(MainRoot.Instance.userConfig.levelStage);
        ServiceGameAnalytics.Instance.LogLevelUpCC(MainRoot.Instance.userConfig.levelStage);
    }

	/// <summary>
	/// Turns a tie into the golden-ball round. isLastRound is set and a popup shows for 3 s of real
	/// time, then time resumes and SetTimer runs. With isLastRound set, SetTimer starts no clock,
	/// so the round lasts until the next goal; that goal takes the last-round branch of the goal
	/// handlers and calls EndMatch again.
	/// </summary>
	void Draw()
	{
        BallController.namePlayer = string.Empty;
        backgroundEndMatch.SetActive(true);
		isLastRound                     = true;
		Time.timeScale                  = 0f;

        goldenBallPopup.SetActive(true);
		endMatchPopup.SetActive(false);

        tweenDelay = DOTween.Sequence().SetUpdate(true);
        tweenDelay.AppendInterval(3f);
        tweenDelay.AppendCallback(() =>
        {
            goldenBallPopup.SetActive(false);
            Time.timeScale = 1f;
            StartCoroutine(SetTimer());
        });

        GameManagers.instance.ball.StopVelocityBall();
        GameManagers.instance.ball.StopAnimation ();
        GameManagers.instance.ball.transform.position = Vector2.zero;
        GameManagers.instance.cam.transform.position = new Vector3(0, 0, -10);

        // The team is rebuilt for the deciding round; realtime waits let it spawn while time is
        // frozen.
        StartCoroutine(CreateTeam(MainRoot.Instance.userConfig.levelStage));
    }

	/// <summary>
	/// Clears the save and shows the rematch offer that fits the flags. If no rematch has been
	/// used, a 10 s bar runs. At its end, if no reward has been taken, no video is ready and ads
	/// are on, the ad rematch is marked spent and Defeat runs again to offer the paid rematch;
	/// otherwise the lose screen shows. If only the ad rematch was used, the wide paid button gets
	/// its own 10 s bar. If both were used, the lose screen shows at once.
	/// </summary>
	void Defeat()
	{
        BallController.namePlayer = string.Empty;
        MainRoot.Instance.userConfig.saveTimeCC = startTimerMatch;
		MainRoot.Instance.userConfig.saveScoreEnemyCC = 0;
		MainRoot.Instance.userConfig.saveScorePlayerCC = 0;
		MainRoot.Instance.userConfig.isSaveRewardADSCC = false;
		MainRoot.Instance.userConfig.isSaveSoftCurrencyCC = false;
		MainRoot.Instance.userConfig.isSaveLastRoundCC = false;

		isDefeat = true;
		backgroundEndMatch.SetActive(true);
		replayBtn.gameObject.SetActive(false);
		// The bar starts at 10, and DOValue drains it over 10 s on unscaled time, so it moves
		// while Time.timeScale is 0.
		timeSlider.value = 10;

		if (isSoftCurrency == false)
		{
			if (isRewardADS == false)
			{
				softCurrencyText.gameObject.SetActive(false);

				timeSlider.DOValue(0f, 10f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
				{
					if (isRewardADS == false)
					{
						if (!GoogleMobileAdsDemoScript.Instance.CheckRewardBasedVideo() && PlayerPrefs.GetInt("ads_removed", 0) != 1 && PlayerPrefs.GetInt("ads_rate", 1) != 0)
						{
							isRewardADS = true;
							adLoading.SetActive(false);
							Defeat();
							playADS.gameObject.SetActive(true);
						}
						else
						{
							titleEndMatch.gameObject.SetActive(true);

							sharePopup.SetActive(true);
							StartCoroutine(TakeSS());
							continueADS.SetActive(false);
							buttons.SetActive(true);
							titleEndMatch.text = LeanLocalization.GetTranslationText("Lose");
						}
					}
				});
			}
			else
			{
				softCurrencyText.gameObject.SetActive(true);
				playADS.GetComponent<UnityEngine.UI.Image>().sprite = rematchWideBtnImage;
				playADS.GetComponent<RectTransform>().sizeDelta = new Vector2(375, 180);

				timeSlider.DOValue(0f, 10f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
				{
					titleEndMatch.gameObject.SetActive(true);

					sharePopup.SetActive(true);
					StartCoroutine(TakeSS());
					continueADS.SetActive(false);
					buttons.SetActive(true);
					titleEndMatch.text = LeanLocalization.GetTranslationText("Lose");
				});
			}

			// The Lose title is set now but stays hidden until the countdown ends or no rematch is
			// left.
			titleEndMatch.gameObject.SetActive(false);
			titleEndMatch.text = LeanLocalization.GetTranslationText("Lose");

			continueADS.SetActive(true);

            // The back and replay buttons appear after 5 s, while the rematch offer may still be
            // counting down.
            tweenDelay = DOTween.Sequence().SetUpdate(true);
            tweenDelay.AppendInterval(5f);
            tweenDelay.AppendCallback(() =>
            {
                buttons.SetActive(true);
            });
		}
		else
		{
			titleEndMatch.gameObject.SetActive(true);
			sharePopup.SetActive(true);
			StartCoroutine(TakeSS());

			continueADS.SetActive(false);
			buttons.SetActive(true);
			titleEndMatch.text = LeanLocalization.GetTranslationText("Lose");
		}

        ServiceFirebaseAnalytics.Instance.LogDefeatCC(MainRoot.Instance.userConfig.levelStage);
        ServiceGameAnalytics.Instance.LogDefeatCC(MainRoot.Instance.userConfig.levelStage);

        // The interstitial shows only while the ad rematch is still unused.
        if (ServiceFirebaseAnalytics.Instance.GetAdsRate() > 1 && !isRewardADS)
        {
            GoogleMobileAdsDemoScript.Instance.CallShowInterstitial();
        }
	}

	IEnumerator EnableEnemy()
	{
		yield return new WaitForSeconds(0f);
	}

    /// <summary>
    /// isPulse stops the 10-second pulse from restarting every frame. timerColor is the current
    /// colour stage (0 white, 1 to 3 warning colours), so the text colour is only set when the
    /// stage changes.
    /// </summary>
    bool isPulse;
    int timerColor;

	/// <summary>
	/// Shows the clock and drives its warning effects from whole seconds. From 10 up to 11 s, the
	/// TimeEnds sound and an endless yoyo scale with id 45 start once. Above 10 s the text is
	/// white; at 9 or below it takes the first warning colour, at 5 or below the second and at 2 or
	/// below the third. The Minutes == 0 test keeps a full 60 s (1 min 0 s) out of the last stage.
	/// Example: 4.6 gives Seconds 4, passes straight to the second colour and shows 05, because
	/// ToString("00") rounds.
	/// </summary>
	void FormatTimeMatch(float time)
	{
        TimeSpan t = TimeSpan.FromSeconds(time);
        
        if (!isPulse && t.Seconds == 10 && t.Minutes == 0)
        {
            AkSoundEngine.PostEvent("TimeEnds", gameObject);
            matchTimerText.transform.DOScale(1.4f, 0.4f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).SetId(45);
            isPulse = true;
        }
        if (timerColor != 0 && t.Seconds > 10 && t.Minutes == 0)
        {
            matchTimerText.color = Color.white;
            timerColor = 0;
        }
        if (timerColor != 1 && t.Seconds <= 9 && t.Minutes == 0)
        {
            matchTimerText.color = new Color32(255, 218, 0, 255);
            timerColor = 1;
        }
        if (timerColor != 2 && t.Seconds <= 5 && t.Minutes == 0)
        {
            matchTimerText.color = new Color32(255, 112, 0, 255);
            timerColor = 2;
        }
        if (timerColor != 3 && t.Seconds <= 2 && t.Minutes == 0)
        {
            matchTimerText.color = new Color32(255, 21, 0, 255);
            timerColor = 3;
        }

        matchTimerText.text = time.ToString("00");
	}

	public void SetPause(bool isFlag)
	{
		StartCoroutine (StartTimerPause(isFlag));
	}

	/// <summary>
	/// Posts TimerPause so the ticking sound stops when this object goes away.
	/// </summary>
	private void OnDestroy()
	{
		AkSoundEngine.PostEvent("TimerPause", gameObject);
	}

	/// <summary>
	/// Pausing sets Time.timeScale to 0 at once. Resuming replays the 3-2-1, waits the same 1.33 s
	/// that TimerDT takes, restores time, then waits one frame more before clearing isOpenPause.
	/// Until then HardWareBtn ignores the back key, because its open branch needs isOpenPause false
	/// and its close branch needs isPause true.
	/// </summary>
	IEnumerator StartTimerPause(bool isFlag)
	{
		if(isFlag)
		{
            AkSoundEngine.PostEvent("ButtonUI", gameObject);
            isOpenPause = true;
            isPause     = true;
            AkSoundEngine.PostEvent("TimerPause", gameObject);
            Time.timeScale  = 0f;
        }
        if(!isFlag)
        {
            AkSoundEngine.PostEvent("ButtonUI", gameObject);
            isPause = false;
            StartCoroutine(TimerDT());

            yield return new WaitForSecondsRealtime(1.33f);

            Time.timeScale = 1f;

            yield return null;
            isOpenPause = false;
        }
	}

	/// <summary>
	/// Back key toggle: it opens pause when no pause popup, resume countdown or victory banner is
	/// showing, and closes it when the game is paused.
	/// </summary>
	public void HardWareBtn()
	{
		if(pausePopup.activeSelf == false && isOpenPause == false && backgroundVictory.activeSelf == false)
		{
            SetPause(true);
            pausePopup.SetActive(true);
            isOpenPause = true;
            pauseBtn.gameObject.SetActive(false);
        }
        else if(isOpenPause == true && isPause == true)
        {
            SetPause(false);
            pausePopup.SetActive(false);
        }
	}

	/// <summary>
	/// Runs on both focus loss and focus gain. While isNoSave is clear, it writes the same snapshot
	/// as BackMenuPause, so Init can restore the match later.
	/// </summary>
	void OnApplicationFocus(bool hasFocus)
	{
		if (!isNoSave)
		{
			MainRoot.Instance.userConfig.saveTimeCC = timerMatchTick;
			MainRoot.Instance.userConfig.saveScoreEnemyCC = scoreEnemy;
			MainRoot.Instance.userConfig.saveScorePlayerCC = scorePlayer;
			MainRoot.Instance.userConfig.isSaveRewardADSCC = isRewardADS;
			MainRoot.Instance.userConfig.isSaveSoftCurrencyCC = isSoftCurrency;
			MainRoot.Instance.userConfig.isSaveLastRoundCC = isLastRound;
		}
    }

    /// <summary>
    /// Last captured square frame. TakeSSAndShare and TakeChSSAndShare share it and capture their
    /// own only while it is null.
    /// </summary>
    [SerializeField] Texture2D screenshot;

    private void ShowPopUp(string text)
	{
		popUp.Open(text, null);
	}

	/// <summary>
	/// Flips the stored setting and shows the result with the same alpha convention as Init; the
	/// SFX bus is started or stopped to match.
	/// </summary>
	public void SetEnableSound()
	{
        MainRoot.Instance.userConfig.isSound = !MainRoot.Instance.userConfig.isSound;

        if (MainRoot.Instance.userConfig.isSound)
        {
			soundBtn.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 1f);
            AkSoundEngine.PostEvent("PlaySFX", gameObject);
        }
        else
        {
			soundBtn.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0.5f);
            AkSoundEngine.PostEvent("StopSFX", gameObject);
        }
        Debug.Log("SOUND " + MainRoot.Instance.userConfig.isSound);
    }

    public void SetEnableMusic()
    {
        AkSoundEngine.PostEvent("ButtonUI", gameObject);

        MainRoot.Instance.userConfig.isMusic = !MainRoot.Instance.userConfig.isMusic;

        if (MainRoot.Instance.userConfig.isMusic)
        {
			musicBtn.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 1f);
            AkSoundEngine.PostEvent("PlayMusic", gameObject);
        }
        else
        {
			musicBtn.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0.5f);
            AkSoundEngine.PostEvent("StopMusic", gameObject);
        }
        Debug.Log("MUSIC " + MainRoot.Instance.userConfig.isMusic);
    }

    /// <summary>
    /// Public ad entry point. With an ads rate above 0 it requests a rewarded video and, when the
    /// request is accepted, shows loadingCanvas until WatchAdCallback hides it; without ads it
    /// grants the reward at once.
    /// </summary>
    public void WatchAd()
	{
		if (ServiceFirebaseAnalytics.Instance.GetAdsRate() > 0)
		{
			if (!GoogleMobileAdsDemoScript.Instance.CallShowRewardedVideo(WatchAdCallback))
			{
				ShowPopUp(LeanLocalization.GetTranslationText("No Ads"));
			}
			else
			{
				loadingCanvas.SetActive(true);
			}
		}
		else
		{
			WatchAdCallback(true);
		}
	}

	/// <summary>
	/// Registered with the ads singleton in OnEnable; it swaps the loading marker for the rematch
	/// button. Unity's overloaded null check also treats destroyed objects as null.
	/// </summary>
	void AdLoadedCallback()
	{
		if(playADS != null)
		{
			playADS.gameObject.SetActive(true);
		}
		if(adLoading != null)
		{
			adLoading.SetActive(false);
		}
		
	}

	void AdLoading()
	{
		if(playADS != null)
		{
			playADS.gameObject.SetActive(false);
		}
		if(adLoading != null)
		{
			adLoading.SetActive(true);
		}
	}

	/// <summary>
	/// Handles the outcome of an ad rematch. On success it resets the play state, runs WatchADS
	/// after 0.2 s of real time and clears the save fields other than the ad flag. On failure it
	/// clears the same fields, freezes time and shows the lose screen with the share card.
	/// </summary>
	void WatchAdCallback(bool success)
	{
		if (success)
		{
			ClickRewardADS();
			StartCoroutine(ResumeAfterAdsCour());

			MainRoot.Instance.userConfig.saveTimeCC          = startTimerMatch;
			MainRoot.Instance.userConfig.saveScoreEnemyCC    = 0;
			MainRoot.Instance.userConfig.saveScorePlayerCC   = 0;
			MainRoot.Instance.userConfig.isSaveSoftCurrencyCC= false;
			MainRoot.Instance.userConfig.isSaveLastRoundCC   = false;
            ServiceFirebaseAnalytics.Instance.LogRewardedAdsWatched("continue_cc_match" + MainRoot.Instance.userConfig.levelStage);
            ServiceGameAnalytics.Instance.LogRewardedAdsWatched("continue_cc_match" + MainRoot.Instance.userConfig.levelStage);
            Crashlytics.Log("rewarded_ads_watched_continue_cc_match" + MainRoot.Instance.userConfig.levelStage);
            StopSSTweens();
        }
        else
        {
			MainRoot.Instance.userConfig.saveTimeCC = startTimerMatch;
			MainRoot.Instance.userConfig.saveScoreEnemyCC = 0;
			MainRoot.Instance.userConfig.saveScorePlayerCC = 0;
			MainRoot.Instance.userConfig.isSaveSoftCurrencyCC= false;
			MainRoot.Instance.userConfig.isSaveLastRoundCC = false;

			Time.timeScale = 0f;
            GameManagers.instance.ball.StopVelocityBall();
            GameManagers.instance.ball.StopAllCoroutines ();
            StartCoroutine(TakeSS());
            buttons.SetActive(true);
            sharePopup.SetActive(true);
            continueADS.SetActive(false);
            endMatchPopup.SetActive(true);
        }
		loadingCanvas.SetActive(false);
	}

	IEnumerator ResumeAfterAdsCour()
	{
		yield return new WaitForSecondsRealtime(0.2f);
		WatchADS();
	}

	/// <summary>
	/// Fills the share card. The player preview comes from the normal team previews, or the cup
	/// ones if that fails. The enemy preview, flag and name use the Alt variant when both sides are
	/// the same team. Names are taken from teams, or else crazyTeams, in upper case, and the score
	/// is shown as it stands.
	/// </summary>
	void PrepareScreenshot()
	{
		// After a win levelStage - 1 is the stage just played, because Victory has already advanced
		// the stage; a defeat leaves it on the stage just played.
		CCConfig conf = ServiceXML.Instance.GetCCConfigInfo(MainRoot.Instance.userConfig.levelStage - (_scorePlayer > _scoreEnemy ? 1 : 0));
		Sprite previewPlayer = ServiceSprites.Instance.GetTeamColoredPreviews().Find(q => q.name == MainRoot.Instance.userConfig.ccPlayerTeamId);
		if (previewPlayer == null)
			previewPlayer = ServiceSprites.Instance.GetCrazyTeamColoredPreviews().Find(q => q.name == MainRoot.Instance.userConfig.ccPlayerTeamId);
		player1Img.sprite = previewPlayer;

		player2Img.sprite = ServiceSprites.Instance.GetCrazyTeamColoredPreviews().Find(q => q.name == conf.teamId);
		if (MainRoot.Instance.userConfig.ccPlayerTeamId == conf.teamId)
			player2Img.sprite = ServiceSprites.Instance.GetCrazyTeamColoredPreviews().Find(q => q.name == conf.teamId + "Alt");

		if (MainRoot.Instance.userConfig.ccPlayerTeamId != conf.teamId)
		{
			flag1Img.sprite = ServiceSprites.Instance.GetFlag(MainRoot.Instance.userConfig.ccPlayerTeamId);
			flag2Img.sprite = ServiceSprites.Instance.GetFlag(conf.teamId);
		}
		else
		{
			flag1Img.sprite = ServiceSprites.Instance.GetFlag(MainRoot.Instance.userConfig.ccPlayerTeamId);
			flag2Img.sprite = ServiceSprites.Instance.GetFlag(conf.teamId + "Alt");
		}

		Team pTeam = ServiceXML.Instance.teams.Find(t => t.id == MainRoot.Instance.userConfig.ccPlayerTeamId);
		CrazyTeam pCrazyTeam = ServiceXML.Instance.crazyTeams.Find(t => t.id == MainRoot.Instance.userConfig.ccPlayerTeamId);
		if (MainRoot.Instance.userConfig.ccPlayerTeamId != conf.teamId)
		{
			CrazyTeam eTeam = ServiceXML.Instance.crazyTeams.Find(t => t.id == conf.teamId);
			team2Txt.text = eTeam.name.ToUpper();
		}
		else
		{
			CrazyTeam eTeam = ServiceXML.Instance.crazyTeams.Find(t => t.id == conf.teamId + "Alt");
			team2Txt.text = eTeam.name.ToUpper();
		}
		if (pTeam == null)
		{
			team1Txt.text = pCrazyTeam.name.ToUpper();
		}
		else
		{
			team1Txt.text = pTeam.name.ToUpper();
		}

		score1Txt.text = scorePlayer.ToString();
		score2Txt.text = scoreEnemy.ToString();
	}

	void PrepareChampionScreenshot()
	{
		CCConfig conf = ServiceXML.Instance.GetCCConfigInfo(MainRoot.Instance.userConfig.levelStage);
		Sprite previewPlayer = ServiceSprites.Instance.GetTeamColoredPreviews().Find(q => q.name == MainRoot.Instance.userConfig.ccPlayerTeamId);
		if (previewPlayer == null)
			previewPlayer = ServiceSprites.Instance.GetCrazyTeamColoredPreviews().Find(q => q.name == MainRoot.Instance.userConfig.ccPlayerTeamId);
		player1ChImg.sprite = previewPlayer;

		flag1ChImg.sprite = ServiceSprites.Instance.GetFlag(MainRoot.Instance.userConfig.ccPlayerTeamId);

		Team pTeam = ServiceXML.Instance.teams.Find(t => t.id == MainRoot.Instance.userConfig.ccPlayerTeamId);
		CrazyTeam pCrazyTeam = ServiceXML.Instance.crazyTeams.Find(t => t.id == MainRoot.Instance.userConfig.ccPlayerTeamId);

		if (pTeam == null)
		{
			team1ChTxt.text = pCrazyTeam.name.ToUpper();
		}
		else
		{
			team1ChTxt.text = pTeam.name.ToUpper();
		}

		placeChTxt.text = LeanLocalization.GetTranslationText("ChampionShare");
	}

	/// <summary>
	/// Builds and captures the share card, then shrinks it to 0.29 scale and moves it to local y
	/// 120 over 0.5 s of unscaled time, hiding it at the end. The two tweens are kept so
	/// StopSSTweens can cut them short.
	/// </summary>
	IEnumerator TakeSS()
	{
		PrepareScreenshot();
		sharePanel.SetActive(true);
		sharePanel.transform.localPosition = Vector3.zero;
		sharePanel.transform.localScale = Vector3.one;
		// ReadPixels reads the finished frame, so the capture waits for the end of the frame with
		// the card on screen.
		yield return new WaitForEndOfFrame();
		// The card this capture replaces is shown nowhere else.
		if (sharePreviewSprite != null)
		{
			Destroy(sharePreviewSprite.texture);
			Destroy(sharePreviewSprite);
		}
		screenshot = new Texture2D(Screen.width, Screen.width, TextureFormat.RGB24, false);
		// Copies a centred square whose side is the screen width: on a 1080x1920 screen the rect
		// is (0, 420, 1080, 1080), so only the middle square of the frame is read, into a
		// texture of the same square size.
		screenshot.ReadPixels(new Rect(0, Screen.height / 2 - Screen.width / 2, Screen.width, Screen.width), 0, 0);
		screenshot.Apply();
		sharePreviewSprite = Sprite.Create(screenshot, new Rect(0, 0, screenshot.width, screenshot.width), new Vector2(0.5f, 0.5f), 100);
		sharePreviewImg.sprite = sharePreviewSprite;

		ssScaleTween = sharePanel.transform.DOScale(0.29f, 0.5f).SetUpdate(true).SetEase(Ease.InCubic);
		ssYTween = sharePanel.transform.DOLocalMoveY(120f, 0.5f).SetUpdate(true).SetEase(Ease.InCubic).OnComplete(() => { sharePanel.SetActive(false); });
	}

	 Tweener ssScaleTween, ssYTween;

	/// <summary>
	/// Kills the card tweens and puts the card back hidden, at its origin and full scale, ready for
	/// the next TakeSS. Goals, rounds and rematches call it.
	/// </summary>
	void StopSSTweens()
	{
		if (ssScaleTween != null)
		{
			ssScaleTween.Kill();
		}
		if (ssYTween != null)
		{
			ssYTween.Kill();
		}
		sharePanel.SetActive(false);
		sharePanel.transform.localPosition = Vector3.zero;
		sharePanel.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Champion card: it fills the card with the preview images transparent, waits 1 s of real time
	/// and captures the centred square as TakeSS does. It then fades the preview in over 1 s and
	/// moves the panel down to y -375 at 0.29 scale, resetting it when done.
	/// </summary>
	IEnumerator TakeChampSS()
	{
		PrepareChampionScreenshot();

		sharePreviewChImg.color = new Color(1f, 1f, 1f, 0f);
		sharePreviewChBorderImg.color = new Color(1f, 1f, 1f, 0f);

		yield return new WaitForSecondsRealtime(1f);

		shareChPanel.SetActive(true);
		yield return new WaitForEndOfFrame();
		if (sharePreviewSpriteCh != null)
		{
			Destroy(sharePreviewSpriteCh.texture);
			Destroy(sharePreviewSpriteCh);
		}
		screenshot = new Texture2D(Screen.width, Screen.width, TextureFormat.RGB24, false);
		screenshot.ReadPixels(new Rect(0, Screen.height / 2 - Screen.width / 2, Screen.width, Screen.width), 0, 0);
		screenshot.Apply();
		sharePreviewSpriteCh = Sprite.Create(screenshot, new Rect(0, 0, screenshot.width, screenshot.width), new Vector2(0.5f, 0.5f), 100);
		sharePreviewChImg.sprite = sharePreviewSpriteCh;

		sharePreviewChImg.DOFade(1f, 1f).SetUpdate(true).SetEase(Ease.OutCubic);
		sharePreviewChBorderImg.DOFade(1f, 1f).SetUpdate(true).SetEase(Ease.OutCubic);

		shareChPanel.transform.DOScale(0.29f, 0.5f).SetUpdate(true).SetEase(Ease.InCubic);
		shareChPanel.transform.DOLocalMoveY(-375, 0.5f).SetUpdate(true).SetEase(Ease.InCubic).OnComplete(() =>
		{
			shareChPanel.SetActive(false);
			shareChPanel.transform.localPosition = Vector3.zero;
			shareChPanel.transform.localScale = Vector3.one;
		});
	}

	/// <summary>
	/// Shares the kept screenshot, capturing the centred square only when none exists. The PNG goes
	/// to a fixed name in the temporary cache, so each share overwrites the last one, and
	/// NativeShare then opens the system share sheet.
	/// </summary>
	IEnumerator TakeSSAndShare()
	{
		yield return new WaitForEndOfFrame();

		if (screenshot == null)
		{
			screenshot = new Texture2D(Screen.width, Screen.width, TextureFormat.RGB24, false);
			screenshot.ReadPixels(new Rect(0, Screen.height / 2 - Screen.width / 2, Screen.width, Screen.width), 0, 0);
			screenshot.Apply();
		}

		string filePath = Path.Combine( Application.temporaryCachePath, "shared img.png" );
		File.WriteAllBytes( filePath, screenshot.EncodeToPNG() );

		new NativeShare().AddFile( filePath ).SetSubject( "Scroll Soccer" ).SetText("Check out my score! Try beating it yourself - download Scroll Soccer for free now http://download.example/game #scrollsoccer").Share();
		sharePanel.SetActive(false);
	}

	/// <summary>
	/// Works like TakeSSAndShare for the champion panel, and writes to the same file.
	/// </summary>
	IEnumerator TakeChSSAndShare()
	{
		yield return new WaitForEndOfFrame();

		if (screenshot == null)
		{
			screenshot = new Texture2D(Screen.width, Screen.width, TextureFormat.RGB24, false);
			screenshot.ReadPixels(new Rect(0, Screen.height / 2 - Screen.width / 2, Screen.width, Screen.width), 0, 0);
			screenshot.Apply();
		}

		string filePath = Path.Combine( Application.temporaryCachePath, "shared img.png" );
		File.WriteAllBytes( filePath, screenshot.EncodeToPNG() );

		new NativeShare().AddFile( filePath ).SetSubject( "Scroll Soccer" ).SetText("Check out my score! Try beating it yourself - download Scroll Soccer for free now http://download.example/game #scrollsoccer").Share();
		shareChPanel.SetActive(false);
	}
}
