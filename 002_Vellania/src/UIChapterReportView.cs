/*
 * Report panel for a chapter's results. The title is set on its own, and SetChapterRecordOverview
 * writes the surpass line and two columns of counts and rates.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChapterReportView : UIGridView
{
    public Button btn_close;
    public Text txt_title;
    public Text txt_surpass;
    public Text txt_leftInfo;
    public Text txt_rightInfo;
    public UIChapterReportScaleView scaleView;

    protected override void Start()
    {
        base.Start();
        btn_close.onClick.AddListener(Hide);
    }

    public void SetTitle(string title)
    {
        txt_title.text = title;
    }

    public void SetChapterRecordOverview(Model.ChapterRecordOverview overview)
    {
        // Rates are fractions shown with the percent format: 0.7234 shows as 72.34%. Anything
        // below 0.6 shows the fixed 60% wording instead.
        if (overview.surpassRate >= 0.6f)
        {
            txt_surpass.text = string.Format("您超越了<size=35><color=red>{0:0.00%}</color></size>的挑战者", overview.surpassRate);
        }
        else
        {
            txt_surpass.text = "您即将超越<size=35><color=red>60%</color></size>的挑战者";
        }

        txt_leftInfo.text = string.Format("题卡总数：{0}        \n闯关次数：{1}        ", overview.cardCount, overview.playCount);
        txt_rightInfo.text = string.Format("成功率：{0:0.00%}\n闯关成功次数：{1}", overview.successRate, overview.successCount);
    }
}
