using UnityEngine;
using System.Collections;

/// <summary>
/// The Game scene's canvas, parent of the end, out-of-moves and pause windows.
/// </summary>
public class GameUI : MonoBehaviour {

    public GameObject outOfMovesWindow;
    public GameObject pauseWindow;

    void Start()
    {
        MusicManager.Instance.PlayBackgroundMusic(true);
        StartGame(false);
    }

    void Update()
    {
        // Scaled time, so the pause does not count.
        GameData.Instance.timeSpendInGame += Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Pause(true);
        }
    }

    /// <summary>Deals the board for lastPlayedLevel; a repeat breaks the run of levels won in a row.</summary>
    public void StartGame(bool repeat)
    {
        if (repeat)
        {
            GameData.Instance.levelsInRow = 0;
        }
        // Defeated once every level is cleared, so the finale of the last level still shows.
        GameData.Instance.darknessDefeated = GameData.Instance.AllLevelsCompleted();

        outOfMovesWindow.SetActive(false);
        pauseWindow.SetActive(false);
        GameManager.Instance.StartGame(GameData.Instance.lastPlayedLevel);

        StartCoroutine(Fade.Instance.FadeIn());
    }

    public void Pause(bool pause)
    {
        pauseWindow.SetActive(pause);
    }

    public void ExitGame()
    {
        StartCoroutine(LoadLevels());
    }

    IEnumerator LoadLevels()
    {
        GameData.Instance.darknessDefeated = GameData.Instance.AllLevelsCompleted();
        GameData.Instance.SaveData();

        yield return StartCoroutine(Fade.Instance.RealTimeFadeOut());

        Functions.LoadLevels();
    }
}
