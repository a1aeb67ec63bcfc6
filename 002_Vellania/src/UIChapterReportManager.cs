/*
 * Hosts the chapter report together with a share panel and runs the share flow. ShowReport opens
 * the report and, when sharing is on, resets the share panel's buttons and its cached image. A
 * share click starts a screen capture. The capture handler hides the report, shows the share panel
 * and builds the share text from the report title and overview. Before sharing, the captured image
 * is uploaded once to get a share URL. That URL is kept in uploadImageUrl and reused until the
 * next enable, and the share to the chosen platform goes ahead after the upload reply.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡报表管理器
/// </summary>
public class UIChapterReportManager : ViewController
{
    public UIView rootView;
    public UIChapterReportController panel_report;
    public UIPanelShare panel_share;

    ActionUploadImage action_uploadChapterKeyReport;

    /// <summary>
    /// Empty until an upload succeeds, and cleared on each enable so that a new showing uploads
    /// again.
    /// </summary>
    string uploadImageUrl;

    /// <summary>
    /// 使用分享功能
    /// </summary>
    public bool isUseShare = true;

    public override UIView view
    {
        get { return rootView; }
    }

    protected override void Start()
    {
        base.Start();
        panel_share.onClickShareButton = OnClickShare;
        panel_share.onCaptured = OnCaptured;
        panel_share.onBeforeShare = UploadChapterKeyReport;
        panel_share.onHide = OnSharePanelClose;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        this.uploadImageUrl = string.Empty;
    }

    public void ShowReport(string islandName, string chapterName, int chapterId)
    {
        view.Show();

        panel_report.Show(islandName, chapterName, chapterId);
        if (isUseShare)
        {
            panel_share.ShowButtonGroup();
            panel_share.ClearImageCache();
        }
        else
        {
            panel_share.SetActive(false);
        }
    }

    void OnClickShare()
    {
        // The capture runs as a coroutine started on this component.
        StartCoroutine(panel_share.GetCapture(true));
    }

    void OnCaptured(byte[] imageData)
    {
        panel_report.view.SetActive(false);
        panel_share.ShowSharePanel();
        panel_share.SaveShareImage();

        string msg = string.Format("您已成功闯过<{0}>，", panel_report.reportView.txt_title.text);
        var overview = panel_report.overview;
        // Without the chapter's overview (not come yet, or failed) the message has no numbers.
        if (overview == null)
        {
            panel_share.SetShareMessage(msg);
            return;
        }
        // At 0.6 or above the actual rate is shown with two decimals, so 0.7254 prints as 72.54%.
        // Below that, the text only says the 60% mark is close.
        if (overview.surpassRate >= 0.6f)
        {
            msg = string.Format("{0}已超越了{1:0.00%}的挑战者。", msg, overview.surpassRate);
        }
        else
        {
            msg = string.Format("{0}即将超越60%的挑战者。", msg);
        }
        // The counts and the success rate are appended in both cases, with the rate again shown as
        // a percentage with two decimals.
        msg = string.Format("{0}题卡总数：{1}；闯关次数：{2}；成功率：{3:0.00%}；闯关成功次数：{4}。", msg, overview.cardCount, overview.playCount, overview.successRate, overview.successCount);
        panel_share.SetShareMessage(msg);

    }

    void OnSharePanelClose()
    {
        // Closing the share panel brings back the report that OnCaptured hid.
        panel_report.view.Show();
    }

    void UploadChapterKeyReport()
    {
        // The first share after an enable uploads the image. Later shares reuse the stored URL and
        // share at once.
        if (string.IsNullOrEmpty(this.uploadImageUrl))
        {
            RequestActionAwardShare(panel_share.shareImageData, this.panel_report.chapterId);
        }
        else
        {
            panel_share.SetShareUrl(this.uploadImageUrl);
            panel_share.ShareToSelectPlatform();
        }
    }

    /// <summary>
    /// 请求上传成绩数据
    /// </summary>
    /// <param name="imageData"></param>
    void RequestActionAwardShare(byte[] imageData, int chapterId)
    {
        PublicUIManager.instance.ShowLoading("分享中...");
        if (action_uploadChapterKeyReport == null)
        {
            action_uploadChapterKeyReport = new ActionUploadImage();
            action_uploadChapterKeyReport.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_uploadChapterKeyReport.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_uploadChapterKeyReport.onError = PublicUIManager.instance.OnActionError;
            action_uploadChapterKeyReport.onReceive = OnActionUploadChapterKeyReport;
        }
        action_uploadChapterKeyReport.SetParameter(imageData, chapterId, 0);
        action_uploadChapterKeyReport.Run();
    }

    void OnActionUploadChapterKeyReport(int reportId)
    {
        // The URL is built from the returned report id and stored, so repeat shares skip the
        // upload.
        this.uploadImageUrl = UrlManager.GetShareImageUrl(reportId);
        panel_share.SetShareUrl(this.uploadImageUrl);
        //分享到第三方平台
        panel_share.ShareToSelectPlatform();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (action_uploadChapterKeyReport != null)
        {
            action_uploadChapterKeyReport.RemoveAllAction();
        }
    }
}
