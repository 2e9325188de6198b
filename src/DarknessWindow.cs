/*
 * Close handler that resets the game, then runs and clears the one-shot CloseWindow callback
 * before hiding itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class DarknessWindow : MonoBehaviour {

    public void CloseWindow()
    {
        GameData.Instance.ResetGame();

        if(GameData.Instance.CloseWindow!=null)
        {
            GameData.Instance.CloseWindow();
            GameData.Instance.CloseWindow=null;
        }

        gameObject.SetActive(false);
    }
}
