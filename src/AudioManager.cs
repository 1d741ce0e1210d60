/*
 * Plays one background music track at a time from Resources, fading it in and out, and plays short
 * interface sounds on a second source. Each music play method stops running coroutines and starts
 * LetsPlayMusic. That coroutine loads the clip, fades in, waits, fades out, and then either
 * restarts the same path or calls PlayNext. PlayNext steps a shared index through the MPD tracks
 * in tower-defence mode, or through a shuffled minigame playlist otherwise. Pausing stops those
 * coroutines and pauses the listener, so ResumeMusic must restart the timing through
 * ResumeLooping, which picks what to continue from the current clip's name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;


public class AudioManager : Singleton<AudioManager>
{
    /// <summary>
    /// The names in these enums double as clip names: ToString builds the load path, and
    /// ResumeLooping parses clip names back into them.
    /// </summary>
    public enum TorrovanMusic
    {
        MainTitle,
        ScoreBoard,
        Count
    }

    public enum TorrovanSound
    {
        Button,
        Winner,
        Gong,
        Go,
        Resume,
        Scores,
        Count
    }

    public enum MPDMusic
    {
        Spending,
        Planning,
        Clash,
        Count
    }

    private const float fadeLength = 1.5f;

    private const string extension = ".mp3";
    private const string file = "file://";

    private AudioClip[] audioTab;

    /// <summary>
    /// Position in the current playlist, shared by both branches of PlayNext; it indexes MPDMusic
    /// in tower-defence mode and _playlist otherwise.
    /// </summary>
    private int _id;

    private AudioSource _currentMusic;

    private AudioSource _torrovanSound;

    private float _musicVolume;

    private float _soundVolume;

    private Minigame[] _playlist = new Minigame[8];

    protected AudioManager() {}

    public static float MusicVolume
    {
        get
        {
            return Instance._musicVolume;
        }

        // Writes through to the music source at once, so a change is heard mid-track; SoundVolume
        // is only applied when the next sound is played.
        set
        {
            PlayerPrefs.SetFloat("musicVolume", value);
            Instance._musicVolume = value;
            Instance._currentMusic.volume = value;
        }
    }

    public static float SoundVolume
    {
        get
        {
            return Instance._soundVolume;
        }

        set
        {
            PlayerPrefs.SetFloat("soundVolume", value);
            Instance._soundVolume = value;
        }
    }

    void Awake()
    {
        _currentMusic = gameObject.AddComponent<AudioSource>();
        _currentMusic.playOnAwake = false;
        _currentMusic.priority = 0;
        _currentMusic.rolloffMode = AudioRolloffMode.Linear;
        // Starts silent so the first FadeMusic call ramps it up from zero.
        _currentMusic.volume = 0.0f;

        // Fills the playlist with Minigame values 0 to 7; Shuffle runs once afterwards, so that
        // order holds for this instance's lifetime.
        for (int i = 0; i < 8; i++)
        {
            _playlist[i] = (Minigame)i;
        }

        _torrovanSound = AudioSourceCreator.CreateAudioSource(null, false, true, transform, Vector3.zero);
        // Exempt from AudioListener.pause, so interface sounds still play while PauseMusic has
        // paused everything else.
        _torrovanSound.ignoreListenerPause = true;

        _playlist.Shuffle();
    }

    public static void PlayTorrovanSound(TorrovanSound sound)
    {
        Instance._torrovanSound.volume = SoundVolume;
        // Clips load by name, e.g. TorrovanSound.Gong loads the resource FPG_FW_Sound_Gong.
        Instance._torrovanSound.PlayOneShot(
            Resources.Load("FPG_FW_Sound_" + sound) as AudioClip);
    }

    public static void StopMusic()
    {
        // Coroutines are stopped first so a running LetsPlayMusic cannot restart or advance the
        // music after it is stopped.
        Instance.StopAllCoroutines();

        if (Instance._currentMusic != null && Instance._currentMusic)
        {
            Instance._currentMusic.Stop();
        }

        ClearMemory();
    }

    public static void PauseMusic()
    {                       
        DebugLayer.SendLog("<AudioManager> Pause audio");
        // The loop timing in LetsPlayMusic uses real time, which keeps running during a pause, so
        // its coroutines are stopped here and ResumeMusic rebuilds the timing.
        Instance.StopAllCoroutines();
        AudioListener.pause = true;            
    }

    public static void ResumeMusic()
    {
        DebugLayer.SendLog("<AudioManager> Resume audio");
        AudioListener.pause = false;
        Instance.StartCoroutine(Instance.ResumeLooping());
    }

    public static void PlayTorrovanMusic(TorrovanMusic music, bool loop)
    {
        // Requesting the track that is already loaded does nothing, so a screen can call this
        // repeatedly without restarting the music.
        if (Instance._currentMusic.clip != null && Instance._currentMusic.clip.name == music.ToString())
        {
            return;
        }

        Instance.StopAllCoroutines();

        string path = Path.Combine("Music", "FamilyPartyGames");
        path = Path.Combine(path, music.ToString());
        Instance.StartCoroutine(Instance.LetsPlayMusic(path, loop));
    }

    /// <summary>
    /// Unlike PlayTorrovanMusic, this always restarts the music, even when the same track is
    /// requested.
    /// </summary>
    public static void PlayMPDMusic(MPDMusic music, bool loop)
    {
        Instance.StopAllCoroutines();
        // Unloads the outgoing clip before the next one is loaded.
        ClearMemory();

        string path = Path.Combine("Music", "MPD");
        path = Path.Combine(path, music.ToString());
        Instance.StartCoroutine(Instance.LetsPlayMusic(path, loop));
    }

    private static void ClearMemory()
    {
        Resources.UnloadAsset(Instance._currentMusic.clip);
    }

    private IEnumerator LetsPlayMusic(string path, bool loop)
    {
        // Resources.Load expects forward slashes, while Path.Combine inserts backslashes on
        // Windows.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            path = path.Replace(@"\", "/");
        }

        _currentMusic.clip = Resources.Load(path) as AudioClip;
        // On a missing clip the coroutine ends without calling PlayNext, so the music stays silent
        // until another play call.
        if (_currentMusic.clip == null)
        {
            DebugLayer.SendLog("[AudioManager] Can't load audio file || full path:: " + path, DebugLayer.MessagePriority.LEVEL_ALL);
            yield break;
        }

        _currentMusic.Play();

        yield return StartCoroutine(FadeMusic(_currentMusic, 0.0f, MusicVolume, fadeLength));

        // Measured after the fade-in. For a 120 s clip: fade-in runs 0 to 1.5 s, the wait lasts
        // until 118.5 s, and the fade-out ends at about 120 s.
        float pauseEndTime = Time.realtimeSinceStartup + (_currentMusic.clip.length - 3.0f);
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }

        yield return StartCoroutine(FadeMusic(_currentMusic, _currentMusic.volume, 0.0f, fadeLength));

        if (loop == true)
        {
            Instance.StartCoroutine(Instance.LetsPlayMusic(path, loop));
        }
        else
        {
            PlayNext();
        }
    }

    /// <summary>
    /// Waits out the rest of the clip before the fade. The clip name selects whether Torrovan,
    /// MPD or minigame music continues.
    /// </summary>
    private IEnumerator ResumeLooping()
    {
        if (_currentMusic.clip == null)
        {
            yield break;
        }

        // Waits for the time left in the clip minus the fade, so the fade-out ends at the clip's
        // end; WaitForSeconds uses scaled time, unlike LetsPlayMusic.
        yield return new WaitForSeconds(_currentMusic.clip.length - _currentMusic.time - fadeLength);

		yield return StartCoroutine(FadeMusic(_currentMusic, _currentMusic.volume, 0.0f, fadeLength));

        Debug.Log(_currentMusic.clip.name);
        string clipName = _currentMusic.clip.name;
        // Clip names equal the enum names used to build their paths, so the name tells which
        // family to continue; resumed music always loops. A name matching neither enum is parsed
        // as a Minigame.
        if (Enum.IsDefined(typeof(TorrovanMusic), clipName))
        {
            StartCoroutine(LetsPlayMusic(Path.Combine(Path.Combine("Music", "FamilyPartyGames"), clipName), true));
            yield break;
        }
        if (Enum.IsDefined(typeof(MPDMusic), clipName))
        {
            PlayMPDMusic((MPDMusic)Enum.Parse(typeof(MPDMusic), clipName), true);
            yield break;
        }
        Minigame minigame = (Minigame)Enum.Parse(typeof(Minigame), clipName);

        PlayMiniGameMusic(minigame, true);
    }

    public static void PlayMiniGameMusic(Minigame game, bool loop)
    {
        Instance.StopAllCoroutines();

        string path = Path.Combine("Music", game.ToString());
        path = Path.Combine(path, game.ToString());
        Instance.StartCoroutine(Instance.LetsPlayMusic(path, loop));
    }

    public static UnityEngine.AudioClip GetClipFromIndex(int index)
    {
        return Instance.audioTab[index];
    }

    public static void PlayClip(UnityEngine.AudioClip clip)
    {
        if (clip != null)
        {
            AudioSource.PlayClipAtPoint(clip, Vector3.zero, SoundVolume);
        }
        else
        {
            DebugLayer.SendLog("[AudioManager] Can't find clip :: ", DebugLayer.MessagePriority.LEVEL_ALL);
        }
    }

    public static void PlayLooped(AudioClip clip, GameObject emitter)
    {
        // A new AudioSource is added on every call, even when the clip is null and nothing is
        // played.
        AudioSource source = emitter.AddComponent<AudioSource>();
        source.loop = true;
        if (clip != null)
        {
            source.clip = clip;
            source.volume = SoundVolume;
            source.Play();
        }
        else
        {
            DebugLayer.SendLog("[AudioManager] Can't find clip :: ", DebugLayer.MessagePriority.LEVEL_ALL);
        }
    }

    public static void PlayNext()
    {
        Instance.StopAllCoroutines();

        if (GameManager.IsTowerDefenceOn())
        {
            // In tower-defence mode the index is advanced before use: from 2 it becomes 3, wraps
            // to 0 and plays Spending.
            Instance._id++;

            if (Instance._id >= (int)MPDMusic.Count)
            {
                Instance._id = 0;
            }

            PlayMPDMusic((MPDMusic)Instance._id, false);
        }
        else
        {
            // Here the index is used before it is advanced, so with _id at 8 it wraps to 0, plays
            // _playlist[0] and leaves _id at 1.
            if (Instance._id >= Instance._playlist.Length)
            {
                Instance._id = 0;
            }

            PlayMiniGameMusic(Instance._playlist[Instance._id], false);
            Instance._id++;
        }
    }

    /// <summary>
    /// Linear fade over real time, so it is unaffected by Time.timeScale. With overTime 1.5 the
    /// volume is halfway at 0.75 s.
    /// </summary>
    private IEnumerator FadeMusic(AudioSource target, float source, float destination, float overTime)
    {        
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + overTime)
        {
            target.volume = Mathf.Lerp(source, destination, (Time.realtimeSinceStartup - startTime) / overTime);
            yield return null;
        }

        // Sets the exact target, since the last frame inside the loop stops short of it; with
        // overTime 0 this is the only step.
        target.volume = destination;
    }
}
