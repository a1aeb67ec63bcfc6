/*
 * Panel that turns on an animation object when shown and closes itself after it plays, waiting the
 * longer of the first Animator clip's length and the child AudioSource clip's length.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
/// <summary>
/// 需要生成粒子特效的UI面板
/// </summary>
public class UIPanel2DAnima : UIPanel
{
    /// <summary>
    /// 粒子特效父物体
    /// </summary>
    public GameObject go_anima;

    Animator animator;
    AudioSource audioSource;
    float showTime;

    protected override void Start()
    {
        base.Start();
    }

    void Update()
    {
    }

    IEnumerator WaitClose(float time)
    {
        yield return new WaitForSeconds(time);
        Close();
    }

    public override void Show()
    {
        base.Show();
        go_anima.SetActive(true);

        // The lengths are measured only on the first Show and kept in showTime; later Shows reuse
        // that value.
        if (animator == null)
        {
            animator = go_anima.GetComponentInChildren<Animator>();
            showTime = animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;
            Debug.Log("ShowTime1:" + showTime);
            audioSource = go_anima.GetComponentInChildren<AudioSource>();
            if (audioSource != null && audioSource.clip != null)
            {
                // Example: a 1.5 s animation with a 2.2 s sound waits 2.2 s before closing.
                if (showTime < audioSource.clip.length)
                {
                    showTime = audioSource.clip.length;
                    Debug.Log("ShowTime2:" + showTime);
                }
            }
        }

        StartCoroutine(WaitClose(showTime));
    }

    public override void Close()
    {
        go_anima.SetActive(false);
        base.Close();
    }
}
