/*
 * Stores the game's chapters, messages, players and PK matches in a local SQLite database through
 * the DBAccess singleton, and turns its rows back into model objects. The static constructor runs
 * Load before any member is used: it copies an empty database file into persistent storage if none
 * exists, then opens it. Each model has a key array and a value builder whose entries line up by
 * position, and a parser that looks columns up by name. Single writes go straight to DBAccess.
 * Batch writes run between BeginTransaction and EndTransaction, and BeginTransaction first closes
 * and reopens the connection. Model.User and Model.GameUser share one "User" table row per id.
 */
using LitJson;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using UnityEngine;

/// <summary>
/// 本地SQLite数据库
/// </summary>

public static class GameDB
{
    #region Chapter

    /// <summary>
    /// Table holding one row per chapter; every chapter query and write in this region targets it.
    /// </summary>
    private const string TableChapter = "Chapter";

    /// <summary>
    /// Column names for chapter writes, matched by index with the array from GetChapterValues; a
    /// new column must be added at the same position in both.
    /// </summary>
    private static string[] chapterKeys = { "id", "name", "coverImageURL", "htmlDescription", "islandId", "monsterId", "level", "cardCount", "price",
    "allUserFinishCardCount", "allUserReadNum", "recordId", "userId", "isBuyed", "isRead", "isHistoryFinished", "userFinishCardCount","isHaveNewCard"};

    /// <summary>
    /// Builds the 18 column values in chapterKeys order. htmlDescription is stored as UTF-8 Base64,
    /// so markup and quotes never reach the SQL text directly. Booleans become "1" or "0" and the
    /// island enum becomes its integer value.
    /// </summary>
    private static string[] GetChapterValues(Model.Chapter model)
    {
        return new string[] { model.id.ToString(),
                              model.name,
                              model.coverImageURL,
                              Encryption.EncodeBase64(model.htmlDescription, "utf-8"),
                              ((int)model.islandId).ToString(),
                              model.monsterId.ToString(),
                              model.level.ToString(),
                              model.cardCount.ToString(),
                              model.price.ToString(),
                              model.allUserFinishCardCount.ToString(),
                              model.allUserReadNum.ToString(),
                              model.recordId.ToString(),
                              model.userId,
                              (model.isBuyed ? 1 : 0).ToString(),
                              (model.isRead ? 1 : 0).ToString(),
                              (model.isHistoryFinished ? 1 : 0).ToString(),
                              model.userFinishCardCount.ToString(),
                              (model.isHaveNewCard?1:0).ToString() };
    }

    /// <summary>
    /// 读取本地关卡数据
    /// </summary>
    public static Model.Chapter[] GetChapterArray(Model.IslandType island)
    {
        // Same rows as GetChapterList, copied into an array.
        return GetChapterList(island).ToArray();
    }

    /// <summary>
    /// 读取本地关卡数据
    /// </summary>
    public static List<Model.Chapter> GetChapterList(Model.IslandType island)
    {
        // Empty list is returned when the island has no stored chapters.
        var chapters = new List<Model.Chapter>();

        // Filters on islandId equal to the enum's integer value; an island whose value is 3
        // produces the condition islandId = "3".
        using (var sqReader = DBAccess.instance.ReadTableWhere(TableChapter, new string[] { "islandId" }, new string[] { "=" }, new string[] { ((int)island).ToString() }, null))
        {
            while (sqReader.Read())
            {
                chapters.Add(ParseChapterFormDB(sqReader));
            }
            // Explicit Close before the using block disposes the reader; the list is already
            // complete at this point.
            sqReader.Close();
        }

        return chapters;
    }

