using UnityEngine;
using UnityEngine.UI;
using System.Text;

/// <summary>
/// 用来输出log
/// </summary>
public class UIPanelLog : UIPanel
{
    /// <summary>
    /// logText
    /// </summary>
    public Text txt_log;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button btn_close;

    /// <summary>
    /// Holds the full text shown; it grows with every AddLog until it is cleared.
    /// </summary>
    private StringBuilder _log = new StringBuilder();

	// Use this for initialization
	void Start () {
        btn_close.onClick.AddListener(Close);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Clear()
    {
        if (_log.Length > 0)
        {
            _log.Remove(0,_log.Length);
            txt_log.text = _log.ToString();
        }
    }

    public void SetLog(string log)
    {
        Clear();
        AddLog(log);
    }
    public void AddLog(string log)
    {
        _log.AppendLine(log);
        // The whole buffer is copied into the Text each call, so the cost grows with the log
        // length.
        txt_log.text = _log.ToString();
    }
}
