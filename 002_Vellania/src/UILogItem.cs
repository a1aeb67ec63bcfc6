/*
 * Opens a diagnostic log panel after five quick taps. Taps under 0.3 s apart in unscaled time
 * extend a running count, and a slower tap restarts it at 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class UILogItem : MonoBehaviour, IPointerClickHandler
{
    public UIPanelLog panel_log;

    private int clickCount;
    private float clickTime;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        float deltaTime = Time.unscaledTime - clickTime;
        if (deltaTime < 0.3f)
        {
            clickCount++;
        }
        else
        {
            clickCount = 1;
        }
        clickTime = Time.unscaledTime;
        eventData.clickCount = clickCount;

        // The tally replaces the event's own click count. A fifth tap in a run, e.g. at 0, 0.2,
        // 0.4, 0.6 and 0.8 s, opens a hidden panel fresh. Taps while the panel is active add
        // nothing.
        if (eventData.clickCount >= 5 && !panel_log.activeSelf)
        {
            panel_log.Show();
            panel_log.Clear();
            panel_log.AddLog("UserID: " + GameArchive.GetUserId());
            panel_log.AddLog("极光登陆: " + GameData.isJpushLogin);
            panel_log.AddLog("推送别名: " + (GameArchive.IsSetAlias() ? "已绑定" : "未绑定"));
            panel_log.AddLog("极光ID: " + GameData.jpushRegistrationID);
        }
    }
}
