using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Firebase.Analytics;
using Fabric.Crashlytics;

/// <summary>
/// 
/// Attached to MainPanel in World cup
/// Reponsible for displaying world cup "in match overlay" UI - 
/// soft currency, as well as the settings, home and remove ads buttons.
/// 
/// 20/10/2017: Add remove ads button to cup game (for venish ads), update code to correspoding layout.
/// </summary>
public class WCMainPanel : MonoBehaviour 
{
	[SerializeField]
	private Button btnSettings;

	[SerializeField]
	private TextMeshProUGUI txtSoftCurrency;
	[SerializeField]
	private Button btnHome;

    [SerializeField]
    private Button removeAdsBtn;

    void OnEnable()
    {
		btnSettings.onClick.AddListener (OpenSettings);
        // Unlike SettingsUI, which keeps its handlers from Start to OnDestroy, this class subscribes
        // in OnEnable and unsubscribes in OnDisable, so re-enabling restores every handler.
        UserConfig.OnSoftCurrencyAmountChanged += RenderSoftCurrency;
        btnHome.onClick.AddListener(ReturnMainMenu);

        IAPManager.NoAdsPurch += RemoveNoAdsBtn;
        IAPManager.PurchErr += RemoveAddsErr;
        removeAdsBtn.onClick.AddListener(RemoveAdds);

    }

    void OnDisable()
    {
        // RemoveAllListeners also clears listeners set in the Inspector on these buttons.
        btnSettings.onClick.RemoveAllListeners();
        UserConfig.OnSoftCurrencyAmountChanged -= RenderSoftCurrency;
        btnHome.onClick.RemoveAllListeners();
        removeAdsBtn.onClick.RemoveAllListeners();

        IAPManager.NoAdsPurch -= RemoveNoAdsBtn;
        IAPManager.PurchErr -= RemoveAddsErr;
    }

	// Use this for initialization
	void Start () 
	{
		// The value is drawn once here because OnSoftCurrencyAmountChanged only fires on later
		// changes.
		RenderSoftCurrency ();
        // With an ads rate above 1, Home is raised by 100 local units, matching the OK button
        // offset in SettingsUI.
        if (ServiceFirebaseAnalytics.Instance.GetAdsRate() > 1)
        {
            btnHome.transform.localPosition += new Vector3(0, 100, 0);
        }

        if (PlayerPrefs.GetInt("ads_removed") == 1)
        {
            removeAdsBtn.gameObject.SetActive(false);
        }

    }

	[SerializeField]
	private GameObject settingsPanel;

	private void OpenSettings()
	{
		settingsPanel.SetActive (true);

        FirebaseAnalytics.SetCurrentScreen("Settings", "Table");
        AkSoundEngine.PostEvent("ButtonUI", this.gameObject);

        Crashlytics.Log("panel_settings_open");
    }

    private void RenderSoftCurrency()
    {
        this.txtSoftCurrency.text = MainRoot.Instance.userConfig.softCurrency.ToString();
    }

    public void ReturnMainMenu()
    {
		// Analytics and the click sound run after the scene load is requested, so they must not
		// depend on objects in the current scene.
		Preloader.Instance.LoadNewScene("Menu");

        FirebaseAnalytics.SetCurrentScreen("MainMenu", "Menu");
        AkSoundEngine.PostEvent("ButtonUI", this.gameObject);

        Crashlytics.Log("quit_world_cup_to_menu");
    }

    private void RemoveAdds()
    {
        AkSoundEngine.PostEvent("ButtonUI", this.gameObject);
        IAPManager.Instance.BuyNoAdds();

        ServiceFirebaseAnalytics.Instance.LogRemoveAdsClicked("wc_menu");
        ServiceGameAnalytics.Instance.LogRemoveAdsClicked("wc_menu");
    }

    private void RemoveNoAdsBtn()
    {
        removeAdsBtn.gameObject.SetActive(false);
    }

    [SerializeField]
    private PopUpUI popUp;
    
    private void RemoveAddsErr()
    {
        popUp.Open(Lean.Localization.LeanLocalization.GetTranslationText("CheckInternet"));
    }
}
