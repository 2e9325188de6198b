/*
 * Mirrors the darkness level from GameData on a slider each frame and opens a darkness window
 * whenever the slider reaches its maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class DarknessIndicator : MonoBehaviour {

    Transform darknessWindowParent;
    GameObject darknessWindow;

    Slider indicator;

    void Awake()
    {
		// Deactivates itself once darkness is defeated; the rest of Awake still runs.
		if(GameData.Instance.darknessDefeated)
            gameObject.SetActive(false);

        indicator=GetComponent<Slider>();
        indicator.maxValue=GameData.Instance.maxDarkness;
		darknessWindowParent=GetComponentInParent<Canvas>().transform;
    }

    void Update()
    {
        indicator.value=GameData.Instance.Darkness;

        if(indicator.value==indicator.maxValue)
        {
            ShowDarknessWindow();
        }
    }

    void ShowDarknessWindow()
    {
		if(darknessWindow)
		{
			darknessWindow.SetActive(true);
		}
		else{
			// Loaded and instantiated only the first time; later calls reactivate the cached copy.
			darknessWindow=(GameObject)Instantiate(Resources.Load("DarknessWindow"));
			Functions.ShowWindow(darknessWindow,darknessWindowParent);
		}
    }
}
