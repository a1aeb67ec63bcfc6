/*
 * Turns server and platform JSON into the app's model objects. Each model has a parser that reads
 * a JsonData object field by field through the Opt readers, and most types have a string overload
 * that runs JsonMapper.ToObject first. Lists go through the generic ParseArray or ParseArrayToList
 * helpers, which apply a per-item parser. Card details are the one multi-stage case: rectangles
 * are parsed into a dictionary, interaction zones are resolved against it into a second
 * dictionary, and questions are then built from both by id. The class keeps no state of its own;
 * everything passes through arguments and the returned models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Model;
using LitJson;

/// <summary>
/// Static parsing helpers, grouped by region to match the server's request areas. Methods that
/// return several items rely on ParseArray so that a JSON null list becomes an empty result.
/// </summary>
public class LitJsonUtils
{
    #region General
    /// <summary>
    /// Item parser for float lists; ParseCardDetail passes it to ParseArray to read the rateTime
    /// array.
    /// </summary>
    public static float ParseFloat(JsonData data)
    {
        return data.ToSingle();
    }

    /// <summary>
    /// Builds an array of the same length as the JSON array, calling parseItem on each element in
    /// order. A null array, such as a JSON null value, gives an empty array instead of throwing.
    /// The parser is passed as a method group, so an overloaded parser resolves to its
    /// single-argument form, because Func&lt;JsonData, T&gt; takes exactly one argument.
    /// </summary>
    public static T[] ParseArray<T>(JsonData array, Func<JsonData, T> parseItem)
    {
        if (array == null)
        {
            return new T[0];
        }
        var models = new T[array.Count];
        for (int i = 0; i < array.Count; i++)
        {
            models[i] = parseItem(array[i]);
        }
        return models;
    }

    /// <summary>
    /// List form of ParseArray with the same null rule: null input gives a new empty list,
    /// otherwise the items are added in source order.
    /// </summary>
    public static List<T> ParseArrayToList<T>(JsonData array, Func<JsonData, T> parseItem)
    {
        if (array == null)
        {
            return new List<T>();
        }
        var models = new List<T>();
        for (int i = 0; i < array.Count; i++)
        {
            models.Add(parseItem(array[i]));
        }
        return models;
    }

    /// <summary>
    /// Splits a comma-separated id string and converts each piece with Convert.ToInt32, so "1,3,5"
    /// gives [1, 3, 5]. The list capacity is preset to the number of pieces. An empty string splits
    /// into one empty piece, which Convert.ToInt32 rejects with a FormatException, and the same
    /// happens for any piece that is not a number.
    /// </summary>
    public static List<int> ParseIntList(string format)
    {
        var strs = format.Split(',');
        var ints = new List<int>(strs.Length);
        for (int i = 0; i < strs.Length; i++)
        {
            ints.Add(Convert.ToInt32(strs[i]));
        }
        return ints;
    }
    #endregion

    #region Request
    /// <summary>
    /// Parses the raw response text and then delegates to the JsonData overload.
    /// </summary>
    public static ActionResult ParseActionResult(string jsonString)
    {
        var data = JsonMapper.ToObject(jsonString);
        return ParseActionResult(data);
    }

    /// <summary>
    /// Reads the common response envelope: "ret" goes into state as a 64-bit value, and "msg" goes
    /// into message.
    /// </summary>
    public static ActionResult ParseActionResult(JsonData data)
    {
        return new ActionResult
        {
            state = data.OptInt64("ret"),
            message = data.OptString("msg")
        };
    }

    /// <summary>
    /// Writes the same "ret" and "msg" keys that ParseActionResult reads, so a result serialized
    /// here parses back to equal state and message values. Start and end must stay paired for the
    /// builder to hold a complete object.
    /// </summary>
    public static string ToJsonString(ActionResult model)
    {
        var builder = new StringBuilder();
        var jwriter = new JsonWriter(builder);
        jwriter.WriteObjectStart();
        jwriter.WriteProperty("ret", model.state);
        jwriter.WriteProperty("msg", model.message);
        jwriter.WriteObjectEnd();
        return builder.ToString();
    }
    #endregion

    #region CheckVersion
    /// <summary>
    /// Maps the server's update-check fields onto VersionInfo. The download URL is passed through
    /// Uri.EscapeUriString so that characters such as spaces are percent-encoded before use. The
    /// force flag comes from "is_update".
    /// </summary>
    public static VersionInfo ParseVersionInfo(JsonData data)
    {
        return new VersionInfo
        {
            time = data.OptDateTime("update_time"),
            title = data.OptString("update_title"),
            description = data.OptString("update_description"),
            size = data.OptInt32("update_size"),
            appUrl = Uri.EscapeUriString(data.OptString("update_url")),
            version = data.OptString("update_version"),
            isForceUpgrade = data.OptBoolean("is_update"),
        };
    }

    /// <summary>
    /// Builds a VersionInfo from a store-listing record, whose field names differ from the server
    /// ones handled in ParseVersionInfo.
    /// </summary>
    public static VersionInfo ParseVersionInfoIOS(JsonData data)
    {
        var result = new VersionInfo();
        result.time = data.OptDateTime("currentVersionReleaseDate");
        // Forms the title from the listed app name followed by a fixed suffix.
        result.title = String.Format("{0}更新", data.OptString("trackName"));
        result.description = data.OptString("releaseNotes");
        // Integer division turns the byte size into whole kilobytes, dropping the remainder:
        // 2,500,000 bytes gives 2441.
        result.size = data.OptInt32("fileSizeBytes") / 1024;
        result.appUrl = Uri.EscapeUriString(data.OptString("trackViewUrl"));
        result.version = data.OptString("version");
        // Forced upgrade is encoded in the release notes. They are split on '-', and only the
        // second segment is compared, exactly, with a fixed phrase. For notes "fixes-X-more",
        // segment 1 is "X". Notes without a dash give one segment, so the flag is false. Extra
        // text in that segment also makes the exact comparison fail.
        var descriptions = result.description.Split('-');
        result.isForceUpgrade = descriptions.Length > 1 ? descriptions[1].Equals("强烈推荐更新") : false;
        return result;
    }
    #endregion

    #region Unread
    /// <summary>
    /// Reads the badge counters for the home screen. Note that homeWorkCount is filled from the
    /// "isHaveTask" key, and isForceUpgrade from "IsUpdate".
    /// </summary>
    public static UnreadCount ParseUnreadCount(JsonData data)
    {
        return new UnreadCount
        {
            newsCount = data.OptInt32("NewsCount"),
            msgCount = data.OptInt32("MsgCount"),
            lotteryCount = data.OptInt32("LotteryCount"),
            animalCount = data.OptInt32("AnimalCount"),
            isLearn = data.OptBoolean("IsStudy"),
            version = data.OptString("Version"),
            pkCount = data.OptInt32("PKCount"),
            pkInviteeCount = data.OptInt32("pkInviteeCount"),
            pkHistoryCount = data.OptInt32("pkHistoryCount"),
            isForceUpgrade = data.OptBoolean("IsUpdate"),
            homeWorkCount = data.OptInt32("isHaveTask"),
        };
    }
    #endregion

    #region Monster
    public static Monster ParseMonster(string jsonString)
    {
        var data = JsonMapper.ToObject(jsonString);
        return ParseMonster(data);
    }

    /// <summary>
    /// The numeric "type" and "level" are cast straight to the enums, so a value with no matching
    /// member is kept as an unnamed enum value rather than rejected.
    /// </summary>
    public static Monster ParseMonster(JsonData data)
    {
        return new Monster
        {
            id = data.OptInt32("id"),
            name = data.OptString("name"),
            type = (MonsterType)data.OptInt32("type"),
            level = (MonsterLevel)data.OptInt32("level"),
            description = data.OptString("description"),
        };
    }

    public static Monster[] ParseMonsterArray(JsonData array)
    {
        return ParseArray(array, ParseMonster);
    }
    #endregion

    #region Island
    public static Island ParseIsland(string jsonString)
    {
        var data = JsonMapper.ToObject(jsonString);
        return ParseIsland(data);
    }

    /// <summary>
    /// The numeric "id" is cast to IslandType, and the monster reference is read from the key
    /// spelled "mosterID", which must match the server exactly.
    /// </summary>
    public static Island ParseIsland(JsonData data)
    {
        return new Island
        {
            id = (IslandType)data.OptInt32("id"),
            name = data.OptString("name"),
            type = data.OptInt32("type"),
            monsterId = data.OptInt32("mosterID"),
            description = data.OptString("description"),
            isBuyed = data.OptBoolean("isBuy"),
        };
    }

    public static Island[] ParseIslandArray(JsonData array)
    {
        return ParseArray(array, ParseIsland);
    }
    #endregion

    #region Chapter
    /// <summary>
    /// Reads only the chapter-link fields. ParseNewsInfo reuses it on the news object itself, so
    /// these keys sit beside the news fields rather than in a nested object.
    /// </summary>
    public static ChapterEvent ParseChapterEvent(JsonData data)
    {
        return new ChapterEvent
        {
            chapterId = data.OptInt32("chapterId"),
            chapterName = data.OptString("chapterName"),
            isLoadCard = data.OptBoolean("isLoadCard"),
        };
    }
    #endregion

    #region DalyReward
    /// <summary>
    /// The reward amount and item kind go into the nested prop member. The "type" number is cast to
    /// Prop without range checking.
    /// </summary>
    public static Model.DailyReward ParseDailyReward(JsonData data)
    {
        var result = new DailyReward();
        result.days = data.OptInt32("days");
        result.prop.num = data.OptInt32("reward");
        result.prop.item = (Prop)data.OptInt32("type");
        return result;
    }

    public static DailyReward[] ParseDailyRewardArray(JsonData array)
    {
        return ParseArray(array, ParseDailyReward);
    }
    #endregion

    #region User
    /// <summary>
    /// Reads the account profile. Free-text name, school and class fields have each apostrophe
    /// replaced by a space, so "O'Neil" is stored as "O Neil". Email, phone and the open-platform
    /// ids are kept unchanged.
    /// </summary>
    public static Model.User ParseUser(JsonData data)
    {
        var user = new Model.User();
        user.id = data.OptString("id");
        user.nickname = data.OptString("nickName").Replace('\'', ' ');
        user.age = data.OptInt32("age");
        user.sex = data.OptInt32("sex");
        user.avatarUrl = Uri.EscapeUriString(data.OptString("avatarUrl"));
        user.school = data.OptString("school").Replace('\'', ' ');    
        user.className = data.OptString("className").Replace('\'', ' ');
        user.email = data.OptString("email");
        user.emailVerified = data.OptBoolean("emailVerified");
        user.phoneNumber = data.OptString("phoneNumber");
        user.credentialType = (CredentialType)data.OptInt32("credentialType");
        user.credentialNumber = data.OptString("credentialNumber");
        user.openVELLANIA = data.OptString("openVELLANIA");
        user.openWeChat = data.OptString("openWeChat");
        user.openQQ = data.OptString("openQQ");
        user.vellaniaNickname = data.OptString("vellaniaNickname").Replace('\'', ' ');
        user.qqNickname = data.OptString("qqNickname").Replace('\'', ' ');
        user.wechatNickname = data.OptString("wechatNickname").Replace('\'', ' ');
        user.realName = data.OptString("realName").Replace('\'', ' ');

		// Only roleType 2 maps to Student; every other value, including 0 or a missing role, maps
		// to Teacher.
		var rType = data.OptInt32 ("roleType");
		if (rType == 2) {
			user.roleType = RoleType.Student;
		} else {
			user.roleType = RoleType.Teacher;
		}

        return user;
    }

    public static Model.User[] ParseUserArray(JsonData array)
    {
        return ParseArray(array, ParseUser);
    }
    #endregion

    #region GameUser
    /// <summary>
    /// Reads the in-game profile and counters. The "pkCount" key fills friendPKCount, and
    /// "userlevel" fills level.
    /// </summary>
    public static GameUser ParseGameUser(JsonData data)
    {
        return new GameUser
        {
            id = data.OptString("id"),
            nickname = data.OptString("nickName"),
            animalCount = data.OptInt32("animalCount"),
            point = data.OptInt32("point"),
            crystal = data.OptInt32("crystal"),
            HP = data.OptInt32("HP"),
            friendCount = data.OptInt32("friendCount"),
            level = data.OptInt32("userlevel"),
            levelName = data.OptString("levelName"),
            saveAnimalCount = data.OptInt32("saveAnimalCount"),
            encourageStatus = (EncourageStatus)data.OptInt32("encourageStatus"),
            friendPKCount = data.OptInt32("pkCount"),
            waitingPKCount = data.OptInt32("waitingPKCount"),
            pkWinCount = data.OptInt32("pkWinCount"),
            pkDrawCount = data.OptInt32("pkDrawCount"),
            pkLoseCount = data.OptInt32("pkLoseCount"),
            vipTime = data.OptDateTime("ActionExpTime"),
            serverTime = data.OptDateTime("serverTime"),
            locationTime = DateTime.Now,
        };
    }

    public static GameUser[] ParseGameUserArray(JsonData array)
    {
        return ParseArray(array, ParseGameUser);
    }
    #endregion

    #region Information
    /// <summary>
    /// Each field holds the reward amount for completing one profile item; the keys end in
    /// "Reward".
    /// </summary>
    public static RewardInfo ParseRewardInfo(JsonData data)
    {
        return new RewardInfo
        {
            school = data.OptInt32("SchoolReward"),
            className = data.OptInt32("ClassReward"),
            nickname = data.OptInt32("NickNameReward"),
            avatar = data.OptInt32("AvatarReward"),
            email = data.OptInt32("EmailReward"),
            phone = data.OptInt32("PhoneReward"),
            credential = data.OptInt32("CredentialReward"),
        };
    }
    #endregion

    #region Chapter
    public static Chapter ParseChapter(string jsonString)
    {
        var data = JsonMapper.ToObject(jsonString);
        return ParseChapter(data);
    }

    /// <summary>
    /// Reads a chapter with both the raw HTML description and the plain text produced by
    /// RegexTool.Html2Text from it. It then normalizes isHistoryFinished from the card counts.
    /// </summary>
    public static Chapter ParseChapter(JsonData data)
    {
        var chapter = new Chapter();
        chapter.id = data.OptInt32("id");
        chapter.name = data.OptString("name");
        chapter.coverImageURL = Uri.EscapeUriString(data.OptString("coverImageURL"));
        chapter.htmlDescription = data.OptString("description");
        chapter.description = RegexTool.Html2Text(chapter.htmlDescription);
        chapter.islandId = (IslandType)data.OptInt32("islandID");
        chapter.monsterId = data.OptInt32("monsterID");
        chapter.level = data.OptInt32("level");
        chapter.cardCount = data.OptInt32("cardCount");
        // Price is read with the indexer and an explicit int cast rather than an Opt reader, so
        // the "price" key must be present and hold an integer value.
        chapter.price = (int)data["price"];
        chapter.allUserFinishCardCount = data.OptInt32("allFinishCardCount");
        chapter.allUserReadNum = data.OptInt32("allReadNum");
        chapter.recordId = data.OptInt32("recordID");
        chapter.userId = data.OptString("userID");
        chapter.isBuyed = data.OptBoolean("isBuyed");
        chapter.isRead = data.OptBoolean("isRead");
        chapter.userFinishCardCount = data.OptInt32("userFinishCardCount");
        chapter.isHistoryFinished = data.OptBoolean("isFinished");
        chapter.isHaveNewCard = data.OptBoolean("isHaveNewCard");
        // A chapter with no cards is never reported as finished, whatever the server says.
        // Otherwise finishing every card marks it finished: cardCount 10 with userFinishCardCount
        // 10 turns a false flag into true. A flag the server already set to true is kept when
        // cardCount is above zero.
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

    public static Chapter[] ParseChapterArray(JsonData array)
    {
        return ParseArray(array, ParseChapter);
    }
    #endregion

    #region CardDetail
    /// <summary>
    /// Reads the card fields shared by lists, card details and PK records. The description is kept
    /// both as HTML and as plain text derived by Html2Text. The chapter id is read from
    /// "charterID".
    /// </summary>
    public static CardBaseInfo ParseCardBaseInfo(JsonData data)
    {
        var result = new CardBaseInfo();
        result.id = data.OptInt32("id");
        result.name = data.OptString("name");
        result.charterId = data.OptInt32("charterID");
        result.price = data.OptInt32("price");
        result.htmlDescription = data.OptString("description");
        result.description = RegexTool.Html2Text(result.htmlDescription);
        result.hp = data.OptInt32("Hp");
        result.recordId = data.OptInt32("recordID");
        result.userId = data.OptString("userID");
        result.rate = data.OptInt32("rate");
        result.isBuyed = data.OptBoolean("buyed");
        result.point = data.OptInt32("point");
        result.useTime = data.OptSingle("useTime");
        result.isAppeal = data.OptBoolean("isAppeal");
        return result;
    }

    /// <summary>
    /// After parsing, each card gets a 1-based position in number, so the third card gets 3. The
    /// ordering follows the JSON array.
    /// </summary>
    public static CardBaseInfo[] ParseCardBaseInfoArray(JsonData array)
    {
        var arrayResult = ParseArray(array, ParseCardBaseInfo);
        for (int i = 0; i < arrayResult.Length; i++) arrayResult[i].number = i + 1;
        return arrayResult;
    }

    /// <summary>
    /// List version of ParseCardBaseInfoArray with the same 1-based numbering.
    /// </summary>
    public static List<CardBaseInfo> ParseCardBaseInfoList(JsonData array)
    {
        var arrayResult = ParseArrayToList(array, ParseCardBaseInfo);
        for (int i = 0; i < arrayResult.Count; i++) arrayResult[i].number = i + 1;
        return arrayResult;
    }

    /// <summary>
    /// Assembles a playable card. The base info is read from this same object, and the geometry is
    /// then resolved in three ordered stages through dictionaries held on the card. The order
    /// matters because each stage looks ids up in what the previous stage produced. The
    /// dictionaries must already exist on the card, since the dictionary parsers call ContainsKey
    /// on them.
    /// </summary>
    public static CardDetail ParseCardDetail(JsonData data)
    {
        var card = new CardDetail();
        card.baseInfo = ParseCardBaseInfo(data);
        card.monsterId = data.OptInt32("monsterID");
        // The "color" member must be a nested object holding the hex color strings.
        card.color = ParseQuestionColor(data["color"]);
        card.cardBGImageURL = Uri.EscapeUriString(data.OptString("cardBGImageURL"));
        card.cardImageURL = Uri.EscapeUriString(data.OptString("cardImageURL"));
        card.cardInfoAudioURL = Uri.EscapeUriString(data.OptString("cardInfoAudioURL"));
        card.type = (CardType)data.OptInt32("type");
        card.answerType = (AnswerType)data.OptInt32("lineType");
        card.isScale = data.OptBoolean("isScale");
        card.isShowAllAnswer = data.OptBoolean("isShowAllAnswer");
        // A JSON null rateTime gives an empty array through ParseArray's null check.
        card.rateTime = ParseArray(data["rateTime"], ParseFloat);
        card.answerTipsCrystal = data.OptInt32("answerTipsCrystal");
        // Stage one fills rectZoneDict with every rectangle, keyed by its id.
        ParseCardRectDictionary(data["rectZone"], ref card.rectZoneDict);
        // Stage two needs stage one: each interaction zone's frame and attract ids are looked up
        // in rectZoneDict.
        ParseIdInteractionZoneDictionary(data["interactionZone"], card.rectZoneDict, ref card.interactionZoneDict);
        // Stage three needs both dictionaries. An id missing from either one makes the lookup
        // throw KeyNotFoundException, so the rectZone and interactionZone lists must cover every
        // id the questions reference.
        card.questions = ParseIdQuestionArray(data["questions"], card.rectZoneDict, card.interactionZoneDict);
        return card;
    }

    /// <summary>
    /// Form for data with inline geometry: the three zones are full rectangle objects and the
    /// answer items carry their own frames. Subject items, however, are read in the id-only form.
    /// </summary>
    public static Question ParseQuestion(JsonData data)
    {
        return new Question
        {
            isTabHost = data.OptBoolean("isTabHost"),
            isMultiselect = data.OptBoolean("isMultiselect"),
            questionZone = ParseCardRect(data["questionZone"]),
            subjectZone = ParseCardRect(data["subjectZone"]),
            answerZone = ParseCardRect(data["answerZone"]),
            subjectItems = ParseIdSubjectItemArray(data["subjectItems"]),
            answerItems = ParseInteractionZoneArray(data["answerItems"]),
        };
    }

    public static Question[] ParseQuestionArray(JsonData array)
    {
        return ParseArray(array, ParseQuestion);
    }

    /// <summary>
    /// Id-only form: only the id of each zone is set, and subject and answer items carry just id
    /// references. The rect and pivot data are not resolved here.
    /// </summary>
    public static Question ParseIdQuestion(JsonData data)
    {
        var result = new Question();
        result.isTabHost = data.OptBoolean("isTabHost");
        result.isMultiselect = data.OptBoolean("isMultiselect");
        result.questionZone.id = data.OptInt32("questionZone");
        result.subjectZone.id = data.OptInt32("subjectZone");
        result.answerZone.id = data.OptInt32("answerZone");
        result.subjectItems = ParseIdSubjectItemArray(data["subjectItems"]);
        result.answerItems = ParseIdInteractionZoneArray(data["answerItems"]);
        return result;
    }

    /// <summary>
    /// Resolved form used by ParseCardDetail: the zone ids are replaced by entries from dictRect,
    /// and subject and answer items come from dictInter. Each id must be a key in its dictionary.
    /// </summary>
    public static Question ParseIdQuestion(JsonData data, Dictionary<int, CardRect> dictRect, Dictionary<int, InteractionZone> dictInter)
    {
        return new Question
        {
            isTabHost = data.OptBoolean("isTabHost"),
            isMultiselect = data.OptBoolean("isMultiselect"),
            questionZone = dictRect[data.OptInt32("questionZone")],
            subjectZone = dictRect[data.OptInt32("subjectZone")],
            answerZone = dictRect[data.OptInt32("answerZone")],
            subjectItems = ParseIdSubjectItemArray(data["subjectItems"], dictInter),
            answerItems = ParseIdInteractionZoneArray(data["answerItems"], dictInter),
        };
    }

    /// <summary>
    /// The method group resolves to the one-argument ParseIdQuestion overload.
    /// </summary>
    public static Question[] ParseIdQuestionArray(JsonData array)
    {
        return ParseArray(array, ParseIdQuestion);
    }

    /// <summary>
    /// Unlike ParseArray, this has no null check: array must be a JSON array, because Count is read
    /// directly.
    /// </summary>
    public static Question[] ParseIdQuestionArray(JsonData array, Dictionary<int, CardRect> dictRect, Dictionary<int, InteractionZone> dictInter)
    {
        var results = new Question[array.Count];
        for (int i = 0; i < array.Count; i++)
        {
            results[i] = ParseIdQuestion(array[i], dictRect, dictInter);
        }
        return results;
    }

    /// <summary>
    /// Id-only subject item: the zone keeps just its ids, and the correct answers are parsed from
    /// "trueAnswerZone".
    /// </summary>
    public static SubjectItem ParseIdSubjectItem(JsonData data)
    {
        return new SubjectItem
        {
            zone = ParseIdInteractionZone(data),
            answers = ParseRightAnswerArray(data["trueAnswerZone"]),
        };
    }

    public static SubjectItem[] ParseIdSubjectItemArray(JsonData array)
    {
        return ParseArray(array, ParseIdSubjectItem);
    }

    /// <summary>
    /// The subject's zone is taken from dictInter by its "id", so the zone must have been parsed in
    /// stage two of ParseCardDetail.
    /// </summary>
    public static SubjectItem ParseIdSubjectItem(JsonData data, Dictionary<int, InteractionZone> dictInter)
    {
        return new SubjectItem
        {
            zone = dictInter[data.OptInt32("id")],
            answers = ParseRightAnswerArray(data["trueAnswerZone"]),
        };
    }

    /// <summary>
    /// Requires a non-null array; each item is resolved against dictInter in order.
    /// </summary>
    public static SubjectItem[] ParseIdSubjectItemArray(JsonData array, Dictionary<int, InteractionZone> dictInter)
    {
        var results = new SubjectItem[array.Count];
        for (int i = 0; i < array.Count; i++)
        {
            results[i] = ParseIdSubjectItem(array[i], dictInter);
        }
        return results;
    }

    /// <summary>
    /// One correct answer: its description, plus the ids that make it up, parsed from the
    /// comma-separated "trueIds" string by ParseIntList.
    /// </summary>
    public static RightAnswer ParseRightAnswer(JsonData data)
    {
        return new RightAnswer
        {
            description = data.OptString("trueDes"),
            answer = ParseIntList(data.OptString("trueIds")),
        };
    }

    public static RightAnswer[] ParseRightAnswerArray(JsonData array)
    {
        return ParseArray(array, ParseRightAnswer);
    }

    /// <summary>
    /// Inline zone: frame and attract are full rectangle objects nested in the item.
    /// </summary>
    public static InteractionZone ParseInteractionZone(JsonData data)
    {
        return new InteractionZone
        {
            id = data.OptInt32("id"),
            frame = ParseCardRect(data["frame"]),
            attract = ParseCardRect(data["attract"]),
        };
    }

    public static InteractionZone[] ParseInteractionZoneArray(JsonData array)
    {
        return ParseArray(array, ParseInteractionZone);
    }

    /// <summary>
    /// Nested initializers set only the id on the existing frame and attract members. Their rect
    /// and pivot stay unfilled until resolved through the rectangle dictionary.
    /// </summary>
    public static InteractionZone ParseIdInteractionZone(JsonData data)
    {
        return new InteractionZone
        {
			id = data.OptInt32("id"),
			frame = {id = data.OptInt32("frame")},
			attract = { id = data.OptInt32("attract")},
        };
    }

    public static InteractionZone[] ParseIdInteractionZoneArray(JsonData array)
    {
        return ParseArray(array, ParseIdInteractionZone);
    }

    /// <summary>
    /// Requires a non-null array; resolves each zone's rectangles against dictRect.
    /// </summary>
    public static InteractionZone[] ParseIdInteractionZoneArray(JsonData array, Dictionary<int, CardRect> dictRect)
    {
        var results = new InteractionZone[array.Count];
        for (int i = 0; i < array.Count; i++)
        {
            results[i] = ParseIdInteractionZone(array[i], dictRect);
        }
        return results;
    }

    /// <summary>
    /// Replaces the frame and attract ids with the matching rectangles from dictRect. Either id
    /// missing from it throws KeyNotFoundException.
    /// </summary>
    public static InteractionZone ParseIdInteractionZone(JsonData data, Dictionary<int, CardRect> dictRect)
    {
        return new InteractionZone
        {
            id = data.OptInt32("id"),
            frame = dictRect[data.OptInt32("frame")],
            attract = dictRect[data.OptInt32("attract")],
        };
    }

    /// <summary>
    /// Returns the zone already stored under this item's "id", rather than building a new one.
    /// </summary>
    public static InteractionZone ParseIdInteractionZone(JsonData data, Dictionary<int, InteractionZone> dictInter)
    {
        return dictInter[data.OptInt32("id")];
    }

    /// <summary>
    /// Requires a non-null array; each item is looked up in dictInter by id.
    /// </summary>
    public static InteractionZone[] ParseIdInteractionZoneArray(JsonData array, Dictionary<int, InteractionZone> dictInter)
    {
        var results = new InteractionZone[array.Count];
        for (int i = 0; i < array.Count; i++)
        {
            results[i] = ParseIdInteractionZone(array[i], dictInter);
        }
        return results;
    }

    /// <summary>
    /// Adds id-only zones keyed by id. When an id repeats, the later item replaces the earlier one.
    /// The dictionary must be non-null on entry and keeps any entries it already had.
    /// </summary>
    public static void ParseIdInteractionZoneDictionary(JsonData array, ref Dictionary<int, InteractionZone> dict)
    {
        for (int i = 0; i < array.Count; i++)
        {
            var model = ParseIdInteractionZone(array[i]);
            if (dict.ContainsKey(model.id))
            {
                dict[model.id] = model;
            }
            else
            {
                dict.Add(model.id, model);
            }
        }
    }

    /// <summary>
    /// Stage two of ParseCardDetail: each zone has its rectangles resolved from dictRect before
    /// insertion. A repeated id keeps the last item.
    /// </summary>
    public static void ParseIdInteractionZoneDictionary(JsonData array, Dictionary<int, CardRect> dictRect, ref Dictionary<int, InteractionZone> dict)
    {
        for (int i = 0; i < array.Count; i++)
        {
            var model = ParseIdInteractionZone(array[i], dictRect);
            if (dict.ContainsKey(model.id))
            {
                dict[model.id] = model;
            }
            else
            {
                dict.Add(model.id, model);
            }
        }
    }

    /// <summary>
    /// Short keys map onto a rectangle and its pivot: x, y, w and h fill rect, while px and py fill
    /// pivot.
    /// </summary>
    public static CardRect ParseCardRect(JsonData data)
    {
        var cardRect = new CardRect();
        cardRect.id = data.OptInt32("id");
        cardRect.rect.x = data.OptSingle("x");
        cardRect.rect.y = data.OptSingle("y");
        cardRect.rect.width = data.OptSingle("w");
        cardRect.rect.height = data.OptSingle("h");
        cardRect.pivot.x = data.OptSingle("px");
        cardRect.pivot.y = data.OptSingle("py");
        return cardRect;
    }

    public static CardRect[] ParseCardRectArray(JsonData array)
    {
        return ParseArray(array, ParseCardRect);
    }

    /// <summary>
    /// Stage one of ParseCardDetail: fills dict with rectangles by id, letting a later duplicate id
    /// overwrite an earlier one. The array must be non-null because Count is read without a check.
    /// </summary>
    public static void ParseCardRectDictionary(JsonData array, ref Dictionary<int, CardRect> dict)
    {
        for (int i = 0; i < array.Count; i++)
        {
            var model = ParseCardRect(array[i]);
            if (dict.ContainsKey(model.id))
            {
                dict[model.id] = model;
            }
            else
            {
                dict.Add(model.id, model);
            }
        }
    }

    /// <summary>
    /// Reads the card's hex color strings as given; they are not converted to colors here.
    /// </summary>
    public static QuestionColor ParseQuestionColor(JsonData data)
    {
        return new QuestionColor
        {
            hexQuestionZone = data.OptString("questionZoneColor"),
            hexSubjectZone = data.OptString("subZoneColor"),
            hexSubjectItemFrame = data.OptString("subItemFrameColor"),
            hexSubjectItemAttract = data.OptString("subItemAttColor"),
            hexAnswerZone = data.OptString("answerZoneColor"),
            hexAnswerItemFrame = data.OptString("ansItemFrameColor"),
            hexAnswerItemAttract = data.OptString("ansItemAttColor"),
            hexErrorAnswer = data.OptString("errorAnsColor"),
            hexLine = data.OptString("lineColor"),
            hexLineCancel = data.OptString("cancelLineColor"),
        };
    }

    public static QuestionColor[] ParseQuestionColorArray(JsonData array)
    {
        return ParseArray(array, ParseQuestionColor);
    }

    /// <summary>
    /// Reads the score summary for one answered card.
    /// </summary>
    public static ScoreData ParseScoreData(JsonData data)
    {
        return new ScoreData
        {
            point = data.OptInt32("point"),
            rate = data.OptInt32("rate"),
            animalNum = data.OptInt32("animalNum"),
        };
    }

    #endregion

    #region Goods  
    /// <summary>
    /// Fields that every goods item shares are read first, and then the same JSON keys are mapped
    /// differently per type. For a VIP item, "crystalNum" is the price and "levels" the info. For a
    /// crystal pack, "price" is the price and "crystalNum" the info. Health items have no name, and
    /// their price comes from "crystal". Any other type keeps only id, type and description.
    /// </summary>
    public static GoodsInfo ParseGoodsInfo(JsonData data, GoodsType type) 
    {
        var info = new GoodsInfo();
        info.id = data.OptInt32("id");
        info.type = type;
        info.description = data.OptString("desp");
        switch (type)
        {
            case GoodsType.Vip:
                info.name = data.OptString("name");
                info.price = data.OptSingle("crystalNum");
                info.info = data.OptString("levels");
                info.status = data.OptInt32("status");
                info.imageUrl = Uri.EscapeUriString(data.OptString("levelImg"));
                break;
            case GoodsType.Crystal:
                info.name = data.OptString("name");
                info.price = data.OptSingle("price");
                info.info = data.OptString("crystalNum");
                break;
            case GoodsType.Health:
                info.price = data.OptSingle("crystal");
                info.info = data.OptString("hp");
                break;
        }
        return info;
    }

    /// <summary>
    /// ParseGoodsInfo takes a second argument, so it cannot be passed to ParseArray. This repeats
    /// the same loop and null handling, applying one type to every item.
    /// </summary>
    public static GoodsInfo[] ParseGoodsInfoArray(JsonData array, GoodsType type)
    {
        if (array == null)
        {
            return new GoodsInfo[0];
        }
        var models = new GoodsInfo[array.Count];
        for (int i = 0; i < array.Count; i++)         
        {
            models[i] = ParseGoodsInfo(array[i], type);
        }
        return models;
    }

    /// <summary>
    /// Reads a store product record with native platform keys such as "productIdentifier" and
    /// "localizedTitle".
    /// </summary>
    public static IOSProductTemplate ParseIOSProductTemplate(JsonData data)
    {
        return new IOSProductTemplate
        {
            Id = data.OptString("productIdentifier"),
            Price = data.OptSingle("price"),
            LocalizedPrice = data.OptString("priceLocale"),
            DisplayName = data.OptString("localizedTitle"),
            Description = data.OptString("localizedDescription"),
        };
    }

    public static IOSProductTemplate[] ParseIOSProductTemplateArray(JsonData array)
    {
        return ParseArray(array, ParseIOSProductTemplate);
    }

    /// <summary>
    /// Server-side product: "id" is the app's goods id, and "iosid" is the store product identifier
    /// that links it to IOSProductTemplate.
    /// </summary>
    public static ProductInfo ParseProductInfo(JsonData data)
    {
        return new ProductInfo
        {
            goodsId = data.OptInt32("id"),
            Id = data.OptString("iosid"),
            Price = data.OptSingle("price"),
            LocalizedPrice = data.OptString("priceLocale"),
            DisplayName = data.OptString("name"),
            Description = data.OptString("desp"),
        };
    }

    public static ProductInfo[] ParseProductInfoArray(JsonData array)
    {
        return ParseArray(array, ParseProductInfo);
    }
    #endregion

    #region Lottery
    /// <summary>
    /// All receipt fields are kept as strings, including state.
    /// </summary>
    public static VerifyReceiptInfoIOS ParseVerifyReceiptInfoIOS(JsonData data)
    {
        return new VerifyReceiptInfoIOS
        {
            productIdentifier = data.OptString("productIdentifier"),
            state = data.OptString("state"),
            receipt = data.OptString("receipt"),
            transactionIdentifier = data.OptString("transactionIdentifier"),
        };
    }

    public static VerifyReceiptInfoIOS[] ParseVerifyReceiptInfoIOSArray(JsonData array)
    {
        return ParseArray(array, ParseVerifyReceiptInfoIOS);
    }

    /// <summary>
    /// A prize slot: its chance, its amount from "powerNum", and its kind from the numeric
    /// "conditiontype".
    /// </summary>
    public static LotteryItem ParseLotteryItem(JsonData data)
    {
        return new LotteryItem
        {
            percent = data.OptInt32("percent"),
            prizeNum = data.OptInt32("powerNum"),
            type = (LotteryType)data.OptInt32("conditiontype"),
        };
    }

    public static LotteryItem[] ParseLotteryItemArray(JsonData array)
    {
        return ParseArray(array, ParseLotteryItem);
    }

    /// <summary>
    /// Same keys as ParseLotteryItem, plus the maximum and completed draw counts.
    /// </summary>
    public static LotteryResult ParseLotteryResult(JsonData data)
    {
        return new LotteryResult
        {
            percent = data.OptInt32("percent"),
            prizeNum = data.OptInt32("powerNum"),
            type = (LotteryType)data.OptInt32("conditiontype"),
            maxCount = data.OptInt32("maxNum"),
            doneCount = data.OptInt32("doneNum"),
        };
    }

    /// <summary>
    /// The free count and the two crystal prices are read from "havelotteryNum", "crystalNumOne"
    /// and "crystalNumTwo".
    /// </summary>
    public static LotteryInfo ParseLotteryInfo(JsonData data)
    {
        return new LotteryInfo
        { 
            freeCound = data.OptInt32("havelotteryNum"),
            freePrice = data.OptInt32("crystalNumOne"),
            price = data.OptInt32("crystalNumTwo"),
            maxCound = data.OptInt32("maxNum"),
            doneCound = data.OptInt32("doneNum"),
        };
    }
    #endregion

    #region AnimalAndToy

    /// <summary>
    /// The avatar and voice URLs are percent-escaped. savedCount comes from "rescuedNum".
    /// </summary>
    public static AnimalInfo ParseAnimalInfo(JsonData data)
    {
        return new AnimalInfo
        {
            id = data.OptInt32("id"),
            name = data.OptString("name"),
            description = data.OptString("description"),
            avatarUrl = Uri.EscapeUriString(data.OptString("headImage")),
            pinyin = data.OptString("pinyin"),
            className = data.OptString("className"),
            subjectName = data.OptString("subjectName"),
            savedCount = data.OptInt32("rescuedNum"),
            voiceUrl = Uri.EscapeUriString(data.OptString("voiceUrl")),
        };
    }

    public static AnimalInfo[] ParseAnimalInfoArray(JsonData array)
    {
        return ParseArray(array, ParseAnimalInfo);
    }
    #endregion

    #region News
    /// <summary>
    /// Keeps both the HTML content and its plain-text form. It reads the chapter link only when the
    /// item says it has one.
    /// </summary>
    public static NewsInfo ParseNewsInfo(JsonData data)
    {
        var result = new NewsInfo();
        result.id = data.OptInt32("id");
        result.coverImageUrl = Uri.EscapeUriString(data.OptString("coverImg"));
        result.title = data.OptString("title");
        result.htmlContent = data.OptString("content");
        result.content = RegexTool.Html2Text(result.htmlContent);
        result.isLinkChapter = data.OptBoolean("isLinkChapter");
        if (result.isLinkChapter)
        {
            // The link fields are read from the news object itself; without the flag, linkChapter
            // keeps its default.
            result.linkChapter = ParseChapterEvent(data);
        }
        return result;
    }

    public static NewsInfo[] ParseNewsInfoArray(JsonData array)
    {
        return ParseArray(array, ParseNewsInfo);
    }
    #endregion

    #region Advert
    public static AdvertInfo ParseAdvertInfo(JsonData data)
    {
        return new AdvertInfo
        {
            id = data.OptInt32("id"),
            coverImageUrl = Uri.EscapeUriString(data.OptString("coverImg")),
            position = data.OptInt32("position"),
            url = Uri.EscapeUriString(data.OptString("url")),
        };
    }

    public static AdvertInfo[] ParseAdvertInfoArray(JsonData array)
    {
        return ParseArray(array, ParseAdvertInfo);
    }
    #endregion

    #region Message
    /// <summary>
    /// Message content has apostrophes replaced by spaces, while the title is kept as sent.
    /// </summary>
    public static MessageInfo ParseMessageInfo(JsonData data)
    {
        var msg = new MessageInfo();
        msg.id = data.OptInt32("id");
        msg.title = data.OptString("title");
        msg.content = data.OptString("content").Replace('\'', ' ');
        msg.type = (MessageType)data.OptInt32("typeId");
        msg.pid = data.OptInt32("pid");
        msg.time = data.OptDateTime("addTime");
        msg.status = data.OptInt32("status");
        msg.otherId = data.OptString("otherId");
        msg.otherStatus = data.OptInt32("otherStatus");
        msg.url = data.OptString("url");
        // Friend and encourage messages come from another user, so otherId becomes that user's id
        // and the message url becomes their avatar URL.
        if (msg.type == MessageType.Friend || msg.type == MessageType.Encourage)
        {
            msg.user.id = msg.otherId;
            msg.user.avatarUrl = msg.url;
        }
        return msg;
    }

    public static MessageInfo[] ParseMessageInfoArray(JsonData array)
    {
        return ParseArray(array, ParseMessageInfo);
    }
    #endregion

    #region JPush
    /// <summary>
    /// Push payloads use one-letter keys. Convert.ToChar needs the "t" string to be exactly one
    /// character, otherwise it throws FormatException.
    /// </summary>
    public static PushExtras ParsePushExtras(JsonData data)
    {
        return new PushExtras
        {
            type = Convert.ToChar(data.OptString("t")),
            id = data.OptString("i"),
        };
    }

    /// <summary>
    /// Each field is filled only when its key is present, so missing keys leave the model's
    /// defaults.
    /// </summary>
    public static PushMessage ParsePushMessage(JsonData data)
    {
        var result = new PushMessage();
        if (data.Keys.Contains("message"))
        {
            result.message = data.OptString("message");
        }
        if (data.Keys.Contains("extras"))
        {
            result.extras = ParsePushExtras(data["extras"]);
        }
        return result;
    }

    /// <summary>
    /// Same presence checks as ParsePushMessage; here the notification body comes from "content"
    /// and is stored in message.
    /// </summary>
    public static PushNotification ParsePushNotification(JsonData data)
    {
        var result = new PushNotification();
        if (data.Keys.Contains("title"))
        {
            result.title = data.OptString("title");
        }
        if (data.Keys.Contains("content"))
        {
            result.message = data.OptString("content");
        }
        if (data.Keys.Contains("extras"))
        {
            result.extras = ParsePushExtras(data["extras"]);
        }
        return result;
    }
    #endregion

    #region Pay
    /// <summary>
    /// Reads the payment unified-order response in two gated steps. isReturnTrue and isResultTrue
    /// are evaluated on the model after the codes above them are assigned, so returnCode must be
    /// set before the first check and resultCode before the second.
    /// </summary>
    public static WeChatPayUnifiedOrderResult ParseWeChatPayUnifiedOrderResult(JsonData data)
    {
        var result = new WeChatPayUnifiedOrderResult();
        result.returnCode = data.OptString("return_code");
        result.returnMsg = data.OptString("return_msg");
        if (result.isReturnTrue)
        {
            result.appId = data.OptString("appid");
            result.mchId = data.OptString("mch_id");
            result.deviceInfo = data.OptString("device_info");
            result.nonceStr = data.OptString("nonce_str");
            result.sign = data.OptString("sign");
            result.resultCode = data.OptString("result_code");
            result.errCode = data.OptString("err_code");
            result.errCodeDes = data.OptString("err_code_des");
            // The trade type and prepay id are read only when the business result also succeeded.
            if (result.isResultTrue)
            {
                result.tradeType = data.OptString("trade_type");
                result.prepayId = data.OptString("prepay_id");
            }
        }
        return result;
    }

    /// <summary>
    /// The numeric "status" is cast to WeChatPayStatus; the other fields are kept as strings.
    /// </summary>
    public static WeChatPayResult ParseWeChatPayResult(JsonData data)
    {
        return new WeChatPayResult
        {
            status = (WeChatPayStatus)data.OptInt32("status"),
            msg = data.OptString("msg"),
            openId = data.OptString("openId"),
            transaction = data.OptString("transaction"),
        };
    }
    #endregion

    #region PK
    /// <summary>
    /// List-level PK record: the nested "card", "invitee" and "sponsor" objects must be present.
    /// For each side only the answer status and time are read, not a full answer record.
    /// </summary>
    public static PKInfo ParsePKInfo(JsonData data)
    {
        var model = new PKInfo();
        model.id = data.OptInt32("id");
        model.card = ParseCardBaseInfo(data["card"]);
        model.inviteeUser = ParseUser(data["invitee"]);
        model.sponsorUser = ParseUser(data["sponsor"]);
        model.inviteeAnswerRecord.status = (CardAnswerStatus)data.OptInt32("inviteeAnswerStatus");
        model.sponsorAnswerRecord.status = (CardAnswerStatus)data.OptInt32("sponsorAnswerStatus");
        model.inviteeAnswerRecord.useTime = data.OptSingle("inviteeUseTime");
        model.sponsorAnswerRecord.useTime = data.OptSingle("sponsorUseTime");
        model.status = (PKStatus)data.OptInt32("status");
        model.resultStatus = (PKResultStatus)data.OptInt32("resultStatus");
        model.isResultRead = data.OptBoolean("isResultRead");
        // When the server gives no result, the model derives one from the fields set above, so
        // this call must come after them.
        if (model.resultStatus == PKResultStatus.Default)
        {
            model.UpdateResultStatus();
        }
        return model;
    }

    /// <summary>
    /// Detail-level PK record: full answer records are parsed in place, but only when the key
    /// exists and is not null. Otherwise the record keeps its defaults.
    /// </summary>
    public static PKInfo ParsePKInfoDetail(JsonData data)
    {
        var model = new PKInfo();

        model.id = data.OptInt32("id");

        model.card = ParseCardBaseInfo(data["card"]);

        model.inviteeUser = ParseUser(data["invitee"]);
        if (data.ContainsKeyAndNotNull("inviteeAnswerRecord"))
        {
            ParseAnswerRecord(data["inviteeAnswerRecord"], ref model.inviteeAnswerRecord);
        }

        model.sponsorUser = ParseUser(data["sponsor"]);
        if (data.ContainsKeyAndNotNull("sponsorAnswerRecord"))
        {
            ParseAnswerRecord(data["sponsorAnswerRecord"], ref model.sponsorAnswerRecord);
        }

        model.status = (PKStatus)data.OptInt32("status");
        model.resultStatus = (PKResultStatus)data.OptInt32("resultStatus");
        model.isResultRead = data.OptBoolean("isResultRead");

        // A record whose cardId is 0 or negative, including one never parsed, is tied to the PK's
        // card. For example, a missing sponsor record gets cardId = card.id.
        if (model.inviteeAnswerRecord.cardId <= 0)
        {
            model.inviteeAnswerRecord.cardId = model.card.id;
        }
        if (model.sponsorAnswerRecord.cardId <= 0)
        {
            model.sponsorAnswerRecord.cardId = model.card.id;
        }

        // As in ParsePKInfo, deriving the result must come after the records and card ids are
        // filled.
        if (model.resultStatus == PKResultStatus.Default)
        {
            model.UpdateResultStatus();
        }

        return model;
    }

    public static PKInfo[] ParsePKInfoArray(JsonData array)
    {
        return ParseArray(array, ParsePKInfo);
    }

    public static PKPrizeItem ParsePKPrizeItem(JsonData data)
    {
        return new PKPrizeItem
        {
            type = (LotteryType)data.OptInt32("prizeType"),
            prizeNum = data.OptInt32("prizeNum")
        };
    }

    public static PKPrizeItem[] ParsePKPrizeItemArray(JsonData array)
    {
        return ParseArray(array, ParsePKPrizeItem);
    }
    #endregion

    #region Answer Record
    /// <summary>
    /// Creates a fresh record and fills it through the ref overload.
    /// </summary>
    public static AnswerRecord ParseAnswerRecord(JsonData data)
    {
        AnswerRecord model = new AnswerRecord();
        ParseAnswerRecord(data, ref model);
        return model;
    }

    /// <summary>
    /// Fills an existing record in place; ref lets a caller pass a field, as ParsePKInfoDetail does
    /// with model.inviteeAnswerRecord.
    /// </summary>
    public static void ParseAnswerRecord(JsonData data, ref AnswerRecord model)
    {
        model.id = data.OptInt32("id");
        model.cardId = data.OptInt32("cardId");
        model.userId = data.OptInt32("userId");
        model.status = (CardAnswerStatus)data.OptInt32("status");
        model.useTime = data.OptSingle("useTime");
        model.point = data.OptInt32("point");
        model.animal = data.OptInt32("animal");
        model.rate = data.OptInt32("rate");
        model.pkPoint = data.OptInt32("PKPoint");
        model.pkAnimal = data.OptInt32("PKAnimal");
        model.pkHealth = data.OptInt32("PKHealth");
        // Only an unset status is inferred from the sign of point. Point 15 gives True, point -5
        // gives False, and point 0 leaves it None. An explicit status from the server is kept.
        if (model.status == CardAnswerStatus.None)
        {
            if (model.point > 0)
            {
                model.status = CardAnswerStatus.True;
            }
            if (model.point < 0)
            {
                model.status = CardAnswerStatus.False;
            }
        }
    }
    #endregion

    #region ChapterRecord
    /// <summary>
    /// Reads the chapter statistics; the rate values are floats.
    /// </summary>
    public static ChapterRecordOverview ParseChapterRecordOverview(JsonData data)
    {
        return new ChapterRecordOverview
        {
            chapterId = data.OptInt32("chapterId"),
            surpassRate = data.OptSingle("surpassRate"),
            cardCount = data.OptInt32("cardCount"),
            successRate = data.OptSingle("successRate"),
            playCount = data.OptInt32("playCount"),
            successCount = data.OptInt32("successCount"),
        };
    }

    public static ChapterKeyRecord ParseChapterKeyRecord(JsonData data)
    {
        return new ChapterKeyRecord
        {
            id = data.OptInt32("id"),
            name = data.OptString("name"),
            answerCount = data.OptInt32("answerCount"),
            failureCount = data.OptInt32("failureCount"),
        };
    }

    public static ChapterKeyRecord[] ParseChapterKeyRecordArray(JsonData array)
    {
        return ParseArray(array, ParseChapterKeyRecord);
    }

    /// <summary>
    /// The cards from "TaskCards" are appended to the existing cardList, each numbered from 1 by
    /// ParseHomeWorkCardArray.
    /// </summary>
    public static ChapterKeyDetails ParseChapterKeyDetails(JsonData data)
    {
        var result = new ChapterKeyDetails();
        result.id = data.OptInt32("keyId");
        result.name = data.OptString("keyName");
        result.cardList.AddRange(ParseHomeWorkCardArray(data["TaskCards"]));
        return result;
    }

    public static ChapterKeyDetails[] ParseChapterKeyDetailsArray(JsonData array)
    {
        return ParseArray(array, ParseChapterKeyDetails);
    }
    #endregion

    #region Home Work
    /// <summary>
    /// Reads an assignment. Its cards are appended to cardList, the chapter's HTML description is
    /// kept with its plain-text form, and the level, key record and dates are filled on the nested
    /// members.
    /// </summary>
    public static HomeWork ParseHomeWork(JsonData data)
    {
        var result = new HomeWork();
        result.id = data.OptString("taskId");
        result.cardList.AddRange(ParseHomeWorkCardArray(data["TaskCards"]));
        result.chapter.id = data.OptInt32("charterId");
        result.chapter.name = data.OptString("charterName");
        result.chapter.htmlDescription = data.OptString("charterDesp");
        result.chapter.description = RegexTool.Html2Text(result.chapter.htmlDescription);
        result.level.type = (HomeWorkLevelType)data.OptInt32("charterLevel");
        result.level.name = data.OptString("levelDesp");
        result.keyRecord.id = data.OptInt32("keyId");
        result.keyRecord.name = data.OptString("keyName");
        result.createTime = data.OptDateTime("createDate");
        result.startTime = data.OptDateTime("taskStartDate");
        result.endTime = data.OptDateTime("taskEndDate");
        result.finishTime = data.OptDateTime("taskDate");
        result.comment = data.OptString("comment");
        return result;
    }

    public static HomeWork[] ParseHomeWorkArray(JsonData array)
    {
        return ParseArray(array, ParseHomeWork);
    }

    /// <summary>
    /// Task cards use their own keys ("cardId", "cardName" and the answer counts), so only those
    /// fields are filled; the rest of CardBaseInfo keeps its defaults.
    /// </summary>
    private static CardBaseInfo ParseHomeWorkCard(JsonData data)
    {
        return new CardBaseInfo
        {
            id = data.OptInt32("cardId"),
            name = data.OptString("cardName"),
            answerCount = data.OptInt32("answerNum"),
            answerSuccessCount = data.OptInt32("answerSuccessNum"),
        };
    }

    /// <summary>
    /// Numbers the task cards 1..n in array order, the same way ParseCardBaseInfoArray does.
    /// </summary>
    private static CardBaseInfo[] ParseHomeWorkCardArray(JsonData array)
    {
        var arrayResult = ParseArray(array, ParseHomeWorkCard);
        for (int i = 0; i < arrayResult.Length; i++) arrayResult[i].number = i + 1;
        return arrayResult;
    }
    #endregion

    #region Home Work Land
    /// <summary>
    /// Reads a difficulty level, then appends its chapters from "CharterDatas" to chapterList.
    /// </summary>
    public static HomeWorkLand ParseHomeWorkLand(JsonData data)
    {
        var result = new HomeWorkLand();
        result.level.type = (HomeWorkLevelType)data.OptInt32("difKey");
        result.level.name = data.OptString("difValue");
        result.chapterList.AddRange(ParseHomeWorkLandChapterArray(data["CharterDatas"]));
        return result;
    }

    public static HomeWorkLand[] ParseHomeWorkLandArray(JsonData array)
    {
        return ParseArray(array, ParseHomeWorkLand);
    }

    /// <summary>
    /// Chapter summary for homework lists, with its own capitalized keys. The finished flag goes to
    /// isHomeWorkFinished rather than isHistoryFinished, and the card counts are not read.
    /// </summary>
    public static Chapter ParseHomeWorkLandChapter(JsonData data)
    {
        var chapter = new Chapter();
        chapter.id = data.OptInt32("CharterId");
        chapter.isHomeWorkFinished = data.OptBoolean("TaskDoneStatus");
        chapter.name = data.OptString("CharterName");
        chapter.coverImageURL = Uri.EscapeUriString(data.OptString("CharterIamge"));
        chapter.htmlDescription = data.OptString("CharterDesp");
        chapter.description = RegexTool.Html2Text(chapter.htmlDescription);
        return chapter;
    }

    public static Chapter[] ParseHomeWorkLandChapterArray(JsonData array)
    {
        return ParseArray(array, ParseHomeWorkLandChapter);
    }
    #endregion
}
