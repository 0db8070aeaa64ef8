using UnityEngine;
using System;
using DG.Tweening;

public class Sound : MonoBehaviour
{
    static Sound own;

    public static Sound instance
    {
        get
        {
            return own;
        }
    }

    /// <summary>
    /// 打开声音
    /// </summary>
    public static bool isSounded=true;

    public static bool isMusic=true;

    /// <summary>
    /// 这些全局的声音文件的加在这一句点。
    /// </summary>

    public AudioClip[] sounds;

    public AudioSource[] auSources;

    void Start()
    {
        own = this;
        isSounded = PlayerPrefs.GetInt("sound", 1) == 1;
        isMusic = PlayerPrefs.GetInt("music", 1) == 1;
        if (isMusic) playSoundBc();
    }

    /// <summary>
    /// 声音播放
    /// </summary>
    /// <param name="index">音效的index号.</param>
    /// <param name="vol">音量.</param>
    /// <param name="sourceIndex">这个表明了用哪个AudioSource去播放，考虑到声音重叠的时候，可以分开播放.</param>
    /// <param name="reStart">If <c>false</c>, a source that is already playing is left alone.</param>
    public void soundAt(int index, float vol=0.5f, int sourceIndex=0, bool reStart=true)
    {
        // With sound off no source plays, including the background track started through
        // playSoundBc.
        if (!isSounded) return;
        var au = auSources[sourceIndex];
        // With reStart false a busy source is left playing its current clip.
        if (!reStart && au.isPlaying) return;
        au.volume = vol;
        au.clip = sounds[index];
        au.Play();
    }

    public void closeSound()
    {
        isSounded = false;
        PlayerPrefs.SetInt("sound", 0);
    }

    public void openSound()
    {
        isSounded = true;
        PlayerPrefs.SetInt("sound", 1);
    }

    /// <summary>
    /// Plays a random background track.
    /// </summary>
    /// <param name="re">If set to <c>true</c>, restarts the track even when one is playing.</param>
    public void playSoundBc(bool re=false)
    {
        // Range with int bounds excludes the max, so the track is clip 6, 7 or 8.
        int index = UnityEngine.Random.Range(6, 9);
        PlayerPrefs.SetInt("music", 1);
        // Music always uses source 2, which stopSoundBc stops.
        soundAt(index, 0.4f, 2, re);
    }

    public void stopSoundBc()
    {
        PlayerPrefs.SetInt("music", 0);
        auSources[2].Stop();
    }
}
