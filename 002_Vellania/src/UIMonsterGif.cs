/*
 * Plays a monster animation from bytes on the GifTexture base together with a voice clip, calling
 * AudioManager.DelVolume as each clip starts. Every call runs its own coroutine and takes a new
 * talkCount number. After its clip's length, only the coroutine still holding the latest number
 * calls ResumeVolume, so overlapping clips restore the volume once, when the last one ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIMonsterGif : GifTexture
{
    /// <summary>
    /// 音源
    /// </summary>
    private AudioSource audioSource;
    /// <summary>
    /// Counts the clips started, so only the last one's end restores the volume.
    /// </summary>
    private int talkCount;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();    
    }

    /// <summary>
    /// 设置UI特效（限制对战小怪的颜色）
    /// </summary>
    /// <param name="bytes"></param>
    /// <param name="clip"></param>
    public void SetGifAndAudio(byte[] bytes, AudioClip clip)
    {
        imgR_image.color = Color.white;
        this.enabled = true;
        this.Load(bytes);
        StartCoroutine(this.PlayTalk(clip));
    }

    IEnumerator PlayTalk(AudioClip clip)
    {
        AudioManager.DelVolume(0.2f);
        int talk = ++talkCount;

        // The AudioSource is found or added on first use and then reused, so a new clip cuts off
        // the previous one.
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
        }

        audioSource.clip = clip;
        audioSource.Play();
        yield return new WaitForSeconds(clip.length);

        if (talk == talkCount)
        {
            AudioManager.ResumeVolume();
        }
    }

    void OnDestroy()
    {
        if (AudioManager.isChangeVolume)
        {
            AudioManager.ResumeVolume();
        }
    }
}
