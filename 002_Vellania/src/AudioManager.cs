/*
 * Keeps one looping background-music source and one sound-effect source in static state shared
 * across scenes. On startup it loads mute and volume settings from GameArchive, and on destroy it
 * saves them only if something marked them changed. The first instance owns the sources: it finds
 * or creates the object tagged "Music", and both that object and this one survive scene loads,
 * while later instances destroy themselves. Callers can duck the volumes with DelVolume or
 * DelBGMVolume and restore them with ResumeVolume; destroying the owner also restores them.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    private static AudioSource musicSource = null;
    private static AudioSource soundSource;

    /// <summary>
    /// True while ducked; the pre-duck levels sit in _bgmVolume and _soundVolume until ResumeVolume
    /// clears it.
    /// </summary>
    private static bool _isChangeVolume;
    public static bool isChangeVolume
    {
        get
        {
            return _isChangeVolume;
        }
    }

    /// <summary>
    /// Dirty flag set by mute changes and SettingChange, and read in OnDestroy to decide whether to
    /// write settings back.
    /// </summary>
    private static bool isChange;
    private static bool _musicMute;
    public static bool musicMute
    {
        set
        {
            // Only a real change marks settings dirty; the source's mute is updated only if the
            // source exists.
            if (_musicMute != value)
            {
                isChange = true;
				_musicMute = value;

				if (musicSource != null)
				{
					musicSource.mute = _musicMute;
				}
            }

			// Runs even when the value did not change, so setting false on a stopped source
			// restarts the music.
			if (!musicSource.isPlaying && !_musicMute) {
				musicSource.Play();
			}
        }
        get
        {
            return _musicMute;
        }
    }

    private static bool _soundMute;

    public static bool soundMute
    {
        set
        {
            if (_soundMute != value)
            {
                isChange = true;
                _soundMute = value;
            }
        }
        get
        {
            return _soundMute;
        }
    }

    /// <summary>
    /// Values that get saved. SetBGMVolume and SetSoundVolume never touch them, so ducking alone is
    /// never saved; only LoadAudioSetting and SettingChange change them.
    /// </summary>
    private static float bgmSettingVolume;
    private static float soundSettingVolume;

    private static float _bgmVolume;
    private static float _soundVolume;

    // A later instance destroys itself at once and leaves the shared sources to the first.
    private bool isDuplicate;

    void Awake()
    {
        // A non-null shared source means an earlier instance already completed Awake and owns the
        // audio.
        if (musicSource != null)
        {
            isDuplicate = true;
            Destroy(gameObject);
            return;
        }

        GameObject musicObject = GameObject.FindGameObjectWithTag("Music");

        if (musicObject == null)
        {
            musicObject = new GameObject("Music");
            musicObject.tag = "Music";
            musicSource = musicObject.AddComponent<AudioSource>();

            musicSource.loop = true;
            
            DontDestroyOnLoad(musicSource.gameObject);
        }
        // Settings must be loaded before the musicMute check below, which decides whether playback
        // starts.
        LoadAudioSetting();

        // Covers both a found and a newly created music object; a found object must already carry
        // an AudioSource.
        musicSource = musicObject.GetComponent<AudioSource>();
        // The clip is assigned only once, so a music object that persisted across scene loads
        // keeps playing its current track.
        if (musicSource.clip == null)
        {
            musicSource.clip = Resources.Load("Audio/music") as AudioClip;

            if (!musicSource.isPlaying && !musicMute)
            {
                musicSource.Play();
            }
        }

        soundSource = GetComponent<AudioSource>();
		if (soundSource == null)
		{
			soundSource = gameObject.AddComponent<AudioSource>();
		}
        // Applies the saved volumes, then clears both flags so this initial apply is not counted
        // as a change to save or restore.
        SetBGMVolume(bgmSettingVolume);
        SetSoundVolume(soundSettingVolume);
        isChange = false;

        _isChangeVolume = false;

        DontDestroyOnLoad(this.gameObject);
    }

    void Update()
    {

    }

    void LoadAudioSetting()
    {
       _musicMute = GameArchive.GetMusicMute();
       _soundMute = GameArchive.GetSoundMute();

       bgmSettingVolume = GameArchive.GetBgmVolume();
        soundSettingVolume = GameArchive.GetSoundVolume();
    }

    void OnDestroy()
    {
        // A duplicate never owned the shared sources, so it must neither save settings nor undo a
        // duck.
        if (isDuplicate)
        {
            return;
        }

        if (isChange)
        {
            SaveAudioSetting();
        }

        if (isChangeVolume)
        {
            AudioManager.ResumeVolume();
        }
    }

    /// <summary>
    /// Example: BGM 0.8 and sound 1.0 with the default rate become 0.04 and 0.05. A second call
    /// while ducked does nothing, so the stored originals are never overwritten with ducked values.
    /// </summary>
    public static void DelVolume(float rate = 0.05f)
    {
        if (isChangeVolume == false)
        {
            _isChangeVolume = true;
            _bgmVolume = GetBGMVolume();
            AudioManager.SetBGMVolume(_bgmVolume * rate);
            _soundVolume = GetSoundVolume();
            AudioManager.SetSoundVolume(_soundVolume * rate);
        }
    }

    public static void ResumeVolume()
    {
        if (isChangeVolume == true)
        {
            AudioManager.SetBGMVolume(_bgmVolume);
            AudioManager.SetSoundVolume(_soundVolume);

            _isChangeVolume = false;
        }
    }

    /// <summary>
    /// Ducks only the music but still records the sound level, so ResumeVolume writes back the same
    /// sound volume unchanged.
    /// </summary>
    public static void DelBGMVolume(float rate = 0.05f)
    {
        if (isChangeVolume == false)
        {
            _isChangeVolume = true;
            _bgmVolume = GetBGMVolume();
            AudioManager.SetBGMVolume(_bgmVolume * rate);
            _soundVolume = GetSoundVolume();
        }
    }

    public static void ResumeBGMVolume()
    {
        ResumeVolume();
    }

    public static void SaveAudioSetting()
    {
        GameArchive.SetMusicMute(musicMute);
        GameArchive.SetSoundMute(soundMute);
        GameArchive.SetBgmVolume(bgmSettingVolume);
        GameArchive.SetSoundVolume(soundSettingVolume);
        GameArchive.SaveAudioSetting();

        Debug.Log("SaveAudioSetting");
    }
        
    /// <summary>
    /// One-shot playback can overlap with itself; the pitch stays set on the source for later
    /// sounds.
    /// </summary>
    public static void PlaySound(AudioClip clip, float pitch, float volume)
    {
        if (soundSource != null)
        {
            if (clip != null && soundMute == false)
            {
                soundSource.pitch = pitch;
                soundSource.PlayOneShot(clip, volume);
            }
        }
        else
        {
            Debug.LogError("Audio manager's soundSource == null.");
        }
    }

    /// <summary>
    /// Skipped while the source is already playing, so a new clip never cuts off the current one.
    /// </summary>
    public static void PlaySound(AudioClip clip)
    {
        if (soundSource != null)
        {
            if (clip != null && soundMute == false)
            {
                if (soundSource.isPlaying == false)
                {
                    soundSource.clip = clip;
                    soundSource.Play();
                }
            }
        }
        else
        {
            Debug.LogError("Audio manager's soundSource == null.");
        }
    }

    public static void StopSound()
    {
        if(soundSource!=null)
        {
            soundSource.Stop();
        }
    }

    public static float GetBGMVolume()
    {
        return musicSource.volume;
    }

    public static void SetBGMVolume(float volume)
    {
        if (musicSource != null)
        {
            musicSource.volume = volume;
        }
    }

    public static float GetSoundVolume()
    {
        return soundSource.volume;
    }

    public static void SetSoundVolume(float volume)
    {
        if (soundSource != null)
        {
            soundSource.volume = volume;
        }
    }

    /// <summary>
    /// Copies the live volumes into the saved settings; if called while ducked, the ducked levels
    /// become the saved ones.
    /// </summary>
    public static void SettingChange()
    {
        isChange = true;
        bgmSettingVolume = GetBGMVolume();
        soundSettingVolume = GetSoundVolume();
    }
}
