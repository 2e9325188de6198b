/*
 * Drives the level picker scene and checks where its strip is centred, which level counts as last
 * played, the background sprite, the purchase window, the quality setting on leaving, and the
 * darkness meter and its window. Positions are checked with Centred, which turns a level index
 * into the strip offset expected for it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelsTests : Fixture
{
    /// <summary>
    /// The strip's x offset says which level is centred.
    /// </summary>
    static float StripX { get { return Find<LevelsView>().view_content.anchoredPosition.x; } }

    /// <summary>
    /// Each level is 220 wide, so level n is centred at x = -220·n, give or take 1; level 45 gives
    /// -9900.
    /// </summary>
    static void Centred(int level) { Assert.InRange(StripX, -level * 220f - 1, -level * 220f + 1); }

    [Fact]
    public void PickerCentresTheLastPlayedLevelAndFollowsDrags()
    {
        Data.lastUnlockedLevel = Data.lastPlayedLevel = 45;
        ToLevels();
        Centred(45);
        // Picker objects are named from 1, so "Level 46" is index 45.
        Assert.True(Shown("Level 46") && Find<LevelSelector>("Level 46").highlight.activeSelf);
        Assert.Equal("sea", Find<LevelsSelection>().background.sprite.name);

        // A drag of 4400 is 20 levels of 220, taking index 45 to 25; the background and
        // lastPlayedLevel follow the centred level.
        Do("drag 4400", "wait 2");
        Centred(25);
        Assert.Equal("mountains", Find<LevelsSelection>().background.sprite.name);
        Assert.Equal(25, Data.lastPlayedLevel);

        // Past the last level it snaps to the last one, which is locked and so not selected.
        Do("drag -100000", "wait 2");
        // Level 80 is highlighted though locked; lastPlayedLevel stays at 25 because a locked
        // level is not selected.
        Centred(79);
        Assert.True(Find<LevelSelector>("Level 80").highlight.activeSelf);
        Assert.Equal(25, Data.lastPlayedLevel);
    }

    [Fact]
    public void FreeLevelSilencesTheMusicAndLoadsTheGame()
    {
        ToLevels();
        // 0.6 s after starting, the music volume is expected to be 0, and the scene is expected to
        // be Game after another 0.5 s.
        Do("wait 1", "LevelsSelection.StartGame", "wait 0.6");
        Assert.Equal(0f, Find<MusicManager>().GetComponent<AudioSource>().volume);
        Do("wait 0.5");
        Assert.Equal("Game", Engine.scene);
    }

    [Fact]
    public void UnpaidPurchaseKeepsLevelsPastTheFreeOnesClosed()
    {
        Data.lastUnlockedLevel = Data.lastPlayedLevel = 10;
        ToLevels();
        // With 10 levels unlocked, index 10 lies past the free ones, so starting it opens the
        // unlock window; an unpaid purchase leaves it open in the Levels scene.
        Do("LevelsSelection.StartGame", "UnlockLevelsWindow.Buy", "wait 1.1");
        Assert.Contains("store: full_version not paid", output.ToString());
        Assert.True(Shown("UnlockLevels"));
        Assert.False(Data.fullVersion);
        Assert.Equal("Levels", Engine.scene);

        Do("UnlockLevelsWindow.Close", "wait 2");
        Assert.False(Shown("UnlockLevels"));
        // Closing the window moves the picker back to index 9, the last free level, and centres it
        // there.
        Assert.Equal(9, Data.lastPlayedLevel);
        Centred(9);
    }

    [Fact]
    public void PaidPurchaseSetsTheFullVersionAndLoadsTheGame()
    {
        Data.lastUnlockedLevel = Data.lastPlayedLevel = 10;
        ToLevels();
        StoreStandIn.answerPaid = true;
        Do("LevelsSelection.StartGame", "UnlockLevelsWindow.Buy", "wait 1.1");
        Assert.True(Data.fullVersion);
        Assert.Equal("Game", Engine.scene);
    }

    [Fact]
    public void BackToMenuAppliesTheQualityLevel()
    {
        Data.qualityLevel = 3;
        ToLevels();
        Do("LevelsSelection.BackToMenu", "wait 1.1");
        // A stored quality level of 3 is expected to show as 5 in QualitySettings.
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        Assert.Equal("Menu", Engine.scene);
    }

    [Fact]
    public void FullDarknessOpensTheWindowWhoseCloseResetsProgress()
    {
        Data.lastUnlockedLevel = Data.lastPlayedLevel = 30;
        Data.levelsStars[3] = 2;
        ToLevels();
        // Raising darkness by 100 fills the meter to its maximum of 20, which opens the darkness
        // window.
        Data.ReduceDarkness(-100);
        Do("wait 0.1");
        Assert.Equal(20f, Find<Slider>("Darkness").value);
        Assert.True(Shown("DarknessWindow"));

        Do("DarknessWindow.CloseWindow", "wait 2");
        Assert.False(Shown("DarknessWindow"));
        // A zero sum means that the unlocked level, the played level and the stars of index 3 were
        // all reset.
        Assert.Equal(0, Data.lastUnlockedLevel + Data.lastPlayedLevel + Data.levelsStars[3]);
        Assert.Equal(0f, Data.Darkness);
        Centred(0);
    }

    [Fact]
    public void DefeatedDarknessHidesTheMeter()
    {
        Data.darknessDefeated = true;
        ToLevels();
        Assert.False(Shown("Darkness"));
    }
}
