/*
 * While the pause window is active, game time is stopped, and hiding the window restores normal
 * speed. Repeat uses the real-time fade because the time scale is zero, then restarts through
 * GameUI.
 */
using UnityEngine;
using System.Collections;

public class PauseWindow : MonoBehaviour
{
    private GameUI ui;

    void Awake()
    {
        ui = GetComponentInParent <GameUI> ();
    }

    void OnEnable()
    {
        Time.timeScale = 0.0f;
    }

    void OnDisable()
    {
        Time.timeScale = 1.0f;
    }

    public void Close()
    {
        ui.Pause (false);
    }

    public void Repeat()
    {
        StartCoroutine(RepeatGame());
    }

    IEnumerator RepeatGame()
    {
        yield return StartCoroutine (Fade.Instance.RealTimeFadeOut ());
        ui.StartGame (true);
    }

    public void BackToLevels()
    {
        ui.ExitGame ();
    }
}
