/*
 * Runs the main menu. On start it fades in, resets the menu flags, hides settings, starts the menu
 * music, signs in, and may show the rate and tutorial windows. It toggles the settings panel
 * through animator flags, quits on Escape only while inMainMenu is set, and fades out before
 * loading the level selection.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour
{
    public Animator main;
    public Animator settings;

    #region Share Links

    private string fb_ae_page = "http://facebook.com/1000000000000001";
    private string fb_ae_app = "fb://page/1000000000000001";

    #endregion

    void Start ()
    {
        StartCoroutine(Fade.Instance.FadeIn ());

        // Set Up
        GameData.Instance.backFromGame = false;
        GameData.Instance.inMainMenu = true;
        settings.gameObject.SetActive (false);

        // Music
        MusicManager.Instance.PlayBackgroundMusic (false);

        // Login Google
        GameData.Instance.GooglePlayLogin ();

        // Rate Window
        ShowRateWindow();

        // Tutorial
        ShowTutorial ();
    }

    void ShowTutorial()
    {
        // The tutorial appears once; later starts call GameData.LaunchGame instead.
        if (!GameData.Instance.tutorialDisplayed) {
            GameData.Instance.tutorialDisplayed = true;
            GameObject tutorial = Instantiate (Resources.Load<GameObject> ("Tutorial"));
            Functions.ShowWindow (tutorial, transform);
        } else {
            GameData.Instance.LaunchGame ();
        }
    }

    public void ShowSettings(bool show)
    {
        if (show) {
            settings.gameObject.SetActive (true);
        } else {
            // Hiding goes through the animator's hide flag rather than deactivating the object.
            settings.SetBool ("hide", true);
        }
        main.SetBool ("hide", show);
    }

    void ShowRateWindow()
    {
        // The flag set here means the window shows at most once, after at least three launches and
        // 600 seconds of play time.
        if (!GameData.Instance.rateWindowVisible && GameData.Instance.gameLaunchCounter >= 3 && GameData.Instance.timeSpendInGame >= 10*60f) {
            GameData.Instance.rateWindowVisible = true;
            GameObject rateWindow = Instantiate (Resources.Load<GameObject> ("RateWindow"));
            Functions.ShowWindow (rateWindow, transform);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown (KeyCode.Escape) && GameData.Instance.inMainMenu) {
            Application.Quit ();
        }
    }

    #region Buttons

    public void AeButton()
    {
        // Opens the page in the installed app when that package is found, otherwise through the
        // page link.
        Application.OpenURL (Functions.IsAppInstalled ("com.facebook.katana") ? fb_ae_app : fb_ae_page);
    }

    public void StartGame()
    {
        GameData.Instance.inMainMenu = false;
        StartCoroutine (LoadLevels ());
    }

    IEnumerator LoadLevels()
    {
        yield return StartCoroutine(Fade.Instance.FadeOut ());

        Functions.LoadLevels ();
    }

    #endregion
}
