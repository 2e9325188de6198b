/*
 * Plays one-shot sounds, such as the button click, through the AudioSource on its own object at
 * the stored audio volume. Instance finds the first AudioManager in the scene and keeps its object
 * across scene loads, and Awake on any other copy destroys that copy's object.
 */
using UnityEngine;

/// <summary>
/// Persistent singleton for one-shot sounds at the audio volume.
/// </summary>
public class AudioManager : MonoBehaviour {

    public AudioClip buttonClick;
    private AudioSource source;

    private static AudioManager _Instance;
    public static AudioManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<AudioManager>();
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
        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Start, not Awake, applies the volume, so the AudioSource is already found.
    /// </summary>
    void Start()
    {
        ChangeVolume(GameData.Instance.audioVolume);
    }

    public void PlaySound(AudioClip clip)
    {
        source.PlayOneShot(clip);
    }

    public void Button()
    {
        PlaySound(buttonClick);
    }

    public void ChangeVolume(float value)
    {
        source.volume = value;
    }
}
