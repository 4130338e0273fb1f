/*
 * Runs the settings panel: it toggles sound and music, signs in to or out of Google Play, opens
 * the language picker, starts the remove-ads purchase and closes the panel. Start subscribes to
 * the connection and purchase events and wires the buttons, and OnDestroy undoes both. Sound and
 * music state is kept in MainRoot.Instance.userConfig, while the Google button follows
 * Social.localUser.authenticated. Each toggle button shows its state by alpha: 1 when on, 0.5 when
 * off.
 */
using Firebase.Analytics;
using Fabric.Crashlytics;
using GooglePlayGames;
using Lean.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 
/// Attached to Settings UI Instance in MainMenu and /Game/World cup.
/// Do the settings related UI accessory things.
/// 
/// 20170827: Implements Customize Panel's Pickup Language Change backend
/// </summary>
public class SettingsUI : MonoBehaviour
{
    [SerializeField]
    private GameObject settingsPanel;

    [SerializeField]
    private Button soundBTN;
    [SerializeField]
    private Button musicBTN;
    [SerializeField]
    private Button playGamesBTN;
    [SerializeField]
    private Button okBTN;
    [SerializeField]
    private Button pickLanguageBTN;
    [SerializeField]
    private Button removeAdsBTN;

	[SerializeField]
	private GameObject customizationPanel;
	[SerializeField]
	private GameObject languagesPanel;
	[SerializeField]
    private PopUpUI popUp;
    [SerializeField]
    private List<Sprite> flags;

    void Start ()
    {
        // Subscriptions are added in Start and removed in OnDestroy, so they outlast the panel
        // being hidden and shown again.
        ServiceGooglePlay.OnGooglePlayConnected += UnfadeGoogleBtn;
        IAPManager.NoAdsPurch += RemoveNoAdsBtn;
        IAPManager.PurchErr += RemoveAddsErr;

        soundBTN.onClick.AddListener(ToggleSound);
        musicBTN.onClick.AddListener(ToggleMusic);
        playGamesBTN.onClick.AddListener(TogglePlayGames);
        okBTN.onClick.AddListener(ConfirmButtonPressed);
        pickLanguageBTN.onClick.AddListener (ShowLanguagesPanel);
        removeAdsBTN.onClick.AddListener (RemoveAdds);

        SwitchLanguageButtonSprite();

        // The Google button's starting look comes from the current sign-in state, because the
        // connected event only brightens it once a later sign-in succeeds.
        if (Social.localUser.authenticated) 
        {
            UnfadeGoogleBtn ();
        }
        else
        {
            FadeGoogleBtn ();
        }

        // When the saved setting is off, StopSFX is posted as well as dimming the icon, so the
        // sound engine matches the stored flag and not just the button.
        if (MainRoot.Instance.userConfig.isSound) 
        {
            soundBTN.GetComponent<Image> ().color = new Color (1, 1, 1, 1);
        } 
        else 
        {
            soundBTN.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            AkSoundEngine.PostEvent("StopSFX", gameObject);
        }

        if (MainRoot.Instance.userConfig.isMusic) 
        {
            musicBTN.GetComponent<Image> ().color = new Color (1, 1, 1, 1);
        } 
        else 
        {
            musicBTN.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            AkSoundEngine.PostEvent("StopMusic", gameObject);
        }

        // An ads rate above 1 moves the OK button up by 100 units in its parent's local space; it
        // is applied once, in Start.
        if (ServiceFirebaseAnalytics.Instance.GetAdsRate() > 1)
        {
            okBTN.transform.localPosition += new Vector3(0, 100, 0);
        }


		// PlayerPrefs.GetInt returns 0 for a missing key, so the button stays visible until
		// "ads_removed" has been stored as exactly 1.
		if (PlayerPrefs.GetInt ("ads_removed") == 1) 
		{
			removeAdsBTN.gameObject.SetActive (false);
		}

    }

    private void FadeGoogleBtn()
    {
        playGamesBTN.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
    }

    private void UnfadeGoogleBtn()
    {
        playGamesBTN.GetComponent<Image>().color = new Color(1, 1, 1, 1);
    }

    void OnDestroy ()
    {
        // The events are static, so without these removals they would keep calling handlers on a
        // destroyed object whose buttons are gone.
        ServiceGooglePlay.OnGooglePlayConnected -= UnfadeGoogleBtn;
        IAPManager.NoAdsPurch -= RemoveNoAdsBtn;
        IAPManager.PurchErr -= RemoveAddsErr;

        soundBTN.onClick.RemoveAllListeners();
        musicBTN.onClick.RemoveAllListeners();
        playGamesBTN.onClick.RemoveAllListeners();
        okBTN.onClick.RemoveAllListeners();
        pickLanguageBTN.onClick.RemoveAllListeners();
        removeAdsBTN.onClick.RemoveAllListeners ();
    }

    private void ConfirmButtonPressed()
    {
        settingsPanel.SetActive(false);

        // A null customizationPanel, as in a scene that does not assign one, falls through to the
        // "MainMenu" screen name, as does an inactive panel.
        if(customizationPanel != null && customizationPanel.activeSelf)
        {
            FirebaseAnalytics.SetCurrentScreen("Customize", "Menu");
        }
        else
        {
            FirebaseAnalytics.SetCurrentScreen("MainMenu", "Menu");
        }

        Crashlytics.Log("panel_settings_close");

        AkSoundEngine.PostEvent("ButtonUI", this.gameObject);
    }

