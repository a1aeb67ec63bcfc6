/*
 * Runs both JSON parsers over replies written in this file and checks that they produce the same
 * model values. These include text conversions (HTML entities, line breaks), zones shared by
 * reference, enum mapping, and derived flags such as phone and credential verification. The
 * grading tests parse the card, set myAnswer on its one subject and call CheckAnswer. The
 * round-trip tests write a model with JsonUtils.ToJsonString and read it back through JsonUtils.
 * The remaining tests cover a failing nested parse, escaping in ActionResult text, localized
 * product prices and the MD5 hex digest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using MiniJson;
using Model;
using Xunit;

/// <summary>
/// The model part: both parsers (JsonUtils over MiniJSON, LitJsonUtils over LitJson) on replies
/// written here, answer grading, and the mended slips.
/// </summary>
public class ModelTests
{
    /// <summary>
    /// roleType 2 is expected to read as Student, and a non-empty phone and credential number as
    /// verified.
    /// </summary>
    const string UserJson = @"{""id"":""u1"",""nickName"":""Tom"",""age"":7,""sex"":1,""roleType"":2,
        ""phoneNumber"":""13800138000"",""credentialType"":0,""credentialNumber"":""11010519491231002X"",""openQQ"":""q1""}";

    /// <summary>
    /// userFinishCardCount equals cardCount (2), so IsFinished is expected true even though
    /// isFinished is false. islandID 1 maps to IslandType.Learn.
    /// </summary>
    const string ChapterJson = @"{""id"":3,""name"":""Ch"",""description"":""<p>Sea &amp; sky</p>"",""islandID"":1,
        ""monsterID"":4,""cardCount"":2,""price"":5,""userFinishCardCount"":2,""isFinished"":false}";

    // Rects 1-4, zones 10 (subject) and 11, 12 (answers); the subject's right answer is 11,12.
    const string CardJson = @"{""id"":7,""name"":""Card"",""charterID"":3,""price"":2,""description"":""Drag<br/>it"",
        ""monsterID"":4,""type"":1,""lineType"":2,""rateTime"":[10,20.5,30],
        ""color"":{""questionZoneColor"":""#000000AA"",""lineColor"":""#00FF00AA""},
        ""rectZone"":[{""id"":1,""x"":0,""y"":0,""w"":100,""h"":50,""px"":50,""py"":25},{""id"":2,""x"":0,""y"":50,""w"":100,""h"":50},
                      {""id"":3,""x"":100,""y"":0,""w"":40,""h"":40},{""id"":4,""x"":100,""y"":50,""w"":40,""h"":40}],
        ""interactionZone"":[{""id"":10,""frame"":1,""attract"":2},{""id"":11,""frame"":3,""attract"":4},{""id"":12,""frame"":4,""attract"":4}],
        ""questions"":[{""isMultiselect"":true,""questionZone"":1,""subjectZone"":2,""answerZone"":3,
            ""subjectItems"":[{""id"":10,""trueAnswerZone"":[{""trueDes"":""both"",""trueIds"":""11,12""}]}],
            ""answerItems"":[{""id"":11},{""id"":12}]}]}";

    /// <summary>
    /// MiniJSON decodes an object to a Hashtable; the JsonUtils parsers that take a Hashtable are
    /// fed through this.
    /// </summary>
    static Hashtable Hash(string json) { return (Hashtable)MiniJSON.jsonDecode(json); }

    /// <summary>
    /// The same asserts run once per parser, so any difference between them fails one case.
    /// </summary>
    [Theory, InlineData(false), InlineData(true)]
    public void ParserReadsUserChapterAndCard(bool litJson)
    {
        var u = litJson ? LitJsonUtils.ParseUser(JsonMapper.ToObject(UserJson)) : JsonUtils.ParseUser(Hash(UserJson));
        var c = litJson ? LitJsonUtils.ParseChapter(ChapterJson) : JsonUtils.ParseChapter(ChapterJson);
        var d = litJson ? LitJsonUtils.ParseCardDetail(JsonMapper.ToObject(CardJson)) : JsonUtils.ParseCardDetail(CardJson);
        Assert.Equal("u1", u.id);
        Assert.Equal(RoleType.Student, u.roleType);
        Assert.True(u.phoneVerified);
        Assert.True(u.IsCredentialVerified);
        Assert.False(u.IsGuest());

        Assert.Equal(IslandType.Learn, c.islandId);
        Assert.Equal("Sea & sky", c.description);
        Assert.Equal(5, c.price);
        Assert.True(c.IsFinished());

        Assert.Equal(7, d.baseInfo.id);
        Assert.Equal("Drag\nit", d.baseInfo.description);
        Assert.Equal(new[] { 10f, 20.5f, 30f }, d.rateTime);
        Assert.Equal("#00FF00AA", d.color.hexLine);
        var q = d.questions[0];
        Assert.Equal(100, q.questionZone.rect.width);
        // The subject's zone is the very instance held in interactionZoneDict, not a copy.
        Assert.Same(d.interactionZoneDict[10], q.subjectItems[0].zone);
        Assert.Equal(25, q.subjectItems[0].zone.frame.pivot.y);
        Assert.Equal(new[] { 11, 12 }, new[] { q.answerItems[0].id, q.answerItems[1].id });
        // Answer item 11's frame is rect 3, through zone 11's frame field.
        Assert.Equal(3, q.answerItems[0].frame.id);
        // The right-answer string "11,12" is split into a list of ints.
        Assert.Equal(new List<int> { 11, 12 }, q.subjectItems[0].answers[0].answer);
    }

    [Fact]
    public void CardGradesRightAndWrongAnswers()
    {
        var card = LitJsonUtils.ParseCardDetail(JsonMapper.ToObject(CardJson));
        var subject = card.questions[0].subjectItems[0];

        // The question is not ordered, so 12 then 11 still grades Right.
        subject.myAnswer = new List<int> { 12, 11 };
        Assert.Equal(AnswerResultType.Right, card.CheckAnswer());

        subject.myAnswer = new List<int> { 11, 13 };
        // 13 is not a right answer; the whole answer grades ErrorAll even though 11 is right, and
        // only 13 lands in errorAnswer.
        Assert.Equal(AnswerResultType.ErrorAll, card.CheckAnswer());
        Assert.Equal(new List<int> { 13 }, subject.errorAnswer);
    }

    [Fact]
    public void ParsersFailOnMissingNestedObject()
    {
        // A duel record without its card: the reply cannot be read, and the action's catch
        // turns the exception into state 7.
        const string pk = @"{""id"":1,""invitee"":{""id"":""a""},""sponsor"":{""id"":""b""},""status"":1}";
        // The duel record has no card: LitJson throws KeyNotFoundException on the missing key,
        // while the MiniJSON path fails with NullReferenceException.
        Assert.Throws<KeyNotFoundException>(() => LitJsonUtils.ParsePKInfo(JsonMapper.ToObject(pk)));
        Assert.Throws<NullReferenceException>(() => JsonUtils.ParsePKInfo(Hash(pk)));
    }

    [Fact]
    public void SavedIslandKeepsMonsterId()
    {
        var island = new Island { id = IslandType.SummerCreekIsland, name = "I", monsterId = 9, isBuyed = true };
        // Writes with ToJsonString and reads back with ParseIsland, so monsterId has to survive
        // both directions.
        var back = JsonUtils.ParseIsland(JsonUtils.ToJsonString(island));
        Assert.Equal(9, back.monsterId);
        Assert.Equal(IslandType.SummerCreekIsland, back.id);
    }

    [Fact]
    public void SavedUserKeepsRole()
    {
        var student = new User { id = "s", roleType = RoleType.Student };
        var teacher = new User { id = "t", roleType = RoleType.Teacher };
        Assert.Equal(RoleType.Student, JsonUtils.ParseUser(Hash(JsonUtils.ToJsonString(student))).roleType);
        Assert.Equal(RoleType.Teacher, JsonUtils.ParseUser(Hash(JsonUtils.ToJsonString(teacher))).roleType);
    }

    [Fact]
    public void ActionResultTextParsesWithQuotesAndNewLines()
    {
        // The message holds a quote, a backslash and a new line, all of which ToString must escape
        // for both parsers to read it back unchanged.
        var result = new ActionResult { state = 7, message = "访问: /Card/CardList 异常。\nMessage：\"x\" \\ y" };
        var lit = LitJsonUtils.ParseActionResult(result.ToString());
        var mini = JsonUtils.ParseActionResult(result.ToString());
        Assert.Equal(7, lit.state);
        Assert.Equal(result.message, lit.message);
        Assert.Equal(result.message, mini.message);
    }

    [Fact]
    public void SavedChapterKeepsMonsterId()
    {
        var back = JsonUtils.ParseChapter(JsonUtils.ToJsonString(new Chapter { id = 3, monsterId = 4 }));
        Assert.Equal(4, back.monsterId);
    }

    [Fact]
    public void ZoneArrayKeepsFrameAndAttract()
    {
        var zones = new List<InteractionZone>(LitJsonUtils.ParseCardDetail(JsonMapper.ToObject(CardJson)).interactionZoneDict.Values);
        // Zones go out through ToHashTableArray and come back through ParseInteractionZoneArray.
        // The first zone, 10, has frame rect 1 (width 100) and attract rect 2 (y 50).
        var back = JsonUtils.ParseInteractionZoneArray(new ArrayList(JsonUtils.ToHashTableArray(zones.ToArray())));
        Assert.Equal(100, back[0].frame.rect.width);
        Assert.Equal(50, back[0].attract.rect.y);
    }

    [Fact]
    public void ProductParsersReadTheLocalizedPrice()
    {
        // priceLocale is expected as LocalizedPrice from all four product parsers.
        const string product = @"{""id"":21,""iosid"":""p60"",""productIdentifier"":""p60"",""price"":6,""priceLocale"":""¥6.00""}";
        Assert.Equal("¥6.00", LitJsonUtils.ParseProductInfo(JsonMapper.ToObject(product)).LocalizedPrice);
        Assert.Equal("¥6.00", LitJsonUtils.ParseIOSProductTemplate(JsonMapper.ToObject(product)).LocalizedPrice);
        Assert.Equal("¥6.00", JsonUtils.ParseProductInfo(Hash(product)).LocalizedPrice);
        Assert.Equal("¥6.00", JsonUtils.ParseIOSProductTemplate(Hash(product)).LocalizedPrice);
    }

    [Fact]
    public void OrderedQuestionGradesAWrongOrderWrong()
    {
        var question = LitJsonUtils.ParseCardDetail(JsonMapper.ToObject(CardJson)).questions[0];
        // Switching to Order makes the 12, 11 answer that was Right in the grading test ErrorAll.
        question.answerType = AnswerType.Order;
        question.subjectItems[0].myAnswer = new List<int> { 12, 11 };
        Assert.Equal(AnswerResultType.ErrorAll, question.CheckAnswer());
        question.subjectItems[0].myAnswer = new List<int> { 11, 12 };
        Assert.Equal(AnswerResultType.Right, question.CheckAnswer());
    }

    [Fact]
    public void Md5GivesTheHexDigest()
    {
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Encryption.Md5("abc"));
    }
}
