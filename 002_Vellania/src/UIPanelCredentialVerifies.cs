/*
 * Collects a real name, credential type and number, checks them, and hands the updated archived
 * user to requestUpdateUser. The dropdown's option 0 is empty, so Check refuses it. Check maps the
 * other options onto CredentialType by value minus one, and each type has its own number check.
 * Ignore either leaves for the start menu, when this panel is used on its own, or passes the
 * unchanged user on.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIPanelCredentialVerifies : UIPanel
{


    public InputField inp_name;
    public Dropdown drop_type;
    public InputField inp_number;

    public Button btn_submit;
    public Button btn_ignore;

    /// <summary>
    /// When true, Ignore goes to the start menu instead of continuing with the unchanged user.
    /// </summary>
    public bool isOnlyCredentialVerifies = false;

    public System.Action<User> requestUpdateUser;

    protected override void Start()
    {
        base.Start();

        btn_submit.onClick.AddListener(OnClickSubmit);
        btn_ignore.onClick.AddListener(OnClickIgnore);
    }

    void OnClickSubmit()
    {
        // The user is changed only after every check passes; a failed check has already shown its
        // alert.
        if (Check())
        {
            User user = GameArchive.GetUser();

            user.realName = inp_name.text;
            // Option 0 is the blank choice; the options after it follow the CredentialType order.
            user.credentialType = (CredentialType)(drop_type.value - 1);
            user.credentialNumber = inp_number.text;

            if (requestUpdateUser != null)
                requestUpdateUser(user);

        }
    }

    void OnClickIgnore()
    {
        Debug.Log("OnClickIgnore.isOnlyCredentialVerifies=" + isOnlyCredentialVerifies);
        if (isOnlyCredentialVerifies)
        {
            LevelManager.GotoStartMenu();
        }
        else
        {
            if (requestUpdateUser != null)
                requestUpdateUser(GameArchive.GetUser());
        }
    }

    bool Check()
    {
        // Checks run in order (name, type, number, then format) and stop at the first failure, so
        // only one alert shows at a time.
        if (string.IsNullOrEmpty(inp_name.text))
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "真实姓名不能为空");
            return false;
        }

        if (drop_type.value == 0)
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "证件类型不能为空");
            return false;
        }

        if (string.IsNullOrEmpty(inp_number.text))
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "证件号码不能为空");
            return false;
        }

        // Uses the same value-minus-one mapping as OnClickSubmit. A value that lands on None is
        // refused as a missing type.
        CredentialType type = (CredentialType)(drop_type.value - 1);
        string number = inp_number.text;
        // A type with no case here passes without a format check.
        switch (type)
        {
            case CredentialType.None:
                {
                    PublicUIManager.instance.ShowAlert(string.Empty, "证件类型不能为空");
                    return false;
                }

            case CredentialType.IDCard:
                {
                    // Each number format is checked by RegexTool against the text exactly as
                    // typed.
                    if (!RegexTool.CheckIDCardNumber(number))
                    {
                        PublicUIManager.instance.ShowAlert(string.Empty, "请输入正确的身份证号码");
                        return false;
                    }
                }
                break;

            case CredentialType.GangAoPassport:
                {
                    if (!RegexTool.CheckGangAoPassportNumber(number))
                    {
                        PublicUIManager.instance.ShowAlert(string.Empty, "请输入正确的港澳通行证号码");
                        return false;
                    }
                }
                break;


            case CredentialType.TaiwanPassport:
                {
                    if (!RegexTool.CheckTaiwanPassportNumber(number))
                    {
                        PublicUIManager.instance.ShowAlert(string.Empty, "请输入正确的台湾通行证号码");
                        return false;
                    }
                }
                break;

            case CredentialType.Passport:
                {
                    if (!RegexTool.CheckPassportNumber(number))
                    {
                        PublicUIManager.instance.ShowAlert(string.Empty, "请输入正确的护照号码");
                        return false;
                    }
                }
                break;
        }

        return true;
    }

}
