/*
 * Drives one looping music source through static Play and Stop, which run fade coroutines on the
 * most recently awakened instance. Play fades out any current track, swaps the clip and fades in
 * to maxAudioVolume, then waits until near the clip's end and fades out. When music is off in
 * options, Play loads the clip paused so the options toggle can UnPause it. A game end starts
 * game-over music after a 1 second delay.
 */
using UnityEngine;
using System.Collections;

using FentaTia;

public class MusicController: MonoBehaviour {
    public  AudioClip gameoverMusic;

    public static MusicController instance;
    private AudioSource audio;

    public float maxAudioVolume = 0.5f;

    void Awake () {
        instance = this;
        audio = GetComponent<AudioSource>();
        if (!audio.loop) audio.loop = true;

        OptionsController.OnMusicStateChanged += OptionsController_OnMusicStateChanged;

        GameMechanics.OnGameEnd += GameMechanics_OnGameEnd;
    }

    void GameMechanics_OnGameEnd()
    {
        if (OptionsController.musicActive)
            Play(gameoverMusic, 3, 3, 1);
    }

    void OptionsController_OnMusicStateChanged(bool isActive)
    {
        if (isActive)
        {
            audio.UnPause();
        }
        else
        {
            audio.Pause();
        }
    }

    /// <summary>
    /// Needs an awakened instance; unlike Stop it does not check for one.
    /// </summary>
    public static void Play(AudioClip clip, float fadeIn = 0.25f, float fadeOut = 1, float delay = 0)
    {
        if (OptionsController.musicActive)
            instance.StartCoroutine(instance.CR_Play(clip, fadeIn, fadeOut, delay));
        else
        {
            instance.audio.clip = clip;
            instance.audio.Play();
            // Playing then pausing leaves the new clip loaded, ready for UnPause when music is
            // switched back on.
            instance.audio.Pause();
        }
    }

    private IEnumerator CR_Play(AudioClip clip, float fadeInDuration = 0.25f, float fadeOutDuration= 1, float delay = 0)
    {
        // Unscaled waits and deltas keep fades running while the game is paused.
        yield return GeekyExtensions.WaitForUnscaledSeconds(delay);
        if (audio.isPlaying)
        {
            float t = 0;
            float v = audio.volume;
            while (audio.isPlaying)
            {
                // Lerp clamps t at 1, so this fade to 0 takes about one real second from volume v
                // whatever the fade arguments are.
                audio.volume = Mathf.Lerp(v, 0, t += Time.unscaledDeltaTime );
                if (audio.volume == 0)
                    audio.Stop();
                yield return null;
            }
        }
        audio.clip = clip;
        audio.Play();

        // t rises to fadeInDuration but Lerp reaches maxAudioVolume once t hits 1, so a fade-in of
        // 3 is at full volume after about a second.
        if (fadeInDuration > 0)
        {
            float t = 0;
            float v = audio.volume;
            while (t < fadeInDuration)
            {
                audio.volume = Mathf.Lerp(v, maxAudioVolume, t += Time.unscaledDeltaTime );
                yield return null;
            }
        }
        audio.volume = maxAudioVolume;
        // Waits clip length minus the fade-out, e.g. a 60 s clip with fade-out 3 waits 57 s after
        // the fade-in.
        yield return GeekyExtensions.WaitForUnscaledSeconds(audio.clip.length - fadeOutDuration);

        if (fadeOutDuration > 0)
        {
            float t = 0;
            float v = audio.volume;
            // The source loops, so isPlaying stays true until the volume reaches 0 and Stop is
            // called.
            while (audio.isPlaying)
            {
                audio.volume = Mathf.Lerp(v, 0, t += Time.unscaledDeltaTime );
                if (audio.volume == 0)
                    audio.Stop();
                yield return null;
            }
        }
       
        audio.volume = 0;
        audio.Stop();
    }

    public static void Stop(float fadeOut = 1)
    {
        if (instance)
        {
            instance.StartCoroutine(instance.CR_Stop(fadeOut));
        }
    }

    /// <summary>
    /// Uses scaled deltaTime, so while timeScale is 0 the volume does not drop and the loop keeps
    /// waiting.
    /// </summary>
    private IEnumerator CR_Stop(float fadeOut = 0.25f)
    {
        if (fadeOut > 0)
        {
            float t = 0;
            float v = audio.volume;
            while (audio.isPlaying)
            {
                audio.volume = Mathf.Lerp(v, 0, t += Time.deltaTime );
                if (audio.volume == 0)
                    audio.Stop();
                yield return null;
            }
        }
        audio.volume = 0;
        audio.Stop();
    }

    /// <summary>
    /// Removes both static subscriptions so the events do not call into a destroyed controller.
    /// </summary>
    void OnDestroy()
    {
        OptionsController.OnMusicStateChanged -= OptionsController_OnMusicStateChanged;
        GameMechanics.OnGameEnd -= GameMechanics_OnGameEnd;
    }

}
