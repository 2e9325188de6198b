/*
 * On each activation it plays the losing sound, waits four seconds of scaled time and restarts the
 * level through GameUI; deactivating the window stops the pending restart.
 */
using UnityEngine;
using System.Collections;

public class OutOfMovesWindow : MonoBehaviour
{
    public AudioClip loose;

    private GameUI ui;

    void Awake()
    {
        ui = GetComponentInParent <GameUI> ();
    }

    void OnEnable()
    {
        StartCoroutine(RestartLevelAfterMistake());
    }

    IEnumerator RestartLevelAfterMistake()
    {
        AudioManager.Instance.PlaySound (loose);

        yield return new WaitForSeconds (4);
        RestartGame ();
    }

    public void RestartGame()
    {
        ui.StartGame (true);
    }
}
