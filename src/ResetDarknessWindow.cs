/*
 * Shows a timed message for the stars gained on the last played level, or a victory line when that
 * level is the final one, and hides itself after four seconds through a coroutine started on
 * enable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ResetDarknessWindow : MonoBehaviour
{
    public Text window_text;

    private WaitForSeconds closeDelay = new WaitForSeconds(4f);

    private void OnEnable()
    {
        StartCoroutine(Close());
        if (GameData.Instance.lastPlayedLevel < GameData.Instance.GameLevels - 1)
        {
            // Gain is the level's stored stars minus previousStars, e.g. 3 stored and 1 before
            // gives 2 and the "pushed back" line.
            int prevStarsCalc = GameData.Instance.levelsStars[GameData.Instance.lastPlayedLevel] - GameData.Instance.previousStars;
            // No gain hides the window at once; a gain outside 1 to 3 leaves the text empty.
            if (prevStarsCalc <= 0)
                gameObject.SetActive(false);

            string curText = string.Empty;
            switch (prevStarsCalc)
            {
                case 1: curText = "Great job! Darkness is stopped for a while!"; break;
                case 2: curText = "Well done! The darkness was pushed back!"; break;
                case 3: curText = "Incredible! You are indeed a knight of light!"; break;
            }

            window_text.text = curText;
        }
        else
        {
            window_text.text = "You saved the world! \nBest hero ever!";
        }
    }

    private IEnumerator Close()
    {
        yield return closeDelay;
        CloseWindow();
    }

    public void CloseWindow()
    {
        gameObject.SetActive(false);
    }
}
