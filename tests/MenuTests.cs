/*
 * Drives the main menu through the fixture's scripted commands and checks what the player would
 * see, hear and have saved. Host.Start relaunches the menu, Do runs button calls, waits, slider
 * moves and key presses in the given order, and output collects logged messages such as sign-in,
 * sound and URL lines. Data holds the saved counters and settings that carry over between
 * relaunches, which is what several tests rely on.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Fixture
{
    [Fact]
    public void AEDatabaseReadsBackPrefixValuesAndArrays()
    {
        // The colour variable falls back to white, so its green reads 1 before anything is stored,
        // while Exists still reports false.
        AEDatabase._PrefixVar<Vector3> positions = AEDatabase._PrefixVarVector3("pos");
        AEDatabase._PrefixVar<Color> colors = AEDatabase._PrefixVarColor("tint", Color.white);
        Assert.False(positions.Exists("a"));
        Assert.Equal(1f, colors["a"].g);
        positions["a"] = new Vector3(1, 2, 3);
        colors["a"] = new Color(0.5f, 0.25f, 0, 1);
        // The int array must come back in the same order with its zero kept.
        AEDatabase.SetIntArray("stars", new[] { 3, 0, 2 });

        Assert.True(positions.Exists("a") && colors.Exists("a"));
        Assert.Equal(3f, positions["a"].z);
        Assert.Equal(0.25f, colors["a"].g);
        Assert.Equal(new[] { 3, 0, 2 }, AEDatabase.GetIntArray("stars"));
    }

    [Fact]
    public void MenuStartsWithFadeMusicSignInAndTutorialOnlyOnFirstLaunch()
    {
        AudioSource music = Find<MusicManager>().GetComponent<AudioSource>();
        Assert.Equal("menu", music.clip.name);
        Assert.True(music.isPlaying && music.loop);
        Assert.Contains("sign-in: no service here", output.ToString());
        Assert.True(Shown("Tutorial"));
        // The first launch leaves the counter at 0, and the tutorial shows only then.
        Assert.Equal(0, Data.gameLaunchCounter);
        Do("wait 1.1");
        Assert.Equal(0f, Find<Fade>().GetComponent<Image>().color.a);

        // Each relaunch adds one, so two starts after the first launch give 2.
        Host.Start();
        Host.Start();
        Assert.False(Shown("Tutorial"));
        Assert.Equal(2, Data.gameLaunchCounter);
        // Going to the levels and back to the menu must not count as a launch.
        Do("MainMenu.StartGame", "wait 1.1", "LevelsSelection.BackToMenu", "wait 1.1");
        Assert.Equal(2, Data.gameLaunchCounter);
    }

    [Fact]
    public void RateWindowOpensOnceAfterThreeLaunchesAndTenMinutes()
    {
        for (int run = 0; run < 3; run++)
            Host.Start();
        Assert.Equal(3, Data.gameLaunchCounter);
        // The threshold is 600 seconds, so 599 must not open the window. The value is saved before
        // the relaunch because the check happens at start.
        Data.timeSpendInGame = 599;
        Data.SaveData();
        Host.Start();
        Assert.False(Shown("RateWindow"));

        Data.timeSpendInGame = 600;
        Data.SaveData();
        Host.Start();
        Assert.True(Shown("RateWindow"));
        // After the window has shown once, a later launch must not show it again.
        Host.Start();
        Assert.False(Shown("RateWindow"));
    }

    [Fact]
    public void RateWindowAsksTwiceThenOpensTheStorePage()
    {
        for (int run = 0; run < 3; run++)
            Host.Start();
        Data.timeSpendInGame = 600;
        Data.SaveData();
        Host.Start();
        Animator window = Find<RateWindow>().GetComponent<Animator>();
        Assert.True(window.GetBool("show"));

        // The first positive press only relabels the negative button, and the second opens the
        // store page and hides the window.
        Do("RateWindow.PositiveButton");
        Assert.Equal("No, thanks", Find<Text>("NegativeButton").text);
        Do("RateWindow.PositiveButton");
        Assert.Contains("OpenURL market://details?id=" + Application.identifier, output.ToString());
        Assert.False(window.GetBool("show"));
    }

    [Fact]
    public void SettingsChangeAndKeepVolumesAndQuality()
    {
        Do("wait 2.1", "MainMenu.ShowSettings true", "MenuSettings.ShowGameSettings true");
        Assert.False(Shown("StartButtons"));
        Do("slider Music 0.3", "slider Quality 3");
        Assert.Equal(0.3f, Find<MusicManager>().GetComponent<AudioSource>().volume);

        // The slider values must survive a relaunch through the saved data.
        Host.Start();
        Do("MainMenu.ShowSettings true", "MenuSettings.ShowGameSettings true");
        Assert.Equal(0.3f, Find<Slider>("Music").value);
        Assert.Equal(3f, Find<Slider>("Quality").value);
        Assert.Equal(3, Data.qualityLevel);
    }

    [Fact]
    public void ButtonClickPlaysTheButtonSoundAtTheAudioVolume()
    {
        // The click sound takes the Audio slider value, not the Music one.
        Do("MainMenu.ShowSettings true", "MenuSettings.ShowGameSettings true", "slider Audio 0.5", "GameButton.Click");
        Assert.Contains("sound click at volume 0.5", output.ToString());
    }

    [Fact]
    public void CreditsWaitTwoSecondsThenScroll()
    {
        // At 1.5 seconds the credits are still at the top (y = 1). One second later, scrolling has
        // started.
        Do("MainMenu.ShowSettings true", "MenuSettings.ShowCredits true", "wait 1.5");
        ScrollRect credits = Find<ScrollRect>("Credits");
        Assert.Equal(1f, credits.normalizedPosition.y);
        Do("wait 1");
        Assert.True(credits.normalizedPosition.y < 1f);
    }

    [Fact]
    public void EscapeQuitsOnlyWhileTheMainMenuShows()
    {
        // Escape is ignored while settings are open. After a relaunch the main menu shows and
        // Escape quits.
        Do("MainMenu.ShowSettings true", "key Escape");
        Assert.False(Engine.quit);
        Do("MenuSettings.ShowAchievements");
        Assert.Contains("no service to show achievements", output.ToString());

        Host.Start();
        Do("key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void PageButtonOpensThePageAndStartLoadsTheLevels()
    {
        Do("MainMenu.AeButton");
        Assert.Contains("OpenURL http://facebook.com/", output.ToString());
        // The scene switches between 0.5 and 1.1 seconds after the start press.
        Do("MainMenu.StartGame", "wait 0.5");
        Assert.Equal("Menu", Engine.scene);
        Do("wait 0.6");
        Assert.Equal("Levels", Engine.scene);
    }
}
