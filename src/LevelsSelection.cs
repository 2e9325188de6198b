/*
 * Runs the level selection screen: it fades in, plays the menu track and shows the theme
 * background of the last played level. Starting a level beyond the free ones without the full
 * version opens a reused unlock window, whose outcome comes back through callbacks stored on
 * GameData; otherwise it fades out and loads the game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LevelsSelection : MonoBehaviour {

    public Image background;
    public Sprite[] backgrounds;
    private int background_index;

    private GameObject unlockLevelsWindow;
    private LevelsView levels;

    void Awake()
    {
        levels = GetComponentInChildren<LevelsView>();
    }

    void Start () {
        MusicManager.Instance.PlayBackgroundMusic (false);

        StartCoroutine(Fade.Instance.FadeIn ());

        // Integer division maps a level to its theme background, for example level 45 with 20
        // levels per theme gives background 2.
        ChangeBackground (GameData.Instance.lastPlayedLevel/GameData.Instance.ThemeLevels);
    }

    public void BackToMenu()
    {
        StartCoroutine (LoadMenu ());
    }

    IEnumerator LoadMenu()
    {
        if (QualitySettings.GetQualityLevel () != GameData.Instance.qualityLevel+2) {
            QualitySettings.SetQualityLevel (GameData.Instance.qualityLevel+2);
        }

        yield return StartCoroutine(Fade.Instance.FadeOut ());

        Functions.LoadMenu ();
    }

    public void StartGame()
    {
        if (GameData.Instance.lastPlayedLevel < GameData.Instance.freeLevels || GameData.Instance.fullVersion) {
            StartCoroutine (LoadGame ());
        } else {
            ShowUnlockWindow ();
        }
    }

    IEnumerator LoadGame()
    {
        MusicManager.Instance.Silence ();

        yield return StartCoroutine(Fade.Instance.FadeOut ());

        Functions.LoadGame ();
    }

    #region UnlockLevels

    void ShowUnlockWindow()
    {
        if (unlockLevelsWindow) {
            unlockLevelsWindow.SetActive (true);
        } else {
            unlockLevelsWindow = Instantiate (Resources.Load<GameObject> ("UnlockLevels"));
            Functions.ShowWindow (unlockLevelsWindow, transform);
        }

        // The callbacks are registered again on every show, because each handler clears its own
        // one after use.
        GameData.Instance.UnlockLevels = UnlockLevels;
        GameData.Instance.CloseUnlocking = CloseUnlocking;
    }

    void UnlockLevels()
    {
        StartCoroutine (LoadGame ());
        GameData.Instance.UnlockLevels = null;
        unlockLevelsWindow.SetActive (false);
    }

    void CloseUnlocking()
    {
        // Steps back one level and recomputes its theme, so level 10 with 5 levels per theme
        // becomes level 9 in theme 1.
        GameData.Instance.lastPlayedLevel--;
        GameData.Instance.gameTheme = (GameTheme)(GameData.Instance.lastPlayedLevel / GameData.Instance.ThemeLevels);
        GameData.Instance.CloseUnlocking = null;
        levels.MoveToLevel ();
        unlockLevelsWindow.SetActive (false);
    }

    #endregion

    public void ChangeBackground(int index)
    {
        // background_index starts at 0, so a first call with 0 leaves the current sprite
        // unchanged.
        if (background_index != index) {
            background_index = index;
            background.sprite = backgrounds [index];
        }
    }
}
