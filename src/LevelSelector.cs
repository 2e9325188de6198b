using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level in the picker's grid: its number and stars, or locked past the last unlocked level.
/// </summary>
public class LevelSelector : MonoBehaviour {

    public int level;
    public Text label;
    public GameObject highlight;

    void Start()
    {
        ShowLabel();
    }

    void ShowLabel()
    {
        bool locked = level > GameData.Instance.lastUnlockedLevel;
        label.text = (level + 1) + (locked ? " locked" : " " + new string('*', GameData.Instance.levelsStars[level]));
    }

    public void CenterLevel(bool center)
    {
        ShowLabel();
        highlight.SetActive(center);
        // Only an unlocked level becomes the one to play.
        if (center && level <= GameData.Instance.lastUnlockedLevel)
        {
            GameData.Instance.lastPlayedLevel = level;
            GameData.Instance.gameTheme = (GameTheme)(level / GameData.Instance.ThemeLevels);
        }
    }
}
