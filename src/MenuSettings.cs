/*
 * Controls the settings panel. It switches between start buttons, game settings and credits, loads
 * the sliders from GameData, and writes slider changes back to GameData and to the music and sound
 * managers.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuSettings : MonoBehaviour {

    public GameObject start_buttons;
    public GameObject game_settings;
    public GameObject credits;

    public Slider quality_slider, music_slider, audio_slider;

    void Start()
    {
        start_buttons.SetActive (true);
        game_settings.SetActive (false);
        credits.SetActive (false);

        music_slider.value = GameData.Instance.musicVolume;
        audio_slider.value = GameData.Instance.audioVolume;
        quality_slider.value = GameData.Instance.qualityLevel;
    }

    void OnEnable()
    {
        // Clearing inMainMenu while the panel is active stops Escape in MainMenu from quitting;
        // OnDisable sets it back.
        GameData.Instance.inMainMenu = false;
    }

    void OnDisable()
    {
        GameData.Instance.inMainMenu = true;
    }

    #region Buttons

    public void ShowGameSettings(bool show)
    {
        start_buttons.SetActive (!show);
        game_settings.SetActive (show);
    }

    public void ShowCredits(bool show)
    {
        credits.SetActive (show);
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI ();
    }
    #endregion

    public void ChangeMusicVolume()
    {
        GameData.Instance.musicVolume = music_slider.value;
        MusicManager.Instance.ChangeVolume (music_slider.value);
    }

    public void ChangeAudioVolume()
    {
        GameData.Instance.audioVolume = audio_slider.value;
        AudioManager.Instance.ChangeVolume (audio_slider.value);
    }

    public void ChangeQualityLevel()
    {
        // The value is only stored here; LevelsSelection applies it, plus two, when returning to
        // the menu.
        GameData.Instance.qualityLevel = (int)quality_slider.value;
    }
}
