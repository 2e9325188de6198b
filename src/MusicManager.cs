/*
 * A persistent music player that keeps a pool of AudioSources and treats a source with no clip as
 * free. The menu plays track 0 on a looping source. In game it plays random tracks once each.
 * Update counts down the clip length in unscaled time, and two seconds before the end it fades out
 * the current source and fades a new track in on a free source. A fade that reaches zero clears
 * the source's clip, which returns it to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour {

	public AudioClip[] audioClips;

    private static MusicManager _Instance;
    public static MusicManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<MusicManager>();
                DontDestroyOnLoad(_Instance.gameObject);
            }
            return _Instance;
        }
    }

    // For IngameMusic
    private List<AudioSource> audioSources = new List<AudioSource>();
    private AudioSource currentAudio;

    private bool inGame;
    private float timeToSwitchClip;
    private float offsetToChangeMusicClip = 2f;

    void Awake()
    {
        // Any extra copy destroys its own object, so the instance kept across loads stays unique.
        if (Instance != this)
        {
            Destroy(this.gameObject);
        }

        audioSources.AddRange(GetComponents<AudioSource>());
    }

	void Start ()
    {
        ChangeVolume(GameData.Instance.musicVolume);
	}

    public void PlayBackgroundMusic(bool _inGame)
    {
        inGame = _inGame;
        // Random.Range with int bounds excludes the upper bound, so in-game tracks come from index
        // 1 up to Length - 2.
        int track = inGame  ? Random.Range(1, audioClips.Length-1) : 0;

        if (!GameData.Instance.inMainMenu && inGame)
        {
            // Clearing every clip frees all sources before the first in-game track is picked.
            ResetMusic();
        }

        SwitchMusicClip(track);
    }

    void SwitchMusicClip(int track)
    {
        timeToSwitchClip = audioClips[track].length;

        // In the menu the existing source is reused, so the clip check below keeps a menu track
        // that is already playing from restarting.
        if (inGame || (!inGame && !currentAudio))
        {
            currentAudio = GetCurrentAudioSource();
        }

        currentAudio.loop = !inGame;
        if (currentAudio.clip != audioClips[track])
        {
            currentAudio.clip = audioClips[track];
            currentAudio.Play();
            StartCoroutine(ChangeCurrentAudioVolumeInRealTime(currentAudio, 0, GameData.Instance.musicVolume, offsetToChangeMusicClip));
        }

    }

    IEnumerator ChangeCurrentAudioVolumeInRealTime(AudioSource audio, float startVolume, float endVolume, float time)
    {
        if (time > 0)
        {
            float i = 0.0f;
            float rate = 1.0f / time;
            while (i < 1.0f)
            {
                // Unscaled time keeps fades running while the game is paused; with a time of 2, i
                // reaches 1 after about 2 real seconds.
                i += Time.unscaledDeltaTime * rate;
                audio.volume = Mathf.Lerp(startVolume, endVolume, i);
                yield return null;
            }
        }
        else
        {
            audio.volume = endVolume;
        }

        // Clearing the clip after a fade-out marks the source free for GetCurrentAudioSource.
        if(endVolume == 0)
            audio.clip = null;
    }

    void Update()
    {
        if (inGame)
        {
            timeToSwitchClip -= Time.unscaledDeltaTime;
            if (timeToSwitchClip <= offsetToChangeMusicClip)
            {
                StartCoroutine(ChangeCurrentAudioVolumeInRealTime(currentAudio, currentAudio.volume, 0, offsetToChangeMusicClip));

                int track = Random.Range(1, audioClips.Length - 1);
                currentAudio = GetCurrentAudioSource();
                SwitchMusicClip(track);
            }
        }
    }

    AudioSource GetCurrentAudioSource()
    {
        AudioSource audio = null;
        for(int i = 0; i < audioSources.Count; i++)
        {
            if(audioSources[i].clip == null)
            {
                audio = audioSources[i];
                break;
            }
        }
        if(!audio)
        {
            audio = gameObject.AddComponent<AudioSource>();
            audioSources.Add(audio);
            audio.volume = GameData.Instance.musicVolume;
            audio.loop = !inGame;
        }

        return audio;
    }

    public void ChangeVolume(float value)
    {
        for(int i = 0; i < audioSources.Count; i++)
        {
            audioSources[i].volume = value;
        }
    }

    void ResetMusic()
    {
        for(int i = 0; i < audioSources.Count; i++)
        {
            audioSources[i].clip = null;
        }
    }

    public void Silence()
    {
        for (int i = 0; i < audioSources.Count; i++)
        {
            StartCoroutine(ChangeCurrentAudioVolumeInRealTime(audioSources[i], audioSources[i].volume, 0, 0.5f));
        }
    }
}
