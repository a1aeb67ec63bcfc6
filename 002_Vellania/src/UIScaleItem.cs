using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 章节重点反馈界面的刻度单元格: one mark of the scale under the report's bars.
/// </summary>
public class UIScaleItem : BaseTableViewCell {
    public Text txt_value;

    public void SetItem(int value) {
        txt_value.text = value.ToString();
    }
}
