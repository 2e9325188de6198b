/*
 * Fades a full-screen image between clear and opaque, and keeps one copy across scene loads in the
 * same way AudioManager does. Each fade is a coroutine that the caller starts, and FadeTo steps
 * the alpha once a frame from the opposite end toward the target.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Persistent full-screen image that fades the screen in and out between scenes.
/// </summary>
public class Fade : MonoBehaviour {

    public float duration = 1f;
    private Image image;

    private static Fade _Instance;
    public static Fade Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<Fade>();
                DontDestroyOnLoad(_Instance.gameObject);
            }
            return _Instance;
        }
    }

    void Awake()
    {
        if (Instance != this)
        {
            Destroy(gameObject);
        }
        image = GetComponent<Image>();
    }

    public IEnumerator FadeIn() { return FadeTo(0f, false); }
    public IEnumerator FadeOut() { return FadeTo(1f, false); }
    // Unscaled, so it runs while the game is paused.
    public IEnumerator RealTimeFadeOut() { return FadeTo(1f, true); }

    IEnumerator FadeTo(float alpha, bool realTime)
    {
        // A fade always begins at the far end, so FadeIn starts fully opaque even if the image was
        // already clear.
        float start = 1f - alpha;
        // i climbs by frame time over duration: with duration 1 and 60 frames a second, a fade
        // takes about 60 frames.
        for (float i = 0f; i < 1f; i += (realTime ? Time.unscaledDeltaTime : Time.deltaTime) / duration)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.Lerp(start, alpha, i));
            yield return null;
        }
        // The loop stops before i reaches 1, so this line sets the exact target alpha.
        image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
    }
}
