/*
 * Request actions for island chapters and the cards inside them, all on the BaseAction family.
 * SetParameter stores ids, Run sends the HttpTask built by ToTask, and a successful reply reaches
 * ParseReceive, which hands typed values to onReceive. The reads cover chapters, card lists, card
 * details, card status and key records. The writes post right and wrong answers, appeals, chapter
 * records and read marks. Each parser has a LitJson and a Hashtable variant that read the same
 * keys, and the answer actions read PK data only when their stored pkId counts as PK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;
using Model;

/// <summary>
/// 获取章节列表
/// </summary>
public class ActionChapterList : BaseAction<Chapter[]>
{
    /// <summary>
    /// The public getter lets callers read back which island the request was for; ToTask sends its
    /// integer value under islandID.
    /// </summary>
    public IslandType islandId { get; private set; }

    public void SetParameter(IslandType islandId)
    {
        this.islandId = islandId;
    }

    protected override HttpTask ToTask()
    {
        // userId is set in ToTask rather than SetParameter, so Auth_Account is filled even though
        // SetParameter only stores the island.
        userId = GameArchive.GetUserId();
        return new HttpTask()
        {
            commandType = "/Card/ChapterList",
            baseUrl = UrlManager.GetUrl("/Card/ChapterList"),
            httpMethod = HttpMethod.Get,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>(){
                new HttpParameter("islandID", (int)islandId)
            }
        };
    }

    protected override void ParseReceive(JsonData data)
    {
        var chapters = LitJsonUtils.ParseChapterArray(data["chapterList"]);
        // GameDB.UpdateChapterArray runs before OnReceive, so the callback fires only after that
        // update; the Hashtable path below keeps the same order.
        GameDB.UpdateChapterArray(chapters);

        OnReceive(chapters);
    }

    protected override void ParseReceive(Hashtable hash)
    {
        var chapters = JsonUtils.ParseChapterArray((ArrayList)hash["chapterList"]);
        GameDB.UpdateChapterArray(chapters);

        OnReceive(chapters);
    }
}

/// <summary>
/// 获取章节里面卡片的列表
/// </summary>
public class ActionCardList : BaseAction<List<CardBaseInfo>>
{
    /// <summary>
    /// Sent under the chapterID query key; it is zero if SetParameter was never called.
    /// </summary>
    int chapterId;

    public void SetParameter(int chapterId)
    {
        this.chapterId = chapterId;
    }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();
        return new HttpTask()
        {
            commandType = "/Card/CardList",
            baseUrl = UrlManager.GetUrl("/Card/CardList"),
            httpMethod = HttpMethod.Get,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>(){
                new HttpParameter("chapterID", chapterId)
            }
        };
    }

    protected override void ParseReceive(LitJson.JsonData data)
    {
        OnReceive(LitJsonUtils.ParseCardBaseInfoList(data["cardList"]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseCardBaseInfoList((ArrayList)hash["cardList"]));
    }
}


/// <summary>
/// 获取卡片详细信息
/// </summary>
public class ActionCardDetail : BaseAction<CardDetail>
{
    int cardId;

    public void SetParameter(int cardId)
    {
        // userId is set only here for this action, so SetParameter has to come before Run, or
        // Auth_Account is omitted.
        userId = GameArchive.GetUserId();
        this.cardId = cardId;
    }

    protected override HttpTask ToTask()
    {
        return new HttpTask()
        {
            commandType = "/Card/CardDetail",
            baseUrl = UrlManager.GetUrl("/Card/CardDetail"),
            httpMethod = HttpMethod.Get,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>(){
                new HttpParameter("cardID", cardId)
            }
        };
    }

    protected override void ParseReceive(LitJson.JsonData data)
    {
        // The whole reply object goes to ParseCardDetail, not a sub-key, so the card fields sit
        // beside the state fields that CheckState reads.
        OnReceive(LitJsonUtils.ParseCardDetail(data));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseCardDetail(hash));
    }
}

/// <summary>
/// 检查卡片的状态
/// </summary>
public class ActionCheckCardStatus : BaseAction<int,int,int,int>
{
    int cardId;

    public void SetParameter(int cardId)
    {
        // userId comes from GameArchive.GetUser().id here instead of GetUserId, and only in
        // SetParameter, so this call must precede Run.
        userId = GameArchive.GetUser().id;
        this.cardId = cardId;
    }

    protected override HttpTask ToTask()
    {
        return new HttpTask()
        {
            commandType = "/Card/CheckCardStatus",
            baseUrl = UrlManager.GetUrl("/Card/CheckCardStatus"),
            httpMethod = HttpMethod.Post,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>(){
                new HttpParameter("cardID", cardId)
            }
        };
    }

    protected override void ParseReceive(LitJson.JsonData data)
    {
        // The onReceive arguments arrive in this fixed order, HP, crystalNum, crystalPrice,
        // hpPrice, and a handler has to take them positionally.
        OnReceive(LitJsonExtension.OptInt32(data, "HP"), LitJsonExtension.OptInt32(data, "crystalNum"), LitJsonExtension.OptInt32(data, "crystalPrice"), LitJsonExtension.OptInt32(data, "hpPrice"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        // Convert.ToInt32 maps a missing key to 0, so an absent field shows up as zero rather than
        // as an error.
        OnReceive(System.Convert.ToInt32(hash["HP"]), System.Convert.ToInt32(hash["crystalNum"]), System.Convert.ToInt32(hash["crystalPrice"]), System.Convert.ToInt32(hash["hpPrice"]));
    }
}

/// <summary>
/// 交章节
/// </summary>
public class ActionCheckChapter : BaseAction<int,int>
{
    /// <summary>
    /// Posted as chapterID to EditCharterRecord; the reply carries the player's HP and crystal
    /// count.
    /// </summary>
    int chapterID;
    public void SetParameter(int chapterID)
    {
        userId = GameArchive.GetUser().id;
        this.chapterID = chapterID;
    }

    protected override HttpTask ToTask()
    {
        return new HttpTask()
        {
            commandType = "/Card/EditCharterRecord",
            baseUrl = UrlManager.GetUrl("/Card/EditCharterRecord"),
            httpMethod = HttpMethod.Post,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>()
            {
                new HttpParameter("chapterID", chapterID)
            }
        };
    }

    protected override void ParseReceive(LitJson.JsonData data)
    {
        OnReceive(LitJsonExtension.OptInt32(data, "HP"), LitJsonExtension.OptInt32(data, "crystalNum"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(System.Convert.ToInt32(hash["HP"]), System.Convert.ToInt32(hash["crystalNum"]));
    }

    /// <summary>
    /// Overrides the raw-text handler so that every reply is logged unparsed, error replies
    /// included; parsing and the state check then run as usual in the base.
    /// </summary>
    protected override void OnReceive(string text)
    {
        Debug.Log("ActionCheckChapter: " + text);
        base.OnReceive(text);
    }
}

/// <summary>
/// 答题
/// </summary>
public class ActionSubmitAnswer : BaseAction<ScoreData, PKInfo, PKPrizeItem[]>
{
    int cardId;
    int pkId;
    /// <summary>
    /// Sent under the taskId key, not a homework key.
    /// </summary>
    string homeworkId; 
    float useTime;

    /// <summary>
    /// Recomputed from the stored pkId on each read, so it reflects the last SetParameter call;
    /// both parse paths use it to decide whether PK data is read.
    /// </summary>
    public bool isPK
    {
        get { return PKInfo.IsPK(pkId); }
    }

    /// <summary>
    /// No userId here; ToTask sets it, so Run can follow this call directly.
    /// </summary>
    public void SetParameter(int cardId, float useTime, int pkId, string homeworkId)
    {
        this.cardId = cardId;
        this.pkId = pkId;
        this.useTime = useTime;
        this.homeworkId = homeworkId;
    }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();
        return new HttpTask()
        {
            commandType = "/Card/Answer",
            baseUrl = UrlManager.GetUrl("/Card/Answer"),
            httpMethod = HttpMethod.Post,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>()
            {
                new HttpParameter("cardID", cardId),
                new HttpParameter("useTime", useTime),
                new HttpParameter("pkId", pkId),
                new HttpParameter("taskId", homeworkId)
            }
        };
    }

    protected override void ParseReceive(LitJson.JsonData data)
    {
        PKInfo pkinfo;
        PKPrizeItem[] items;

        // For non-PK answers, pkInfo and pkWinerPrizeList are never read and the callback gets
        // null for both, so handlers must check for null or isPK first.
        if (isPK)
        {
            pkinfo = LitJsonUtils.ParsePKInfo(data["pkInfo"]);
            items = LitJsonUtils.ParsePKPrizeItemArray(data["pkWinerPrizeList"]);
        }
        else
        {
            pkinfo = null;
            items = null;
        }
        // scoreData is parsed whether or not this is PK and always comes first in the callback.
        ScoreData scoreData = LitJsonUtils.ParseScoreData(data["scoreData"]);

        OnReceive(scoreData, pkinfo, items);
    }

    protected override void ParseReceive(Hashtable hash)
    {
        PKInfo pkinfo;
        PKPrizeItem[] items;

        if (isPK)
        {
            pkinfo = JsonUtils.ParsePKInfo((Hashtable)hash["pkInfo"]);
            items = JsonUtils.ParsePKPrizeItemArray((ArrayList)hash["pkWinerPrizeList"]);
        }
        else
        {
            pkinfo = null;
            items = null;
        }
        ScoreData scoreData = JsonUtils.ParseScoreData((Hashtable)hash["scoreData"]);

        OnReceive(scoreData, pkinfo, items);
    }
}

/// <summary>
/// 声讨大魔王回答错误
/// </summary>
public class ActionAnswerFalse : BaseAction<PKInfo, PKPrizeItem[]>
{
    int cardId;
    int pkId;
    float useTime;
    string homeworkId;

    public bool isPK
    {
        get { return PKInfo.IsPK(pkId); }
    }

    /// <summary>
    /// Takes the same inputs and sends the same keys as ActionSubmitAnswer, but the reply has no
    /// score, only the PK result and prizes when isPK holds.
    /// </summary>
    public void SetParameter(int cardId, float useTime, int pkId, string homeworkId)
    {
        this.cardId = cardId;
        this.useTime = useTime;
        this.pkId = pkId;
        this.homeworkId = homeworkId;
    }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();
        return new HttpTask()
        {
            commandType = "/Card/AnswerFalse",
            baseUrl = UrlManager.GetUrl("/Card/AnswerFalse"),
            httpMethod = HttpMethod.Post,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>()
            {
                new HttpParameter("cardID", cardId),
                new HttpParameter("useTime", useTime),
                new HttpParameter("pkId", pkId),
                new HttpParameter("taskId", homeworkId)
            }
        };
    }

    protected override void ParseReceive(LitJson.JsonData data)
    {
        PKInfo pkinfo;
        PKPrizeItem[] items;

        if (isPK)
        {
            pkinfo = LitJsonUtils.ParsePKInfo(data["pkInfo"]);
            items = LitJsonUtils.ParsePKPrizeItemArray(data["pkWinerPrizeList"]);
        }
        else
        {
            pkinfo = null;
            items = null;
        }

        OnReceive(pkinfo, items);
    }

    protected override void ParseReceive(Hashtable hash)
    {
        PKInfo pkinfo;
        PKPrizeItem[] items;

        if (isPK)
        {
            pkinfo = JsonUtils.ParsePKInfo((Hashtable)hash["pkInfo"]);
            items = JsonUtils.ParsePKPrizeItemArray((ArrayList)hash["pkWinerPrizeList"]);
        }
        else
        {
            pkinfo = null;
            items = null;
        }

        OnReceive(pkinfo, items);
    }
}

/// <summary>
/// 芯片申诉
/// </summary>
public class ActionAppeal : BaseAction<string>
{
    int cardId;
    string questions;

    /// <summary>
    /// Public so the reason sent can be read back after SetParameter; the setter stays private.
    /// </summary>
    public string reason { get; private set; }

    public void SetParameter(int cardId, string reason, string questions)
    {
        userId = GameArchive.GetUserId();
        this.cardId = cardId;
        this.reason = reason;
        this.questions = questions;
    }

    /// <summary>
    /// The card id goes out under a lowercase cardid key here, unlike cardID in the other requests
    /// in this file.
    /// </summary>
    protected override HttpTask ToTask()
    {
        return new HttpTask()
        {
            commandType = "/Card/CardAppeal",
            baseUrl = UrlManager.GetUrl("/Card/CardAppeal"),
            httpMethod = HttpMethod.Post,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>()
            {
                new HttpParameter("cardid", cardId),
                new HttpParameter("reason", reason),
                new HttpParameter("questions", questions)
            }
        };
    }

    protected override void ParseReceive(LitJson.JsonData data)
    {
        // Only the server's message is passed on; this binds to the typed OnReceive(T) in the same
        // way as the other string actions.
        OnReceive(result.message);
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(result.message);
    }
}

/// <summary>
/// 获取章节关键记录
/// </summary>
public class ActionChapterKeyRecord : BaseAction<ChapterRecordOverview,ChapterKeyRecord[]>
{
    int chapterId;

    public void SetParameter(int chapterId)
    {
        this.chapterId = chapterId;
    }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();
        return new HttpTask()
        {
            commandType = "/Card/ChapterKeyRecord",
            baseUrl = UrlManager.GetUrl("/Card/ChapterKeyRecord"),
            httpMethod = HttpMethod.Get,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>()
            {
                new HttpParameter("chapterID", chapterId)
            }
        };
    }

    protected override void ParseReceive(LitJson.JsonData data)
    {
        OnReceive(LitJsonUtils.ParseChapterRecordOverview(data["overview"]), LitJsonUtils.ParseChapterKeyRecordArray(data["keyRecordList"]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        // The Hashtable path casts overview to Hashtable and keyRecordList to ArrayList, so a
        // value of any other type throws InvalidCastException.
        OnReceive(JsonUtils.ParseChapterRecordOverview((Hashtable)hash["overview"]), JsonUtils.ParseChapterKeyRecordArray((ArrayList)hash["keyRecordList"]));
    }
}

/// <summary>
/// 已读章节
/// </summary>
public class ActionReadChapter : BaseAction
{
    /// <summary>
    /// ActionReadChapter derives from the non-generic BaseAction, so a successful reply fires the
    /// parameterless onReceive and the body is ignored.
    /// </summary>
    int chapterId;

    public void SetParameter(int chapterId)
    {
        userId = GameArchive.GetUserId();
        this.chapterId = chapterId;
    }

    protected override HttpTask ToTask()
    {
        return new HttpTask()
        {
            commandType = "/Card/EditCharterIsRead",
            baseUrl = UrlManager.GetUrl("/Card/EditCharterIsRead"),
            httpMethod = HttpMethod.Post,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>()
            {
                new HttpParameter("chapterID", chapterId)
            }
        };
    }
}

/// <summary>
/// 获取通关和未通关的卡片列表
/// </summary>
public class ActionEventCardList : BaseAction<List<CardBaseInfo>>
{
    /// <summary>
    /// Sent to the server under the gid key.
    /// </summary>
    int level;


    public void SetParameter(int level)
    {
        userId = GameArchive.GetUserId();
        this.level = level;
    }

    protected override HttpTask ToTask()
    {
        return new HttpTask()
        {
            commandType = "/Card/GetActiveCardList",
            baseUrl = UrlManager.GetUrl("/Card/GetActiveCardList"),
            httpMethod = HttpMethod.Get,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>()
            {
                 new HttpParameter("gid", level)
            }
        };
    }

    protected override void ParseReceive(LitJson.JsonData data)
    {
        // Same cardList parsing as ActionCardList, but the list comes from the GetActiveCardList
        // endpoint.
        OnReceive(LitJsonUtils.ParseCardBaseInfoList(data["cardList"]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseCardBaseInfoList((ArrayList)hash["cardList"]));
    }
}
