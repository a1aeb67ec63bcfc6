/*
 * Tests the main menu's settings and daily check-in, starting each time from a real logged-in
 * start at the Logo scene with the reply book. MainMenu waits until the menu's unread counts are
 * in, so later counts start from a known 3. OpenSettings opens the panel and steps once so its
 * controls are filled. Changes are made by writing controls and raising their handlers, then
 * checked in live objects, in GameArchive, and in PlayerPrefs after EngineHost.Reset ends the run.
 * One test changes the static Application.version and puts it back in a finally block.
 */
using System.IO;
using Model;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// A GetVersion reply offering 1.2.0, above the 1.1.0 that the two-digit test puts back as
    /// Application.version.
    /// </summary>
    const string Version = "{\"ret\":0,\"msg\":\"\",\"update_title\":\"爱魔数 1.2.0\",\"update_description\":\"新的岛屿\",\"update_version\":\"1.2.0\",\"update_url\":\"http://127.0.0.1/app.apk\",\"is_update\":false}";

    /// <summary>A logged-in player's start from the logo to the main menu, with the start program's replies.</summary>
    static GameRun MainMenu()
    {
        var run = new GameRun();
        run.server.LoadBook(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
        GameArchive.SetFirstInstal(false);
        GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });
        run.Load("Logo");
        // The wait needs the unread counts, with 3 lottery chances from the reply book, so tests
        // begin after the menu's requests have come back.
        Assert.True(run.RunUntil(() => run.Scene == "StartMenu" && GameData.unreadCount != null && GameData.unreadCount.lotteryCount == 3));
        return run;
    }

    static UIPanelSettings OpenSettings(GameRun run)
    {
        Assert.True(run.Click("设置"));
        var settings = Object.FindObjectOfType<UIPanelSettings>();
        Assert.True(settings.activeSelf);
        // One Step after opening lets the panel fill its controls before the test reads them.
        EngineHost.Step();
        return settings;
    }

    [Fact]
    public void MusicVolumeAndMuteChangedInSettingsAreAppliedAndSavedWhenTheGameEnds()
    {
        using (var run = MainMenu())
        {
            var settings = OpenSettings(run);
            Assert.True(settings.tog_music.isOn);

            // Setting the slider and the toggle in code fires their change handlers, and the
            // Music-tagged AudioSource takes both at once.
            settings.slider_music.value = 0.2f;
            settings.tog_music.isOn = false;
            AudioSource music = GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>();
            Assert.Equal(0.2f, music.volume);
            Assert.True(music.mute);

            // Reset ends the run; the asserts then expect the audio settings in PlayerPrefs under
            // Audio.
            EngineHost.Reset();
            var saved = (System.Collections.Hashtable)MiniJson.MiniJSON.jsonDecode(PlayerPrefs.GetString("Audio"));
            // Compared to 3 decimal places, since the volume comes back from JSON as a double.
            Assert.Equal(0.2, (double)saved["bgmVolume"], 3);
            Assert.True((bool)saved["musicMute"]);
        }
    }

    [Fact]
    public void CheckingForUpdatesAlertsANewerVersion()
    {
        using (var run = MainMenu())
        {
            run.server.SetReply("/User/GetVersion", Version);
            OpenSettings(run);
            Assert.True(run.Click("检查更新"));
            // The alert shows the reply's update_title and update_description.
            Assert.True(run.RunUntil(() => run.Screen.Contains("爱魔数 1.2.0"), 2));
            Assert.Contains("新的岛屿", run.Screen);
            Assert.Contains("更新", run.Screen);
            // One click sends exactly one version request.
            Assert.Single(run.server.RequestsTo("/User/GetVersion"));
        }
    }

    [Fact]
    public void AVersionThePlayerIgnoredIsNotOfferedAgain()
    {
        using (var run = MainMenu())
        {
            run.server.SetReply("/User/GetVersion", Version);
            OpenSettings(run);
            Assert.True(run.Click("检查更新"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("爱魔数 1.2.0"), 2));
            // Cancelling stores the offered version as ignored.
            Assert.True(run.Click("取消"));
            Assert.Equal("1.2.0", GameData.ignoreVersion);

            Assert.True(run.Click("检查更新"));
            // The second check still asks the server, but the same version now only brings the
            // up-to-date message.
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/User/GetVersion").Count == 2 && run.Screen.Contains("已是最新版本"), 2));
            Assert.DoesNotContain("爱魔数 1.2.0", run.Screen);
        }
    }

    [Fact]
    public void ClearingTheCacheEmptiesTheCacheFolders()
    {
        using (var run = MainMenu())
        {
            string folder = Path.Combine(UrlManager.GetPersistentDataPath(), "CardImage");
            Directory.CreateDirectory(folder);
            // A 2048-byte file in the CardImage folder gives the cache a size before the panel
            // opens and measures it.
            File.WriteAllBytes(Path.Combine(folder, "card.png"), new byte[2048]);
            var settings = OpenSettings(run);

            Assert.True(run.Click("清除缓存"));
            Assert.Contains("确定要清除缓存吗?", run.Screen);
            Assert.True(run.Click("确定"));
            // The size label drops to 0 MB and the folder itself is removed.
            Assert.True(run.RunUntil(() => settings.txt_cache.text == "0 MB", 2));
            Assert.False(Directory.Exists(folder));
            Assert.Contains("缓存清除成功", run.Screen);
            Assert.Empty(EngineHost.Exceptions);
            // The preferences are not in the cache: the next start knows the install.
            EngineHost.Reset();
            Assert.False(GameArchive.IsFirstInstal());
        }
    }

    [Fact]
    public void APlayTimeLimitSetInSettingsSendsThePlayerToRestOnceItIsPassed()
    {
        using (var run = MainMenu())
        {
            var settings = OpenSettings(run);
            settings.ipt_healthGameTime.text = "5";
            settings.ipt_healthGameTime.onEndEdit.Invoke("5");
            // Minutes typed are stored as seconds, so 5 becomes 300.
            Assert.Equal(5 * 60, GameArchive.GetHealthGameTime());

            // The bound is the 300 seconds just set plus 2 to spare, so the rest alert has to come
            // at that limit.
            Assert.True(run.RunUntil(() => run.Screen.Contains("您已经玩了很长时间了"), 5 * 60 + 2));
            Assert.True(GameData.isRestTime);
        }
    }

    [Fact]
    public void AChangedPlayTimeLimitRestartsThePlayTimeAlsoInTheSavedData()
    {
        using (var run = MainMenu())
        {
            var settings = OpenSettings(run);
            // A played time of 1000 is set first, so a prevPlayTime below 10 afterwards shows the
            // count was restarted.
            GameData.currentPlayTime = 1000;
            settings.ipt_healthGameTime.text = "30";
            settings.ipt_healthGameTime.onEndEdit.Invoke("30");

            // Leaving the menu keeps the settings.
            Assert.True(run.Click("好友"));
            Assert.True(run.RunUntilScene("Friend", 1));
            var saved = (System.Collections.Hashtable)MiniJson.MiniJSON.jsonDecode(PlayerPrefs.GetString("HealthGameSystem"));
            // 30 minutes are stored as 1800 seconds.
            Assert.Equal(30 * 60, System.Convert.ToInt32(saved["healthGameTime"]));
            Assert.True(System.Convert.ToDouble(saved["prevPlayTime"]) < 10);
        }
    }

    [Fact]
    public void TheDailyCheckInGrantsTodaysPrizeAndRaisesTheMenuBadge()
    {
        using (var run = MainMenu())
        {
            // The check-in panel opens by itself on the menu; waiting for the seventh day's label
            // means it is drawn.
            Assert.True(run.RunUntil(() => run.Screen.Contains("第7天"), 2));
            var daily = Object.FindObjectOfType<UIPanelDaily>();
            var menu = Object.FindObjectOfType<UIPanelMainMenu>();
            // Two days are checked in; the third, a lottery chance, is today's.
            Assert.True(daily.items[1].txt_sign.enabled && !daily.items[2].txt_sign.enabled);
            // Items are indexed from 0, so item 2 is the third day: the only one whose check-in
            // button is enabled.
            Assert.True(daily.items[2].btn_checkIn.enabled && !daily.items[3].btn_checkIn.enabled);

            // One Step before the click lets the panel finish setting up.
            EngineHost.Step();
            daily.items[2].btn_checkIn.onClick.Invoke();
            Assert.True(run.RunUntil(() => daily.txt_message.text != string.Empty, 2));
            Assert.Single(run.server.RequestsTo("/User/CheckIn"));
            Assert.Equal("抽奖机会 <color=red>+1</color>", daily.txt_message.text);
            Assert.True(daily.items[2].txt_sign.enabled);
            // The lottery count goes from the 3 the setup waited for to 4, and the menu badge text
            // follows.
            Assert.Equal(4, GameData.unreadCount.lotteryCount);
            Assert.Equal("4", menu.red_luck.txt_count.text);
        }
    }

    [Fact]
    public void TheCheckInPanelStaysClosedOnceTodayIsCheckedIn()
    {
        using (var run = MainMenu())
        {
            // IsCheckIn true with 3 days and no rewards listed.
            run.server.SetReply("/User/CheckInList", "{\"ret\":0,\"msg\":\"\",\"CheckInDays\":3,\"IsCheckIn\":true,\"DailyRewards\":[]}");
            run.Load("StartMenu");
            // Two CheckInList requests: one from the first menu visit and one from the reload.
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/User/CheckInList").Count == 2, 2));
            EngineHost.Step();
            Assert.False(Object.FindObjectOfType<UIPanelMainMenu>().panel_daily.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void ANewerVersionWithATwoDigitPartIsOffered()
    {
        using (var run = MainMenu())
        {
            // Against 1.10.0, 1.9.0 sorts higher as text, so seeing the offer shows the parts are
            // compared as numbers, 10 above 9.
            Application.version = "1.9.0";
            try
            {
                run.server.SetReply("/User/GetVersion", Version.Replace("1.2.0", "1.10.0"));
                OpenSettings(run);
                Assert.True(run.Click("检查更新"));
                Assert.True(run.RunUntil(() => run.Screen.Contains("爱魔数 1.10.0"), 2));
            }
            finally
            {
                // Restored even when an assertion throws, because Application.version is a static
                // other tests read.
                Application.version = "1.1.0";
            }
        }
    }

    [Fact]
    public void AClearedPlayTimeLimitIsRaisedToTheMinimum()
    {
        using (var run = MainMenu())
        {
            var settings = OpenSettings(run);
            settings.ipt_healthGameTime.text = "";
            settings.ipt_healthGameTime.onEndEdit.Invoke("");
            // An emptied field is raised to the 5-minute minimum, 300 seconds, and the field is
            // rewritten to 5.
            Assert.Equal(5 * 60, GameArchive.GetHealthGameTime());
            Assert.Equal("5", settings.ipt_healthGameTime.text);
            Assert.Contains("防沉迷设置最小时间为5分钟。", run.Screen);
        }
    }

    [Fact]
    public void AClearedPendingPlayTimeLimitIsRaisedToTheMinimumAndNotStored()
    {
        using (var run = MainMenu())
        {
            var settings = OpenSettings(run);
            // The limit has passed: a new one would only take effect next time.
            GameData.currentPlayTime = GameArchive.GetHealthGameTime() + 1;
            settings.ipt_healthGameTime.text = "";
            settings.ipt_healthGameTime.onEndEdit.Invoke("");
            Assert.Equal("5", settings.ipt_healthGameTime.text);
            Assert.Contains("防沉迷设置最小时间为5分钟。", run.Screen);
            // The raised minimum is not kept as a pending limit, so the temporary value stays 0.
            Assert.Equal(0, GameArchive.GetTempHealthGameTime());
        }
    }
}
