using System;
using System.Linq;
using Model;
using UnityEngine;
using Xunit;

/// <summary>
/// The Message scene as the start program's scene table builds it: the message list and its
/// answers, feedback and its replies, finding and moving crystals.
/// </summary>
public class MessageTests
{
    /// <summary>
    /// Row template for string.Format. The arguments are, in order: id, title, content, type id,
    /// other id, other status and read status. Doubled braces are literal JSON braces. The id is
    /// also appended to the date, so a larger id is a later day; id 2 is dated one day after id 1,
    /// which is why the first test expects id 2 listed above id 1.
    /// </summary>
    const string Message = "{{\"id\":{0},\"title\":\"{1}\",\"content\":\"{2}\",\"typeId\":{3},\"otherId\":\"{4}\",\"otherStatus\":{5},\"addTime\":\"2026-12-1{0} 09:30:00\",\"status\":{6},\"url\":\"\"}}";
    /// <summary>
    /// Reply body shared by the feedback and appeal reply tests; its two times are what the reply
    /// panel shows cut to minutes.
    /// </summary>
    const string Reply = "{\"ret\":0,\"msg\":\"\",\"message\":\"我的答案是对的\",\"messageTime\":\"2026-12-10 20:15:00\",\"reply\":\"已为你改正\",\"replyTime\":\"2026-12-11 18:00:00\"}";

    /// <summary>
    /// Wraps the given rows in a successful list reply under MsgModels; with no arguments it yields
    /// an empty list, which the crystal tests use.
    /// </summary>
    static string Messages(params string[] messages)
    {
        return "{\"ret\":0,\"msg\":\"\",\"MsgModels\":[" + string.Join(",", messages) + "]}";
    }

    /// <summary>
    /// Friend request: type 2, unread, other status 1, and other id 10003, which the accept test
    /// expects back as applyId.
    /// </summary>
    static string FriendRequest = string.Format(Message, 1, "好友申请", "我们做好朋友吧", 2, "10003", 1, 0);
    /// <summary>
    /// Feedback reply: type 4, unread, with no other id, so its row offers only the view button.
    /// </summary>
    static string FeedbackReply = string.Format(Message, 2, "意见反馈的回复", "爱魔数回复了你", 4, "", 0, 0);
    /// <summary>
    /// Appeal reply: type 5, already read (status 1), which the tests expect to fetch its reply
    /// from the Card endpoint instead of Feedback.
    /// </summary>
    static string AppealReply = string.Format(Message, 3, "申诉的回复", "爱魔数回复了你的申诉", 5, "", 0, 1);

    static UIMessageManager Scene
    {
        // Looked up on every access rather than kept, so it always finds the manager of the scene
        // the current run has loaded.
        get { return UnityEngine.Object.FindObjectOfType<UIMessageManager>(); }
    }

