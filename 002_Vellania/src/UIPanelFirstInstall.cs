using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelFirstInstall : MonoBehaviour
{
    //背景音乐音量
    private float bgmVolume;
    //音效音量
    private float soundVolume;
    /// <summary>
    /// 视频播放音频
    /// </summary>
    public AudioSource audioSource;
    /// <summary>
    /// 跳过按钮
    /// </summary>
    public Button btn_skip;
    /// <summary>
    /// 第一部分第1阶段
    /// </summary>
    public GameObject page1_1;
    /// <summary>
    /// 第一部分第2阶段
    /// </summary>
    public GameObject page1_2;
    /// <summary>
    /// 第一部分第3阶段
    /// </summary>
    public GameObject page1_3;
    /// <summary>
    /// 第一部分第4阶段
    /// </summary>
    public GameObject page1_4;

    /// <summary>
    /// 第二部分第1阶段
    /// </summary>
    public GameObject page2_1;
    /// <summary>
    /// 第二部分第2阶段
    /// </summary>
    public GameObject page2_2;
    /// <summary>
    /// 第二部分第3阶段
    /// </summary>
    public GameObject page2_3;
    /// <summary>
    /// 第二部分第4阶段
    /// </summary>
    public GameObject page2_4;
    /// <summary>
    /// 进入游戏按钮
    /// </summary>
    public Button btn_play;

    public System.Collections.Generic.List<RectTransform> panelList;

    /// <summary>
    /// Runs as a coroutine: the pages appear on a fixed timeline of about 52 s in total, and the
    /// play button shows only at the end.
    /// </summary>
    IEnumerator Start()
    {
        PublicUIManager.instance.onClickEscape += OnClickEscape;
        // The intro has been shown: later starts skip it (the logo checks this flag).
        GameArchive.SetFirstInstal(false);

      //  音量调低
        AudioManager.DelVolume(0.05f);
       
        // Play and skip both go to the start menu, so skipping just ends the timeline early.
        btn_play.onClick.AddListener(LevelManager.GotoStartMenu);
        btn_skip.onClick.AddListener(LevelManager.GotoStartMenu);

        if (NotchScreen.isNotchScreen)
        {
            for (int i = 0; i < panelList.Count; i++)
            {
                // On notch screens the top edge of each listed panel moves down 130 units, once
                // per Start.
                panelList[i].offsetMax += new Vector2(0f, -130f);
            }
        }
        page1_1.SetActive(true);

        yield return new WaitForSeconds(13f);

        page1_2.SetActive(true);

        yield return new WaitForSeconds(13f);

        page1_3.SetActive(true);
        page1_4.SetActive(true);

        yield return new WaitForSeconds(6f);

        // Only page1_1 is hidden; the other part-one pages stay active under part two.
        page1_1.SetActive(false);

        page2_1.SetActive(true);
        page2_2.SetActive(true);

        yield return new WaitForSeconds(4f);

        page2_3.SetActive(true);

        yield return new WaitForSeconds(8f);

        page2_4.SetActive(true);

        yield return new WaitForSeconds(8f);

        btn_play.gameObject.SetActive(true);
    }

    void OnClickEscape()
    {
        PublicUIManager.instance.CallExit();
    }

    private void OnDestroy()
    {
        // Unsubscribed here because PublicUIManager outlives this panel and would otherwise call
        // into a destroyed object.
        PublicUIManager.instance.onClickEscape -= OnClickEscape;
      
        AudioManager.ResumeVolume();
    }
}
