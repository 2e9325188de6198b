using UnityEngine;
using System;

/// <summary>
/// The game's state for the whole run, kept through AEDatabase. Settings and flags are written as
/// they change; progress, play time and darkness are written by SaveData.
/// </summary>
public class GameData
{
    private static GameData instance;
    public static GameData Instance
    {
        get
        {
            if (instance == null)
                Load();
            return instance;
        }
    }

    /// <summary>Reads the stored state anew; the start calls it once a run.</summary>
    public static void Load()
    {
        instance = new GameData();
    }

    public readonly int ThemeLevels = 20;
    public readonly int GameLevels = 80;
    public readonly int freeLevels = 10;
    public readonly int baseScore = 1000;
    public readonly float maxDarkness = 20f;

    public bool inMainMenu;
    public bool backFromGame;
    public GameTheme gameTheme;
    public int previousStars;

    public int lastPlayedLevel;
    public int lastUnlockedLevel;
    public int levelsInRow;
    public int[] levelsStars;
    public int[] levelsScores;
    public float timeSpendInGame;
    public float Darkness { get; private set; }

    // Set by the window that opens the unlock prompt or the darkness window, called by that window.
    public Action UnlockLevels;
    public Action CloseUnlocking;
    public Action CloseWindow;

    private bool launched;

    private GameData()
    {
        levelsStars = LoadLevels("levelsStars");
        levelsScores = LoadLevels("levelsScores");
        lastPlayedLevel = AEDatabase.GetInt("lastPlayedLevel");
        lastUnlockedLevel = AEDatabase.GetInt("lastUnlockedLevel");
        levelsInRow = AEDatabase.GetInt("levelsInRow");
        timeSpendInGame = AEDatabase.GetFloat("timeSpendInGame");
        Darkness = AEDatabase.GetFloat("darkness");
        gameTheme = (GameTheme)(lastPlayedLevel / ThemeLevels);
    }

    int[] LoadLevels(string name)
    {
        int[] stored = AEDatabase.GetIntArray(name);
        return stored.Length == GameLevels ? stored : new int[GameLevels];
    }

    public float musicVolume { get { return AEDatabase.GetFloat("musicVolume", 1f); } set { AEDatabase.SetFloat("musicVolume", value); } }
    public float audioVolume { get { return AEDatabase.GetFloat("audioVolume", 1f); } set { AEDatabase.SetFloat("audioVolume", value); } }
    public int qualityLevel { get { return AEDatabase.GetInt("qualityLevel", 1); } set { AEDatabase.SetInt("qualityLevel", value); } }
    public int gameLaunchCounter { get { return AEDatabase.GetInt("gameLaunchCounter"); } private set { AEDatabase.SetInt("gameLaunchCounter", value); } }
    public bool tutorialDisplayed { get { return AEDatabase.GetBool("tutorialDisplayed"); } set { AEDatabase.SetBool("tutorialDisplayed", value); } }
    public bool rateWindowVisible { get { return AEDatabase.GetBool("rateWindowVisible"); } set { AEDatabase.SetBool("rateWindowVisible", value); } }
    public bool darknessDefeated { get { return AEDatabase.GetBool("darknessDefeated"); } set { AEDatabase.SetBool("darknessDefeated", value); } }

    /// <summary>Set only by a paid purchase.</summary>
    public bool fullVersion { get { return AEDatabase.GetBool("fullVersion"); } set { AEDatabase.SetBool("fullVersion", value); } }

    public void SaveData()
    {
        AEDatabase.SetIntArray("levelsStars", levelsStars);
        AEDatabase.SetIntArray("levelsScores", levelsScores);
        AEDatabase.SetInt("lastPlayedLevel", lastPlayedLevel);
        AEDatabase.SetInt("lastUnlockedLevel", lastUnlockedLevel);
        AEDatabase.SetInt("levelsInRow", levelsInRow);
        AEDatabase.SetFloat("timeSpendInGame", timeSpendInGame);
        AEDatabase.SetFloat("darkness", Darkness);
    }

    /// <summary>Counts one launch a run, however often the menu opens.</summary>
    public void LaunchGame()
    {
        if (!launched)
        {
            launched = true;
            gameLaunchCounter++;
        }
    }

    public void GooglePlayLogin()
    {
        Social.localUser.Authenticate(success => { });
    }

    /// <summary>Lowers the darkness by amount; a negative amount raises it. Kept within 0 and maxDarkness.</summary>
    public void ReduceDarkness(float amount)
    {
        Darkness = Mathf.Clamp(Darkness - amount, 0, maxDarkness);
    }

    public void IncreaseLastUnlockedLevel()
    {
        if (lastPlayedLevel == lastUnlockedLevel && lastUnlockedLevel < GameLevels - 1)
            lastUnlockedLevel++;
    }

    public bool AllLevelsCompleted()
    {
        return Array.TrueForAll(levelsScores, score => score > 0);
    }

    /// <summary>Puts progress back to the start; settings, launches, play time and the purchase stay.</summary>
    public void ResetGame()
    {
        levelsStars = new int[GameLevels];
        levelsScores = new int[GameLevels];
        lastPlayedLevel = lastUnlockedLevel = levelsInRow = 0;
        gameTheme = GameTheme.jungle;
        Darkness = 0;
        darknessDefeated = false;
        SaveData();
    }
}
