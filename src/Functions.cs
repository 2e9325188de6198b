/*
 * Small helpers for the game's scripts: show a window under a parent, format seconds as minutes,
 * report an achievement, load a scene by name and open the store page. The scene names must match
 * the ones the host registers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Functions
{
    public static void ShowWindow(GameObject window, Transform parent)
    {
        // false keeps the window's local layout rather than its world position.
        window.transform.SetParent(parent, false);
        window.SetActive(true);
    }

    /// <summary>Minutes and seconds, e.g. 75.4 gives "1:15".</summary>
    public static string Timer(float time)
    {
        int seconds = (int)time;
        // 600 seconds gives "10:00", and 59.9 gives "0:59".
        return (seconds / 60) + ":" + (seconds % 60).ToString("00");
    }

    public static void UnlockAchievement(string id)
    {
        Social.ReportProgress(id, 100.0, success => { });
    }

    public static void LoadMenu() { SceneManager.LoadScene("Menu"); }
    public static void LoadLevels() { SceneManager.LoadScene("Levels"); }
    public static void LoadGame() { SceneManager.LoadScene("Game"); }

    /// <summary>Only Android can tell which apps are installed; elsewhere this is false.</summary>
    public static bool IsAppInstalled(string bundleId)
    {
        return false;
    }

    public static void RateApp()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
}
