/*
 * Asks whether to spend crystals on a card hint. SetInfo sets the question and cost text and swaps
 * in the caller's confirm and cancel callbacks. Both buttons also close the panel through the
 * listener added in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;
using UnityEngine.Events;

public class UIPanelCardHelp : UIPanel
{
    public GameObject panel;
    public Text txt_title;
    public Text txt_message;
    public Image img_image;
    public Button btn_OK;
    public Button btn_Canel;

    private UnityAction okAction;
    private UnityAction canelAction;

    protected override void Awake()
    {
        base.Awake();
        btn_OK.onClick.AddListener(Close);
        btn_Canel.onClick.AddListener(Close);
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetInfo(int crystalNum, UnityAction okEvent, UnityAction canelEvent = null)
    {
        // A cost of zero or less hides the cost line and shows a plain confirmation instead.
        if (crystalNum > 0)
        {
            txt_message.gameObject.SetActive(true);
            txt_title.text = string.Format("是否消耗{0}个水晶获得提示？", crystalNum);
            txt_message.text = string.Format("消耗：        X{0}", crystalNum);
        }
        else {
            txt_message.gameObject.SetActive(false);
            txt_title.text = "确定要获取答案提示？";
        }
        // The previous callback is removed before the new one is added, so repeated SetInfo calls
        // leave at most one caller listener per button beside Close.
        if (okAction != null)
        {
            btn_OK.onClick.RemoveListener(okAction);
        }
        okAction = okEvent;
        if (okAction != null)
        {
            btn_OK.onClick.AddListener(okAction);
        }
        if (canelAction != null)
        {
            btn_Canel.onClick.RemoveListener(canelAction);
        }
        canelAction = canelEvent;
        if (canelAction != null)
        {
            btn_Canel.onClick.AddListener(canelAction);
        }
    }

    private void OnActionError(string msg) {
        // The alert offers a reload that calls Show again.
        PublicUIManager.instance.ShowAlert(string.Empty, msg, true, false, Show, null, "重新加载", "取消");
    }
}
