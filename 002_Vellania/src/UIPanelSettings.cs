/*
 * Runs the settings panel. It binds sliders and toggles to audio volume and mute, and a field to
 * the Wi-Fi auto-download flag. A field edits the health play time, which is kept in seconds and
 * shown in whole minutes. The panel also shows and clears the persistent-data cache and checks the
 * server for a newer version. Start wires the controls once and OnEnable re-measures the cache
 * each time the panel is shown. A changed play time is flagged in isChangeOtherSetting and written
 * out by OnDestroy.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Model;
using System;
using System.IO;
using System.Collections.Generic;

public class UIPanelSettings : UIPanel
{
    public Button btn_about;
    public UIPanelAbout panel_about;
    public Text txt_version;
    public Slider slider_sound;
    public Slider slider_music;
    public InputField ipt_healthGameTime;
    public Button btn_cleanCache;
    public Text txt_cache;
    public Button btn_close;
    public UIRedPoint red_version;
    public Button btn_checkUpdate;
    public Button btn_logout;
    public Toggle tog_music, tog_sound, tog_autoDownload;
    /// <summary>
    /// Set only when OnHealthGameTimeEndEdit stores a new play time directly, so OnDestroy knows to
    /// save the health data.
    /// </summary>
    bool isChangeOtherSetting;
    VersionInfo serverVersion;
    /// <summary>
    /// Created on the first update check and reused, so the callbacks are wired only once.
    /// </summary>
    ActionVersion action_version;
    protected override void OnEnable()
    {
        base.OnEnable();
        GetCacheSize();
    }
    protected override void Start()
    {
        base.Start();
        isChangeOtherSetting = false;
        if (slider_sound != null)
        {
            slider_sound.value = AudioManager.GetSoundVolume();
            slider_sound.onValueChanged.AddListener(OnSoundVolumeChanged);
        }
        if (slider_music != null)
        {
            slider_music.value = AudioManager.GetBGMVolume();
            slider_music.onValueChanged.AddListener(OnMusicVolumeChanged);
        }
        // The switches show the current settings, then report the player's changes.
        tog_music.isOn = !AudioManager.musicMute;
        tog_music.onValueChanged.AddListener(OnMusicMuteChanged);
        tog_sound.isOn = !AudioManager.soundMute;
        tog_sound.onValueChanged.AddListener(OnSoundMuteChanged);
        tog_autoDownload.isOn = GameArchive.IsWifiAutoDownload();
        tog_autoDownload.onValueChanged.AddListener(OnAutoDownloadChanged);
        if (ipt_healthGameTime != null)
        {
            // A pending time greater than zero was stored while CheckHealthTime(false) was false.
            // It becomes the active time once that check passes; until then the field shows the
            // pending value.
            if (GameArchive.GetTempHealthGameTime() > 0)
            {
                if (GameArchive.CheckHealthTime(false))
                {
                    GameArchive.SetHealthGameTime(GameArchive.GetTempHealthGameTime());
                    // Integer division truncates, so 150 stored seconds shows as 2 minutes.
                    ipt_healthGameTime.text = (GameArchive.GetHealthGameTime() / 60).ToString();
                }
                else
                {
                    ipt_healthGameTime.text = (GameArchive.GetTempHealthGameTime() / 60).ToString();
                }
            }
            else
            {
                ipt_healthGameTime.text = (GameArchive.GetHealthGameTime() / 60).ToString();
            }

            ipt_healthGameTime.onEndEdit.AddListener(OnHealthGameTimeEndEdit);
        }
        if (txt_version != null)
        {
            txt_version.text = string.Format("当前版本：{0}", Application.version);
        }
        btn_about.onClick.AddListener(OnClickAbout);
        btn_checkUpdate.onClick.AddListener(RequestVersion);
        btn_close.onClick.AddListener(Close);
        btn_cleanCache.onClick.AddListener(OnClickCleanCache);
        // Puts the logout button's left-middle pivot 30 units right of its anchor.
        btn_checkUpdate.gameObject.SetActive(true);
        btn_logout.rectTransform.pivot = new Vector2(0.0f, 0.5f);
        btn_logout.rectTransform.anchoredPosition = new Vector2(30.0f, 0.0f);
    }
    void OnClickAbout()
    {
        panel_about.Show();
    }
    void OnSoundVolumeChanged(float volume)
    {
        AudioManager.SetSoundVolume(volume);
        AudioManager.SettingChange();
    }
    void OnMusicVolumeChanged(float volume)
    {
        AudioManager.SetBGMVolume(volume);
        AudioManager.SettingChange();
    }
    public void OnMusicMuteChanged(bool isOpen)
    {
        AudioManager.musicMute = !isOpen;
    }
    public void OnSoundMuteChanged(bool isOpen)
    {
        AudioManager.soundMute = !isOpen;
    }
    public void OnAutoDownloadChanged(bool isOpen)
    {
        GameArchive.SetWifiAutoDownload(isOpen);
    }
    public void OnHealthGameTimeEndEdit(string text)
    {
        // Converts the second limits to minutes and rounds up any partial minute, so a limit of 90
        // seconds gives 1 + 1 = 2 minutes.
        int minTime = GameData.defMinHealthGameTime / 60;
        minTime += (GameData.defMinHealthGameTime % 60 == 0) ? 0 : 1;
        int maxTime = GameData.defMaxHealthGameTime / 60;
        maxTime += (GameData.defMaxHealthGameTime % 60 == 0) ? 0 : 1;

        if (GameArchive.CheckHealthTime(false))
        {
            int value = GameArchive.GetHealthGameTime() / 60;
            // An empty or non-numeric entry reads as 0, so it is raised to the minimum below.
            int newValue;
            int.TryParse(text, out newValue);
            // An entry equal to the current minute count changes nothing. Any other value is
            // clamped to the range, then saved as seconds, and the rest time is reset.
            if (value != newValue)
            {
                if (newValue < minTime)
                {
                    newValue = minTime;
                    ipt_healthGameTime.text = newValue.ToString();
                    PublicUIManager.instance.ShowAlert(string.Empty, string.Format("防沉迷设置最小时间为{0}分钟。", newValue));
                }
                else if (newValue > maxTime)
                {
                    newValue = maxTime;
                    ipt_healthGameTime.text = newValue.ToString();
                    PublicUIManager.instance.ShowAlert(string.Empty, string.Format("防沉迷设置最大时间为{0}分钟。", newValue));
                }

                GameArchive.SetHealthGameTime(newValue * 60);
                // The new time is only saved to the archive in OnDestroy, through the flag set
                // below.
                GameArchive.InitRestTime();
                isChangeOtherSetting = true;
            }
        }
        else
        {
            // In this branch, values outside the range are clamped in the field and an alert is
            // shown, but nothing is saved. Only an in-range value is stored as pending. An empty or
            // non-numeric entry reads as 0.
            int newValue;
            int.TryParse(text, out newValue);
            if (newValue < minTime)
            {
                newValue = minTime;
                ipt_healthGameTime.text = newValue.ToString();
                PublicUIManager.instance.ShowAlert(string.Empty, string.Format("防沉迷设置最小时间为{0}分钟。", newValue));
            }
            else if (newValue > maxTime)
            {
                newValue = maxTime;
                ipt_healthGameTime.text = newValue.ToString();
                PublicUIManager.instance.ShowAlert(string.Empty, string.Format("防沉迷设置最大时间为{0}分钟。", newValue));
            }
            else
            {
                GameArchive.SetTempHealthGameTime(newValue * 60);
                PublicUIManager.instance.ShowAlert(string.Empty, string.Format("新防沉迷时间,将在下次起作用。"));
            }
        }
    }
    void OnClickCleanCache()
    {
        // Deletion starts only from the alert's confirm callback.
        PublicUIManager.instance.ShowAlert(string.Empty, "确定要清除缓存吗?", true, true, DeleteCache);
    }
    void DeleteCache()
    {
        StartCoroutine(IEDeleteCache());
    }
    IEnumerator IEDeleteCache()
    {
        PublicUIManager.instance.ShowLoading();
        // The alerts run on a fixed delay, not on the deletion, and the success message is shown
        // before the files are removed.
        yield return new WaitForSeconds(0.8f);
        PublicUIManager.instance.CloseLoading();
        PublicUIManager.instance.ShowAlert(string.Empty, "缓存清除成功");
        DirectoryInfo directoryInfo = new DirectoryInfo(UrlManager.GetPersistentDataPath());
        DeleteDirectory(directoryInfo);
        // After two frame ends the label is set to 0 MB without measuring the folder again, and
        // GameDB is reloaded.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        txt_cache.text = "0 MB";
        GameDB.Reload();
    }
    //删除目录下的所有文件及子目录
    void DeleteDirectory(DirectoryInfo directoryInfo)
    {

        if (directoryInfo.Exists)
        {
            //遍历文件
            FileInfo[] files = directoryInfo.GetFiles();
            for (int i = 0; i < files.Length; i++)
            {
                files[i].Delete();
            }

            //遍历文件夹
            DirectoryInfo[] childDirectory = directoryInfo.GetDirectories();
            for (int i = 0; i < childDirectory.Length; i++)
            {
                DeleteDirectory(childDirectory[i]);
                childDirectory[i].Delete();
            }
        }
    }

    void GetCacheSize()
    {
        if(txt_cache != null)
        {
            // Converts bytes to megabytes with two decimals, so 5,242,880 bytes shows as "5.00
            // MB".
            float size = (float)GameData.GetDirectoryLength(UrlManager.GetPersistentDataPath()) / (1024.00f * 1024.00f);
            txt_cache.text = string.Format("{0} MB", size.ToString("F2"));
        }
    }
    /// <summary>
    /// Each click runs the same action again. The result arrives through OnActionVersion, while
    /// errors, not-logged-in and forced-upgrade responses go to the shared UI manager.
    /// </summary>
    void RequestVersion()
    {
        if (action_version == null)
        {
            action_version = new ActionVersion();
            action_version.onError = PublicUIManager.instance.OnActionError;
            action_version.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_version.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_version.onReceive = OnActionVersion;
        }
        action_version.Run();
    }
    void OnActionVersion(VersionInfo version)
    {
        PublicUIManager.instance.CloseLoading();
        // In an audit build the server's version number is replaced before any comparison, so the
        // checks below use the audit version.
        if (GameData.isAuditVersion)
        {
            version.version = GameData.auditVersion;
        }
        serverVersion = version;
        if (serverVersion.IsForceUpgrade())
        {
            PublicUIManager.instance.alert.SetMessageTextAlignment(TextAnchor.MiddleLeft);
            PublicUIManager.instance.ShowAlert(serverVersion.title, serverVersion.description, true, false, ForceUpgrade, null, "更新", "取消");
        }
        else if (serverVersion.IsUpdate() && serverVersion.version != GameData.ignoreVersion)
        {
            PublicUIManager.instance.alert.SetMessageTextAlignment(TextAnchor.MiddleLeft);
            PublicUIManager.instance.ShowAlert(serverVersion.title, serverVersion.description, true, true, UpdateVersion, IgnoreUpdateVersion, "更新", "取消");
        }
        else
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "已是最新版本");
        }
    }
    void UpdateVersion()
    {
        Application.OpenURL(serverVersion.appUrl);
    }
    /// <summary>
    /// Opens the store page and then shows the same alert again with itself as the callback, so the
    /// forced-upgrade dialog comes back after every confirm.
    /// </summary>
    void ForceUpgrade()
    {
        UpdateVersion();
        PublicUIManager.instance.ShowAlert(serverVersion.title, serverVersion.description, true, false, ForceUpgrade);
    }
    /// <summary>
    /// Runs as the cancel callback of the normal update alert. Later checks treat this version as
    /// skipped and report the game as up to date.
    /// </summary>
    void IgnoreUpdateVersion()
    {
        GameData.ignoreVersion = serverVersion.version;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Saves the health data only if a new time was stored directly. A pending time was already
        // handed to GameArchive when it was entered.
        if (isChangeOtherSetting)
        {
            GameArchive.SaveHealthGameData();
        }
        // Detaches the version callbacks so a late response does not call into a destroyed panel.
        if (action_version != null)
        {
            action_version.RemoveAllAction();
        }
    }
}