    /// <summary>
    /// Reads one chapter from the reader's current row. Columns are found by name with GetOrdinal,
    /// so the table's column order does not matter, but each name must exist.
    /// </summary>
    private static Model.Chapter ParseChapterFormDB(Mono.Data.Sqlite.SqliteDataReader sqReader)
    {
        Model.Chapter chapter = new Model.Chapter();
        chapter.id = sqReader.GetInt32(sqReader.GetOrdinal("id"));
        chapter.name = sqReader.GetString(sqReader.GetOrdinal("name"));
        chapter.coverImageURL = sqReader.GetString(sqReader.GetOrdinal("coverImageURL"));
        // Reverses the Base64 encoding applied in GetChapterValues.
        chapter.htmlDescription = Encryption.DecodeBase64(sqReader.GetString(sqReader.GetOrdinal("htmlDescription")), "utf-8");
        // description has no column of its own; it is rebuilt as plain text from the HTML on every
        // read.
        chapter.description = RegexTool.Html2Text(chapter.htmlDescription);
        chapter.islandId = (Model.IslandType)sqReader.GetInt32(sqReader.GetOrdinal("islandId"));
        chapter.monsterId = sqReader.GetInt32(sqReader.GetOrdinal("monsterId"));
        chapter.level = sqReader.GetInt32(sqReader.GetOrdinal("level"));
        chapter.cardCount = sqReader.GetInt32(sqReader.GetOrdinal("cardCount"));
        chapter.price = sqReader.GetInt32(sqReader.GetOrdinal("price"));
        chapter.allUserFinishCardCount = sqReader.GetInt32(sqReader.GetOrdinal("allUserFinishCardCount"));
        chapter.allUserReadNum = sqReader.GetInt32(sqReader.GetOrdinal("allUserReadNum"));
        chapter.recordId = sqReader.GetInt32(sqReader.GetOrdinal("recordId"));
        chapter.userId = sqReader.GetString(sqReader.GetOrdinal("userId"));
        chapter.isBuyed = sqReader.GetBoolean(sqReader.GetOrdinal("isBuyed"));
        chapter.isRead = sqReader.GetBoolean(sqReader.GetOrdinal("isRead"));
        chapter.isHistoryFinished = sqReader.GetBoolean(sqReader.GetOrdinal("isHistoryFinished"));
        chapter.userFinishCardCount = sqReader.GetInt32(sqReader.GetOrdinal("userFinishCardCount"));
        chapter.isHaveNewCard = sqReader.GetBoolean(sqReader.GetOrdinal("isHaveNewCard"));
        // Normalizes the finished flag after loading. A chapter with cardCount 0 is never treated
        // as finished, whatever was stored. Otherwise, a stored false is turned to true when the
        // user has finished every card: cardCount 10 and userFinishCardCount 10 give true, while 9
        // of 10 leaves the stored value. A stored true is never cleared here except when cardCount
        // is 0.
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

    /// <summary>
    /// Writes all chapter columns in one ReplaceInto call, outside any batch transaction.
    /// </summary>
    public static void UpdateChapter(Model.Chapter model)
    {
        DBAccess.instance.ReplaceInto(TableChapter, chapterKeys, GetChapterValues(model));
    }

    /// <summary>
    /// Per-item writer for UpdateChapterArray and UpdateChapterList; it runs only between
    /// BeginTransaction and EndTransaction.
    /// </summary>
    private static void UpdateChapterFormTransaction(Model.Chapter model)
    {
        DBAccess.instance.ReplaceIntoFormTransaction(TableChapter, chapterKeys, GetChapterValues(model));
    }

    public static void UpdateChapterArray(Model.Chapter[] array)
    {
        // Null or empty input writes nothing and opens no transaction.
        UpdateArray(array, UpdateChapterFormTransaction);
    }

    public static void UpdateChapterList(List<Model.Chapter> list)
    {
        UpdateList(list, UpdateChapterFormTransaction);
    }

    #endregion

    #region Message

    /// <summary>
    /// Table holding the inbox messages.
    /// </summary>
    private const string TableMessage = "Message";

    /// <summary>
    /// Column names for message writes, index-matched with GetMessageValues.
    /// </summary>
    private static string[] messageKeys = { "id", "title", "content", "type", "pid", "otherId", "otherStatus", "time", "status", "url" };

    /// <summary>
    /// Logs the raw and escaped content on every write. content goes through Regex.Escape, and
    /// ParseMessageFormDB reverses it with Regex.Unescape; for example "Hi? ok" is stored as "Hi\?\
    /// ok". time is stored as "yyyy-MM-dd HH:mm:ss" text, which GetDateTime reads back.
    /// </summary>
    private static string[] GetMessageValues(Model.MessageInfo model)
    {
        Debug.Log(model.content);
        Debug.Log(System.Text.RegularExpressions.Regex.Escape(model.content));

        return new string[] { model.id.ToString(),
                              model.title,
                              System.Text.RegularExpressions.Regex.Escape( model.content),
                              ((int)model.type).ToString(),
                              model.pid.ToString(),
                              model.otherId,
                              model.otherStatus.ToString(),
                              model.time.ToString("yyyy-MM-dd HH:mm:ss"),
                              model.status.ToString(),
                              model.url};
    }

    /// <summary>
    /// 从数据库中读取消息
    /// </summary>
    /// <param name="pageIndex">Page index.</param>
    /// <param name="pageSize">Page size.</param>
    public static Model.MessageInfo[] GetMessageArray(int pageIndex, int pageSize)
    {
        // Array form of GetMessageList with the same paging.
        return GetMessageList(pageIndex, pageSize).ToArray();
    }

    /// <summary>
    /// 从数据库中读取消息
    /// </summary>
    /// <returns>The message list.</returns>
    /// <param name="pageIndex">Page index.</param>
    /// <param name="pageSize">Page size.</param>
    public static List<Model.MessageInfo> GetMessageList(int pageIndex, int pageSize)
    {
        var messageList = new List<Model.MessageInfo>();

        // Orders by time DESC, so the newest messages come first. Because time is stored as
        // zero-padded "yyyy-MM-dd HH:mm:ss" text, text order matches chronological order.
        using (var sqReader = DBAccess.instance.ReadTablePage(TableMessage, pageIndex, pageSize, new string[] { "time DESC" }))
        {
            while (sqReader.Read())
            {
                messageList.Add(ParseMessageFormDB(sqReader));
            }
            sqReader.Close();
        }

        return messageList;
    }

    /// <summary>
    /// Reads one message row by column name; title, otherId and url are read without unescaping
    /// because only content was escaped on write.
    /// </summary>
    private static Model.MessageInfo ParseMessageFormDB(Mono.Data.Sqlite.SqliteDataReader sqReader)
    {
        Model.MessageInfo message = new Model.MessageInfo();
        message.id = sqReader.GetInt32(sqReader.GetOrdinal("id"));
        message.title = sqReader.GetString(sqReader.GetOrdinal("title"));
        // Undoes the Regex.Escape applied in GetMessageValues.
        message.content = System.Text.RegularExpressions.Regex.Unescape(sqReader.GetString(sqReader.GetOrdinal("content")));
        message.type = (Model.MessageType)sqReader.GetInt32(sqReader.GetOrdinal("type"));
        message.pid = sqReader.GetInt32(sqReader.GetOrdinal("pid"));
        message.otherId = sqReader.GetString(sqReader.GetOrdinal("otherId"));
        message.otherStatus = sqReader.GetInt32(sqReader.GetOrdinal("otherStatus"));
        message.time = sqReader.GetDateTime(sqReader.GetOrdinal("time"));
        message.status = sqReader.GetInt32(sqReader.GetOrdinal("status"));
        message.url = sqReader.GetString(sqReader.GetOrdinal("url"));

        // For encouragement and friend request messages, otherId and url carry the other user's
        // id and avatar. These rely on message.user already being constructed by MessageInfo.
        if (message.type == Model.MessageType.Encourage || message.type == Model.MessageType.Friend)
        {
            // Copies the other user's id and avatar into the nested user object; other message
            // types leave message.user as MessageInfo created it.
            message.user.id = message.otherId;
            message.user.avatarUrl = message.url;
        }
        return message;
    }

    /// <summary>
    /// 更新消息到数据库
    /// </summary>
    public static void UpdateMessage(Model.MessageInfo model)
    {
        // Writes every message column in one ReplaceInto call outside a batch transaction.
        DBAccess.instance.ReplaceInto(TableMessage, messageKeys, GetMessageValues(model));
    }

    /// <summary>
    /// 删除数据库中的消息
    /// </summary>
    public static void DeleteMessage(Model.MessageInfo model)
    {
        // Deletes by the model's id only; no other field is compared.
        DeleteMessage(model.id);
    }

    /// <summary>
    /// 删除数据库中的消息
    /// </summary>
    public static void DeleteMessage(int messageId)
    {
        // Removes rows whose id column equals the given id.
        DBAccess.instance.Delete(TableMessage, new[] { "id" }, new[] { messageId.ToString() });
    }

    /// <summary>
    /// Per-item writer used by UpdateMessageArray and UpdateMessageList inside their transaction.
    /// </summary>
    private static void UpdateMessageFormTransaction(Model.MessageInfo model)
    {
        DBAccess.instance.ReplaceIntoFormTransaction(TableMessage, messageKeys, GetMessageValues(model));
    }

    /// <summary>
    /// Null or empty input writes nothing.
    /// </summary>
    public static void UpdateMessageArray(Model.MessageInfo[] array)
    {
        UpdateArray(array, UpdateMessageFormTransaction);
    }

    /// <summary>
    /// Null or empty input writes nothing.
    /// </summary>
    public static void UpdateMessageList(List<Model.MessageInfo> list)
    {
        UpdateList(list, UpdateMessageFormTransaction);
    }

    #endregion

    #region FullUser

    /// <summary>
    /// One row per player, holding both the profile columns of Model.User and the game statistics
    /// of Model.GameUser, joined by id.
    /// </summary>
    private const string TableUser = "User";

    /// <summary>
    /// All 33 columns of the User table: the 19 userKeys followed by the 14 gameUserKeys other than
    /// id and nickname, which are already present.
    /// </summary>
    private static string[] fullUserKeys = { "id", "nickname", "age", "sex", "avatarUrl", "school", "className", "email", "emailVerified", "phoneNumber", "openVELLANIA", "openWeChat", "openQQ", "vellaniaNickname", "qqNickname", "wechatNickname", "realName", "credentialType", "credentialNumber",
    "animalCount", "saveAnimalCount", "point", "crystal", "HP", "friendCount", "level", "levelName", "encourageStatus", "friendPKCount", "waitingPKCount", "pkWinCount", "pkDrawCount", "pkLoseCount" };
    /// <summary>
    /// The 19 profile columns written by UpdateUser.
    /// </summary>
    private static string[] userKeys = { "id", "nickname", "age", "sex", "avatarUrl", "school", "className", "email", "emailVerified", "phoneNumber", "openVELLANIA", "openWeChat", "openQQ", "vellaniaNickname", "qqNickname", "wechatNickname", "realName", "credentialType", "credentialNumber" };
    /// <summary>
    /// The 16 game columns written by UpdateGameUser; id and nickname overlap with userKeys.
    /// </summary>
    private static string[] gameUserKeys = { "id", "nickname", "animalCount", "saveAnimalCount", "point", "crystal", "HP", "friendCount", "level", "levelName", "encourageStatus", "friendPKCount", "waitingPKCount", "pkWinCount", "pkDrawCount", "pkLoseCount" };

    /// <summary>
    /// Builds 33 values in fullUserKeys order. id and nickname come from user only, so gameUser's
    /// own id and nickname are never stored here; both arguments must describe the same player.
    /// Free-text names are passed through Regex.Escape, and ParseUserFormDB and ParseGameUserFormDB
    /// unescape them.
    /// </summary>
    private static string[] GetFullUserValues(Model.User user, Model.GameUser gameUser)
    {
        return new string[] { user.id,
                              System.Text.RegularExpressions.Regex.Escape( user.nickname),
                              user.age.ToString(),
                              user.sex.ToString(),
                              user.avatarUrl,
                              System.Text.RegularExpressions.Regex.Escape( user.school),
                              System.Text.RegularExpressions.Regex.Escape( user.className),
                              user.email,
                              (user.emailVerified ? 1 : 0).ToString(),
                              user.phoneNumber,
                              user.openVELLANIA,
                              user.openWeChat,
                              user.openQQ,
                              System.Text.RegularExpressions.Regex.Escape(  user.vellaniaNickname),
                              System.Text.RegularExpressions.Regex.Escape(  user.qqNickname),
                              System.Text.RegularExpressions.Regex.Escape(  user.wechatNickname),
                              System.Text.RegularExpressions.Regex.Escape(  user.realName),
                              ((int)user.credentialType).ToString(),
                              user.credentialNumber,
                              gameUser.animalCount.ToString(),
                              gameUser.saveAnimalCount.ToString(),
                              gameUser.point.ToString(),
                              gameUser.crystal.ToString(),
                              gameUser.HP.ToString(),
                              gameUser.friendCount.ToString(),
                              gameUser.level.ToString(),
                              gameUser.levelName,
                              ((int)gameUser.encourageStatus).ToString(),
                              gameUser.friendPKCount.ToString(),
                              gameUser.waitingPKCount.ToString(),
                              gameUser.pkWinCount.ToString(),
                              gameUser.pkDrawCount.ToString(),
                              gameUser.pkLoseCount.ToString()};
    }

    /// <summary>
    /// One pass over the table fills two lists in step, so userList[i] and gameUserList[i] always
    /// come from the same row.
    /// </summary>
    public static void GetFullUserList(out List<Model.User> userList, out List<Model.GameUser> gameUserList)
    {
        userList = new List<Model.User>();
        gameUserList = new List<Model.GameUser>();

        // Reads every row of the User table without a filter.
        using (var sqReader = DBAccess.instance.ReadFullTable(TableUser, null))
        {
            while (sqReader.Read())
            {
                // Both parsers read the same current row before the reader advances.
                userList.Add(ParseUserFormDB(sqReader));
                gameUserList.Add(ParseGameUserFormDB(sqReader));
            }
            sqReader.Close();
        }
    }

    /// <summary>
    /// Writes all 33 columns through ReplaceInto, whereas UpdateUser and UpdateGameUser use
    /// UpdateInto with only their own subset.
    /// </summary>
    public static void UpdateFullUser(Model.User user, Model.GameUser gameUser)
    {
        DBAccess.instance.ReplaceInto(TableUser, fullUserKeys, GetFullUserValues(user, gameUser));
    }

    /// <summary>
    /// Two-argument overload used by UpdateFullUserArray inside its transaction.
    /// </summary>
    private static void UpdateUserFormTransaction(Model.User user, Model.GameUser gameUser)
    {
        DBAccess.instance.ReplaceIntoFormTransaction(TableUser, fullUserKeys, GetFullUserValues(user, gameUser));
    }

    public static void UpdateFullUserArray(Model.User[] userArray, Model.GameUser[] gameUserArray)
    {
        // Nothing is written if either array is null or empty or their lengths differ; for example
        // 3 users with 2 game users writes no rows at all.
        if (userArray == null || userArray.Length == 0 || gameUserArray == null || gameUserArray.Length == 0 || userArray.Length != gameUserArray.Length)
            return;

        // Same transaction pattern as UpdateArray, written out because items come from two
        // parallel arrays.
        BeginTransaction();

        for (var i = 0; i < userArray.Length; ++i)
        {
            UpdateUserFormTransaction(userArray[i], gameUserArray[i]);
        }

        EndTransaction();
    }

    #endregion

    #region User

    /// <summary>
    /// Builds the same 19 profile values as the first part of GetFullUserValues, in userKeys order,
    /// escaping the same free-text fields.
    /// </summary>
    private static string[] GetUserValues(Model.User model)
    {
        return new string[] { model.id,
                                  System.Text.RegularExpressions.Regex.Escape( model.nickname),
                                  model.age.ToString(),
                              model.sex.ToString(),
                              model.avatarUrl,
                              System.Text.RegularExpressions.Regex.Escape( model.school),
                              System.Text.RegularExpressions.Regex.Escape( model.className),
                              model.email,
                              (model.emailVerified ? 1 : 0).ToString(),
                              model.phoneNumber,
                              model.openVELLANIA,
                              model.openWeChat,
                              model.openQQ,
                              System.Text.RegularExpressions.Regex.Escape( model.vellaniaNickname),
                              System.Text.RegularExpressions.Regex.Escape( model.qqNickname),
                              System.Text.RegularExpressions.Regex.Escape( model.wechatNickname),
                              System.Text.RegularExpressions.Regex.Escape( model.realName),
                              ((int)model.credentialType).ToString(),
                              model.credentialNumber };
    }

    /// <summary>
    /// Array form of GetUserList.
    /// </summary>
    public static Model.User[] GetUserArray()
    {
        return GetUserList().ToArray();
    }

    /// <summary>
    /// Reads every row of the User table and keeps only the profile columns.
    /// </summary>
    public static List<Model.User> GetUserList()
    {
        var list = new List<Model.User>();
        using (var sqReader = DBAccess.instance.ReadFullTable(TableUser, null))
        {
            while (sqReader.Read())
            {
                list.Add(ParseUserFormDB(sqReader));
            }
            sqReader.Close();
        }
        return list;
    }

    /// <summary>
    /// Reads the profile columns of the current row, unescaping the fields that GetUserValues
    /// escaped.
    /// </summary>
    private static Model.User ParseUserFormDB(Mono.Data.Sqlite.SqliteDataReader sqReader)
    {
        return new Model.User
        {
            id = sqReader.GetString(sqReader.GetOrdinal("id")),
            nickname = System.Text.RegularExpressions.Regex.Unescape(sqReader.GetString(sqReader.GetOrdinal("nickname"))),
            age = sqReader.GetInt32(sqReader.GetOrdinal("age")),
            sex = sqReader.GetInt32(sqReader.GetOrdinal("sex")),
            avatarUrl = sqReader.GetString(sqReader.GetOrdinal("avatarUrl")),
            school = System.Text.RegularExpressions.Regex.Unescape(sqReader.GetString(sqReader.GetOrdinal("school"))),
            className = System.Text.RegularExpressions.Regex.Unescape(sqReader.GetString(sqReader.GetOrdinal("className"))),
            email = sqReader.GetString(sqReader.GetOrdinal("email")),
            emailVerified = sqReader.GetBoolean(sqReader.GetOrdinal("emailVerified")),
            phoneNumber = sqReader.GetString(sqReader.GetOrdinal("phoneNumber")),
            openVELLANIA = sqReader.GetString(sqReader.GetOrdinal("openVELLANIA")),
            openWeChat = sqReader.GetString(sqReader.GetOrdinal("openWeChat")),
            openQQ = sqReader.GetString(sqReader.GetOrdinal("openQQ")),
            vellaniaNickname = System.Text.RegularExpressions.Regex.Unescape(sqReader.GetString(sqReader.GetOrdinal("vellaniaNickname"))),
            qqNickname = System.Text.RegularExpressions.Regex.Unescape(sqReader.GetString(sqReader.GetOrdinal("qqNickname"))),
            wechatNickname = System.Text.RegularExpressions.Regex.Unescape(sqReader.GetString(sqReader.GetOrdinal("wechatNickname"))),
            realName = System.Text.RegularExpressions.Regex.Unescape(sqReader.GetString(sqReader.GetOrdinal("realName"))),
            credentialType = (Model.CredentialType)sqReader.GetInt32(sqReader.GetOrdinal("credentialType")),
            credentialNumber = sqReader.GetString(sqReader.GetOrdinal("credentialNumber"))
        };
    }

    /// <summary>
    /// 更新信息到数据库
    /// </summary>
    public static void UpdateUser(Model.User model)
    {
        // Passes only the 19 profile columns to UpdateInto.
        DBAccess.instance.UpdateInto(TableUser, userKeys, GetUserValues(model));
    }

    /// <summary>
    /// 删除数据库中的信息
    /// </summary>
    public static void DeleteUser(Model.User model)
    {
        // Deletes by the model's id only.
        DeleteUser(model.id);
    }

    /// <summary>
    /// 删除数据库中的信息
    /// </summary>
    public static void DeleteUser(string userId)
    {
        // Deletes the whole row for this id, which also removes the player's game statistics
        // because they share the row.
        DBAccess.instance.Delete(TableUser, new[] { "id" }, new[] { userId });
    }

    /// <summary>
    /// Issues the same UpdateInto call as UpdateUser; it is called between BeginTransaction and
    /// EndTransaction by UpdateArray and UpdateList.
    /// </summary>
    private static void UpdateUserFormTransaction(Model.User model)
    {
        DBAccess.instance.UpdateInto(TableUser, userKeys, GetUserValues(model));
    }

    /// <summary>
    /// Null or empty input writes nothing.
    /// </summary>
    public static void UpdateUserArray(Model.User[] array)
    {
        UpdateArray(array, UpdateUserFormTransaction);
    }

    /// <summary>
    /// Null or empty input writes nothing.
    /// </summary>
    public static void UpdateUserList(List<Model.User> list)
    {
        UpdateList(list, UpdateUserFormTransaction);
    }

    #endregion

    #region GameUser

    /// <summary>
    /// Builds the 16 values in gameUserKeys order; only nickname is escaped, levelName is stored as
    /// is.
    /// </summary>
    private static string[] GetGameUserValues(Model.GameUser model)
    {
        return new string[] { model.id,
                              System.Text.RegularExpressions.Regex.Escape( model.nickname),
                              model.animalCount.ToString(),
                              model.saveAnimalCount.ToString(),
                              model.point.ToString(),
                              model.crystal.ToString(),
                              model.HP.ToString(),
                              model.friendCount.ToString(),
                              model.level.ToString(),
                              model.levelName,
                              ((int)model.encourageStatus).ToString(),
                              model.friendPKCount.ToString(),
                              model.waitingPKCount.ToString(),
                              model.pkWinCount.ToString(),
                              model.pkDrawCount.ToString(),
                              model.pkLoseCount.ToString() };
    }

    /// <summary>
    /// Array form of GetGameUserList.
    /// </summary>
    public static Model.GameUser[] GetGameUserArray()
    {
        return GetGameUserList().ToArray();
    }

    /// <summary>
    /// Reads every row of the shared User table and keeps only the game columns.
    /// </summary>
    public static List<Model.GameUser> GetGameUserList()
    {
        var list = new List<Model.GameUser>();
        using (var sqReader = DBAccess.instance.ReadFullTable(TableUser, null))
        {
            while (sqReader.Read())
            {
                list.Add(ParseGameUserFormDB(sqReader));
            }
            sqReader.Close();
        }
        return list;
    }

    /// <summary>
    /// Reads the game columns of the current row; nickname is unescaped to mirror
    /// GetGameUserValues.
    /// </summary>
    private static Model.GameUser ParseGameUserFormDB(Mono.Data.Sqlite.SqliteDataReader sqReader)
    {
        return new Model.GameUser
        {
            id = sqReader.GetString(sqReader.GetOrdinal("id")),
            nickname = System.Text.RegularExpressions.Regex.Unescape(sqReader.GetString(sqReader.GetOrdinal("nickname"))),
            animalCount = sqReader.GetInt32(sqReader.GetOrdinal("animalCount")),
            saveAnimalCount = sqReader.GetInt32(sqReader.GetOrdinal("saveAnimalCount")),
            point = sqReader.GetInt32(sqReader.GetOrdinal("point")),
            crystal = sqReader.GetInt32(sqReader.GetOrdinal("crystal")),
            HP = sqReader.GetInt32(sqReader.GetOrdinal("HP")),
            friendCount = sqReader.GetInt32(sqReader.GetOrdinal("friendCount")),
            level = sqReader.GetInt32(sqReader.GetOrdinal("level")),
            levelName = sqReader.GetString(sqReader.GetOrdinal("levelName")),
            encourageStatus = (Model.EncourageStatus)sqReader.GetInt32(sqReader.GetOrdinal("encourageStatus")),
            friendPKCount = sqReader.GetInt32(sqReader.GetOrdinal("friendPKCount")),
            waitingPKCount = sqReader.GetInt32(sqReader.GetOrdinal("waitingPKCount")),
            pkWinCount = sqReader.GetInt32(sqReader.GetOrdinal("pkWinCount")),
            pkDrawCount = sqReader.GetInt32(sqReader.GetOrdinal("pkDrawCount")),
            pkLoseCount = sqReader.GetInt32(sqReader.GetOrdinal("pkLoseCount"))
        };
    }

    /// <summary>
    /// 更新信息到数据库
    /// </summary>
    public static void UpdateGameUser(Model.GameUser model)
    {
        // Passes only the 16 game columns to UpdateInto.
        DBAccess.instance.UpdateInto(TableUser, gameUserKeys, GetGameUserValues(model));
    }

    /// <summary>
    /// 删除数据库中的信息
    /// </summary>
    public static void DeleteGameUser(Model.GameUser model)
    {
        // Deletes by the model's id only.
        DeleteGameUser(model.id);
    }

    /// <summary>
    /// 删除数据库中的信息
    /// </summary>
    public static void DeleteGameUser(string userId)
    {
        // Same delete as DeleteUser(string): the whole row, profile included, is removed.
        DBAccess.instance.Delete(TableUser, new[] { "id" }, new[] { userId });
    }

    /// <summary>
    /// Issues the same UpdateInto call as UpdateGameUser, called inside the batch transaction.
    /// </summary>
    private static void UpdateGameUserFormTransaction(Model.GameUser model)
    {
        DBAccess.instance.UpdateInto(TableUser, gameUserKeys, GetGameUserValues(model));
    }

    /// <summary>
    /// Null or empty input writes nothing.
    /// </summary>
    public static void UpdateGameUserArray(Model.GameUser[] array)
    {
        UpdateArray(array, UpdateGameUserFormTransaction);
    }

    /// <summary>
    /// Null or empty input writes nothing.
    /// </summary>
    public static void UpdateGameUserList(List<Model.GameUser> list)
    {
        UpdateList(list, UpdateGameUserFormTransaction);
    }

    #endregion

    #region PKInfo

    /// <summary>
    /// Table holding PK matches, with the card and both players flattened into one row.
    /// </summary>
    private const string TablePKInfo = "PKInfo";

    /// <summary>
    /// 27 column names: id, three card columns, eight invitee columns, eight sponsor columns, then
    /// times, statuses and result fields, index-matched with GetPKInfoValues.
    /// </summary>
    private static string[] pkInfoKeys = { "id",
                                      "cardId", "cardName", "cardDescription",
                                      "inviteeId", "inviteeNickname", "inviteeAge", "inviteeSex", "inviteeAvatar", "inviteeSchool", "inviteeClassName", "inviteePhone",
                                      "sponsorId", "sponsorNickname", "sponsorAge", "sponsorSex", "sponsorAvatar", "sponsorSchool", "sponsorClassName", "sponsorPhone",
                                      "inviteeUseTime", "sponsorUseTime", "status", "inviteeAnswerStatus", "sponsorAnswerStatus", "isResultRead", "resultStatus"};

    /// <summary>
    /// Flattens the card and both players into 27 values. The card description is Base64 like
    /// chapter descriptions, but player names and schools are stored without the Regex escaping
    /// used in the User table. card, inviteeUser, sponsorUser and both answer records must be
    /// non-null.
    /// </summary>
    private static string[] GetPKInfoValues(Model.PKInfo model)
    {
        return new string[] { model.id.ToString(),
                              model.card.id.ToString(),
                              model.card.name,
                              Encryption.EncodeBase64(model.card.htmlDescription, "utf-8"),
                              model.inviteeUser.id,
                              model.inviteeUser.nickname,
                              model.inviteeUser.age.ToString(),
                              model.inviteeUser.sex.ToString(),
                              model.inviteeUser.avatarUrl,
                              model.inviteeUser.school,
                              model.inviteeUser.className,
                              model.inviteeUser.phoneNumber,
                              model.sponsorUser.id,
                              model.sponsorUser.nickname,
                              model.sponsorUser.age.ToString(),
                              model.sponsorUser.sex.ToString(),
                              model.sponsorUser.avatarUrl,
                              model.sponsorUser.school,
                              model.sponsorUser.className,
                              model.sponsorUser.phoneNumber,
                              model.inviteeAnswerRecord.useTime.ToString(),
                              model.sponsorAnswerRecord.useTime.ToString(),
                              ((int)model.status).ToString(),
                              ((int)model.inviteeAnswerRecord.status).ToString(),
                              ((int)model.sponsorAnswerRecord.status).ToString(),
                              (model.isResultRead?1:0).ToString(),
                              ((int)model.resultStatus).ToString()};
    }

    /// <summary>
    /// Array form of the unfiltered page query.
    /// </summary>
    public static Model.PKInfo[] GetPKInfoArray(int pageIndex, int pageSize)
    {
        return GetPKInfoList(pageIndex, pageSize).ToArray();
    }

    /// <summary>
    /// Reads one page of matches with no filter and no explicit ordering.
    /// </summary>
    public static List<Model.PKInfo> GetPKInfoList(int pageIndex, int pageSize)
    {
        var list = new List<Model.PKInfo>();

        // The cast selects the string[] overload of ReadTablePage; a bare null would not tell the
        // compiler which overload is meant.
        using (var sqReader = DBAccess.instance.ReadTablePage(TablePKInfo, pageIndex, pageSize, (string[])null))
        {
            while (sqReader.Read())
            {
                list.Add(ParsePKInfoFormDB(sqReader));
            }
            sqReader.Close();
        }

        return list;
    }

    /// <summary>
    /// Array form of the filtered page query.
    /// </summary>
    public static Model.PKInfo[] GetPKInfoArray(Model.PKType type, string userId, int pageIndex, int pageSize)
    {
        return GetPKInfoList(type, userId, pageIndex, pageSize).ToArray();
    }

    /// <summary>
    /// Chooses the rows for one player's role. Single quotes in userId are doubled before being
    /// placed inside the quoted condition, so O'Neil becomes inviteeId = 'O''Neil'. A null userId
    /// becomes an empty string and matches only empty ids. PKType.All ignores userId and returns
    /// the unfiltered page.
    /// </summary>
    public static List<Model.PKInfo> GetPKInfoList(Model.PKType type, string userId, int pageIndex, int pageSize)
    {
        string where = string.Empty;
        string safeUserId = (userId ?? string.Empty).Replace("'", "''");

        switch (type)
        {
            case Model.PKType.Invitee:
                where = string.Format("inviteeId = '{0}'", safeUserId);
                break;
            case Model.PKType.Sponsor:
                where = string.Format("sponsorId = '{0}'", safeUserId);
                break;
            case Model.PKType.All:
                return GetPKInfoList(pageIndex, pageSize);
        }

        var list = new List<Model.PKInfo>();

        // Passes the where text to the string overload of ReadTablePage.
        using (var sqReader = DBAccess.instance.ReadTablePage(TablePKInfo, pageIndex, pageSize, where))
        {
            while (sqReader.Read())
            {
                list.Add(ParsePKInfoFormDB(sqReader));
            }
            sqReader.Close();
        }

        return list;
    }

    /// <summary>
    /// Creates the nested card and user objects before filling them. The two answer records are not
    /// created here, so they must already exist after PKInfo's constructor.
    /// </summary>
    private static Model.PKInfo ParsePKInfoFormDB(Mono.Data.Sqlite.SqliteDataReader sqReader)
    {
        Model.PKInfo info = new Model.PKInfo();
        info.card = new Model.CardBaseInfo();
        info.inviteeUser = new Model.User();
        info.sponsorUser = new Model.User();
        info.id = sqReader.GetInt32(sqReader.GetOrdinal("id"));
        info.card.id = sqReader.GetInt32(sqReader.GetOrdinal("cardId"));
        info.card.name = sqReader.GetString(sqReader.GetOrdinal("cardName"));
        // Reverses the Base64 encoding from GetPKInfoValues; description is then rebuilt as plain
        // text.
        info.card.htmlDescription = Encryption.DecodeBase64(sqReader.GetString(sqReader.GetOrdinal("cardDescription")), "utf-8");
        info.card.description = RegexTool.Html2Text(info.card.htmlDescription);
        info.inviteeUser.id = sqReader.GetString(sqReader.GetOrdinal("inviteeId"));
        info.inviteeUser.nickname = sqReader.GetString(sqReader.GetOrdinal("inviteeNickname"));
        info.inviteeUser.age = sqReader.GetInt32(sqReader.GetOrdinal("inviteeAge"));
        info.inviteeUser.sex = sqReader.GetInt32(sqReader.GetOrdinal("inviteeSex"));
        info.inviteeUser.avatarUrl = sqReader.GetString(sqReader.GetOrdinal("inviteeAvatar"));
        info.inviteeUser.school = sqReader.GetString(sqReader.GetOrdinal("inviteeSchool"));
        info.inviteeUser.className = sqReader.GetString(sqReader.GetOrdinal("inviteeClassName"));
        info.inviteeUser.phoneNumber = sqReader.GetString(sqReader.GetOrdinal("inviteePhone"));
        info.sponsorUser.id = sqReader.GetString(sqReader.GetOrdinal("sponsorId"));
        info.sponsorUser.nickname = sqReader.GetString(sqReader.GetOrdinal("sponsorNickname"));
        info.sponsorUser.age = sqReader.GetInt32(sqReader.GetOrdinal("sponsorAge"));
        info.sponsorUser.sex = sqReader.GetInt32(sqReader.GetOrdinal("sponsorSex"));
        info.sponsorUser.avatarUrl = sqReader.GetString(sqReader.GetOrdinal("sponsorAvatar"));
        info.sponsorUser.school = sqReader.GetString(sqReader.GetOrdinal("sponsorSchool"));
        info.sponsorUser.className = sqReader.GetString(sqReader.GetOrdinal("sponsorClassName"));
        info.sponsorUser.phoneNumber = sqReader.GetString(sqReader.GetOrdinal("sponsorPhone"));
        // Use times are read back as floats from the values written with float ToString.
        info.inviteeAnswerRecord.useTime = sqReader.GetFloat(sqReader.GetOrdinal("inviteeUseTime"));
        info.sponsorAnswerRecord.useTime = sqReader.GetFloat(sqReader.GetOrdinal("sponsorUseTime"));
        info.status = (Model.PKStatus)sqReader.GetInt32(sqReader.GetOrdinal("status"));
        info.inviteeAnswerRecord.status = (Model.CardAnswerStatus)sqReader.GetInt32(sqReader.GetOrdinal("inviteeAnswerStatus"));
        info.sponsorAnswerRecord.status = (Model.CardAnswerStatus)sqReader.GetInt32(sqReader.GetOrdinal("sponsorAnswerStatus"));
        info.isResultRead = sqReader.GetBoolean(sqReader.GetOrdinal("isResultRead"));
        info.resultStatus = (Model.PKResultStatus)sqReader.GetInt32(sqReader.GetOrdinal("resultStatus"));

        // cardId is not a stored column, so each answer record whose cardId is still zero or
        // negative after construction takes the card's id.
        if (info.inviteeAnswerRecord.cardId <= 0)
        {
            info.inviteeAnswerRecord.cardId = info.card.id;
        }
        if (info.sponsorAnswerRecord.cardId <= 0)
        {
            info.sponsorAnswerRecord.cardId = info.card.id;
        }
        // A stored Default result is recomputed from the loaded fields on every read. The
        // recomputed value is not written back here.
        if (info.resultStatus == Model.PKResultStatus.Default)
        {
            info.UpdateResultStatus();
        }

        return info;
    }

    /// <summary>
    /// 更新信息到数据库
    /// </summary>
    public static void UpdatePKInfo(Model.PKInfo model)
    {
        // Writes all 27 columns through ReplaceInto outside any batch transaction.
        DBAccess.instance.ReplaceInto(TablePKInfo, pkInfoKeys, GetPKInfoValues(model));
    }

    /// <summary>
    /// 删除数据库中的信息
    /// </summary>
    public static void DeletePKInfo(Model.PKInfo model)
    {
        // Deletes by the model's id only.
        DeletePKInfo(model.id);
    }

    /// <summary>
    /// 删除数据库中的信息
    /// </summary>
    public static void DeletePKInfo(int pkInfoId)
    {
        // Removes rows whose id column equals the given id.
        DBAccess.instance.Delete(TablePKInfo, new[] { "id" }, new[] { pkInfoId.ToString() });
    }

    /// <summary>
    /// Per-item writer used by UpdatePKInfoArray and UpdatePKInfoList inside their transaction.
    /// </summary>
    private static void UpdatePKInfoFormTransaction(Model.PKInfo model)
    {
        DBAccess.instance.ReplaceIntoFormTransaction(TablePKInfo, pkInfoKeys, GetPKInfoValues(model));
    }

    /// <summary>
    /// Null or empty input writes nothing.
    /// </summary>
    public static void UpdatePKInfoArray(Model.PKInfo[] array)
    {
        UpdateArray(array, UpdatePKInfoFormTransaction);
    }

    /// <summary>
    /// Null or empty input writes nothing.
    /// </summary>
    public static void UpdatePKInfoList(List<Model.PKInfo> list)
    {
        UpdateList(list, UpdatePKInfoFormTransaction);
    }

    #endregion

    #region 读写文件

    /// <summary>
    /// Runs once, before the first use of any GameDB member, so every query and write finds the
    /// database opened. If Load throws here, the type cannot be initialized and later calls fail.
    /// </summary>
    static GameDB()
    {
        Load();
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    private static void Load()
    {
        // Does nothing if DBAccess already has a connection open.
        if (!DBAccess.instance.isOpened)
        {
            // Working database file in persistent storage; RemoveAllData deletes this same path.
            var path = UrlManager.GetPersistentDataPath() + "/AiMoShu.db";
            //不一定每个平台都能读取到，所以先做个缓存
            if (!File.Exists(path))
            {
                // Fetches the bundled empty database. The loop busy-waits on isDone, blocking the
                // calling thread until the download finishes.
                var request = new WWW(UrlManager.GetEnptyDatabasePath() + "/AiMoShu.db");
                while (!request.isDone)
                    continue;

                // Saves the template so later launches find the file and skip the copy.
                File.WriteAllBytes(path, request.bytes);
            }

            // Opens the working copy, whether it existed before or was just written.
            DBAccess.instance.OpenDB(path);
        }
    }

    /// <summary>
    /// 删除全部数据
    /// </summary>
    public static void RemoveAllData()
    {
        //关闭数据库
        DBAccess.instance.CloseSqlConnection();

        // Deleting the file while the connection is closed lets Load copy a fresh empty database
        // in its place.
        var path = UrlManager.GetPersistentDataPath() + "/AiMoShu.db";
        if (File.Exists(path))
            File.Delete(path);

        // Recreates and reopens the database from the empty template.
        Load();
    }

    /// <summary>
    /// Closes and reopens the existing file without deleting or copying anything.
    /// </summary>
    public static void Reload()
    {
        //关闭数据库
        DBAccess.instance.CloseSqlConnection();
        Load();
    }
    #endregion

    #region 公用方法

    /// <summary>
    /// Applies the per-item writer to every element inside one transaction. Null or empty arrays
    /// return before BeginTransaction, so no connection is reset.
    /// </summary>
    private static void UpdateArray<T>(T[] array, System.Action<T> updateModelFormTransaction)
    {
        if (array == null || array.Length == 0)
            return;

        BeginTransaction();

        for (var i = 0; i < array.Length; ++i)
        {
            updateModelFormTransaction(array[i]);
        }

        EndTransaction();
    }

    /// <summary>
    /// List version of UpdateArray with the same empty-input and transaction rules.
    /// </summary>
    private static void UpdateList<T>(List<T> list, System.Action<T> updateModelFormTransaction)
    {
        if (list == null || list.Count == 0)
            return;

        BeginTransaction();

        for (var i = 0; i < list.Count; ++i)
        {
            updateModelFormTransaction(list[i]);
        }

        EndTransaction();
    }

    /// <summary>
    /// Order matters: the old connection is closed and a new one opened before the transaction
    /// starts, so the transaction runs on the fresh connection.
    /// </summary>
    private static void BeginTransaction()
    {
        DBAccess.instance.CloseSqlConnection();//DBContorl copy多线程修改数据异步会崩溃，我是在事务开始前关闭之前连接
        DBAccess.instance.ReopenDB();
        DBAccess.instance.BeginTransaction();
    }

    /// <summary>
    /// Closes the transaction opened by BeginTransaction; the connection is left open afterwards.
    /// </summary>
    private static void EndTransaction()
    {
        DBAccess.instance.EndTransaction();
    }

    #endregion
}