    /// <summary>
    /// change sprite
    /// sound in user config (save permanence)
    /// work with AK Sound
    /// </summary>
    private void ToggleSound()
    {
        // The flag is flipped before the branch, so the branch reads the new state; for example,
        // sound on becomes off, the icon drops to alpha 0.5 and StopSFX is posted.
        MainRoot.Instance.userConfig.isSound = !MainRoot.Instance.userConfig.isSound;

        if (MainRoot.Instance.userConfig.isSound)
        {
            soundBTN.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            // The click sound is posted only when turning sound on, after it is enabled; turning
            // it off plays no click.
            AkSoundEngine.PostEvent("ButtonUI", this.gameObject);
            AkSoundEngine.PostEvent("PlaySFX", this.gameObject);
        }
        else
        {
            soundBTN.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            AkSoundEngine.PostEvent("StopSFX", this.gameObject);
        }

    }

    /// <summary>
    /// Mute all music related (BGM & means like click which involve music)
    /// </summary>
    private void ToggleMusic()
    {
        // The click is posted before the toggle, so it plays in both directions, unlike in
        // ToggleSound.
        AkSoundEngine.PostEvent("ButtonUI", this.gameObject);

        // toggle music state
        MainRoot.Instance.userConfig.isMusic = !MainRoot.Instance.userConfig.isMusic;


        // Still want to know turning to enable mute or unmute. 
        if (MainRoot.Instance.userConfig.isMusic)
        {
            // unmute
            musicBTN.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            AkSoundEngine.PostEvent("PlayMusic", this.gameObject);
        }
        else
        {
            // mute
            musicBTN.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            AkSoundEngine.PostEvent("StopMusic", this.gameObject);
        }
    }

    /// <summary>
    /// Fade half of the sprite
    /// show / call GPGS's login panel
    /// </summary>
    private void TogglePlayGames()
    {
        AkSoundEngine.PostEvent("ButtonUI", this.gameObject);

        // When signed out, Authenticate runs asynchronously and the callback sets the button
        // alpha, adding a localized popup on failure; when signed in, the sign-out and fade happen
        // at once.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    UnfadeGoogleBtn();
                }
                else
                {
                    FadeGoogleBtn();
                    popUp.Open(LeanLocalization.GetTranslationText("GooglePlayLoginFail"));
                }
            });
        }
        else
        {
            PlayGamesPlatform.Instance.SignOut();
            FadeGoogleBtn();
        }
    }

	private void ShowLanguagesPanel()
	{
		languagesPanel.SetActive (true);
    }

    /// <summary>
    /// change language flag picture for clear indication on the current language
    /// </summary>
    private void SwitchLanguageButtonSprite()
    {
        // The current language name selects a flag sprite by its name in flags, and any unlisted
        // language gets the "FlagGB" sprite. If no sprite in flags has that name, Find returns
        // null and the image is given no sprite. It runs only from Start.
        switch(LeanLocalization.CurrentLanguage)
        {
            case "English":
                pickLanguageBTN.transform.GetComponent<Image>().sprite = flags.Find((Sprite q) => q.name == "FlagGB");
                break;
            case "Russian":
                pickLanguageBTN.transform.GetComponent<Image>().sprite = flags.Find((Sprite q) => q.name == "FlagRussia");
                break;
            case "Italian":
                pickLanguageBTN.transform.GetComponent<Image>().sprite = flags.Find((Sprite q) => q.name == "FlagItaly");
                break;
            case "Spanish":
                pickLanguageBTN.transform.GetComponent<Image>().sprite = flags.Find((Sprite q) => q.name == "FlagSpain");
                break;
            case "German":
                pickLanguageBTN.transform.GetComponent<Image>().sprite = flags.Find((Sprite q) => q.name == "FlagGermany");
                break;
            case "French":
                pickLanguageBTN.transform.GetComponent<Image>().sprite = flags.Find((Sprite q) => q.name == "FlagFrance");
                break;
            case "Chinese":
                pickLanguageBTN.transform.GetComponent<Image>().sprite = flags.Find((Sprite q) => q.name == "FlagChina");
                break;
            case "Portuguese":
                pickLanguageBTN.transform.GetComponent<Image>().sprite = flags.Find((Sprite q) => q.name == "FlagPortugal");
                break;
            default:
                pickLanguageBTN.transform.GetComponent<Image>().sprite = flags.Find((Sprite q) => q.name == "FlagGB");
                break;
        }
    }

	/// <summary>
	/// Only the purchase is started here; the outcome arrives later through IAPManager.NoAdsPurch,
	/// which hides the button, or IAPManager.PurchErr, which shows a popup. The click is logged
	/// with source "settings" to both analytics services.
	/// </summary>
	private void RemoveAdds()
	{
		AkSoundEngine.PostEvent("ButtonUI", this.gameObject);
        IAPManager.Instance.BuyNoAdds();

        ServiceFirebaseAnalytics.Instance.LogRemoveAdsClicked("settings");
        ServiceGameAnalytics.Instance.LogRemoveAdsClicked("settings");
    }

    private void RemoveNoAdsBtn()
    {
        removeAdsBTN.gameObject.SetActive(false);
    }

    private void RemoveAddsErr()
    {
        // Every purchase error shows the same localized "CheckInternet" text, whatever caused it.
        popUp.Open (LeanLocalization.GetTranslationText ("CheckInternet"));
    }
}
