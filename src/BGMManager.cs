/*
 * Plays, cross-fades, pauses and resumes looping music on AudioManager's bgmSource, so
 * AudioManager must have run Awake first. volume is the target level every path restores. isPaused
 * records only a pause made by PauseBGM, so UnPauseBGM resumes just that. Each entry point stops
 * running coroutines first, so a pending fade cannot overwrite a newer choice.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// AudioManager 의 배경음 소스로 배경음을 틀고, 바꾸고, 멈추는 싱글톤
/// </summary>
public class BGMManager : MonoBehaviour
{
    private static BGMManager sInstance = null;
    public static BGMManager Instance
    {
        get
        {
            return sInstance;
        }
        private set
        {

        }
    }

    [SerializeField]
    private AudioClip[] bgmClips;

    private float volume = 1f;
    private bool isPaused = false;

    public float masterVolume
    {
        get
        {
            return volume;
        }
        set
        {
            volume = value;
            AudioManager.Instance.bgmSource.volume = value;
        }
    }

    private void Awake()
    {
        sInstance = this;
    }

    private AudioClip FindClip(string name)
    {
        foreach (AudioClip clip in bgmClips)
        {
            if (clip.name == name)
                return clip;
        }
        // No match gives null, which PlayBGM assigns, so the source plays nothing.
        return null;
    }

    public void PlayBGM(string name)
    {
        StopAllCoroutines();
        isPaused = false;

        AudioSource source = AudioManager.Instance.bgmSource;
        source.clip = FindClip(name);
        source.loop = true;
        source.volume = volume;
        source.Play();
    }

    public void CrossFadeBGM(string name, float time)
    {
        StopAllCoroutines();
        StartCoroutine(CrossFadeCorou(FindClip(name), time));
    }

    // 절반 시간 동안 줄이고, 곡을 바꾼 뒤 절반 시간 동안 masterVolume 까지 올림
    private IEnumerator CrossFadeCorou(AudioClip clip, float time)
    {
        AudioSource source = AudioManager.Instance.bgmSource;
        // Fade halves: time 2 gives 1 second down, then 1 second up; time 0 skips both loops.
        float half = time * 0.5f;
        float startVolume = source.volume;

        // Unscaled time keeps the fade running while GamePause has timeScale at 0.
        for (float t = 0f; t < half; t += Time.unscaledDeltaTime)
        {
            source.volume = Mathf.Lerp(startVolume, 0f, t / half);
            yield return null;
        }

        isPaused = false;
        source.clip = clip;
        source.loop = true;
        source.Play();

        for (float t = 0f; t < half; t += Time.unscaledDeltaTime)
        {
            source.volume = Mathf.Lerp(0f, volume, t / half);
            yield return null;
        }
        // The loop exits just short of the end, so the target volume is set exactly here.
        source.volume = volume;
    }

    public void PauseBGM()
    {
        StopAllCoroutines();

        AudioSource source = AudioManager.Instance.bgmSource;
        // Restores the target volume in case this interrupted a fade midway.
        source.volume = volume;
        if (source.isPlaying)
        {
            source.Pause();
            isPaused = true;
        }
    }

    // 멈춘 곡이 있으면 이어서 틀고 true
    public bool UnPauseBGM()
    {
        if (!isPaused)
            return false;

        isPaused = false;
        AudioManager.Instance.bgmSource.UnPause();
        return true;
    }
}
