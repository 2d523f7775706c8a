/*
 * Plays one-shot sound effects looked up by clip name from an inspector list, honoring a mute flag
 * that SFXStart and SFXStop toggle; BGMManager drives the exposed bgmSource.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 효과음 재생과 배경음 소스를 가진 싱글톤
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager sInstance = null;
    public static AudioManager Instance
    {
        get
        {
            return sInstance;
        }
        private set
        {

        }
    }

    public AudioSource bgmSource;
    [SerializeField]
    private AudioSource sfxSource;
    [SerializeField]
    private AudioClip[] clips;

    private Dictionary<string, AudioClip> clipDic = new Dictionary<string, AudioClip>();

    private void Awake()
    {
        sInstance = this;

        // Keyed by each clip's name; a duplicate name keeps the later clip.
        foreach (AudioClip clip in clips)
        {
            clipDic[clip.name] = clip;
        }
    }

    // 사운드가 꺼져 있으면(음소거) 재생하지 않음
    public void PlaySFX(string clipName)
    {
        if (sfxSource.mute)
            return;

        // An unknown name throws KeyNotFoundException from the dictionary.
        sfxSource.PlayOneShot(clipDic[clipName]);
    }

    /// <summary>
    /// Static shortcut that needs Instance set by Awake first.
    /// </summary>
    public static void PlayButtonClick()
    {
        Instance.PlaySFX("ui_btn_click");
    }

    public void SFXStart()
    {
        sfxSource.mute = false;
    }

    public void SFXStop()
    {
        sfxSource.mute = true;
    }
}
