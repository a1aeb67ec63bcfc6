/*
 * Lets the player enter a second phone number, confirm it with a captcha, see how many crystals
 * are held under that number, and move some of them to the logged-in account. RequestCaptcha sends
 * the captcha request and starts a 120-second countdown that Update shows on the captcha button.
 * RequestFindCrystal sends the phone and captcha, and OnActonFindCrystal keeps the returned
 * sourceUserId and crystal count. RequestTransferCrystal checks the typed amount against that
 * count and sends it with sourceUserId, so a find must have succeeded before a transfer can pass.
 * Each time the panel is enabled it returns to the waiting node with empty captcha fields.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 4.3.2+ 水晶赠送互动系
/// </summary>
public class UIPanelFindCrystal : UIPanel
{
    /// <summary>
    /// 手机号码
    /// </summary>
    public InputField inp_phone;

    /// <summary>
    /// 验证码
    /// </summary>
    public InputField inp_captcha;
    /// <summary>
    /// 验证码
    /// </summary>
    public Button btn_captcha;
    /// <summary>
    /// 获取验证码按钮名称
    /// </summary>
    public Text txt_captchaBtnName;

    /// <summary>
    /// 找回水晶按钮
    /// </summary>
    public Button btn_find;

    /// <summary>
    /// 找回水晶中的节点
    /// </summary>
    public GameObject panel_wait;
    /// <summary>
    /// 没有可找回水晶的节点
    /// </summary>
    public GameObject panel_noResult;
    /// <summary>
    /// 可找回水晶的阶段
    /// </summary>
    public GameObject panel_result;

    /// <summary>
    /// 找回的水晶数
    /// </summary>
    public Text txt_crystal;
    /// <summary>
    /// 水晶
    /// </summary>
    public RectTransform img_crystal;

    /// <summary>
    /// 找回的水晶数
    /// </summary>
    public InputField inp_crystal;

    /// <summary>
    /// 取消按钮
    /// </summary>
    public Button btn_cancel;
    /// <summary>
    /// 确认按钮
    /// </summary>
    public Button btn_ok;

    /// <summary>
    /// 验证码读秒
    /// </summary>
    bool isCountDown;
    /// <summary>
    /// 读秒计数
    /// </summary>
    float countDown;

    /// <summary>
    /// Last number read from inp_phone, set by RequestCaptcha and RequestFindCrystal; after an
    /// error InitCaptcha puts it back into the field.
    /// </summary>
    string phone;
    /// <summary>
    /// 找回水晶的用户userId
    /// </summary>
    string sourceUserId;

    /// <summary>
    /// 可找回的水晶总数
    /// </summary>
    int findCrystalCount;
    /// <summary>
    /// 已转移的水晶数
    /// </summary>
    int transferCrystalCount;

    /// <summary>
    /// 获取验证码
    /// </summary>
    ActionGetCaptcha action_getCaptcha;
    /// <summary>
    /// 找回水晶
    /// </summary>
    ActionFindCrystal action_findCrystal;
    /// <summary>
    /// 转移水晶
    /// </summary>
    ActionTransferCrystal action_transferCrystal;

    /// <summary>
    /// Listeners are added once here, while OnEnable resets the view every time the panel is shown
    /// again.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        isCountDown = false;

        btn_captcha.onClick.AddListener(RequestCaptcha);
        btn_ok.onClick.AddListener(RequestTransferCrystal);
        btn_cancel.onClick.AddListener(Close);

        btn_find.onClick.AddListener(RequestFindCrystal);
       
    }
    protected override void OnEnable()
    {
        base.OnEnable();

        // Empties both the phone and captcha fields and stops any running countdown, re-enabling
        // the captcha button.
        InitCaptcha(string.Empty);

        // The waiting node stays visible until ShowFindResult replaces it with a result.
        panel_wait.SetActive(true);
        panel_noResult.SetActive(false);
        panel_result.SetActive(false);
    }
    private void InitCaptcha(string _phone)
    {
        isCountDown = false;

        txt_captchaBtnName.text = "获取验证码";
        btn_captcha.interactable = true;

        inp_captcha.text = string.Empty;
        inp_phone.text = _phone;
    }

    private void Update()
    {
        if (isCountDown)
        {
            countDown -= Time.deltaTime;
            // The countdown ends only once the value drops below zero; "F0" rounds, so 119.6 shows
            // as 120 and 0.4 shows as 0.
            if (countDown < 0f)
            {
                isCountDown = false;
                txt_captchaBtnName.text = "获取验证码";
                btn_captcha.interactable = true;
            }
            else
            {
                txt_captchaBtnName.text = string.Format("({0})秒后可重新获取", countDown.ToString("F0"));
            }
        }
    }

    #region 获取水晶
    /// <summary>
    /// 手机找回到的水晶数
    /// </summary>
    /// <param name="crystal"></param>
    private void ShowFindResult(int crystal)
    {
        panel_wait.SetActive(false);

        // A count of zero or less shows the no-result node instead.
        if (crystal > 0)
        {
            panel_noResult.SetActive(false);
            panel_result.SetActive(true);
            txt_crystal.text = string.Format("哇～，您找到了 <color=red>{0}</color>个", crystal);
            inp_crystal.text = string.Empty;
            CalculateResultUI();
        }
        else
        {
            panel_result.SetActive(false);

            panel_noResult.SetActive(true);
        }
    }
    private void CalculateResultUI()
    {
        // Moves the crystal image half the text's preferred width plus 10 units to the right, so
        // it follows text whose width changes with the number; a width of 200 gives x = 110.
        img_crystal.anchoredPosition = new Vector2(txt_crystal.preferredWidth / 2f + 10f, 0f);
    }

    /// <summary>
    /// 请求验证码
    /// </summary>
    private void RequestCaptcha()
    {
        phone = inp_phone.text;
        // A number equal to the logged-in user's phone is refused with an alert and no request is
        // sent, but phone still holds it.
        if(phone.Equals(GameArchive.GetUser().phoneNumber))
        {
            PublicUIManager.instance.ShowAlert( string.Empty , "你输入的手机号码与登录账号手机号码相同，不会找到多余水晶的。请输入您其他可能使用的手机号码", true, false, null, null, "确定", "取消");
            return;
        }

        // The countdown starts right after Run, without waiting for a reply; if the request fails,
        // OnActionCaptchaError calls InitCaptcha, which stops it.
        if (RegexTool.CheckPhone(phone))
        {
            // The action is created on first use and reused after that, so its callbacks are
            // attached only once.
            if (action_getCaptcha == null)
            {
                action_getCaptcha = new ActionGetCaptcha();
                action_getCaptcha.onError = OnActionCaptchaError;
                action_getCaptcha.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            }
            action_getCaptcha.SetParameter(phone);
            action_getCaptcha.Run();

            OnGetCaptcha();
        }
        else
        {
            phone = string.Empty;
            PublicUIManager.instance.ShowAlert( string.Empty, "请输入正确的手机号码", true, false, null, null, "确定", "取消");
        }
    }

    private void OnGetCaptcha()
    {
        isCountDown = true;
        countDown = 120f;

        btn_captcha.interactable = false;
    }

    /// <summary>
    /// error
    /// </summary>
    private void OnActionCaptchaError(string title, string msg)
    {
        PublicUIManager.instance.OnActionError(title, msg);

        PublicUIManager.instance.CloseLoading();
        // This handler is used for both captcha and find errors. It refills the phone field with
        // the stored number and re-enables the find button that RequestFindCrystal disabled.
        InitCaptcha(phone);
        btn_find.interactable = true;
    }

    /// <summary>
    /// 请求找回水晶
    /// </summary>
    private void RequestFindCrystal()
    {
        phone = inp_phone.text;
        string captcha = inp_captcha.text;
        // Only the length is checked: the captcha must be exactly 6 characters, whatever they are.
        if (captcha.Length==6)
        {
            PublicUIManager.instance.ShowLoading();
            // Stays disabled until OnActonFindCrystal or the error handler turns it back on, so a
            // second find cannot be sent while one is pending.
            btn_find.interactable = false;
            if (action_findCrystal == null)
            {
                action_findCrystal = new ActionFindCrystal();
                action_findCrystal.onError = OnActionCaptchaError;
                action_findCrystal.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
                action_findCrystal.onReceive = OnActonFindCrystal;
            }
            
            // The phone number is read from the field again here, not taken from the captcha
            // request.
            action_findCrystal.SetParameter(phone, inp_captcha.text);
            action_findCrystal.Run();
        }
        else
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "请输入正确的验证码", true, false, null, null, "确定", "取消");
        }
    }

    private void OnActonFindCrystal(int crystalCount,string sourceUserId)
    {
        PublicUIManager.instance.CloseLoading();

        btn_find.interactable = true;

        // RequestTransferCrystal later uses both of these values: the count as the upper limit and
        // the user id as the source.
        this.sourceUserId = sourceUserId;
        findCrystalCount = crystalCount;

        ShowFindResult(crystalCount);
    }
    #endregion

    #region 水晶转移

    private void RequestTransferCrystal()
    {
        if (string.IsNullOrEmpty(inp_crystal.text))
        {
            PublicUIManager.instance.ShowAlert( string.Empty, "请需要转移的水晶数", true, false, null, null, "确定", "取消");
            return;
        }

        // int.Parse throws on non-numeric or overflowing input; zero or negative values are
        // refused below as an incorrect number.
        transferCrystalCount = int.Parse(inp_crystal.text);
        // With findCrystalCount 50, a request for 30 is sent, while 60 or 0 gets the
        // incorrect-number alert.
        if (transferCrystalCount > 0 && findCrystalCount >= transferCrystalCount)
        {
            PublicUIManager.instance.ShowLoading();

            if (action_transferCrystal == null)
            {
                action_transferCrystal = new ActionTransferCrystal();
                action_transferCrystal.onError = PublicUIManager.instance.OnActionError;
                action_transferCrystal.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
                action_transferCrystal.onReceive = OnActonTransferCrystal;
            }
            action_transferCrystal.SetParameter(transferCrystalCount, sourceUserId);
            action_transferCrystal.Run();
        }
        else
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "请输入正确的水晶数", true, false, null, null, "确定", "取消");
        }
    }

    private void OnActonTransferCrystal(int crystalTotal, int addCrystal)
    {
        PublicUIManager.instance.CloseLoading();

        PublicUIManager.instance.ShowCrystalAlert("水晶转移成功",string.Format("恭喜你，获得了{0}个水晶",addCrystal),addCrystal ,true, null, "确定" ,false, null, "取消");

        // Stores the server's new crystal total on the local game user and saves it.
        GameArchive.GetGameUser().crystal = crystalTotal;
        GameArchive.SaveGameUser();

        inp_crystal.text = string.Empty;

        // Subtracts the requested amount rather than addCrystal from the reply; when it reaches
        // zero, ShowFindResult switches to the no-result node.
        findCrystalCount -= transferCrystalCount;
       
        ShowFindResult(findCrystalCount);
    }
    #endregion

    /// <summary>
    /// Only actions that were created are non-null, so each created action gets RemoveAllAction and
    /// the others are skipped.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (action_getCaptcha != null)
        {
            action_getCaptcha.RemoveAllAction();
        }
        if (action_findCrystal != null)
        {
            action_findCrystal.RemoveAllAction();
        }
        if (action_transferCrystal != null)
        {
            action_transferCrystal.RemoveAllAction();
        }
    }
}
