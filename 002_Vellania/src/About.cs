/*
 * Shows the app version. When the button is pressed, it asks the server for the latest version and
 * shows one of three alerts. A forced update reopens its own alert after opening the update link.
 * An optional update can be skipped, and the skip is remembered per version. Otherwise an
 * already-up-to-date notice appears. The version action is built once, wired to the shared UI
 * manager's error and login handlers, and reused for later checks.
 */
using UnityEngine;
using UnityEngine.UI;

using Model;

public class About:MonoBehaviour
{
    public Text txt_version;
    public Button btn_check;

    /// <summary>
    /// Created on the first check and kept, so repeated presses reuse one action with the same
    /// callbacks.
    /// </summary>
    private ActionVersion action_version;

    /// <summary>
    /// Last server reply. UpdateVersion, ForceUpgrade and IgnoreUpdateVersion read it, so they only
    /// work after OnActionVersion has run.
    /// </summary>
    private VersionInfo serverVersion;

    void Start()
    {
        if (txt_version != null)
        {
            txt_version.text = Application.version;
        }

        btn_check.onClick.AddListener(RequestVersion);
    }

    void Update()
    {

    }

    private void RequestVersion()
    {
        if (this.action_version == null)
        {
            action_version = new ActionVersion();

            action_version.onError = PublicUIManager.instance.OnActionError;
            action_version.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_version.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_version.onReceive = OnActionVersion;
        }

        action_version.Run();
    }

    private void OnActionVersion(Model.VersionInfo version)
    {
        PublicUIManager.instance.CloseLoading();

        // In audit builds the reported version is replaced before the update checks and the skip
        // comparison below use it.
        if (GameData.isAuditVersion)
        {
            version.version = GameData.auditVersion;
        }
        serverVersion = version;
        if (serverVersion.IsForceUpgrade())
        {
            PublicUIManager.instance.alert.SetMessageTextAlignment(TextAnchor.MiddleLeft);
            PublicUIManager.instance.ShowAlert(serverVersion.title, serverVersion.description, true, false,
              new UnityEngine.Events.UnityAction(ForceUpgrade), null,
              "更新", "取消");
        }
        else if (serverVersion.IsUpdate() && serverVersion.version != GameData.ignoreVersion)
        {
            // Offered only when the server version differs from the one the user skipped; the
            // cancel button records it through IgnoreUpdateVersion.
            PublicUIManager.instance.alert.SetMessageTextAlignment(TextAnchor.MiddleLeft);
            PublicUIManager.instance.ShowAlert(serverVersion.title, serverVersion.description, true, true,
              new UnityEngine.Events.UnityAction(UpdateVersion), new UnityEngine.Events.UnityAction(IgnoreUpdateVersion),
              "更新", "取消");
        }
        else
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "已是最新版本", true, false, null, null, "确定", "取消");
        }
    }

    private void UpdateVersion()
    {
        Application.OpenURL(serverVersion.appUrl);
    }

    private void ForceUpgrade()
    {
        UpdateVersion();
        // Reopens the same alert after opening the link, with no cancel action, and its confirm
        // button leads back here, so a forced update cannot be dismissed.
        PublicUIManager.instance.ShowAlert(serverVersion.title, serverVersion.description, true, false,
              new UnityEngine.Events.UnityAction(ForceUpgrade), null,
              "确定", "取消");
    }

    private void IgnoreUpdateVersion()
    {
        // Suppresses optional prompts only for this exact version string; any other server version
        // prompts again.
        GameData.ignoreVersion = serverVersion.version;
    }
}
