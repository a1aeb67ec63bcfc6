using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Holds only button references; their handlers are added elsewhere.
/// </summary>
public class UIPanelGameFinished : UIPanel
{
    /// <summary>
    /// 分享按钮
    /// </summary>
    public Button btn_share;
    /// <summary>
    /// 开启新的一年按钮
    /// </summary>
    public Button btn_go;
}
