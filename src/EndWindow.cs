/*
 * Level-complete screen. ShowEndWindow fills in level, time and score, turns the score into stars,
 * records stars and score in GameData, and adjusts darkness by the change in stars. It then
 * unlocks the next level, fires achievements, saves, and reveals the stars one at a time. Its
 * buttons move on, repeat the level or return to level selection. Moving past the free levels
 * without the full version opens an unlock window, whose result comes back through callbacks
 * stored on GameData. Level changes fade out in real time before GameUI restarts play.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EndWindow : MonoBehaviour {

    public Text level;
    public Text time;
    public Text score;
    public AudioClip win_sound;
    /// <summary>
    /// One cached delay is reused for every star step.
    /// </summary>
    WaitForSeconds starDelay=new WaitForSeconds(0.5f);
    public GameObject[] stars;
    public GameObject background;
    public GameObject reset_darkness_window;
    GameUI ui;
    GameObject unlockLevelsWindow;

    void Awake()
    {
        ui=GetComponentInParent<GameUI>();
    }

    void Start()
    {
        reset_darkness_window.SetActive(false);
        background.SetActive(false);
    }

    void HideStars()
    {
        for(int i=0;i<stars.Length;i++)
            stars[i].SetActive(false);
    }

    IEnumerator ShowStars(int amount)
    {
        int currentStar=0;

        while(currentStar<amount)
        {
            stars[currentStar].SetActive(true);
            yield return starDelay;
            currentStar++;
        }

		// Shown only after the last star appears, and only while darkness is not yet defeated.
		if(!GameData.Instance.darknessDefeated)
        {
            reset_darkness_window.SetActive(true);
        }
    }

    public void ShowEndWindow(float game_time,int game_score)
    {
        background.SetActive(true);
        HideStars();

        AudioManager.Instance.PlaySound(win_sound);

        // The displayed level is 1-based, so index 0 shows "level 1".
        level.text="level "+(GameData.Instance.lastPlayedLevel+1).ToString();
		time.text=Functions.Timer(game_time);
        score.text=game_score.ToString();

        // The old star count is kept before it is overwritten so the darkness change is the
        // difference: 1 star before and 3 now reduces darkness by 2, and a worse result passes a
        // negative amount.
        GameData.Instance.previousStars=GameData.Instance.levelsStars[GameData.Instance.lastPlayedLevel];
        // Integer division by baseScore: with baseScore 100 a score of 250 gives 2 stars, and the
        // result is capped at the number of star objects.
        int stars=Mathf.Clamp(game_score/GameData.Instance.baseScore,0,this.stars.Length);
        GameData.Instance.levelsStars[GameData.Instance.lastPlayedLevel]=stars;
        // The score is overwritten every time, not kept as a best.
        GameData.Instance.levelsScores[GameData.Instance.lastPlayedLevel]=game_score;
        GameData.Instance.ReduceDarkness(GameData.Instance.levelsStars[GameData.Instance.lastPlayedLevel]-GameData.Instance.previousStars);
        GameData.Instance.IncreaseLastUnlockedLevel();

        if(GameData.Instance.lastPlayedLevel==0)
        {
			Functions.UnlockAchievement("ACHIEVEMENT_ID_FIRST_LEVEL");
        }

        if(GameData.Instance.AllLevelsCompleted())
        {
			Functions.UnlockAchievement("ACHIEVEMENT_ID_ALL_LEVELS");
        }

        LevelsInRowAchievement();
        ThemeUnlockingAchievement();

        GameData.Instance.SaveData();

        StartCoroutine(ShowStars(stars));
    }

	public void NextLevel()
	{
		// The next level index must be below freeLevels unless the full version is owned;
		// otherwise the unlock window is shown.
		if(GameData.Instance.lastPlayedLevel+1<GameData.Instance.freeLevels || GameData.Instance.fullVersion)
		{
			if(GameData.Instance.lastPlayedLevel<GameData.Instance.GameLevels-1)
			{
				GameData.Instance.lastPlayedLevel++;
		        // The theme follows from the level index: with 20 levels per theme, level 45 maps
		        // to 2, the third GameTheme value.
		        GameData.Instance.gameTheme=(GameTheme)(GameData.Instance.lastPlayedLevel/GameData.Instance.ThemeLevels);
		        StartCoroutine(Next());
			}
			else
			{
				// After the last level, play wraps to index 0 and returns to selection.
				GameData.Instance.lastPlayedLevel=0;
				LevelsSelection();
			}
		}
		else
		{
			ShowUnlockWindow();
		}
    }

    void ShowUnlockWindow()
    {
        if(unlockLevelsWindow)
            unlockLevelsWindow.SetActive(true);
        else
        {
            unlockLevelsWindow=(GameObject)Instantiate(Resources.Load("UnlockLevels"));
			Functions.ShowWindow(unlockLevelsWindow,transform);
        }

        // Callbacks are registered on GameData for the unlock window to invoke; each one clears
        // itself when it runs.
        GameData.Instance.UnlockLevels=UnlockLevels;
        GameData.Instance.CloseUnlocking=CloseUnlocking;
    }

    void UnlockLevels()
    {
        GameData.Instance.lastPlayedLevel++;
		GameData.Instance.gameTheme=(GameTheme)(GameData.Instance.lastPlayedLevel/GameData.Instance.ThemeLevels);
		StartCoroutine(Next());
        GameData.Instance.UnlockLevels=null;
        unlockLevelsWindow.SetActive(false);
    }

    void CloseUnlocking()
    {
        GameData.Instance.CloseUnlocking=null;
        unlockLevelsWindow.SetActive(false);
    }

    void ThemeUnlockingAchievement()
    {
        // Uses the count of completed levels, so with 20 levels per theme, finishing indices 19
        // through 38 all give theme 1; results outside 1 to 3 unlock nothing.
        int themeNumber=(GameData.Instance.lastPlayedLevel+1)/GameData.Instance.ThemeLevels;

        switch(themeNumber)
        {
		case(1):
			Functions.UnlockAchievement("ACHIEVEMENT_ID_THEME_1");
            break;
		case(2):
			Functions.UnlockAchievement("ACHIEVEMENT_ID_THEME_2");
            break;
		case(3):
			Functions.UnlockAchievement("ACHIEVEMENT_ID_THEME_3");
            break;
        }
    }

    void LevelsInRowAchievement()
    {
        // Only exact streak lengths of 5, 10 and 15 trigger achievements.
        switch(GameData.Instance.levelsInRow)
        {
		case(5):
			Functions.UnlockAchievement("ACHIEVEMENT_ID_ROW_5");
            break;
		case(10):
			Functions.UnlockAchievement("ACHIEVEMENT_ID_ROW_10");
            break;
		case(15):
			Functions.UnlockAchievement("ACHIEVEMENT_ID_ROW_15");
            break;
        }
    }

    IEnumerator Next()
    {
        // Waits for the real-time fade to finish before hiding the screen and restarting, so the
        // swap happens while the screen is faded out.
        yield return StartCoroutine(Fade.Instance.RealTimeFadeOut());
        background.SetActive(false);
        ui.StartGame(false);
    }

    public void RepeatLevel()
    {
        StartCoroutine(RepeatGame());
    }

    IEnumerator RepeatGame()
    {
        yield return StartCoroutine(Fade.Instance.RealTimeFadeOut());
        background.SetActive(false);
        ui.StartGame(true);
    }

    public void LevelsSelection()
    {
        ui.ExitGame();
    }
}
