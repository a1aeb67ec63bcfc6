using System;
using System.IO;
using System.Reflection;
using System.Text;
using Model;
using UnityEngine;
using Xunit;

/// <summary>
/// Server requests through the game's own Actions and NetworkOperate, against the server stand-in.
/// </summary>
public class NetworkTests
{
    /// <summary>
    /// Saves a logged-in user first so the request carries Auth_Account. The search text holds a
    /// space and an ampersand to check query encoding.
    /// </summary>
    static ActionSearchFriend Search(GameRun run, Action<string> handled)
    {
        GameArchive.SaveUser(new User { id = "10001", nickname = "小明" });
        var action = new ActionSearchFriend();
        // Each handler prefixes its own tag, so the expected strings below name the handler that
        // ran.
        action.onError = (t, m) => handled("error:" + m);
        action.onNotLogin = m => handled("notLogin:" + m);
        action.onLackCrystal = (t, m) => handled("crystal:" + m);
        action.onLackHelath = (t, m) => handled("health:" + m);
        action.onReceive = (u, g) => handled("received:" + u.Length);
        action.SetParameter("小 红&1");
        return action;
    }

    [Fact]
    public void SearchFriendSendsItsQueryAndHeadersAndParsesTheReply()
    {
        using (var run = new GameRun())
        {
            run.server.SetReply("/Friendship/SearchFriend", "{\"ret\":0,\"msg\":\"\",\"UserMsg\":[{\"id\":\"20002\",\"nickName\":\"小红\",\"age\":6,\"crystal\":3}]}");
            User[] users = null;
            GameUser[] gameUsers = null;
            var action = Search(run, s => { });
            action.onReceive = (u, g) => { users = u; gameUsers = g; };
            action.Run();

            Assert.True(run.RunUntil(() => users != null));
            var sent = run.server.RequestsTo("/Friendship/SearchFriend")[0];
            // A search is sent as GET, with its text in the query rather than a body.
            Assert.Equal("GET", sent.Method);
            Assert.Equal("小 红&1", sent.Query["searchName"]);
            Assert.Equal("10001", sent.Headers["Auth_Account"]);
            Assert.Equal("Android", sent.Headers["Client_Type"]);
            // Device_Name travels as base64 of the UTF-8 device name.
            Assert.Equal(SystemInfo.deviceName, Encoding.UTF8.GetString(Convert.FromBase64String(sent.Headers["Device_Name"])));
            Assert.Equal("小红", users[0].nickname);
            Assert.Equal(3, gameUsers[0].crystal);
        }
    }

    [Theory]
    [InlineData(1, "error:m")]
    [InlineData(4, "notLogin:m")]
    [InlineData(5, "notLogin:m")]
    [InlineData(8, "crystal:m")]
    [InlineData(9, "health:m")]
    [InlineData(12, "error:m")]
    public void EachReplyStateReachesItsHandler(int state, string expected)
    {
        using (var run = new GameRun())
        {
            run.server.SetReply("/Friendship/SearchFriend", "{\"ret\":" + state + ",\"msg\":\"m\"}");
            string handled = null;
            Search(run, s => handled = s).Run();

            Assert.True(run.RunUntil(() => handled != null));
            Assert.Equal(expected, handled);
        }
    }

    [Fact]
    public void AReplyThatIsNotJsonOffersTheRetryThatSendsItAgain()
    {
        using (var run = new GameRun())
        {
            // The body has quotes and a new line, so it cannot parse as JSON.
            run.server.SetReply("/Friendship/SearchFriend", "<html>502 \"Bad\nGateway\"</html>");
            string handled = null;
            Search(run, s => handled = s).Run();

            Assert.True(run.RunUntil(() => run.Screen.Contains("网络可能不稳定")));
            // No handler runs; only the retry dialog appears.
            Assert.Null(handled);
            run.server.SetReply("/Friendship/SearchFriend", "{\"ret\":0,\"msg\":\"\",\"UserMsg\":[]}");
            Assert.True(run.Click("重新加载"));
            Assert.True(run.RunUntil(() => handled != null));
            Assert.Equal("received:0", handled);
            // The retry sends the request again, making two in all, and the second reply reaches
            // onReceive with an empty list.
            Assert.Equal(2, run.server.RequestsTo("/Friendship/SearchFriend").Count);
        }
    }

    [Fact]
    public void ACoverIsDownloadedOnceThenLoadedFromItsCacheFile()
    {
        using (var run = new GameRun())
        {
            byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 64, 0, 0, 0, 32 };
            run.server.SetReply("/img/cover.png", png, "image/png");
            var chapter = new Chapter { id = 3, coverImageURL = run.server.Url + "/img/cover.png" };

            // The second pass must be served from the cache file written by the first.
            for (int i = 0; i < 2; i++)
            {
                Texture2D texture = null;
                bool? error = null;
                NetworkOperate.instance.LoadChapterCover(chapter, (c, t, e) => { texture = t; error = e; });
                Assert.True(run.RunUntil(() => error != null));
                Assert.False(error.Value);
                Assert.Equal(64, texture.width);
                Assert.Equal(png, texture.EncodeToPNG());
            }

            // Only one download is made across both passes.
            Assert.Single(run.server.RequestsTo("/img/cover.png"));
            // The cache file name is the chapter data path plus the hash code of the cover URL.
            Assert.Equal(png, File.ReadAllBytes(UrlManager.GetChapterPersistentDataPath() + chapter.coverImageURL.GetHashCode()));
        }
    }

    [Fact]
    public void WithNoCacheAndDownloadsOffAudioAndAdvertsFailOnceWithoutARequest()
    {
        using (var run = new GameRun())
        {
            // A new session whose stored settings keep to local data, off Wi-Fi.
            PlayerPrefs.SetString("AutoDownload", "{\"isWifiAutoDownload\":false,\"useLocalData\":true,\"ignoreNetwork\":false}");
            // GameArchive keeps a static flag for whether these settings were loaded. Clearing it
            // makes the preference just written take effect, and the finally block clears it again
            // so later runs reload their own settings.
            FieldInfo loaded = typeof(GameArchive).GetField("isOtherSettingLoad", BindingFlags.NonPublic | BindingFlags.Static);
            loaded.SetValue(null, false);
            try
            {
                run.server.SetReply("/audio/card.mp3", new byte[] { 1, 2, 3 }, "audio/mpeg");
                var card = new CardDetail { cardInfoAudioURL = run.server.Url + "/audio/card.mp3" };
                int calls = 0;
                NetworkOperate.instance.LoadCardAudio(card, (c, clip, error) => { calls++; Assert.True(error); });
                NetworkOperate.instance.LoadAnimalAudio(new AnimalInfo { voiceUrl = run.server.Url + "/audio/panda.mp3" }, (a, clip, error) => { calls++; Assert.True(error); });
                NetworkOperate.instance.LoadAdvertImage(new AdvertInfo { coverImageUrl = run.server.Url + "/img/ad.png", url = "https://news.example/1.html" }, (a, gif, data, error) => { calls++; Assert.True(error); });
                run.RunUntil(() => false, 1);

                Assert.Equal(3, calls);
                Assert.Empty(run.server.Requests);
            }
            finally
            {
                loaded.SetValue(null, false);
            }
        }
    }
}
