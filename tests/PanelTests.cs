/*
 * Drives the menu panels through clicks and commands on the test host. It covers the settings
 * panel with its toggles, failing services and language flag, the in-match coin panel, the
 * play-off scroll and the language font. Alpha reads a settings button's image alpha: 1 marks a
 * setting that is on, and 0.5 one that is off or unavailable.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests : SceneTest
{
    private static SettingsUI Settings
    {
        get { return Find<SettingsUI>(); }
    }

    private static string PopUp(MonoBehaviour panel)
    {
        return Scenes.Get<TMPro.TextMeshProUGUI>(Scenes.Get<PopUpUI>(panel, "popUp"), "text").text;
    }

    private static float Alpha(string button)
    {
        return Scenes.Get<Button>(Settings, button).GetComponent<Image>().color.a;
    }

    [Fact]
    public void SettingsPanelTogglesSoundAndMusicFailsSignInAndAnswersUnpaid()
    {
        Start("worldcup");
        Program.Click("btnSettings");
        Assert.Equal(1f, Alpha("soundBTN"));
        Assert.Equal(0.5f, Alpha("playGamesBTN"));

        Program.Click("soundBTN");
        Assert.False(Save.isSound);
        Assert.Equal(0.5f, Alpha("soundBTN"));
        Program.Click("musicBTN");
        Assert.False(Save.isMusic);
        Assert.Equal(0.5f, Alpha("musicBTN"));
        Program.Click("musicBTN");
        Assert.True(Save.isMusic);
        Assert.Equal(1f, Alpha("musicBTN"));

        Program.Click("playGamesBTN");
        // Sign-in and purchase both fail here, and each failure is reported in the panel's popup
        // while the remove-ads button stays shown.
        Assert.Equal("Could not sign in to Google Play Games", PopUp(Settings));
        Program.Click("removeAdsBTN");
        Assert.Equal("Purchase failed. Check your internet connection.", PopUp(Settings));
        Assert.True(Shown(Settings, "removeAdsBTN"));
        Assert.Equal("FlagGB", Scenes.Get<Button>(Settings, "pickLanguageBTN").GetComponent<Image>().sprite.name);

        Program.Click("okBTN");
        Assert.False(Settings.gameObject.activeSelf);
        Program.Click("btnSettings");
        // Reopening keeps the toggled state, so the second sound click turns sound back on.
        Program.Click("soundBTN");
        Assert.True(Save.isSound);

        // The third argument of Start picks the language, which the flag follows.
        Start("worldcup", 1, "Chinese");
        Program.Click("btnSettings");
        Assert.Equal("FlagChina", Scenes.Get<Button>(Settings, "pickLanguageBTN").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void InMatchPanelFollowsTheCoinsAndGoesHome()
    {
        WriteSave(c => c.softCurrency = 7);
        Start("worldcup");
        var panel = Find<WCMainPanel>();
        Assert.Equal("7", Text(panel, "txtSoftCurrency"));
        Save.softCurrency = 42;
        // The coin text follows Save.softCurrency without any click.
        Assert.Equal("42", Text(panel, "txtSoftCurrency"));
        Program.Click("btnHome");
        Assert.Equal("Menu", Host.LoadedScene);
    }

    [Fact]
    public void PlayOffScrollMovesOneStepForASwipeButNotForAShortDrag()
    {
        Start("table");
        ScrollRect rect = Scenes.Get<ScrollRect>(Find<WCPlayOffScroll>(), "scroll");
        Program.Run(new[] { "moveto", "2" });
        // One swipe moves one step of 0.25: a drag of -300 goes from 0.25 to 0.5, one of 50 does
        // nothing, and 300 comes back.
        Assert.Equal(0.25f, rect.horizontalNormalizedPosition);
        Program.Run(new[] { "drag", "-300" });
        Wait(1f);
        Assert.Equal(0.5f, rect.horizontalNormalizedPosition, 3);
        Program.Run(new[] { "drag", "50" });
        Wait(1f);
        Assert.Equal(0.5f, rect.horizontalNormalizedPosition, 3);
        Program.Run(new[] { "drag", "300" });
        Wait(1f);
        Assert.Equal(0.25f, rect.horizontalNormalizedPosition, 3);
    }

    [Fact]
    public void SwitchFontsGivesATextTheFontOfTheLanguage()
    {
        Start("worldcup", 1, "Chinese");
        Assert.Equal("Chinese", GameObject.Find("Title").GetComponent<TMPro.TextMeshProUGUI>().font.name);
    }
}