    /// <summary>A logged-in player (with that phone) in the Message scene, the list served.</summary>
    static GameRun Open(string phone, params string[] messages)
    {
        var run = new GameRun();
        GameArchive.SetFirstInstal(false);
        // The phone argument decides which find-crystal path opens: an empty phone sends the
        // player to phone verification, while a number lets the panel open.
        GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5, phoneNumber = phone });
        GameArchive.SaveGameUser(new GameUser { id = "10001", nickname = "小明", crystal = 20 });
        // Both replies are set before entering the scene, since the list request goes out on entry
        // and an unread row may be marked read as soon as it is opened.
        run.server.SetReply("/Message/GetAllMessage", Messages(messages));
        run.server.SetReply("/Message/UpdateMsgStatus", "{\"ret\":0,\"msg\":\"\"}");
        LevelManager.GotoMessage();
        // Requiring exactly one list request and no loading text means the rows exist before the
        // caller clicks, and also catches a scene that fetches the list twice on entry.
        Assert.True(run.RunUntil(() => run.server.RequestsTo("/Message/GetAllMessage").Count == 1 && !run.Screen.Contains("加载中")));
        return run;
    }

    static UIMessage Row(string title)
    {
        // Single throws unless exactly one active row has the title; rows still in the hierarchy
        // but inactive are skipped through activeInHierarchy.
        return UnityEngine.Object.FindObjectsOfType<UIMessage>().Single(m => m.gameObject.activeInHierarchy && m.txt_title.text == title);
    }

    [Fact]
    public void TheListComesFromTheServerIsStoredAndShownAndOpeningAMessageMarksItRead()
    {
        using (var run = Open("", FriendRequest, FeedbackReply))
        {
            var sent = run.server.RequestsTo("/Message/GetAllMessage")[0];
            Assert.Equal("10001", sent.Headers["Auth_Account"]);
            // The first page is asked for, and the account id travels in the Auth_Account header
            // rather than the body.
            Assert.Equal("1", sent["pageIndex"]);
            // Each row renders as title, date, content, then its buttons. The feedback reply has
            // only the view button, and the friend request has accept and ignore.
            Assert.Contains("意见反馈的回复\n2026-12-12\n爱魔数回复了你\n查看\n好友申请\n2026-12-11\n我们做好朋友吧\n确认添加\n忽略", run.Screen);
            // GameDB stores the rows in the same newest-first order the screen shows.
            Assert.Equal(new[] { 2, 1 }, GameDB.GetMessageList(1, 20).Select(m => m.id));
            Assert.True(Row("好友申请").img_newFlag.activeSelf);

            // OnPointerClick is called directly with a null event, so the row's click handler must
            // not read the pointer data.
            Row("好友申请").OnPointerClick(null);
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/Message/UpdateMsgStatus").Count == 1));
            // The status update carries the message id, 1 for the friend request.
            Assert.Equal("1", run.server.RequestsTo("/Message/UpdateMsgStatus")[0]["id"]);
            Assert.False(Row("好友申请").img_newFlag.activeSelf);
            Assert.Equal(1, GameDB.GetMessageList(1, 20).Single(m => m.id == 1).status);
            // Opening it again sends nothing more.
            Row("好友申请").OnPointerClick(null);
            // A condition that is never true just advances the game for half a second, so a late
            // second request would have time to arrive before the count is checked.
            run.RunUntil(() => false, 0.5f);
            Assert.Single(run.server.RequestsTo("/Message/UpdateMsgStatus"));
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void AcceptingAFriendRequestSendsItsAnswerAndShowsItAdded()
    {
        using (var run = Open("", FriendRequest))
        {
            // Set before the click, because the status request is sent as soon as the button is
            // pressed.
            run.server.SetReply("/Friendship/UpdateFriendStatus", "{\"ret\":0,\"msg\":\"操作成功\"}");
            Assert.True(run.Click("确认添加"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("已添加")));
            var sent = run.server.RequestsTo("/Friendship/UpdateFriendStatus")[0];
            // applyId is the message's other id and acceptId the player's own id; status 2 means
            // accept, and msgId ties the answer to message 1.
            Assert.Equal("10003", sent["applyId"]);
            Assert.Equal("10001", sent["acceptId"]);
            Assert.Equal("2", sent["status"]);
            Assert.Equal("1", sent["msgId"]);
            Assert.DoesNotContain("忽略", run.Screen);
            // The stored row's other status becomes 2, the same value that was sent, so a reload
            // from GameDB keeps the row shown as added.
            Assert.Equal(2, GameDB.GetMessageList(1, 20).Single().otherStatus);
        }
    }

    [Fact]
    public void AnIgnoredFriendRequestLeavesTheListAndTheStore()
    {
        using (var run = Open("", FriendRequest, FeedbackReply))
        {
            run.server.SetReply("/Friendship/UpdateFriendStatus", "{\"ret\":0,\"msg\":\"\"}");
            Assert.True(run.Click("忽略"));
            Assert.True(run.RunUntil(() => !run.Screen.Contains("好友申请")));
            // Ignoring sends status 3 on the same endpoint that accept uses with 2.
            Assert.Equal("3", run.server.RequestsTo("/Friendship/UpdateFriendStatus")[0]["status"]);
            Assert.Contains("意见反馈的回复", run.Screen);
            // The ignored message is removed from GameDB as well as the screen, while the feedback
            // reply stays.
            Assert.Equal(new[] { 2 }, GameDB.GetMessageList(1, 20).Select(m => m.id));
        }
    }

    [Fact]
    public void StoredMessagesShowWhenTheServerFails()
    {
        // No list reply is set here; the test expects the warning dialog and then the rows already
        // stored in GameDB.
        using (var run = new GameRun())
        {
            GameArchive.SaveUser(new User { id = "10001", nickname = "小明" });
            // Seeds one read gift message straight into GameDB, the only source the scene can show
            // in this test.
            GameDB.UpdateMessageArray(new[] { new MessageInfo { id = 7, title = "水晶赠送", content = "赠送你 5 个水晶", type = MessageType.GiveCrystal, otherId = "", url = "", time = new DateTime(2026, 12, 1), status = 1 } });
            LevelManager.GotoMessage();
            Assert.True(run.RunUntil(() => run.Screen.Contains("温馨提示")));
            Assert.Contains("水晶赠送\n2026-12-01\n赠送你 5 个水晶", run.Screen);
            // A gift has no buttons.
            Assert.False(Row("水晶赠送").buttonGroup.activeSelf);
        }
    }

    [Fact]
    public void FeedbackFromTheMainMenuSendsItsText()
    {
        using (var run = new GameRun())
        {
            // Canned replies for the start menu come from a file copied beside the test assembly.
            run.server.LoadBook(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
            GameArchive.SetFirstInstal(false);
            GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });
            run.Load("StartMenu");
            Assert.True(run.RunUntil(() => run.Screen.Contains("反馈")));
            // The panel reference is taken up front so the end of the test can check that it was
            // hidden and its input cleared.
            UIPanelFeedback feedback = UnityEngine.Object.FindObjectOfType<UIPanelMainMenu>().panel_feedback;
            Assert.True(run.Click("反馈"));
            // Blank text is not sent.
            Assert.True(run.Type(feedback.inp_message, "   "));
            // Text that is only spaces counts as empty: the error dialog shows and no feedback
            // request is expected.
            Assert.True(run.Click("提交"));
            Assert.Contains("反馈内容不能为空", run.Screen);
            Assert.True(run.Click("确定"));

            Assert.True(run.Type(feedback.inp_message, " 第三关太难了 "));
            Assert.True(run.Click("提交"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("感谢您的反馈")));
            var sent = run.server.RequestsTo("/Feedback/AddFeedback");
            Assert.Single(sent);
            // The text is trimmed before it is sent, so the spaces typed around it do not reach
            // the server.
            Assert.Equal("第三关太难了", sent[0]["content"]);
            Assert.Equal("10001", sent[0].Headers["Auth_Account"]);
            Assert.True(run.Click("确定"));
            Assert.False(feedback.gameObject.activeSelf);
            Assert.Equal(string.Empty, feedback.inp_message.text);
        }
    }

    [Fact]
    public void AFeedbackReplyMessageOpensItsReplyAndCloseGoesBackToTheList()
    {
        using (var run = Open("", FeedbackReply))
        {
            // The reply is set only now, because it is fetched when the view button is pressed,
            // not when the list loads.
            run.server.SetReply("/Feedback/GetFeedbackReply", Reply);
            Assert.True(run.Click("查看"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("已为你改正")));
            // msgId is the feedback reply's message id, 2.
            Assert.Equal("2", run.server.RequestsTo("/Feedback/GetFeedbackReply")[0]["msgId"]);
            // The panel lists the reply above the player's own message, each time cut to minutes
            // and each line labelled.
            Assert.Contains("爱魔数于 2026-12-11 18:00 回复：\n已为你改正\n我在 2026-12-10 20:15 写到：\n我的答案是对的", run.Screen);
            Assert.DoesNotContain("意见反馈的回复", run.Screen);
            // Viewing a reply also marks the unread message read, through the same status endpoint
            // a row click uses.
            Assert.Equal("2", run.server.RequestsTo("/Message/UpdateMsgStatus")[0]["id"]);

            Assert.True(run.Click("关闭"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("意见反馈的回复")));
            Assert.DoesNotContain("已为你改正", run.Screen);
            // Back on the list, back leaves the scene.
            Assert.True(run.Click("返回"));
            // Back from the list returns to the start menu scene.
            Assert.True(run.RunUntilScene("StartMenu"));
        }
    }

    [Fact]
    public void AnAppealReplyIsAskedOfTheAppealsAndTitledAsOne()
    {
        using (var run = Open("", AppealReply))
        {
            // Same reply body as the feedback test, but served on the appeal endpoint, since type
            // 5 is expected to go there.
            run.server.SetReply("/Card/GetAppealReply", Reply);
            Assert.True(run.Click("查看"));
            // The player's line is labelled as an appeal instead of as written text, the only
            // visible difference from a feedback reply.
            Assert.True(run.RunUntil(() => run.Screen.Contains("我在 2026-12-10 20:15 申诉：")));
            Assert.Equal("3", run.server.RequestsTo("/Card/GetAppealReply")[0]["msgId"]);
            Assert.Empty(run.server.RequestsTo("/Feedback/GetFeedbackReply"));
        }
    }

    [Fact]
    public void AnEncouragementLeadsToTheFriendsRanking()
    {
        // Encouragement row: type 3, already read, whose button leads to the friends scene.
        using (var run = Open("", string.Format(Message, 4, "好友鼓励", "小红鼓励了你", 3, "10003", 0, 1)))
        {
            Assert.True(run.Click("去鼓励"));
            Assert.True(run.RunUntilScene("Friend"));
            // The scene change alone does not pick the tab; LevelManager.page carries Ranking into
            // the Friend scene.
            Assert.Equal(LevelPage.Ranking, LevelManager.page);
            // Checked before the Friend scene's Start reads it; later runs start without it.
            LevelManager.page = LevelPage.None;
        }
    }

    [Fact]
    public void CrystalsFoundByAnotherPhoneAreMovedToThePlayer()
    {
        // The player's phone is 13800000000; the test later searches with a different number, as
        // finding crystals requires.
        using (var run = Open("13800000000"))
        {
            run.server.SetReply("/User/GetCaptcha", "{\"ret\":0,\"msg\":\"\"}");
            // The search reports 12 crystals held by source user 10009, both of which the later
            // transfer must reuse.
            run.server.SetReply("/User/FindCrystal", "{\"ret\":0,\"msg\":\"\",\"crystalNum\":12,\"sourceUserId\":\"10009\"}");
            // The transfer reply gives the player's new total, 25, and the amount added, 5.
            run.server.SetReply("/User/TransferCrystal", "{\"ret\":0,\"msg\":\"\",\"crystal\":25,\"addCrystal\":5}");
            UIPanelFindCrystal find = Scene.panel_findCrystal;
            Assert.True(run.Click("找回水晶"));
            Assert.True(run.Type(find.inp_phone, "13900000000"));
            Assert.True(run.Click("获取验证码"));
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/User/GetCaptcha").Count == 1));
            Assert.Equal("13900000000", run.server.RequestsTo("/User/GetCaptcha")[0]["phoneNumber"]);
            Assert.True(run.Type(find.inp_captcha, "123456"));
            Assert.True(run.Click("查找水晶"));
            // The found count is shown inside a rich-text color tag.
            Assert.True(run.RunUntil(() => run.Screen.Contains("您找到了 <color=red>12</color>个")));
            var found = run.server.RequestsTo("/User/FindCrystal")[0];
            Assert.Equal("13900000000", found["phoneNumber"]);
            Assert.Equal("123456", found["captcha"]);

            // More than was found is refused.
            Assert.True(run.Type(find.inp_crystal, "13"));
            // 13 is more than the 12 found, so it is refused locally; the single transfer request
            // checked below shows no request was sent for it.
            Assert.True(run.Click("转移水晶"));
            Assert.Contains("请输入正确的水晶数", run.Screen);
            Assert.True(run.Click("确定"));

            Assert.True(run.Type(find.inp_crystal, "5"));
            Assert.True(run.Click("转移水晶"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("水晶转移成功")));
            var moved = run.server.RequestsTo("/User/TransferCrystal");
            Assert.Single(moved);
            // Amount and source user come from what was typed and from the earlier search reply.
            Assert.Equal("5", moved[0]["crystalNum"]);
            Assert.Equal("10009", moved[0]["sourceUserId"]);
            // The archive takes the reply's total, 25, which here equals the seeded 20 plus the 5
            // moved.
            Assert.Equal(25, GameArchive.GetGameUser().crystal);
            // The shown count drops by the amount moved, 12 − 5 = 7.
            Assert.Contains("您找到了 <color=red>7</color>个", run.Screen);

            // Cancel goes back to the list.
            Assert.True(run.Click("确定"));
            Assert.True(run.Click("取消"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("找回水晶")));
            Assert.False(find.gameObject.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void FindingCrystalsNeedsAVerifiedPhoneAndAnotherNumber()
    {
        using (var run = Open("13800000000"))
        {
            Assert.True(run.Click("找回水晶"));
            Assert.True(run.Type(Scene.panel_findCrystal.inp_phone, "13800000000"));
            Assert.True(run.Click("获取验证码"));
            // Entering the login phone is refused before any request: the warning shows and no
            // captcha is asked for.
            Assert.Contains("与登录账号手机号码相同", run.Screen);
            run.RunUntil(() => false, 0.5f);
            Assert.Empty(run.server.RequestsTo("/User/GetCaptcha"));
        }
        // A second run with no phone: the panel stays closed, and the offered button leads to the
        // Register scene.
        using (var run = Open(""))
        {
            Assert.True(run.Click("找回水晶"));
            Assert.False(Scene.panel_findCrystal.gameObject.activeSelf);
            Assert.True(run.Click("验证手机"));
            Assert.True(run.RunUntilScene("Register"));
        }
    }
    [Fact]
    public void ARowReboundToAFriendWhoseAvatarFailsDropsTheOldAvatar()
    {
        using (var run = Open("13800000000"))
        {
            byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 64, 0, 0, 0, 32 };
            run.server.SetReply("/img/a.png", png, "image/png");
            string a = FriendRequest.Replace("\"url\":\"\"", "\"url\":\"" + run.server.Url + "/img/a.png\"");
            string b = string.Format(Message, 5, "小刚的申请", "加我吧", 2, "10004", 1, 0).Replace("\"url\":\"\"", "\"url\":\"http://127.0.0.1:1/b.png\"");
            // The list reply is replaced, then the find panel is opened and cancelled, which
            // reloads the list with the new rows.
            run.server.SetReply("/Message/GetAllMessage", Messages(a));
            Assert.True(run.Click("找回水晶"));
            Assert.True(run.Click("取消"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("好友申请") && Row("好友申请").rawimg.texture != null));

            // A newer request takes the top row; its avatar does not load.
            run.server.SetReply("/Message/GetAllMessage", Messages(b, a));
            Assert.True(run.Click("找回水晶"));
            Assert.True(run.Click("取消"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("小刚的申请")));
            // Waits a full second so the failed load has finished before the texture is checked.
            run.RunUntil(() => false, 1);
            // After the failed load the row shows no texture at all, rather than a's.
            Assert.Null(Row("小刚的申请").rawimg.texture);
        }
    }
}
