using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 解救动物前的界面
/// </summary>
public class UIWaitSaveAnimalsView : UIView {
    /// <summary>
    /// 解救动物次数的回合标题
    /// </summary>
    public Text txt_saveCount;
    /// <summary>
    /// 解救返回按钮
    /// </summary>
    public Button btn_back;
    /// <summary>
    /// 前去已解救的界面按钮
    /// </summary>
    public Button btn_gotoSaved;
    /// <summary>
    /// 设置解救动物次数的回合标题
    /// </summary>
    /// <param name="count"></param>
    public void UpdateTitle(int count) {
        // Zero and negative counts both show the no-chances text.
        if (count > 0) {
            txt_saveCount.text = $"您有<color=red>{count}</color>次解救动物的机会";
        }
        else {
            txt_saveCount.text = $"您已经没有解救动物的机会了";
        }
    }
    /// <summary>
    /// base.Start is not called here, unlike the save view.
    /// </summary>
    protected override void Start() {
        btn_back.onClick.AddListener(Hide);
    }
}
