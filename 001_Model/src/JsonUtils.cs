/*
 * Converts between MiniJSON's decoded form, where objects are Hashtable and arrays are ArrayList,
 * and the types in Model. The string overloads decode JSON and pass the root Hashtable to the
 * matching Hashtable overload. Scalar keys are read through Convert, so a missing key usually
 * gives 0, false, an empty string or DateTime.MinValue instead of an error, and enums are cast
 * from whatever integer arrives. Nested objects and lists are cast and used directly, so they must
 * be present unless the helper is ParseArray or ParseArrayToList. Card details are built in a
 * fixed order: rectangles by id, then interaction zones that look those rectangles up, then
 * questions that look up both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Model;
using UnityEngine;

/// <summary>
/// Holds only static methods and keeps no fields, so its methods share no state between calls. Each
/// single-item parser has array variants that cast every element to Hashtable and keep the source
/// order.
/// </summary>
public class JsonUtils
{
    #region Parse

    /// <summary>
    /// 将ArrayList转换为float类型的数组
    /// </summary>
    /// <param name="array">ArrayList</param>
    /// <returns>float[]</returns>
    public static float[] ParseFloatArray(ArrayList array)
    {
        // The result has the same length and order as the source. Each element goes through
        // Convert.ToSingle, so boxed numbers of any numeric type and numeric strings both convert.
        // array must not be null, because its Count is read before anything else.
        var floats = new float[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            floats[i] = Convert.ToSingle(array[i]);
        }
        return floats;
    }

    /// <summary>
    /// 将ArrayList装换为List，存储float
    /// </summary>
    /// <param name="array"></param>
    /// <param name="list"></param>
    public static void ParseFloatList(ArrayList array, ref List<float> list)
    {
        // Clearing first means the list ends up holding only the parsed values, never values from
        // an earlier call. The caller supplies the list, which must already exist.
        list.Clear();
        for (var i = 0; i < array.Count; i++)
        {
            list.Add(Convert.ToSingle(array[i]));
        }
    }

    /// <summary>
    /// 将用，分割的字符串，解析成List
    /// </summary>
    /// <param name="format"></param>
    /// <returns></returns>
    public static List<int> ParseIntList(string format)
    {
        // Example: "4,7,12" splits into three parts and gives [4, 7, 12]. Convert.ToInt32 on a
        // string allows surrounding spaces, so "4, 7" also works. An empty string splits into one
        // empty part, which throws FormatException. A trailing comma has the same effect.
        var itemStrings = format.Split(',');
        var intList = new List<int>(itemStrings.Length);
        for (var index = 0; index < itemStrings.Length; index++)
        {
            intList.Add(Convert.ToInt32(itemStrings[index]));
        }
        return intList;
    }

    /// <summary>
    /// 将16进制表示的颜色字符串，转换成Color对象
    /// </summary>
    /// <param name="value">16进制表示的颜色字符串</param>
    /// <returns></returns>
    public static Color ParseColor(string value)
    {
        Color color;
        // The bool returned by TryParseHtmlString is not checked, so a string it cannot parse
        // still returns whatever value it wrote into color.
        ColorUtility.TryParseHtmlString(value, out color);
        return color;
    }

    public static T[] ParseArray<T>(ArrayList array, Func<Hashtable, T> parseItem)
    {
        // A null list is turned into an empty array, so a JSON key that is absent or null gives
        // zero items instead of an exception. The shared array helpers below that call ParseArray
        // get this behaviour, unlike the hand-written loops.
        if (array == null)
        {
            return new T[] { };
        }
        var items = new T[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            // Every element must be a JSON object. An element of any other kind throws
            // InvalidCastException from the cast.
            items[i] = parseItem((Hashtable)array[i]);
        }
        return items;
    }

    public static List<T> ParseArrayToList<T>(ArrayList array, Func<Hashtable, T> parseItem)
    {
        if (array == null)
        {
            // Same null handling as ParseArray: a missing list gives an empty List rather than
            // null.
            return new List<T>();
        }
        var items = new List<T>();
        for (var i = 0; i < array.Count; i++)
        {
            items.Add(parseItem((Hashtable)array[i]));
        }
        return items;
    }

    #endregion Parse

    #region ActionResult

    public static ActionResult ParseActionResult(string jsonString)
    {
        // The decoded root is cast to Hashtable, so the text must be a JSON object. A JSON array
        // at the root fails the cast. The other string overloads in this class use the same
        // pattern.
        return ParseActionResult((Hashtable)MiniJson.MiniJSON.jsonDecode(jsonString));
    }

    public static ActionResult ParseActionResult(Hashtable hash)
    {
        // ret is read as Int64 into state and msg into message. A response without ret gives state
        // 0, and one without msg gives an empty message.
        return new ActionResult
        {
            state = Convert.ToInt64(hash["ret"]),
            message = Convert.ToString(hash["msg"])
        };
    }

    #endregion ActionResult

    #region Monster

    public static Monster ParseMonster(string jsonString)
    {
        return ParseMonster((Hashtable)MiniJson.MiniJSON.jsonDecode(jsonString));
    }

    public static Monster ParseMonster(Hashtable hash)
    {
        // type and level are cast from plain integers without a range check. An unknown number
        // such as 9 becomes (MonsterType)9 instead of failing.
        return new Monster
        {
            id = Convert.ToInt32(hash["id"]),
            name = Convert.ToString(hash["name"]),
            type = (MonsterType)Convert.ToInt32(hash["type"]),
            level = (MonsterLevel)Convert.ToInt32(hash["level"]),
            description = Convert.ToString(hash["description"])
        };
    }

    public static Monster[] ParseMonsterArray(ArrayList array)
    {
        // Unlike ParseArray, this loop reads array.Count directly, so array must not be null. The
        // same holds for the other hand-written array loops in this class.
        var monsters = new Monster[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            monsters[i] = ParseMonster((Hashtable)array[i]);
        }
        return monsters;
    }

    public static string ToJsonString(Monster model)
    {
        // Writes the same five keys that ParseMonster reads, with both enums as ints, so the
        // output parses back into an equal Monster.
        var hash = new Hashtable();
        hash.Add("id", model.id);
        hash.Add("name", model.name);
        hash.Add("type", (int)model.type);
        hash.Add("level", (int)model.level);
        hash.Add("description", model.description);
        return MiniJson.MiniJSON.jsonEncode(hash);
    }

    #endregion Monster

    #region Island

    public static Island ParseIsland(string jsonString)
    {
        return ParseIsland((Hashtable)MiniJson.MiniJSON.jsonDecode(jsonString));
    }

    public static Island ParseIsland(Hashtable hash)
    {
        // id is stored as the IslandType enum while type stays a plain int. monsterId comes from
        // the key "mosterID", and isBuyed comes from "isBuy".
        return new Island
        {
            id = (IslandType)Convert.ToInt32(hash["id"]),
            name = Convert.ToString(hash["name"]),
            type = Convert.ToInt32(hash["type"]),
            monsterId = Convert.ToInt32(hash["mosterID"]),
            description = Convert.ToString(hash["description"]),
            isBuyed = Convert.ToBoolean(hash["isBuy"])
        };
    }

    public static Island[] ParseIslandArray(ArrayList array)
    {
        var islands = new Island[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            islands[i] = ParseIsland((Hashtable)array[i]);
        }
        return islands;
    }

    public static string ToJsonString(Island model)
    {
        var hash = new Hashtable();
        // The keys, including "mosterID" and "isBuy", match ParseIsland, and the enum id is
        // written as its int value so it can be read back.
        hash.Add("id", (int)model.id);
        hash.Add("name", model.name);
        hash.Add("type", model.type);
        hash.Add("mosterID", model.monsterId);
        hash.Add("description", model.description);
        hash.Add("isBuy", model.isBuyed);
        return MiniJson.MiniJSON.jsonEncode(hash);
    }

    #endregion Island

    #region Chapter

    public static Chapter ParseChapter(string jsonString)
    {
        return ParseChapter((Hashtable)MiniJson.MiniJSON.jsonDecode(jsonString));
    }

    public static Chapter ParseChapter(Hashtable hash)
    {
        var chapter = new Chapter();
        chapter.id = Convert.ToInt32(hash["id"]);
        chapter.name = Convert.ToString(hash["name"]);
        // Uri.EscapeUriString percent-encodes characters that are not allowed in a URI but leaves
        // reserved ones such as '/', ':' and '?'. For example, a space in a file name becomes %20.
        // A missing key gives an empty string, which escapes to an empty string.
        chapter.coverImageURL = Uri.EscapeUriString(Convert.ToString(hash["coverImageURL"]));
        chapter.htmlDescription = Convert.ToString(hash["description"]);
        // The raw text is kept in htmlDescription, and description holds what RegexTool.Html2Text
        // returns for it.
        chapter.description = RegexTool.Html2Text(chapter.htmlDescription);
        chapter.islandId = (IslandType)Convert.ToInt32(hash["islandID"]);
        chapter.monsterId = Convert.ToInt32(hash["monsterID"]);
        chapter.level = Convert.ToInt32(hash["level"]);
        chapter.cardCount = Convert.ToInt32(hash["cardCount"]);
        chapter.price = Convert.ToInt32(hash["price"]);
        chapter.allUserFinishCardCount = Convert.ToInt32(hash["allFinishCardCount"]);
        chapter.allUserReadNum = Convert.ToInt32(hash["allReadNum"]);
        chapter.recordId = Convert.ToInt32(hash["recordID"]);
        chapter.userId = Convert.ToString(hash["userID"]);
        chapter.isBuyed = Convert.ToBoolean(hash["isBuyed"]);
        chapter.isRead = Convert.ToBoolean(hash["isRead"]);
        chapter.userFinishCardCount = Convert.ToInt32(hash["userFinishCardCount"]);
        chapter.isHistoryFinished = Convert.ToBoolean(hash["isFinished"]);
        chapter.isHaveNewCard = Convert.ToBoolean(hash["isHaveNewCard"]);
        // The server flag is adjusted locally. With cardCount 0 the chapter never counts as
        // finished. Example: cardCount 5, userFinishCardCount 5 and isFinished false gives
        // isHistoryFinished true. Finishing 4 of 5 leaves the server value unchanged.
        if (chapter.cardCount == 0)
        {
            chapter.isHistoryFinished = false;
        }
        else if (!chapter.isHistoryFinished && chapter.userFinishCardCount == chapter.cardCount)
        {
            chapter.isHistoryFinished = true;
        }
        return chapter;
    }

    public static Chapter[] ParseChapterArray(ArrayList array)
    {
        var chapters = new Chapter[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            chapters[i] = ParseChapter((Hashtable)array[i]);
        }
        return chapters;
    }

    public static string ToJsonString(Chapter model)
    {
        // description is written from model.description, the converted text, rather than
        // htmlDescription. isHaveNewCard is not written. ParseChapter reads the "description" key
        // as HTML.
        var hash = new Hashtable();
        hash.Add("id", model.id);
        hash.Add("name", model.name);
        hash.Add("coverImageURL", model.coverImageURL);
        hash.Add("description", model.description);
        hash.Add("islandID", (int)model.islandId);
        hash.Add("monsterID", model.monsterId);
        hash.Add("level", model.level);
        hash.Add("cardCount", model.cardCount);
        hash.Add("price", model.price);
        hash.Add("allFinishCardCount", model.allUserFinishCardCount);
        hash.Add("allReadNum", model.allUserReadNum);
        hash.Add("recordID", model.recordId);
        hash.Add("userID", model.userId);
        hash.Add("isBuyed", model.isBuyed);
        hash.Add("isRead", model.isRead);
        hash.Add("isFinished", model.isHistoryFinished);
        hash.Add("userFinishCardCount", model.userFinishCardCount);
        return MiniJson.MiniJSON.jsonEncode(hash);
    }

    #endregion Chapter

    #region CardBaseInfo

    public static CardBaseInfo ParseCardBaseInfo(string jsonString)
    {
        return ParseCardBaseInfo((Hashtable)MiniJson.MiniJSON.jsonDecode(jsonString));
    }

    public static CardBaseInfo ParseCardBaseInfo(Hashtable hash)
    {
        // This parser is also run on whole card-detail and PK payloads, so it reads only the
        // shared base fields. It ignores any other keys present.
        var info = new CardBaseInfo();
        info.id = Convert.ToInt32(hash["id"]);
        info.name = Convert.ToString(hash["name"]);
        info.charterId = Convert.ToInt32(hash["charterID"]);
        info.price = Convert.ToInt32(hash["price"]);
        info.htmlDescription = Convert.ToString(hash["description"]);
        info.description = RegexTool.Html2Text(info.htmlDescription);
        info.recordId = Convert.ToInt32(hash["recordID"]);
        info.userId = Convert.ToString(hash["userID"]);
        info.rate = Convert.ToInt32(hash["rate"]);
        // The bought flag is read from the key "buyed" here, while chapters use "isBuyed". hp
        // comes from "Hp" with a capital H, and useTime is a float.
        info.isBuyed = Convert.ToBoolean(hash["buyed"]);
        info.point = Convert.ToInt32(hash["point"]);
        info.useTime = Convert.ToSingle(hash["useTime"]);
        info.isAppeal = Convert.ToBoolean(hash["isAppeal"]);
        info.hp = Convert.ToInt32(hash["Hp"]);
        return info;
    }

    public static CardBaseInfo[] ParseCardBaseInfoArray(ArrayList array)
    {
        var cardBaseInfos = new CardBaseInfo[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            cardBaseInfos[i] = ParseCardBaseInfo((Hashtable)array[i]);
            // number is the 1-based position in the server list: the third element gets 3. It is
            // not read from the JSON.
            cardBaseInfos[i].number = i + 1;
        }
        return cardBaseInfos;
    }

    public static List<CardBaseInfo> ParseCardBaseInfoList(ArrayList array)
    {
        // Same 1-based numbering as ParseCardBaseInfoArray, but it returns a List with its
        // capacity preset to the element count.
        var cardBaseInfos = new List<CardBaseInfo>(array.Count);
        for (var i = 0; i < array.Count; i++)
        {
            var info = ParseCardBaseInfo((Hashtable)array[i]);
            info.number = i + 1;
            cardBaseInfos.Add(info);
        }
        return cardBaseInfos;
    }

    public static string ToJsonString(CardBaseInfo model)
    {
        return MiniJson.MiniJSON.jsonEncode(ToHashtable(model));
    }

    public static Hashtable ToHashtable(CardBaseInfo model)
    {
        // Mirrors the keys of ParseCardBaseInfo, but writes description rather than
        // htmlDescription. number, answerCount and answerSuccessCount are not written.
        var hash = new Hashtable();
        hash.Add("id", model.id);
        hash.Add("name", model.name);
        hash.Add("charterID", model.charterId);
        hash.Add("price", model.price);
        hash.Add("description", model.description);
        hash.Add("userID", model.userId);
        hash.Add("recordID", model.recordId);
        hash.Add("rate", model.rate);
        hash.Add("buyed", model.isBuyed);
        hash.Add("point", model.point);
        hash.Add("useTime", model.useTime);
        hash.Add("isAppeal", model.isAppeal);
        hash.Add("Hp", model.hp);
        return hash;
    }

    public static Hashtable[] ToHashTableArray(CardBaseInfo[] list)
    {
        // Output index matches input index. list must not be null.
        var hashs = new Hashtable[list.Length];
        for (var index = 0; index < list.Length; index++)
        {
            hashs[index] = ToHashtable(list[index]);
        }
        return hashs;
    }

    #endregion CardBaseInfo

    #region CardDetail

    public static CardDetail ParseCardDetail(string jsonString)
    {
        return ParseCardDetail((Hashtable)MiniJson.MiniJSON.jsonDecode(jsonString));
    }

    public static CardDetail ParseCardDetail(Hashtable hash)
    {
        // The steps run in this order because each later step looks up ids filled in by an earlier
        // one.
        var detail = new CardDetail();
        // Base card fields are read from this same top-level object, not from a nested one.
        detail.baseInfo = ParseCardBaseInfo(hash);
        detail.monsterId = Convert.ToInt32(hash["monsterID"]);
        // The "color" object must be present. A missing one is cast to null, and indexing it
        // throws inside ParseQuestionColor.
        detail.color = ParseQuestionColor((Hashtable)hash["color"]);
        detail.cardBGImageURL = Uri.EscapeUriString(Convert.ToString(hash["cardBGImageURL"]));
        detail.cardImageURL = Uri.EscapeUriString(Convert.ToString(hash["cardImageURL"]));
        detail.cardInfoAudioURL = Uri.EscapeUriString(Convert.ToString(hash["cardInfoAudioURL"]));
        detail.type = (CardType)Convert.ToInt32(hash["type"]);
        detail.answerType = (AnswerType)Convert.ToInt32(hash["lineType"]);
        detail.isScale = Convert.ToBoolean(hash["isScale"]);
        detail.isShowAllAnswer = Convert.ToBoolean(hash["isShowAllAnswer"]);
        // "rateTime" must be a list, because ParseFloatArray reads its Count without a null check.
        detail.rateTime = ParseFloatArray((ArrayList)hash["rateTime"]);
        detail.answerTipsCrystal = Convert.ToInt32(hash["answerTipsCrystal"]);
        // Fills the card's rectangle dictionary in place. Entries already in it stay, and a
        // repeated id replaces the earlier rectangle. The dictionary must already exist, because
        // ContainsKey is called on it.
        ParseCardRectDictionary((ArrayList)hash["rectZone"], ref detail.rectZoneDict);
        // Each zone's frame and attract ids are resolved against rectZoneDict, so this must run
        // after the rectangles are loaded. An unknown rectangle id throws KeyNotFoundException.
        ParseIdInteractionZoneDictionary((ArrayList)hash["interactionZone"], detail.rectZoneDict,
            ref detail.interactionZoneDict);
        // Questions take their zones and items from both dictionaries by id. This step is last
        // because both must already hold every referenced id.
        detail.questions = ParseIdQuestionArray((ArrayList)hash["questions"], detail.rectZoneDict,
            detail.interactionZoneDict);
        return detail;
    }

    #endregion CardDetail

    #region Question

    public static Question ParseQuestion(string jsonString)
    {
        return ParseQuestion((Hashtable)MiniJson.MiniJSON.jsonDecode(jsonString));
    }

    /// <summary>
    /// 根据请求接口返回的Hashtable，构建Question对象
    /// </summary>
    /// <param name="hash">请求接口返回的Hashtable</param>
    /// <returns>Question</returns>
    public static Question ParseQuestion(Hashtable hash)
    {
        // This form expects questionZone, subjectZone, answerZone and each answer item as full
        // nested objects. Subject items are still read in the id form through
        // ParseIdSubjectItemArray. Each nested object must be present.
        return new Question
        {
            isTabHost = Convert.ToBoolean(hash["isTabHost"]),
            isMultiselect = Convert.ToBoolean(hash["isMultiselect"]),
            questionZone = ParseCardRect((Hashtable)hash["questionZone"]),
            subjectZone = ParseCardRect((Hashtable)hash["subjectZone"]),
            answerZone = ParseCardRect((Hashtable)hash["answerZone"]),
            subjectItems = ParseIdSubjectItemArray((ArrayList)hash["subjectItems"]),
            answerItems = ParseInteractionZoneArray((ArrayList)hash["answerItems"])
        };
    }

    public static Question[] ParseQuestionArray(ArrayList array)
    {
        var questions = new Question[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            questions[i] = ParseQuestion((Hashtable)array[i]);
        }
        return questions;
    }

    public static Question ParseIdQuestion(string jsonString)
    {
        return ParseIdQuestion((Hashtable)MiniJson.MiniJSON.jsonDecode(jsonString));
    }

    /// <summary>
    /// 根据请求接口返回的Hashtable，构建Question对象
    /// 其中只存主键，引用还没构建
    /// </summary>
    /// <param name="hash">请求接口返回的Hashtable</param>
    /// <returns>Question</returns>
    public static Question ParseIdQuestion(Hashtable hash)
    {
        // Only the id of each zone is set from the integer in the JSON. The zone's other members
        // keep whatever the Question constructor gave them, so the caller has to resolve them
        // later against the rectangles.
        var question = new Question();
        question.isTabHost = Convert.ToBoolean(hash["isTabHost"]);
        question.isMultiselect = Convert.ToBoolean(hash["isMultiselect"]);
        question.questionZone.id = Convert.ToInt32(hash["questionZone"]);
        question.subjectZone.id = Convert.ToInt32(hash["subjectZone"]);
        question.answerZone.id = Convert.ToInt32(hash["answerZone"]);
        question.subjectItems = ParseIdSubjectItemArray((ArrayList)hash["subjectItems"]);
        question.answerItems = ParseIdInteractionZoneArray((ArrayList)hash["answerItems"]);
        return question;
    }

    public static Question ParseIdQuestion(Hashtable hash, Dictionary<int, CardRect> dictRect,
        Dictionary<int, InteractionZone> dictInter)
    {
        // Zones are looked up in dictRect and items in dictInter rather than parsed. Any id not
        // already present in the dictionaries throws KeyNotFoundException.
        return new Question
        {
            isTabHost = Convert.ToBoolean(hash["isTabHost"]),
            isMultiselect = Convert.ToBoolean(hash["isMultiselect"]),
            questionZone = dictRect[Convert.ToInt32(hash["questionZone"])],
            subjectZone = dictRect[Convert.ToInt32(hash["subjectZone"])],
            answerZone = dictRect[Convert.ToInt32(hash["answerZone"])],
            subjectItems = ParseIdSubjectItemArray((ArrayList)hash["subjectItems"], dictInter),
            answerItems = ParseIdInteractionZoneArray((ArrayList)hash["answerItems"], dictInter)
        };
    }

    public static Question[] ParseIdQuestionArray(ArrayList array)
    {
        var questions = new Question[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            questions[i] = ParseIdQuestion((Hashtable)array[i]);
        }
        return questions;
    }

    public static Question[] ParseIdQuestionArray(ArrayList array, Dictionary<int, CardRect> dictRect,
        Dictionary<int, InteractionZone> dictInter)
    {
        // Each element is resolved against the same two dictionaries, so they must be complete
        // before this runs.
        var questions = new Question[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            questions[i] = ParseIdQuestion((Hashtable)array[i], dictRect, dictInter);
        }
        return questions;
    }

    #endregion Question

    #region InteractionZone

    /// <summary>
    /// 交互元素是一对框和吸附信息的集合
    /// </summary>

    public static InteractionZone ParseInteractionZone(string jsonString)
    {
        return ParseInteractionZone((Hashtable)MiniJson.MiniJSON.jsonDecode(jsonString));
    }

    public static InteractionZone ParseInteractionZone(Hashtable hash)
    {
        // Full form: "frame" and "attract" are nested rectangle objects, unlike the id form below,
        // where they are integers.
        var item = new InteractionZone();
        item.id = Convert.ToInt32(hash["id"]);
        item.frame = ParseCardRect((Hashtable)hash["frame"]);
        item.attract = ParseCardRect((Hashtable)hash["attract"]);
        return item;
    }

    public static InteractionZone[] ParseInteractionZoneArray(ArrayList array)
    {
        var items = new InteractionZone[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            items[i] = ParseInteractionZone((Hashtable)array[i]);
        }
        return items;
    }

    public static string ToJsonString(InteractionZone model)
    {
        return MiniJson.MiniJSON.jsonEncode(ToHashtable(model));
    }

    public static Hashtable ToHashtable(InteractionZone model)
    {
        // Inverse of ParseInteractionZone: frame and attract are written as nested rectangle
        // objects.
        var hash = new Hashtable();
        hash.Add("id", model.id);
        hash.Add("frame", ToHashtable(model.frame));
        hash.Add("attract", ToHashtable(model.attract));
        return hash;
    }

    public static Hashtable[] ToHashTableArray(InteractionZone[] list)
    {
        var hashs = new Hashtable[list.Length];
        for (var index = 0; index < list.Length; index++)
        {
            hashs[index] = ToHashtable(list[index]);
        }
        return hashs;
    }

    public static InteractionZone ParseIdInteractionZone(string jsonString)
    {
        return ParseIdInteractionZone((Hashtable)MiniJson.MiniJSON.jsonDecode(jsonString));
    }

    /// <summary>
    /// 解析Hashtable到InteractionZone模型中
    /// 只存主键，不存引用
    /// </summary>
    /// <param name="hash"></param>
    /// <returns></returns>
    public static InteractionZone ParseIdInteractionZone(Hashtable hash)
    {
        // Id form: "frame" and "attract" hold rectangle ids, and only those ids are stored. The
        // zones' other fields are left as the constructor set them.
        InteractionZone item;
        item = new InteractionZone();
        item.id = Convert.ToInt32(hash["id"]);
        item.frame.id = Convert.ToInt32(hash["frame"]);
        item.attract.id = Convert.ToInt32(hash["attract"]);
        return item;
    }

    public static InteractionZone[] ParseIdInteractionZoneArray(ArrayList array)
    {
        var items = new InteractionZone[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            items[i] = ParseIdInteractionZone((Hashtable)array[i]);
        }
        return items;
    }

    public static void ParseIdInteractionZoneDictionary(ArrayList array, ref Dictionary<int, InteractionZone> dict)
    {
        for (var i = 0; i < array.Count; i++)
        {
            // The entry is inserted or replaced, so with a repeated id the later element wins.
            // Entries not in this list are left in place, because the dictionary is never cleared.
            var info = ParseIdInteractionZone((Hashtable)array[i]);
            if (dict.ContainsKey(info.id))
            {
                dict[info.id] = info;
            }
            else
            {
                dict.Add(info.id, info);
            }
        }
    }

    public static InteractionZone ParseIdInteractionZone(Hashtable hash, Dictionary<int, CardRect> dictRect)
    {
        // The zone is rebuilt with its rectangles taken from dictRect. Both ids must already be
        // keys there, or the indexer throws KeyNotFoundException.
        return new InteractionZone
        {
            id = Convert.ToInt32(hash["id"]),
            frame = dictRect[Convert.ToInt32(hash["frame"])],
            attract = dictRect[Convert.ToInt32(hash["attract"])]
        };
    }

    public static InteractionZone[] ParseIdInteractionZoneArray(ArrayList array, Dictionary<int, CardRect> dictRect)
    {
        var items = new InteractionZone[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            items[i] = ParseIdInteractionZone((Hashtable)array[i], dictRect);
        }
        return items;
    }

    public static InteractionZone ParseIdInteractionZone(Hashtable hash, Dictionary<int, InteractionZone> dictInter)
    {
        // Only "id" is read. The zone comes from dictInter as already parsed, and any frame or
        // attract keys in this object are ignored.
        return dictInter[Convert.ToInt32(hash["id"])];
    }

    public static InteractionZone[] ParseIdInteractionZoneArray(ArrayList array, Dictionary<int, InteractionZone> dictInter)
    {
        var items = new InteractionZone[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            items[i] = ParseIdInteractionZone((Hashtable)array[i], dictInter);
        }
        return items;
    }

    public static void ParseIdInteractionZoneDictionary(ArrayList array, Dictionary<int, CardRect> dictRect, ref Dictionary<int, InteractionZone> dict)
    {
        for (var i = 0; i < array.Count; i++)
        {
            // Same insert-or-replace rule as the overload without dictRect, but each zone's
            // rectangles are resolved against dictRect first.
            var info = ParseIdInteractionZone((Hashtable)array[i], dictRect);
            if (dict.ContainsKey(info.id))
            {
                dict[info.id] = info;
            }
            else
            {
                dict.Add(info.id, info);
            }
        }
    }

    public static string ToIdJsonString(InteractionZone model)
    {
        return MiniJson.MiniJSON.jsonEncode(ToIdHashtable(model));
    }

    public static Hashtable ToIdHashtable(InteractionZone model)
    {
        // Inverse of ParseIdInteractionZone(Hashtable): it writes rectangle ids only, not the
        // rectangles themselves.
        var hash = new Hashtable();
        hash.Add("id", model.id);
        hash.Add("frame", model.frame.id);
        hash.Add("attract", model.attract.id);
        return hash;
    }

    public static Hashtable[] ToIdHashTableArray(InteractionZone[] list)
    {
        var hashs = new Hashtable[list.Length];
        for (var index = 0; index < list.Length; index++)
        {
            hashs[index] = ToIdHashtable(list[index]);
        }
        return hashs;
    }

    public static Hashtable[] ToIdHashTableDictionary(Dictionary<int, InteractionZone> dict)
    {
        // The array follows the dictionary's enumeration order, not the order of the ids.
        var list = new List<Hashtable>(dict.Values.Count);
        foreach (var zone in dict.Values)
        {
            list.Add(ToIdHashtable(zone));
        }
        return list.ToArray();
    }

    #endregion InteractionZone

    #region SubjectItem

    /// <summary>
    /// 题目选项是公共答案集合中一个矩形区域的交互元素
    /// </summary>
    public static SubjectItem ParseIdSubjectItem(Hashtable hash)
    {
        // The zone is read in id form from this same object ("id", "frame", "attract" as
        // integers), and the correct answers come from its "trueAnswerZone" list, which must be
        // present.
        return new SubjectItem
        {
            zone = ParseIdInteractionZone(hash),
            answers = ParseRightAnswerArray((ArrayList)hash["trueAnswerZone"])
        };
    }

    public static SubjectItem[] ParseIdSubjectItemArray(ArrayList array)
    {
        var items = new SubjectItem[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            items[i] = ParseIdSubjectItem((Hashtable)array[i]);
        }
        return items;
    }

    public static SubjectItem ParseIdSubjectItem(Hashtable hash, Dictionary<int, InteractionZone> dictInter)
    {
        // The zone is shared from dictInter by id rather than rebuilt, so the id must already be
        // present. The answers are parsed fresh.
        return new SubjectItem
        {
            zone = dictInter[Convert.ToInt32(hash["id"])],
            answers = ParseRightAnswerArray((ArrayList)hash["trueAnswerZone"])
        };
    }

    public static SubjectItem[] ParseIdSubjectItemArray(ArrayList array, Dictionary<int, InteractionZone> dictInter)
    {
        var items = new SubjectItem[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            items[i] = ParseIdSubjectItem((Hashtable)array[i], dictInter);
        }
        return items;
    }

    /// <summary>
    /// 解析正确答案，并填充到category中
    /// 每个分类都要对应一个Id集合，用于正确与否的验证
    /// </summary>
    public static RightAnswer ParseRightAnswer(Hashtable hash)
    {
        // "trueIds" holds comma-separated ids, for example "2,5" becomes [2, 5]. A missing or
        // empty value converts to an empty string, and ParseIntList throws FormatException on
        // that.
        return new RightAnswer
        {
            description = Convert.ToString(hash["trueDes"]),
            answer = ParseIntList(Convert.ToString(hash["trueIds"]))
        };
    }

    public static RightAnswer[] ParseRightAnswerArray(ArrayList array)
    {
        var answers = new RightAnswer[array.Count]; //分类集合
        for (var i = 0; i < array.Count; i++)
        {
            answers[i] = ParseRightAnswer((Hashtable)array[i]);
        }
        return answers;
    }

    #endregion SubjectItem

    #region CardRect

    /// <summary>
    /// 壳壳画布中使用的矩形区域
    /// </summary>
    public static CardRect ParseCardRect(string jsonString)
    {
        return ParseCardRect((Hashtable)MiniJson.MiniJSON.jsonDecode(jsonString));
    }

    public static CardRect ParseCardRect(Hashtable hash)
    {
        CardRect rect;
        rect = new CardRect();
        // The JSON uses short keys: w and h for the size, and px and py for the pivot. A missing
        // coordinate reads as 0.
        rect.id = Convert.ToInt32(hash["id"]);
        rect.rect.x = Convert.ToSingle(hash["x"]);
        rect.rect.y = Convert.ToSingle(hash["y"]);
        rect.rect.width = Convert.ToSingle(hash["w"]);
        rect.rect.height = Convert.ToSingle(hash["h"]);
        rect.pivot.x = Convert.ToSingle(hash["px"]);
        rect.pivot.y = Convert.ToSingle(hash["py"]);
        return rect;
    }

    public static CardRect[] ParseCardRectArray(ArrayList array)
    {
        var items = new CardRect[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            items[i] = ParseCardRect((Hashtable)array[i]);
        }
        return items;
    }

    public static void ParseCardRectDictionary(ArrayList array, ref Dictionary<int, CardRect> dict)
    {
        for (var i = 0; i < array.Count; i++)
        {
            // A rectangle with an id already in the dictionary overwrites it, and existing entries
            // not in this list are kept.
            var info = ParseCardRect((Hashtable)array[i]);
            if (dict.ContainsKey(info.id))
            {
                dict[info.id] = info;
            }
            else
            {
                dict.Add(info.id, info);
            }
        }
    }
    public static string ToJsonString(CardRect model)
    {
        return MiniJson.MiniJSON.jsonEncode(ToHashtable(model));
    }
    public static Hashtable ToHashtable(CardRect model)
    {
        // Inverse of ParseCardRect with the same short key names, so the result parses back.
        var hash = new Hashtable();
        hash.Add("id", model.id);
        hash.Add("x", model.rect.x);
        hash.Add("y", model.rect.y);
        hash.Add("w", model.rect.width);
        hash.Add("h", model.rect.height);
        hash.Add("px", model.pivot.x);
        hash.Add("py", model.pivot.y);
        return hash;
    }
    public static Hashtable[] ToHashTableArray(CardRect[] list)
    {
        var hashs = new Hashtable[list.Length];
        for (var index = 0; index < list.Length; index++)
        {
            hashs[index] = ToHashtable(list[index]);
        }
        return hashs;
    }

    public static Hashtable[] ToHashTableArray(Dictionary<int, CardRect> dict)
    {
        // index advances in step with the foreach, so the array follows the dictionary's
        // enumeration order.
        var hashs = new Hashtable[dict.Values.Count];
        var index = 0;
        foreach (var rect in dict.Values)
        {
            hashs[index] = ToHashtable(rect);
            index++;
        }
        return hashs;
    }

    #endregion CardRect

    #region QuestionColor

    public static QuestionColor ParseQuestionColor(string jsonString)
    {
        return ParseQuestionColor((Hashtable)MiniJson.MiniJSON.jsonDecode(jsonString));
    }

    public static QuestionColor ParseQuestionColor(Hashtable hash)
    {
        // Every color stays as its hex string. No conversion to Color happens here, and a missing
        // key gives an empty string.
        return new QuestionColor
        {
            hexQuestionZone = Convert.ToString(hash["questionZoneColor"]),
            hexSubjectZone = Convert.ToString(hash["subZoneColor"]),
            hexSubjectItemFrame = Convert.ToString(hash["subItemFrameColor"]),
            hexSubjectItemAttract = Convert.ToString(hash["subItemAttColor"]),
            hexAnswerZone = Convert.ToString(hash["answerZoneColor"]),
            hexAnswerItemFrame = Convert.ToString(hash["ansItemFrameColor"]),
            hexAnswerItemAttract = Convert.ToString(hash["ansItemAttColor"]),
            hexErrorAnswer = Convert.ToString(hash["errorAnsColor"]),
            hexLine = Convert.ToString(hash["lineColor"]),
            hexLineCancel = Convert.ToString(hash["cancelLineColor"])
        };
    }

    public static QuestionColor[] ParseQuestionColorArray(ArrayList array)
    {
        var items = new QuestionColor[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            items[i] = ParseQuestionColor((Hashtable)array[i]);
        }
        return items;
    }

    public static string ToJsonString(QuestionColor model)
    {
        return MiniJson.MiniJSON.jsonEncode(ToHashtable(model));
    }

    public static Hashtable ToHashtable(QuestionColor model)
    {
        var hash = new Hashtable();
        hash.Add("questionZoneColor", model.hexQuestionZone);
        hash.Add("subZoneColor", model.hexSubjectZone);
        hash.Add("subItemFrameColor", model.hexSubjectItemFrame);
        hash.Add("subItemAttColor", model.hexSubjectItemAttract);
        hash.Add("answerZoneColor", model.hexAnswerZone);
        hash.Add("ansItemFrameColor", model.hexAnswerItemFrame);
        hash.Add("ansItemAttColor", model.hexAnswerItemAttract);
        hash.Add("errorAnsColor", model.hexErrorAnswer);
        hash.Add("lineColor", model.hexLine);
        hash.Add("cancelLineColor", model.hexLineCancel);
        return hash;
    }

    public static Hashtable[] ToHashTableArray(QuestionColor[] list)
    {
        var hashs = new Hashtable[list.Length];
        for (var index = 0; index < list.Length; index++)
        {
            hashs[index] = ToHashtable(list[index]);
        }
        return hashs;
    }

    #endregion QuestionColor

    #region User

    public static User ParseUser(Hashtable hash)
    {
        var user = new User();
        // The user id is kept as a string, and a missing avatarUrl becomes an empty string after
        // escaping.
        user.id = Convert.ToString(hash["id"]);
        user.nickname = Convert.ToString(hash["nickName"]);
        user.age = Convert.ToInt32(hash["age"]);
        user.sex = Convert.ToInt32(hash["sex"]);
        user.avatarUrl = Uri.EscapeUriString(Convert.ToString(hash["avatarUrl"]));
        user.school = Convert.ToString(hash["school"]);
        user.className = Convert.ToString(hash["className"]);
        user.email = Convert.ToString(hash["email"]);
        user.emailVerified = Convert.ToBoolean(hash["emailVerified"]);
        user.phoneNumber = Convert.ToString(hash["phoneNumber"]);
        user.credentialType = (CredentialType)Convert.ToInt32(hash["credentialType"]);
        user.credentialNumber = Convert.ToString(hash["credentialNumber"]);
        user.openVELLANIA = Convert.ToString(hash["openVELLANIA"]);
        user.openWeChat = Convert.ToString(hash["openWeChat"]);
        user.openQQ = Convert.ToString(hash["openQQ"]);
        user.vellaniaNickname = Convert.ToString(hash["vellaniaNickname"]);
        user.qqNickname = Convert.ToString(hash["qqNickname"]);
        user.wechatNickname = Convert.ToString(hash["wechatNickname"]);
        user.realName = Convert.ToString(hash["realName"]);
        // Only the value 2 maps to Student. 0, a missing key, or any other number becomes Teacher.
        var roleType = Convert.ToInt32(hash["roleType"]);
        if (roleType == 2)
        {
            user.roleType = RoleType.Student;
        }
        else
        {
            user.roleType = RoleType.Teacher;
        }
        return user;
    }

    public static User[] ParseUserArray(ArrayList array)
    {
        return ParseArray(array, ParseUser);
    }

    public static string ToJsonString(User model)
    {
        // Uses the same key names as ParseUser, so the encoded text can be read back by it.
        var hash = new Hashtable();
        hash.Add("id", model.id);
        hash.Add("nickName", model.nickname);
        hash.Add("age", model.age);
        hash.Add("sex", model.sex);
        hash.Add("avatarUrl", model.avatarUrl);
        hash.Add("school", model.school);
        hash.Add("className", model.className);
        hash.Add("email", model.email);
        hash.Add("emailVerified", model.emailVerified);
        hash.Add("phoneNumber", model.phoneNumber);
        hash.Add("credentialNumber", model.credentialNumber);
        hash.Add("credentialType", (int)model.credentialType);
        hash.Add("openVELLANIA", model.openVELLANIA);
        hash.Add("openWeChat", model.openWeChat);
        hash.Add("openQQ", model.openQQ);
        hash.Add("vellaniaNickname", model.vellaniaNickname);
        hash.Add("qqNickname", model.qqNickname);
        hash.Add("wechatNickname", model.wechatNickname);
        hash.Add("realName", model.realName);
        // Written as ParseUser reads it: 2 is Student, any other value Teacher.
        hash.Add("roleType", model.roleType == RoleType.Student ? 2 : (int)model.roleType);
        return MiniJson.MiniJSON.jsonEncode(hash);
    }

    #endregion User

    #region GameUser

    public static GameUser ParseGameUser(Hashtable hash)
    {
        var user = new GameUser();
        user.id = Convert.ToString(hash["id"]);
        user.nickname = Convert.ToString(hash["nickName"]);
        user.animalCount = Convert.ToInt32(hash["animalCount"]);
        user.point = Convert.ToInt32(hash["point"]);
        user.crystal = Convert.ToInt32(hash["crystal"]);
        user.HP = Convert.ToInt32(hash["HP"]);
        user.friendCount = Convert.ToInt32(hash["friendCount"]);
        user.level = Convert.ToInt32(hash["userlevel"]);
        user.levelName = Convert.ToString(hash["levelName"]);
        user.saveAnimalCount = Convert.ToInt32(hash["saveAnimalCount"]);
        user.encourageStatus = (EncourageStatus)Convert.ToInt32(hash["encourageStatus"]);
        user.friendPKCount = Convert.ToInt32(hash["pkCount"]);
        user.waitingPKCount = Convert.ToInt32(hash["waitingPKCount"]);
        user.pkWinCount = Convert.ToInt32(hash["pkWinCount"]);
        user.pkDrawCount = Convert.ToInt32(hash["pkDrawCount"]);
        user.pkLoseCount = Convert.ToInt32(hash["pkLoseCount"]);
        // "ActionExpTime" fills vipTime. An empty or missing value becomes DateTime.MinValue
        // instead of throwing. Other text is parsed by Convert.ToDateTime with the current
        // culture.
        var time = Convert.ToString(hash["ActionExpTime"]);
        user.vipTime = string.IsNullOrEmpty(time) ? DateTime.MinValue : Convert.ToDateTime(time);
        time = Convert.ToString(hash["serverTime"]);
        user.serverTime = string.IsNullOrEmpty(time) ? DateTime.MinValue : Convert.ToDateTime(time);
        // locationTime is not read from the JSON. It records the local clock at parse time, next
        // to the server's serverTime.
        user.locationTime = DateTime.Now;
        return user;
    }

    public static GameUser[] ParseGameUserArray(ArrayList array)
    {
        var users = new GameUser[array.Count];
        for (int i = 0; i < array.Count; i++)
        {
            users[i] = ParseGameUser((Hashtable)array[i]);
        }
        return users;
    }

    public static string ToJsonString(GameUser model)
    {
        var hash = new Hashtable();
        hash.Add("id", model.id);
        hash.Add("nickName", model.nickname);
        hash.Add("animalCount", model.animalCount);
        hash.Add("point", model.point);
        hash.Add("crystal", model.crystal);
        hash.Add("HP", model.HP);
        hash.Add("friendCount", model.friendCount);
        hash.Add("userlevel", model.level);
        hash.Add("levelName", model.levelName);
        hash.Add("saveAnimalCount", model.saveAnimalCount);
        hash.Add("encourageStatus", (int)model.encourageStatus);
        hash.Add("pkCount", model.friendPKCount);
        hash.Add("waitingPKCount", model.waitingPKCount);
        hash.Add("pkWinCount", model.pkWinCount);
        hash.Add("pkDrawCount", model.pkDrawCount);
        hash.Add("pkLoseCount", model.pkLoseCount);
        // Both times are written with a fixed 24-hour pattern. DateTime.MinValue is written as
        // formatted text rather than an empty string. locationTime is not written.
        hash.Add("ActionExpTime", model.vipTime.ToString("yyyy-MM-dd HH:mm:ss"));
        hash.Add("serverTime", model.serverTime.ToString("yyyy-MM-dd HH:mm:ss"));
        return MiniJson.MiniJSON.jsonEncode(hash);
    }

    #endregion GameUser

    #region qqUser

    public static ThirdUser ParseQQUser(Hashtable hash)
    {
        var user = new ThirdUser();
        user.nickname = Convert.ToString(hash["nickname"]);
        user.avatarUrl = Uri.EscapeUriString(Convert.ToString(hash["figureurl_qq_2"]));
        // Only a gender text exactly equal to "男" gives 1. Any other text, or a missing key, gives
        // 0.
        user.sex = Convert.ToString(hash["gender"]).Equals("男") ? 1 : 0;
        return user;
    }

    public static string ParseQQUserId(Hashtable hash)
    {
        var userId = string.Empty;
        // Reads only "userID". A missing key gives an empty string.
        userId = Convert.ToString(hash["userID"]);
        return userId;
    }

    #endregion qqUser

    #region WeChatUser

    public static ThirdUser ParseWeChatUser(Hashtable hash)
    {
        var user = new ThirdUser();
        user.openId = Convert.ToString(hash["openid"]);
        user.nickname = Convert.ToString(hash["nickname"]);
        user.avatarUrl = Uri.EscapeUriString(Convert.ToString(hash["headimgurl"]));
        // Only the value 1 is kept as 1. Any other number, such as 0 or 2, becomes 0.
        user.sex = Convert.ToInt32(hash["sex"]) == 1 ? 1 : 0;
        return user;
    }

    #endregion WeChatUser

    #region VellaniaUser

    public static VellaniaUser ParseVellaniaUser(Hashtable hash)
    {
        var model = new VellaniaUser();
        // Delegates to the ref overload, which also fills the authorization fields through
        // ParseVellaniaAuthorizeInfo.
        ParseVellaniaUser(hash, ref model);
        return model;
    }

    public static void ParseVellaniaUser(Hashtable hash, ref VellaniaUser model)
    {
        // The display name comes from "TrueName", and the avatar URL is escaped like the other
        // URLs in this class.
        model.openId = Convert.ToString(hash["OpenId"]);
        model.nickname = Convert.ToString(hash["TrueName"]);
        model.phone = Convert.ToString(hash["Phone"]);
        model.kindergarten = Convert.ToString(hash["KindergartenName"]);
        model.avatarUrl = Uri.EscapeUriString(Convert.ToString(hash["Avatar"]));
        // The VELLANIA mapping falls the other way: only "女" gives 0, and any other or missing value
        // gives 1.
        model.sex = Convert.ToString(hash["Sex"]).Equals("女") ? 0 : 1;
        model.age = Convert.ToInt32(hash["Age"]);
        model.className = Convert.ToString(hash["ClassName"]);
        ParseVellaniaAuthorizeInfo(hash, ref model);
    }

    public static void ParseVellaniaAuthorizeInfo(Hashtable hash, ref VellaniaUser model)
    {
        // Can be called on its own to refresh just the token fields of an existing model.
        // expires_in is kept as a string, not converted to a number.
        model.accessToken = Convert.ToString(hash["access_token"]);
        model.tokenType = Convert.ToString(hash["token_type"]);
        model.state = Convert.ToString(hash["state"]);
        model.expiresIn = Convert.ToString(hash["expires_in"]);
    }

    public static string ToJsonString(VellaniaUser model)
    {
        var hash = new Hashtable();
        // Profile and token keys are written back under the same names that ParseVellaniaUser and
        // ParseVellaniaAuthorizeInfo read.
        hash.Add("OpenId", model.openId);
        hash.Add("TrueName", model.nickname);
        hash.Add("Phone", model.phone);
        hash.Add("KindergartenName", model.kindergarten);
        hash.Add("Avatar", model.avatarUrl);
        // sex is written back as the same text that ParseVellaniaUser reads, so 0 is written as "女"
        // and every other value as "男".
        hash.Add("Sex", model.sex == 0 ? "女" : "男");
        hash.Add("Age", model.age);
        hash.Add("ClassName", model.className);
        hash.Add("access_token", model.accessToken);
        hash.Add("token_type", model.tokenType);
        hash.Add("state", model.state);
        hash.Add("expires_in", model.expiresIn);
        return MiniJson.MiniJSON.jsonEncode(hash);
    }

    #endregion VellaniaUser

    #region ScoreData

    public static ScoreData ParseScoreData(Hashtable hash)
    {
        var data = new ScoreData();
        data.point = Convert.ToInt32(hash["point"]);
        data.rate = Convert.ToInt32(hash["rate"]);
        data.animalNum = Convert.ToInt32(hash["animalNum"]);
        return data;
    }

    #endregion ScoreData

    #region AppealData

    public static string ToAppealData(Question[] questions)
    {
        // Subject items from all questions are flattened in order into one list, which is encoded
        // as a single JSON array. Questions without items add nothing.
        var list = new List<Hashtable>();
        for (var i = 0; i < questions.Length; i++)
        {
            for (var j = 0; j < questions[i].subjectItems.Length; j++)
            {
                list.Add(ToAppealData(questions[i].subjectItems[j]));
            }
        }
        return MiniJson.MiniJSON.jsonEncode(list.ToArray());
    }
    private static Hashtable ToAppealData(SubjectItem subject)
    {
        var hash = new Hashtable();
        hash.Add("itemId", subject.zone.id);
        // An item with a null or empty answer list gets only "itemId", with no "answerIds" key.
        if (subject.myAnswer != null && subject.myAnswer.Count > 0)
        {
            var builder = new StringBuilder();
            for (var i = 0; i < subject.myAnswer.Count; i++)
            {
                // Example: answers 3 and 5 build "3,5,". The next step removes the last comma to
                // give "3,5".
                builder.AppendFormat("{0},", subject.myAnswer[i]);
            }
            builder.Remove(builder.Length - 1, 1);
            var answer = new List<string>();
            answer.Add(builder.ToString());
            // The joined ids are sent as one string inside a one-element array, for example
            // ["3,5"], not as separate numbers.
            hash.Add("answerIds", answer.ToArray());
        }
        return hash;
    }
    #endregion AppealData

    #region DailyReward

    public static DailyReward ParseDailyReward(Hashtable hash)
    {
        var item = new DailyReward();
        item.days = Convert.ToInt32(hash["days"]);
        // "reward" is the amount and "type" the Prop kind of the day's prop. A missing type reads
        // as (Prop)0.
        item.prop.num = Convert.ToInt32(hash["reward"]);
        item.prop.item = (Prop)Convert.ToInt32(hash["type"]);
        return item;
    }

    public static DailyReward[] ParseDailyRewardArray(ArrayList array)
    {
        var rewards = new DailyReward[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            rewards[i] = ParseDailyReward((Hashtable)array[i]);
        }
        return rewards;
    }

    #endregion DailyReward

    #region AdvertInfo

    public static AdvertInfo ParseAdvertInfo(Hashtable hash)
    {
        // Both the cover image and the link URL are escaped. position is kept as a plain int.
        return new AdvertInfo
        {
            id = Convert.ToInt32(hash["id"]),
            coverImageUrl = Uri.EscapeUriString(Convert.ToString(hash["coverImg"])),
            position = Convert.ToInt32(hash["position"]),
            url = Uri.EscapeUriString(Convert.ToString(hash["url"]))
        };
    }

    public static AdvertInfo[] ParseAdvertInfoArray(ArrayList array)
    {
        var advertInfo = new AdvertInfo[array.Count];
        for (int i = 0; i < array.Count; i++)
        {
            advertInfo[i] = ParseAdvertInfo((Hashtable)array[i]);
        }
        return advertInfo;
    }

    #endregion AdvertInfo

    #region NewsInfo

    public static NewsInfo ParseNewsInfo(Hashtable hash)
    {
        var item = new NewsInfo();
        item.id = Convert.ToInt32(hash["id"]);
        item.coverImageUrl = Uri.EscapeUriString(Convert.ToString(hash["coverImg"]));
        item.title = Convert.ToString(hash["title"]);
        item.htmlContent = Convert.ToString(hash["content"]);
        item.content = RegexTool.Html2Text(item.htmlContent);
        // A missing flag reads as false, so linkChapter is then left as constructed.
        item.isLinkChapter = Convert.ToBoolean(hash["isLinkChapter"]);
        if (item.isLinkChapter)
        {
            // The linked chapter is read from this same object's chapterId, chapterName and
            // isLoadCard keys, not from a nested one.
            item.linkChapter = ParseChapterEvent(hash);
        }
        return item;
    }

    public static NewsInfo[] ParseNewsInfoArray(ArrayList array)
    {
        var newsInfo = new NewsInfo[array.Count];
        for (int i = 0; i < array.Count; i++)
        {
            newsInfo[i] = ParseNewsInfo((Hashtable)array[i]);
        }
        return newsInfo;
    }

    #endregion NewsInfo

    #region MessageInfo

    public static MessageInfo ParseMessageInfo(Hashtable hash)
    {
        var item = new MessageInfo();
        item.id = Convert.ToInt32(hash["id"]);
        item.title = Convert.ToString(hash["title"]);
        item.content = Convert.ToString(hash["content"]);
        item.type = (MessageType)Convert.ToInt32(hash["typeId"]);
        item.pid = Convert.ToInt32(hash["pid"]);
        // A missing addTime gives DateTime.MinValue. Text is parsed with the current culture.
        item.time = Convert.ToDateTime(hash["addTime"]);
        item.status = Convert.ToInt32(hash["status"]);
        item.otherId = Convert.ToString(hash["otherId"]);
        item.otherStatus = Convert.ToInt32(hash["otherStatus"]);
        item.url = Convert.ToString(hash["url"]);
        // For Friend and Encourage messages, the other user's id and the url field are copied into
        // user, with url taken as the avatar address. This url is not escaped.
        if (item.type == MessageType.Friend || item.type == MessageType.Encourage)
        {
            item.user.id = item.otherId;
            item.user.avatarUrl = item.url;
        }
        return item;
    }

    public static MessageInfo[] ParseMessageInfoArray(ArrayList array)
    {
        var messageInfos = new MessageInfo[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            messageInfos[i] = ParseMessageInfo((Hashtable)array[i]);
        }
        return messageInfos;
    }

    #endregion MessageInfo

    #region AnimalInfo

    public static AnimalInfo ParseAnimalInfo(Hashtable hash)
    {
        // savedCount comes from "rescuedNum" and avatarUrl from "headImage". Both URLs are
        // escaped.
        return new AnimalInfo
        {
            id = Convert.ToInt32(hash["id"]),
            name = Convert.ToString(hash["name"]),
            description = Convert.ToString(hash["description"]),
            avatarUrl = Uri.EscapeUriString(Convert.ToString(hash["headImage"])),
            pinyin = Convert.ToString(hash["pinyin"]),
            className = Convert.ToString(hash["className"]),
            subjectName = Convert.ToString(hash["subjectName"]),
            savedCount = Convert.ToInt32(hash["rescuedNum"]),
            voiceUrl = Uri.EscapeUriString(Convert.ToString(hash["voiceUrl"]))
        };
    }

    public static AnimalInfo[] ParseAnimalInfoArray(ArrayList array)
    {
        var animalInfo = new AnimalInfo[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            animalInfo[i] = ParseAnimalInfo((Hashtable)array[i]);
        }
        return animalInfo;
    }

    #endregion AnimalInfo

    #region LotteryItem

    /// <summary>
    /// 转换抽奖接口里面的奖品item
    /// </summary>
    /// <param name="hash"></param>
    /// <returns></returns>
    public static LotteryItem ParseLotteryItem(Hashtable hash)
    {
        var item = new LotteryItem();
        // prizeNum is read from "powerNum" and type from "conditiontype".
        item.percent = Convert.ToInt32(hash["percent"]);
        item.prizeNum = Convert.ToInt32(hash["powerNum"]);
        item.type = (LotteryType)Convert.ToInt32(hash["conditiontype"]);
        return item;
    }

    public static LotteryItem[] ParseLotteryItemArray(ArrayList array)
    {
        var items = new LotteryItem[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            items[i] = ParseLotteryItem((Hashtable)array[i]);
        }
        return items;
    }

    /// <summary>
    /// 转换抽奖接口里面的抽奖结果详情
    /// </summary>
    /// <param name="hash"></param>
    /// <returns></returns>
    public static LotteryResult ParseLotteryResult(Hashtable hash)
    {
        // Same prize keys as ParseLotteryItem plus the counters: maxNum becomes maxCount and
        // doneNum becomes doneCount.
        var item = new LotteryResult();
        item.percent = Convert.ToInt32(hash["percent"]);
        item.prizeNum = Convert.ToInt32(hash["powerNum"]);
        item.type = (LotteryType)Convert.ToInt32(hash["conditiontype"]);
        item.maxCount = Convert.ToInt32(hash["maxNum"]);
        item.doneCount = Convert.ToInt32(hash["doneNum"]);
        return item;
    }

    /// <summary>
    /// 转换抽奖接口里面的首页抽奖部分
    /// </summary>
    /// <param name="hash"></param>
    /// <returns></returns>
    public static LotteryInfo ParseLotteryInfo(Hashtable hash)
    {
        var item = new LotteryInfo();
        // havelotteryNum gives freeCound. crystalNumOne and crystalNumTwo give freePrice and
        // price.
        item.freeCound = Convert.ToInt32(hash["havelotteryNum"]);
        item.freePrice = Convert.ToInt32(hash["crystalNumOne"]);
        item.price = Convert.ToInt32(hash["crystalNumTwo"]);
        item.maxCound = Convert.ToInt32(hash["maxNum"]);
        item.doneCound = Convert.ToInt32(hash["doneNum"]);
        return item;
    }

    #endregion LotteryItem

    #region UnreadCount

    public static UnreadCount ParseUnreadCount(Hashtable hash)
    {
        // isLearn comes from "IsStudy" and isForceUpgrade from "IsUpdate". homeWorkCount is read
        // as an integer from "isHaveTask".
        return new UnreadCount
        {
            newsCount = Convert.ToInt32(hash["NewsCount"]),
            msgCount = Convert.ToInt32(hash["MsgCount"]),
            lotteryCount = Convert.ToInt32(hash["LotteryCount"]),
            animalCount = Convert.ToInt32(hash["AnimalCount"]),
            pkCount = Convert.ToInt32(hash["PKCount"]),
            pkInviteeCount = Convert.ToInt32(hash["pkInviteeCount"]),
            pkHistoryCount = Convert.ToInt32(hash["pkHistoryCount"]),
            isLearn = Convert.ToBoolean(hash["IsStudy"]),
            version = Convert.ToString(hash["Version"]),
            isForceUpgrade = Convert.ToBoolean(hash["IsUpdate"]),
            homeWorkCount = Convert.ToInt32(hash["isHaveTask"])
        };
    }

    #endregion UnreadCount

    #region GoodsInfo

    public static GoodsInfo ParseGoodsInfo(Hashtable hash, GoodsType type)
    {
        // type is passed in by the caller rather than read from the JSON, because it chooses which
        // keys are read below.
        var item = new GoodsInfo();
        item.id = Convert.ToInt32(hash["id"]);
        item.type = type;
        item.description = Convert.ToString(hash["desp"]);
        // The keys differ per goods type. Only Vip (the island cards) reads status and imageUrl, and
        // Health sets no name. Any other type keeps only id, type and description.
        switch (type)
        {
            case GoodsType.Vip:
                item.name = Convert.ToString(hash["name"]);
                item.price = Convert.ToSingle(hash["crystalNum"]);
                item.info = Convert.ToString(hash["levels"]);
                item.status = Convert.ToInt32(hash["status"]);
                item.imageUrl = Uri.EscapeUriString(Convert.ToString(hash["levelImg"]));
                break;
            case GoodsType.Crystal:
                item.name = Convert.ToString(hash["name"]);
                item.price = Convert.ToSingle(hash["price"]);
                item.info = Convert.ToString(hash["crystalNum"]);
                break;
            case GoodsType.Health:
                item.price = Convert.ToSingle(hash["crystal"]);
                item.info = Convert.ToString(hash["hp"]);
                break;
        }
        return item;
    }

    public static GoodsInfo[] ParseGoodsInfoArray(ArrayList array, GoodsType type)
    {
        // The same GoodsType is applied to every element, so a list must hold one kind of goods.
        var items = new GoodsInfo[array.Count];
        for (var i = 0; i < array.Count; i++)
        {
            items[i] = ParseGoodsInfo((Hashtable)array[i], type);
        }
        return items;
    }

    #endregion GoodsInfo

    #region ProductTemplate

    public static IOSProductTemplate ParseIOSProductTemplate(Hashtable data)
    {
        // Reads the product keys returned by the store plugin. The price is a float, and
        // priceLocale stays as text.
        var product = new IOSProductTemplate();
        product.Id = Convert.ToString(data["productIdentifier"]);
        product.Price = Convert.ToSingle(data["price"]);
        product.LocalizedPrice = Convert.ToString(data["priceLocale"]);
        product.DisplayName = Convert.ToString(data["localizedTitle"]);
        product.Description = Convert.ToString(data["localizedDescription"]);
        return product;
    }

    public static IOSProductTemplate[] ParseIOSProductTemplateArray(ArrayList array)
    {
        return ParseArray(array, ParseIOSProductTemplate);
    }

    public static ProductInfo ParseProductInfo(Hashtable data)
    {
        // goodsId is the server's numeric id, while Id is the store product id taken from "iosid".
        var product = new ProductInfo();
        product.goodsId = Convert.ToInt32(data["id"]);
        product.Id = Convert.ToString(data["iosid"]);
        product.Price = Convert.ToSingle(data["price"]);
        product.LocalizedPrice = Convert.ToString(data["priceLocale"]);
        product.DisplayName = Convert.ToString(data["name"]);
        product.Description = Convert.ToString(data["desp"]);
        return product;
    }

    public static ProductInfo[] ParseProductInfoArray(ArrayList array)
    {
        return ParseArray(array, ParseProductInfo);
    }

    #endregion ProductTemplate

    #region PushNotification

    public static PushExtras ParsePushExtras(Hashtable hash)
    {
        var extras = new PushExtras();
        // "t" must be text of exactly one character. A missing key gives '\0', and a longer string
        // throws FormatException.
        extras.type = Convert.ToChar(hash["t"]);
        extras.id = Convert.ToString(hash["i"]);
        return extras;
    }

    public static PushMessage ParsePushMessage(Hashtable hash)
    {
        var push = new PushMessage();
        // Each key is read only when present, so absent keys leave the defaults of the new
        // PushMessage. A present "extras" must be an object.
        if (hash.ContainsKey("message"))
            push.message = Convert.ToString(hash["message"]);
        if (hash.ContainsKey("extras"))
            push.extras = ParsePushExtras((Hashtable)hash["extras"]);
        return push;
    }

    public static PushNotification ParsePushNotification(Hashtable hash)
    {
        var notification = new PushNotification();
        // Same guarded reads as ParsePushMessage. The body text comes from "content".
        if (hash.ContainsKey("title"))
            notification.title = Convert.ToString(hash["title"]);
        if (hash.ContainsKey("content"))
            notification.message = Convert.ToString(hash["content"]);
        if (hash.ContainsKey("extras"))
            notification.extras = ParsePushExtras((Hashtable)hash["extras"]);
        return notification;
    }

    #endregion PushNotification

    #region VersionInfo

    public static VersionInfo ParseVersionInfo(Hashtable hash)
    {
        var info = new VersionInfo();
        // Every field comes from an "update_" key. A missing update_time gives DateTime.MinValue.
        info.time = Convert.ToDateTime(hash["update_time"]);
        info.title = Convert.ToString(hash["update_title"]);
        info.description = Convert.ToString(hash["update_description"]);
        info.size = Convert.ToInt32(hash["update_size"]);
        info.appUrl = Uri.EscapeUriString(Convert.ToString(hash["update_url"]));
        info.version = Convert.ToString(hash["update_version"]);
        info.isForceUpgrade = Convert.ToBoolean(hash["is_update"]);
        return info;
    }

    public static VersionInfo ParseVersionInfoIOS(Hashtable hash)
    {
        var info = new VersionInfo();
        info.time = Convert.ToDateTime(hash["currentVersionReleaseDate"]);
        // The title is built from the app name in "trackName" with a fixed suffix.
        info.title = string.Format("{0}更新", Convert.ToString(hash["trackName"]));
        info.description = Convert.ToString(hash["releaseNotes"]);
        // File size is converted from bytes to KB by integer division: 5,000,000 bytes gives 4882.
        // A size over Int32.MaxValue bytes throws OverflowException.
        info.size = Convert.ToInt32(hash["fileSizeBytes"]) / 1024;
        info.appUrl = Uri.EscapeUriString(Convert.ToString(hash["trackViewUrl"]));
        info.version = Convert.ToString(hash["version"]);
        // Forced upgrade is inferred from the release notes. The text between the first and second
        // '-' must equal "强烈推荐更新". For example, "x-强烈推荐更新-y" gives true. Notes with no '-' give
        // false.
        var items = info.description.Split('-');
        info.isForceUpgrade = items.Length > 1 ? items[1].Equals("强烈推荐更新") : false;
        return info;
    }

    #endregion VersionInfo

    #region RewardInfo

    public static RewardInfo ParseRewardInfo(Hashtable hash)
    {
        var reward = new RewardInfo();
        // Each field is the reward amount for filling in that profile item, read from its
        // "...Reward" key.
        reward.school = Convert.ToInt32(hash["SchoolReward"]);
        reward.className = Convert.ToInt32(hash["ClassReward"]);
        reward.nickname = Convert.ToInt32(hash["NickNameReward"]);
        reward.avatar = Convert.ToInt32(hash["AvatarReward"]);
        reward.email = Convert.ToInt32(hash["EmailReward"]);
        reward.phone = Convert.ToInt32(hash["PhoneReward"]);
        reward.credential = Convert.ToInt32(hash["CredentialReward"]);
        return reward;
    }

    #endregion

    #region NewYear2017Level

    public static ChapterEvent ParseNewYear2017Level(Hashtable hash)
    {
        var model = new ChapterEvent();
        // Fills the same ChapterEvent type as ParseChapterEvent, but from the keys "number" and
        // "name".
        model.chapterId = Convert.ToInt32(hash["number"]);
        model.chapterName = Convert.ToString(hash["name"]);
        model.isLoadCard = Convert.ToBoolean(hash["isLoadCard"]);
        return model;
    }

    public static string ToJsonStringFromNewYear2017Level(ChapterEvent model)
    {
        // Writes the keys that ParseNewYear2017Level reads, not the ones ParseChapterEvent reads.
        var hash = new Hashtable();
        hash.Add("number", model.chapterId);
        hash.Add("name", model.chapterName);
        hash.Add("isLoadCard", model.isLoadCard);
        return MiniJson.MiniJSON.jsonEncode(hash);
    }

    #endregion

    #region ChapterEvent

    public static ChapterEvent ParseChapterEvent(Hashtable hash)
    {
        var model = new ChapterEvent();
        // Reads chapterId, chapterName and isLoadCard. ParseNewsInfo uses it on a news item's own
        // object.
        model.chapterId = Convert.ToInt32(hash["chapterId"]);
        model.chapterName = Convert.ToString(hash["chapterName"]);
        model.isLoadCard = Convert.ToBoolean(hash["isLoadCard"]);
        return model;
    }

    public static string ToJsonStringFromChapterEvent(ChapterEvent model)
    {
        var hash = new Hashtable();
        hash.Add("chapterId", model.chapterId);
        hash.Add("chapterName", model.chapterName);
        hash.Add("isLoadCard", model.isLoadCard);
        return MiniJson.MiniJSON.jsonEncode(hash);
    }

    #endregion ChapterEvent

    #region WeChat

    public static WeChatPayUnifiedOrderResult ParseWeChatPayUnifiedOrderResult(Hashtable hash)
    {
        var result = new WeChatPayUnifiedOrderResult();
        // The return codes are assigned first, because isReturnTrue is read right after they are
        // set.
        result.returnCode = Convert.ToString(hash["return_code"]);
        result.returnMsg = Convert.ToString(hash["return_msg"]);
        // Merchant and result fields are read only when isReturnTrue is set. Otherwise they keep
        // their defaults.
        if (result.isReturnTrue)
        {
            result.appId = Convert.ToString(hash["appid"]);
            result.mchId = Convert.ToString(hash["mch_id"]);
            result.deviceInfo = Convert.ToString(hash["device_info"]);
            result.nonceStr = Convert.ToString(hash["nonce_str"]);
            result.sign = Convert.ToString(hash["sign"]);
            result.resultCode = Convert.ToString(hash["result_code"]);
            result.errCode = Convert.ToString(hash["err_code"]);
            result.errCodeDes = Convert.ToString(hash["err_code_des"]);
            // trade_type and prepay_id are read only when isResultTrue is set, and it is checked
            // after resultCode is assigned.
            if (result.isResultTrue)
            {
                result.tradeType = Convert.ToString(hash["trade_type"]);
                result.prepayId = Convert.ToString(hash["prepay_id"]);
            }
        }
        return result;
    }

    public static WeChatPayResult ParseWeChatPayResult(Hashtable hash)
    {
        var result = new WeChatPayResult();
        // status is cast from a plain integer, so unknown values become unnamed WeChatPayStatus
        // values.
        result.status = (WeChatPayStatus)Convert.ToInt32(hash["status"]);
        result.msg = Convert.ToString(hash["msg"]);
        result.openId = Convert.ToString(hash["openId"]);
        result.transaction = Convert.ToString(hash["transaction"]);
        return result;
    }

    #endregion WeChat

    #region PKInfo

    public static PKInfo ParsePKInfo(Hashtable hash)
    {
        var info = new PKInfo();
        info.id = Convert.ToInt32(hash["id"]);
        // "card", "invitee" and "sponsor" must all be objects. A missing one is cast to null, and
        // the nested parser throws when it indexes it.
        info.card = ParseCardBaseInfo((Hashtable)hash["card"]);
        info.inviteeUser = ParseUser((Hashtable)hash["invitee"]);
        info.sponsorUser = ParseUser((Hashtable)hash["sponsor"]);
        // Each side's answer status and time come from flat keys on this object and are written
        // into the existing answer records.
        info.inviteeAnswerRecord.status = (CardAnswerStatus)Convert.ToInt32(hash["inviteeAnswerStatus"]);
        info.sponsorAnswerRecord.status = (CardAnswerStatus)Convert.ToInt32(hash["sponsorAnswerStatus"]);
        info.inviteeAnswerRecord.useTime = Convert.ToSingle(hash["inviteeUseTime"]);
        info.sponsorAnswerRecord.useTime = Convert.ToSingle(hash["sponsorUseTime"]);
        info.status = (PKStatus)Convert.ToInt32(hash["status"]);
        info.resultStatus = (PKResultStatus)Convert.ToInt32(hash["resultStatus"]);
        info.isResultRead = Convert.ToBoolean(hash["isResultRead"]);
        return info;
    }

    public static PKInfo[] ParsePKInfoArray(ArrayList array)
    {
        return ParseArray(array, ParsePKInfo);
    }

    public static PKPrizeItem ParsePKPrizeItem(Hashtable hash)
    {
        var item = new PKPrizeItem();
        // The prize type reuses LotteryType. The amount comes from "prizeNum".
        item.type = (LotteryType)Convert.ToInt32(hash["prizeType"]);
        item.prizeNum = Convert.ToInt32(hash["prizeNum"]);
        return item;
    }

    public static PKPrizeItem[] ParsePKPrizeItemArray(ArrayList array)
    {
        return ParseArray(array, ParsePKPrizeItem);
    }

    #endregion PKInfo

    #region ChapterRecordOverview

    public static ChapterRecordOverview ParseChapterRecordOverview(Hashtable hash)
    {
        var overview = new ChapterRecordOverview();
        // Both rates are floats and all counts are ints. Missing keys give 0.
        overview.chapterId = Convert.ToInt32(hash["chapterId"]);
        overview.surpassRate = Convert.ToSingle(hash["surpassRate"]);
        overview.cardCount = Convert.ToInt32(hash["cardCount"]);
        overview.successRate = Convert.ToSingle(hash["successRate"]);
        overview.playCount = Convert.ToInt32(hash["playCount"]);
        overview.successCount = Convert.ToInt32(hash["successCount"]);
        return overview;
    }


    #endregion

    #region HomeWork

    public static ChapterKeyRecord ParseChapterKeyRecord(Hashtable hash)
    {
        var key = new ChapterKeyRecord();
        // answerCount and failureCount are the key's totals as sent. Nothing is computed here.
        key.id = Convert.ToInt32(hash["id"]);
        key.name = Convert.ToString(hash["name"]);
        key.answerCount = Convert.ToInt32(hash["answerCount"]);
        key.failureCount = Convert.ToInt32(hash["failureCount"]);
        return key;
    }

    public static ChapterKeyRecord[] ParseChapterKeyRecordArray(ArrayList array)
    {
        return ParseArray(array, ParseChapterKeyRecord);
    }

    public static ChapterKeyDetails ParseChapterKeyDetails(Hashtable hash)
    {
        var details = new ChapterKeyDetails();
        details.id = Convert.ToInt32(hash["keyId"]);
        details.name = Convert.ToString(hash["keyName"]);
        // Cards are appended to the existing cardList. A missing "TaskCards" adds nothing, because
        // ParseArray returns an empty array.
        details.cardList.AddRange(ParseHomeWorkCardArray((ArrayList)hash["TaskCards"]));
        return details;
    }

    public static ChapterKeyDetails[] ParseChapterKeyDetailsArray(ArrayList array)
    {
        return ParseArray(array, ParseChapterKeyDetails);
    }

    public static HomeWork ParseHomeWork(Hashtable hash)
    {
        var work = new HomeWork();
        //作业编号
        work.id = Convert.ToString(hash["taskId"]);
        //卡牌列表
        work.cardList.AddRange(ParseHomeWorkCardArray((ArrayList)hash["TaskCards"]));
        //章节信息
        work.chapter.id = Convert.ToInt32(hash["charterId"]);
        // The chapter's description gets the same HTML-to-text step as ParseChapter, and the raw
        // HTML stays in htmlDescription.
        work.chapter.name = Convert.ToString(hash["charterName"]);
        work.chapter.htmlDescription = Convert.ToString(hash["charterDesp"]);
        work.chapter.description = RegexTool.Html2Text(work.chapter.htmlDescription);
        //经典闯关
        work.level.type = (HomeWorkLevelType)Convert.ToInt32(hash["charterLevel"]);
        // The level type is cast from "charterLevel", and levelDesp is its display name.
        work.level.name = Convert.ToString(hash["levelDesp"]);
        //钥匙信息
        work.keyRecord.id = Convert.ToInt32(hash["keyId"]);
        // Only the key record's id and name are filled here. Its counts keep their defaults.
        work.keyRecord.name = Convert.ToString(hash["keyName"]);
        //时间信息
        work.createTime = Convert.ToDateTime(hash["createDate"]);
        // All four dates use Convert.ToDateTime. A missing key gives DateTime.MinValue, and other
        // text is parsed with the current culture.
        work.startTime = Convert.ToDateTime(hash["taskStartDate"]);
        work.endTime = Convert.ToDateTime(hash["taskEndDate"]);
        work.finishTime = Convert.ToDateTime(hash["taskDate"]);
        work.comment = Convert.ToString(hash["comment"]);
        return work;
    }

    public static HomeWork[] ParseHomeWorkArray(ArrayList array)
    {
        return ParseArray(array, ParseHomeWork);
    }

    private static CardBaseInfo ParseHomeWorkCard(Hashtable hash)
    {
        // Homework cards use their own keys (cardId, cardName, answerNum, answerSuccessNum), and
        // only these four fields are set.
        return new CardBaseInfo
        {
            id = Convert.ToInt32(hash["cardId"]),
            name = Convert.ToString(hash["cardName"]),
            answerCount = Convert.ToInt32(hash["answerNum"]),
            answerSuccessCount = Convert.ToInt32(hash["answerSuccessNum"])
        };
    }

    private static CardBaseInfo[] ParseHomeWorkCardArray(ArrayList array)
    {
        // A null list gives an empty array. Each card is then numbered from 1 in list order, like
        // ParseCardBaseInfoArray.
        var cards = ParseArray(array, ParseHomeWorkCard);
        for (var i = 0; i < cards.Length; i++)
        {
            cards[i].number = i + 1;
        }
        return cards;
    }

    #endregion

    #region HomeWorkLand

    public static HomeWorkLand ParseHomeWorkLand(Hashtable hash)
    {
        var island = new HomeWorkLand();
        // difKey is the level type and difValue its name.
        island.level.type = (HomeWorkLevelType)Convert.ToInt32(hash["difKey"]);
        island.level.name = Convert.ToString(hash["difValue"]);
        // Chapters are appended to chapterList. A missing "CharterDatas" adds none.
        island.chapterList.AddRange(ParseHomeWorkLandChapterArray((ArrayList)hash["CharterDatas"]));
        return island;
    }

    public static HomeWorkLand[] ParseHomeWorkLandArray(ArrayList array)
    {
        return ParseArray(array, ParseHomeWorkLand);
    }

    public static Chapter ParseHomeWorkLandChapter(Hashtable hash)
    {
        var chapter = new Chapter();
        // Only id, name, cover image and description are filled. The image URL comes from
        // "CharterIamge" and is escaped.
        chapter.id = Convert.ToInt32(hash["CharterId"]);
        chapter.name = Convert.ToString(hash["CharterName"]);
        chapter.coverImageURL = Uri.EscapeUriString(Convert.ToString(hash["CharterIamge"]));
        chapter.htmlDescription = Convert.ToString(hash["CharterDesp"]);
        chapter.description = RegexTool.Html2Text(chapter.htmlDescription);
        return chapter;
    }

    public static Chapter[] ParseHomeWorkLandChapterArray(ArrayList array)
    {
        return ParseArray(array, ParseHomeWorkLandChapter);
    }

    #endregion
}
