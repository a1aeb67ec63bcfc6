/*
 * About panel: its button closes it, and its text shows Application.version in the form "(  版本：x
 * )".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
/// <summary>
/// 关于界面管理
/// </summary>
public class UIPanelAbout : UIPanel
{
    /// <summary>
    /// 版本号
    /// </summary>
    public Text txt_version;
    /// <summary>
    /// 返回按钮
    /// </summary>
    public Button btn_close;

    protected override void Start()
    {
        base.Start();
        btn_close.onClick.AddListener(Close);
        txt_version.text = string.Format("(  版本：{0}  )", Application.version);
    }
}
