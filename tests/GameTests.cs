/*
 * Plays the Game scene through the fixture's host commands and checks the outcomes in GameData, in
 * the shown objects and in the logged console text. The checks cover dealing, clicking rules, the
 * end window and its stars, running out of moves, pausing and the last level. Several tests set
 * brick types or GameData fields directly before clicking, to force a known board or a known
 * progress state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Fixture
{
    /// <summary>
    /// Selection is read from the brick material's blue channel, so any value below 1 counts as
    /// selected.
    /// </summary>
    static bool Selected(Brick brick) { return brick.GetComponent<MeshRenderer>().material.color.b < 1; }

    static string TextOf(string name) { return Find<Text>(name).text; }

    [Fact]
    public void BoardIsDealtInPairsWhileMusicTimeAndDarknessRun()
    {
        ToGame();
        Brick[] bricks = Bricks();
        // The deal is expected to have 34 bricks named in index order, and every type appears an
        // even number of times so the board can be cleared in pairs.
        Assert.Equal(34, bricks.Length);
        Assert.Equal("Brick 33", bricks[33].gameObject.name);
        Assert.All(bricks.GroupBy(b => b.type), g => Assert.Equal(0, g.Count() % 2));
        // The music source is the first AudioSource that has a clip; in the game scene its clip
        // name starts with "game" and it does not loop.
        AudioSource music = Find<MusicManager>().GetComponents<AudioSource>().First(a => a.clip);
        Assert.StartsWith("game", music.clip.name);
        Assert.False(music.loop);

        float darkness = Data.Darkness, played = Data.timeSpendInGame;
        Do("wait 3");
        // Three seconds of play are expected to raise darkness by 0.1, checked to two decimals,
        // and play time by 3, checked to one.
        Assert.Equal(darkness + 0.1f, Data.Darkness, 2);
        Assert.Equal(played + 3, Data.timeSpendInGame, 1);
    }

    [Fact]
    public void ClicksSelectReleaseMoveAndRemoveOnlyFreeBricks()
    {
        ToGame();
        Brick[] b = Bricks();
        // Free: row ends, and what nothing lies on; blocked: both sides taken, or covered.
        Assert.True(b[0].enabled && b[6].enabled && b[24].enabled && b[32].enabled);
        Assert.False(b[1].enabled || b[7].enabled || b[25].enabled);
        // Bricks 0 and 32 are made a pair and brick 33 another type, so clicking 33 after 0 moves
        // the selection instead of removing anything.
        b[0].type = b[32].type = 7;
        b[33].type = 8;

        Do("click Brick 1");
        Assert.False(Selected(b[1]));
        Do("click Brick 0");
        Assert.True(Selected(b[0]));
        Do("click Brick 0");
        Assert.False(Selected(b[0]));
        Do("click Brick 0", "click Brick 33");
        Assert.True(!Selected(b[0]) && Selected(b[33]));
        Do("click Brick 32", "click Brick 0");
        // Removed bricks are destroyed and so read as false; brick 1 becomes free once its row
        // neighbour 0 is gone.
        Assert.False(b[0] || b[32]);
        Assert.True(b[1].enabled);
    }

    [Fact]
    public void ClearedBoardShowsTheEndWindowAndStoresTheLevel()
    {
        ToGame();
        PlayLevel();
        Assert.Equal("level 1", TextOf("LevelText"));
        // The pattern accepts only 0:00 to 0:09, so the level must be cleared in under ten seconds
        // of game time.
        Assert.Matches(@"^0:0\d$", TextOf("TimeText"));
        int score = int.Parse(TextOf("ScoreText"));
        Assert.Equal(3, Data.levelsStars[0]);
        Assert.Equal(score, Data.levelsScores[0]);
        Assert.Equal(1, Data.lastUnlockedLevel);
        Assert.Equal(1, Data.levelsInRow);
        Assert.Contains("ACHIEVEMENT_ID_FIRST_LEVEL", output.ToString());

        // Stars appear one after another: only the first right away, the third after 1.6 s. The
        // darkness window then closes on its own within 4.1 s.
        Assert.True(Shown("Star 1") && !Shown("Star 2"));
        Do("wait 1.6");
        Assert.True(Shown("Star 3"));
        Assert.Equal("Incredible! You are indeed a knight of light!", TextOf("ResetDarknessWindow"));
        Do("wait 4.1");
        Assert.False(Shown("ResetDarknessWindow"));
    }

    [Fact]
    public void StarsAreCappedAndDarknessChangesByTheStarsGained()
    {
        ToGame();
        // Darkness is raised first so that a drop is visible. 5200 points give 3 stars and 1500
        // give 1. After the second call darkness ends 1 below the start, not 4 below.
        Data.ReduceDarkness(-10);
        float darkness = Data.Darkness;
        EndWindow end = Find<EndWindow>();
        end.ShowEndWindow(30, 5200);
        Assert.Equal(3, Data.levelsStars[0]);
        Assert.Equal(darkness - 3, Data.Darkness, 3);

        end.ShowEndWindow(30, 1500);
        Assert.Equal(1, Data.levelsStars[0]);
        Assert.Equal(darkness - 1, Data.Darkness, 3);
        Do("wait 0.6");
        // With a single star, no darkness window is expected after 0.6 s.
        Assert.False(Shown("ResetDarknessWindow"));
    }

    [Fact]
    public void NoFreePairOpensOutOfMovesAndRestarts()
    {
        ToGame();
        for (int round = 0; round < 2; round++)
        {
            Data.levelsInRow = 4;
            Brick[] b = Bricks();
            // Giving each brick its own ID as type leaves only bricks 0 and 32 as a pair, so
            // removing them leaves no move.
            foreach (Brick brick in b)
                brick.type = brick.brickID;
            b[32].type = 0;
            Do("click Brick 0", "click Brick 32");
            Assert.True(Shown("OutOfMovesWindow"));
            Assert.Equal(0, Data.levelsInRow);
            // The first round waits for the window to close by itself, the second presses restart;
            // both must deal a fresh 34 bricks.
            Do(round == 0 ? "wait 4.1" : "OutOfMovesWindow.RestartGame");
            Assert.False(Shown("OutOfMovesWindow"));
            Assert.Equal(34, Bricks().Length);
        }
        Assert.Contains("sound loose", output.ToString());
    }

    [Fact]
    public void PauseStopsTimeAndGoesOnRepeatsOrLeaves()
    {
        ToGame();
        Do("key Escape");
        Assert.True(Shown("PauseWindow"));
        float darkness = Data.Darkness, played = Data.timeSpendInGame;
        // While paused, a second of waiting must change neither darkness nor play time.
        Do("wait 1");
        Assert.Equal(darkness, Data.Darkness);
        Assert.Equal(played, Data.timeSpendInGame);
        Do("PauseWindow.Close");
        Assert.False(Shown("PauseWindow"));

        Brick first = Bricks()[0];
        Do("GameUI.Pause true", "PauseWindow.Repeat", "wait 1.1");
        // Repeat reloads the board, so the old first brick is destroyed and reads as false; the
        // time scale is back at 1 after a pause.
        Assert.False(first || Shown("PauseWindow"));
        Assert.Equal(1f, Time.timeScale);

        Do("GameUI.Pause true", "PauseWindow.BackToLevels", "wait 1.1");
        Assert.Equal("Levels", Engine.scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EndWindowPlaysNextRepeatsUnlocksOrLeaves()
    {
        ToGame();
        PlayLevel();
        Do("EndWindow.NextLevel", "wait 1.1");
        Assert.Equal(1, Data.lastPlayedLevel);
        Assert.False(Shown("EndBackground"));
        PlayLevel();
        Do("EndWindow.RepeatLevel", "wait 1.1");
        Assert.Equal(1, Data.lastPlayedLevel);
        Assert.Equal(0, Data.levelsInRow);

        // Without the full version, NextLevel after level index 9 opens the unlock window instead
        // of loading a level.
        Data.lastPlayedLevel = 9;
        PlayLevel();
        Do("EndWindow.NextLevel");
        Assert.True(Shown("UnlockLevels"));
        Do("UnlockLevelsWindow.Close", "EndWindow.LevelsSelection", "wait 1.1");
        Assert.Equal(9, Data.lastPlayedLevel);
        Assert.Equal("Levels", Engine.scene);
    }

    [Fact]
    public void LastLevelShowsTheFinaleDefeatsTheDarknessAndGoesBackToThePicker()
    {
        // Level index 79 is the last. The earlier levels get scores and the full version is set so
        // that playing it reaches the finale.
        Data.fullVersion = true;
        Data.lastUnlockedLevel = Data.lastPlayedLevel = 79;
        for (int level = 0; level < 79; level++)
            Data.levelsScores[level] = 1000;
        ToGame();
        PlayLevel();
        Do("wait 1.6");
        // The window text holds a line break after a space, which is removed before comparing.
        Assert.Equal("You saved the world! Best hero ever!", TextOf("ResetDarknessWindow").Replace(" \n", " "));

        Do("EndWindow.NextLevel", "wait 1.1");
        Assert.Equal("Levels", Engine.scene);
        Assert.Equal(0, Data.lastPlayedLevel);
        Assert.True(Data.darknessDefeated);
        Assert.False(Shown("Darkness"));
    }
}
