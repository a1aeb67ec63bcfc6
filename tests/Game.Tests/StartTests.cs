using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void FreshInstallGoesThroughLogoAndIntroToStartMenu()
    {
        using (var run = new GameRun())
        {
            run.Load("Logo");
            Assert.True(run.RunUntilScene("FirstInstall"));
            // The intro plays a moment before the player skips it.
            run.RunUntil(() => false, 1);
            Assert.True(run.Click("跳过"));
            Assert.True(run.RunUntilScene("StartMenu", 1));
            // Nobody is logged in: the start menu offers the logins.
            Assert.Contains("游客登录", run.Screen);
            Assert.Empty(run.server.Requests);
        }
    }

    [Fact]
    public void LoggedInPlayerGetsChapterListsPreloadedThenStartMenu()
    {
        using (var run = new GameRun())
        {
            run.server.LoadBook(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
            GameArchive.SetFirstInstal(false);
            GameArchive.SaveUser(new Model.User { id = "10001", nickname = "小明", age = 5, openQQ = "qq-1" });

            run.Load("Logo");
            Assert.True(run.RunUntilScene("StartMenu"));

            // Ice, then Wood, then Fire, each asked after the previous reply.
            Assert.Equal(new[] { "5", "6", "4" }, run.server.RequestsTo("/Card/ChapterList").Select(r => r["islandID"]).ToArray());
            Assert.Equal("10001", run.server.RequestsTo("/Card/ChapterList")[0].Headers["Auth_Account"]);
            Assert.Equal(new[] { 501, 502 }, GameData.chapterIceList.Select(c => c.id).ToArray());
            Assert.Equal(new[] { 401, 402 }, GameData.chapterFireList.Select(c => c.id).ToArray());
            Assert.DoesNotContain("游客登录", run.Screen);
        }
    }
}
