using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIHomeWorkCardItem : BaseTableViewCell
{
    public CardBaseInfo model { get; private set; }

    public Text txt_number;
    public Text txt_status;
    public Image img_pass;

    private HomeWorkStatus status;

    public void SetModel(HomeWorkStatus status, CardBaseInfo card)
    {
        model = card;
        this.status = status;
        txt_number.text = card.number.ToString();

        // finish shows attempt and success counts, error shows failures plus a pass mark if it was
        // ever answered right, and any other status only marks cards answered at least once.
        switch (status)
        {
            case HomeWorkStatus.finish:
                {
                    img_pass.enabled = false;
                    txt_status.text = string.Format("答题次数: <color=#DD5113FF>{0}</color>\n成功次数: <color=#DD5113FF>{1}</color>", card.answerCount, card.answerSuccessCount);
                    break;
                }

            case HomeWorkStatus.error:
                {
                    // A wrong-list card that later succeeded at least once shows the pass image.
                    img_pass.enabled = card.answerSuccessCount > 0;
                    txt_status.text = string.Format("错误次数: <color=#DD5113FF>{0}</color>", card.answerFailureCount);
                    break;
                }

            default:
                {
                    img_pass.enabled = false;
                    // Cards never answered show no status text.
                    txt_status.text = card.answerCount > 0 ? "<color=#DD5113FF>(已完成)</color>" : string.Empty;
                    break;
                }
        }
    }
}
