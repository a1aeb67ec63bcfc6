using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using cn.sharesdk.unity3d;
using Model;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FriendTests
{
    /// <summary>小明 logged in, the start program's reply book served, the friends scene loaded.</summary>
    static GameRun Friend(LevelPage page = LevelPage.None)
    {
        var run = new GameRun();
        run.server.LoadBook(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
        GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5, school = "太阳小学" });
        // Set before loading because the scene reads the page on start. It is reset to None once
        // used.
        LevelManager.page = page;
        run.Load("Friend");
        return run;
    }

    /// <summary>Taps the shown tab with that label.</summary>
    static void Tab(string label)
    {
        // Sets isOn directly, as a tap would; Single fails if the label appears on more than one
        // shown tab.
        Object.FindObjectsOfType<Toggle>().Single(t => t.gameObject.activeInHierarchy && t.text == label).isOn = true;
    }

    static T[] Rows<T>() where T : UITableViewCell
    {
        // Ordered by index because the order FindObjectsOfType returns is not row order.
        return Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy).OrderBy(c => c.index).ToArray();
    }

    [Fact]
    public void MyFriendsAreListedFromTheServerStoredAndShownWithTheirRecord()
    {
        using (var run = Friend())
        {
            // Name and age are separated by three spaces in the row text.
            Assert.True(run.RunUntil(() => run.Screen.Contains("小刚   5岁")));
            Assert.Contains("小红   6岁", run.Screen);
            var sent = run.server.RequestsTo("/Friendship/GetMyFriend")[0];
            // The logged-in user's id travels in the Auth_Account header.
            Assert.Equal("10001", sent.Headers["Auth_Account"]);
            Assert.Equal("0", sent["type"]);
            List<User> users;
            List<GameUser> gameUsers;
            GameDB.GetFullUserList(out users, out gameUsers);
            // Sorted here because the stored order is not part of the rule.
            Assert.Equal(new[] { "10002", "10003" }, users.Select(u => u.id).OrderBy(id => id));
            Assert.Equal(120, gameUsers.Single(u => u.id == "10002").point);

            // A friend's row opens the profile, and its stats come from the server.
            Rows<UIMyFriendItem>()[0].OnPointerClick(null);
            Assert.True(run.RunUntil(() => run.Screen.Contains("积分：120")));
            Assert.Equal("10002", run.server.RequestsTo("/Friendship/ShowUser")[0]["targetId"]);
            // Wins are shown as wins out of games played.
            Assert.Contains("胜 利：<size=24>3/6</size>", run.Screen);
            Assert.DoesNotContain("加为好友", run.Screen);
            Assert.True(run.Click("关闭"));
            Assert.DoesNotContain("积分：120", run.Screen);
            Assert.True(run.Click("返回"));
            Assert.True(run.RunUntilScene("StartMenu", 1));
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void APlayerSearchesForAChildAndAsksToBeFriends()
    {
        using (var run = Friend())
        {
            Assert.True(run.RunUntil(() => run.Screen.Contains("小刚")));
            Tab("添加好友");
            Assert.True(run.RunUntil(() => run.Screen.Contains("小丽")));
            Assert.Equal("1", run.server.RequestsTo("/Friendship/RecommendFriend")[0]["pageIndex"]);

            // The spaces around the name are trimmed before sending, as the searchName check
            // shows.
            Object.FindObjectOfType<UIPanelAddFriend>().inp_seach.text = " 小华 ";
            Assert.True(run.Click("查找"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("小华") && !run.Screen.Contains("小丽")));
            Assert.Equal("小华", run.server.RequestsTo("/Friendship/SearchFriend")[0]["searchName"]);

            Assert.True(run.Click("加好友"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("好友申请已发送")));
            var sent = run.server.RequestsTo("/Friendship/AddFriend")[0];
            Assert.Equal("POST", sent.Method);
            Assert.Equal("10006", sent["acceptId"]);
            // Found by a search; the note introduces the player, not the child asked.
            Assert.Equal("0", sent["addType"]);
            // The note is built from the saved user's school and nickname.
            Assert.Equal("你好，我是来自太阳小学的小明，我们做好朋友吧。", sent["applyNote"]);
        }
    }

    [Fact]
    public void TheDuelsAddFriendListReportsAFailedRecommendationThenSearchesAndAddsThroughTheFriendAPI()
    {
        using (var run = new GameRun())
        {
            run.server.LoadBook(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
            // The duel scene's add-friend view must report a failed recommendation and still
            // search and add through the friendship calls.
            run.server.SetReply("/Friendship/GetMyFriend?type=2", "{\"ret\":0,\"msg\":\"\",\"UserMsg\":[]}");
            run.server.SetReply("/Friendship/RecommendFriend", "{\"ret\":1,\"msg\":\"推荐失败\"}");
            GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });
            LevelManager.GotoPKInfo();
            Assert.True(run.RunUntil(() => run.Screen.Contains("添加好友")));
            Assert.True(run.Click("添加好友"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("推荐失败")));
            Assert.True(run.Click("确定"));
            Object.FindObjectOfType<UIAddFriendView>().inp_seach.text = "小华";
            Assert.True(run.Click("查找"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("6岁")));
            Assert.True(run.Click("加好友"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("好友申请已发送")));
            Assert.Equal("0", run.server.RequestsTo("/Friendship/AddFriend")[0]["addType"]);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void AnEmptySearchAsksForANameAndSendsNothing()
    {
        using (var run = Friend())
        {
            Assert.True(run.RunUntil(() => run.Screen.Contains("小刚")));
            Tab("添加好友");
            Assert.True(run.RunUntil(() => run.Screen.Contains("小丽")));
            Assert.True(run.Click("查找"));
            // An empty name is refused on the spot: the prompt shows and no request is made.
            Assert.Contains("请输入用户昵称或学校名", run.Screen);
            Assert.Empty(run.server.RequestsTo("/Friendship/SearchFriend"));
        }
    }

    [Fact]
    public void AnInviteSharedOnWeChatEarnsTheReward()
    {
        using (var run = Friend())
        {
            // A WeChat profile makes sharing available. The no-app test sets none, and there the
            // invite tab is hidden.
            ShareSDK.profiles[PlatformType.WeChat] = new Hashtable { { "userID", "wx-1" } };
            Assert.True(run.RunUntil(() => run.Screen.Contains("小刚")));
            Tab("邀请好友");
            Assert.True(run.Click("微信"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("邀请成功")));
            Assert.Equal("POST", run.server.RequestsTo("/Friendship/Invitation")[0].Method);
            Assert.Equal(new[] { "我在岛上学数学、闯关卡，快来和我一起玩吧！" }, ShareSDK.shared.Select(c => (string)c.fields["text"]));
            Assert.Equal(25, GameArchive.GetGameUser().crystal);
            Assert.Equal(6, GameArchive.GetGameUser().HP);
        }
    }

    [Fact]
    public void OnThePartnersFindAFriendTaskTheInviteTabOpensAndTheInviteIsRecordedThere()
    {
        using (var run = Friend(LevelPage.NewYearEvent))
        {
            // Set before the share so the invite is credited to the task, with its own message
            // instead of the usual reward.
            GameData.vellaniaAction = Vellania.VellaniaAction.FindFriend;
            ShareSDK.profiles[PlatformType.WeChat] = new Hashtable { { "userID", "wx-1" } };
            Assert.True(run.Click("微信"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("您已经完成找朋友的任务")));
            Assert.Equal("6", run.server.RequestsTo("/home/CheckOrAddActivityChapterRecord")[0]["chapterNumber"]);
            Assert.Contains("返回闯年关", run.Screen);
            Assert.DoesNotContain("邀请成功", run.Screen);
        }
    }

    [Fact]
    public void WithNoChatAppTheInviteEntryWarnsAndOpensTheFriendList()
    {
        using (var run = Friend(LevelPage.NewYearEvent))
        {
            Assert.True(run.RunUntil(() => run.Screen.Contains("小刚")));
            Assert.Contains("您需要安装微信或QQ才能邀请好友", run.Screen);
            Assert.False(Object.FindObjectOfType<UIFriendManager>().tog_invite.activeSelf);
            // The page is cleared once handled, so a later load opens the plain friend list.
            Assert.Equal(LevelPage.None, LevelManager.page);
        }
    }

    [Fact]
    public void TheRankingOpensFromItsPageAndAFriendBelowThePlayerIsEncouragedOnce()
    {
        using (var run = Friend(LevelPage.Ranking))
        {
            Assert.True(run.RunUntil(() => run.Screen.Contains("积分:80")));
            Assert.Equal("0", run.server.RequestsTo("/Friendship/GetFriendRank")[0]["tag"]);
            // The ranking page goes straight to the rank call and never fetches the friend list.
            Assert.Empty(run.server.RequestsTo("/Friendship/GetMyFriend"));
            // Only the friend ranked below the player (小明, second) can be encouraged.
            UIRankingItem[] rows = Rows<UIRankingItem>();
            // Only the third row, the friend below the player, has the button.
            Assert.Equal(new[] { false, false, true }, rows.Select(r => r.btn_gift.gameObject.activeSelf));

            Assert.True(run.Click("鼓励TA"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("鼓励已送出")));
            Assert.Equal("10003", run.server.RequestsTo("/Friendship/AddEncourage")[0]["content"]);
            // After one encourage the button is disabled, so it cannot be sent twice.
            Assert.False(rows[2].btn_gift.interactable);

            Tab("解救动物榜");
            // The second tab sends its own request with tag "1"; wait for both the request and its
            // rows.
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/Friendship/GetFriendRank").Count == 2 && run.Screen.Contains("动物:3")));
            Assert.Equal("1", run.server.RequestsTo("/Friendship/GetFriendRank")[1]["tag"]);
        }
    }
}
