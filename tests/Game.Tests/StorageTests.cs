/*
 * Exercises the local store directly: GameDB's tables for chapters, friends, duels and messages,
 * and GameArchive's saved user and player. Each test holds a GameRun open while it writes through
 * an update method and reads back through the matching getter. What is checked is the round trip:
 * replacement by id, paging, filtering by role, and fields kept across partial updates. Values
 * contain spaces, quotes, ampersands, apostrophes and newlines, so text must come back from
 * storage unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Model;
using UnityEngine;
using Xunit;

/// <summary>
/// Local storage: GameDB over the shipped empty database, and GameArchive over PlayerPrefs.
/// </summary>
public class StorageTests
{
    /// <summary>
    /// Builds a chapter with no user id and with HTML that holds an ampersand, which is checked to
    /// come back exactly as written.
    /// </summary>
    static Chapter NewChapter(int id, IslandType island, int cards, int finished)
    {
        return new Chapter { id = id, name = "第" + id + "章", coverImageURL = "", htmlDescription = "<p>海 & 天</p>", islandId = island, cardCount = cards, userFinishCardCount = finished };
    }

    [Fact]
    public void ChaptersAreReplacedByIdAndReadByIsland()
    {
        using (new GameRun())
        {
            GameDB.UpdateChapterArray(new[] { NewChapter(1, IslandType.Ice, 3, 1), NewChapter(2, IslandType.Fire, 2, 0) });
            // Writing id 1 again with 3 of 3 cards finished replaces the earlier row. Chapter 2,
            // which is absent from this write, stays.
            GameDB.UpdateChapterArray(new[] { NewChapter(1, IslandType.Ice, 3, 3) });

            var ice = GameDB.GetChapterArray(IslandType.Ice);
            Assert.Equal(1, ice.Single().id);
            Assert.Equal("<p>海 & 天</p>", ice[0].htmlDescription);
            // A chapter written without a user id reads back with an empty one.
            Assert.Equal("", ice[0].userId);
            // 3 of 3 cards finished reads back as a finished chapter.
            Assert.True(ice[0].isHistoryFinished);
            Assert.Equal(2, GameDB.GetChapterArray(IslandType.Fire).Single().id);
            // An island with no rows gives an empty array.
            Assert.Empty(GameDB.GetChapterArray(IslandType.Wood));
        }
    }

    [Fact]
    public void FriendsKeepTheirNicknamesInBothModels()
    {
        using (new GameRun())
        {
            // The nickname, with its space and brackets, and the empty strings must be stored as
            // given in both the profile and the game model.
            var user = new User { id = "u1", nickname = "小 明(1)", age = 6, school = "一小", className = "", vellaniaNickname = "", qqNickname = "", wechatNickname = "", realName = "" };
            var gameUser = new GameUser { id = "u1", nickname = "小 明(1)", crystal = 7 };
            GameDB.UpdateFullUserArray(new[] { user }, new[] { gameUser });

            List<User> users;
            List<GameUser> gameUsers;
            GameDB.GetFullUserList(out users, out gameUsers);
            Assert.Equal("小 明(1)", users.Single().nickname);
            Assert.Equal("小 明(1)", gameUsers.Single().nickname);
            Assert.Equal(7, gameUsers[0].crystal);
            Assert.Equal("一小", users[0].school);
        }
    }

    /// <summary>
    /// Fills only the two players' ids and a minimal card. The rest of PKInfo keeps its defaults,
    /// including the answer record that a test writes into.
    /// </summary>
    static PKInfo NewPK(int id, string invitee, string sponsor)
    {
        return new PKInfo { id = id, card = new CardBaseInfo { id = 9, name = "卡", htmlDescription = "" }, inviteeUser = new User { id = invitee }, sponsorUser = new User { id = sponsor } };
    }

    [Fact]
    public void DuelsArePagedAndFilteredByRole()
    {
        using (new GameRun())
        {
            // The shared player id holds an apostrophe, which must not break the stored lookup.
            // That player is the invitee in duels 1 and 2 and the sponsor in duel 3.
            var duels = new[] { NewPK(1, "o'neil", "b"), NewPK(2, "o'neil", "c"), NewPK(3, "b", "o'neil") };
            duels[0].inviteeAnswerRecord.useTime = 12.5f;
            GameDB.UpdatePKInfoArray(duels);

            // Invitee gives duels 1 and 2, and sponsor gives duel 3. All gives all three duels, so
            // page 1 of size 2 holds two of them and page 2 holds the third.
            Assert.Equal(new[] { 1, 2 }, GameDB.GetPKInfoArray(PKType.Invitee, "o'neil", 1, 10).Select(p => p.id).ToArray());
            Assert.Equal(3, GameDB.GetPKInfoArray(PKType.Sponsor, "o'neil", 1, 10).Single().id);
            Assert.Equal(2, GameDB.GetPKInfoArray(PKType.All, "o'neil", 1, 2).Length);
            Assert.Single(GameDB.GetPKInfoArray(PKType.All, "o'neil", 2, 2));
            // The fractional answer time of 12.5 survives storage.
            Assert.Equal(12.5f, GameDB.GetPKInfoArray(PKType.Invitee, "o'neil", 1, 1)[0].inviteeAnswerRecord.useTime);
        }
    }

    [Fact]
    public void MessagesArePagedNewestFirst()
    {
        using (new GameRun())
        {
            var now = new DateTime(2017, 1, 2, 10, 0, 0);
            // Three friend messages, each one minute later than the one before, with a newline and
            // quotes in the body.
            GameDB.UpdateMessageArray(Enumerable.Range(1, 3).Select(i => new MessageInfo { id = i, title = "t" + i, content = "第" + i + "行\n\"好\"", time = now.AddMinutes(i), type = MessageType.Friend, otherId = "u" + i }).ToArray());

            // Page 1 of size 2 holds ids 3 and 2, newest first, and page 2 holds id 1.
            var first = GameDB.GetMessageArray(1, 2);
            Assert.Equal(new[] { 3, 2 }, first.Select(m => m.id).ToArray());
            Assert.Equal("第3行\n\"好\"", first[0].content);
            // The message's sender is rebuilt from otherId.
            Assert.Equal("u3", first[0].user.id);
            Assert.Equal(1, GameDB.GetMessageArray(2, 2).Single().id);
        }
    }

    [Fact]
    public void ArchiveReadsBackTheSavedUserAndGameUser()
    {
        using (new GameRun())
        {
            GameArchive.SaveUser(new User { id = "u1", nickname = "小明", age = 6, sex = 1, roleType = RoleType.Student, phoneNumber = "13800000000" });
            GameArchive.SaveGameUser(new GameUser { id = "u1", nickname = "小明", crystal = 12, HP = 3 });

            // A new session: nothing cached in memory.
            EngineHost.Reset();
            foreach (string field in new[] { "_user", "_player" })
            {
                // Clears the archive's private cached user and player, so the getters below must
                // read back what was saved instead of what is held in memory.
                typeof(GameArchive).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }

            var user = GameArchive.GetUser();
            Assert.Equal(new object[] { "u1", "小明", 6, 1, RoleType.Student, "13800000000" }, new object[] { user.id, user.nickname, user.age, user.sex, user.roleType, user.phoneNumber });
            var gameUser = GameArchive.GetGameUser();
            Assert.Equal(new object[] { "u1", "小明", 12, 3 }, new object[] { gameUser.id, gameUser.nickname, gameUser.crystal, gameUser.HP });
        }
    }

    static void SaveFriend()
    {
        // Writes one friend's profile and game stats together. The next two tests each update one
        // half and check that the other half survives.
        GameDB.UpdateFullUserArray(new[] { new User { id = "u1", nickname = "小明", age = 6, school = "一小", className = "", vellaniaNickname = "", qqNickname = "", wechatNickname = "", realName = "" } }, new[] { new GameUser { id = "u1", nickname = "小明", crystal = 7 } });
    }

    [Fact]
    public void SavingAProfileKeepsTheRowsGameStats()
    {
        using (new GameRun())
        {
            SaveFriend();
            // The profile update changes the school, while the 7 crystals from the combined write
            // stay.
            GameDB.UpdateUser(new User { id = "u1", nickname = "小新", age = 7, school = "二小", className = "", vellaniaNickname = "", qqNickname = "", wechatNickname = "", realName = "" });

            List<User> users;
            List<GameUser> gameUsers;
            GameDB.GetFullUserList(out users, out gameUsers);
            Assert.Equal("二小", users.Single().school);
            Assert.Equal(7, gameUsers.Single().crystal);
        }
    }

    [Fact]
    public void SavingGameStatsKeepsTheRowsProfile()
    {
        using (new GameRun())
        {
            SaveFriend();
            // The stats update to 9 crystals keeps the age of 6 and the school.
            GameDB.UpdateGameUserArray(new[] { new GameUser { id = "u1", nickname = "小明", crystal = 9 } });

            List<User> users;
            List<GameUser> gameUsers;
            GameDB.GetFullUserList(out users, out gameUsers);
            Assert.Equal(9, gameUsers.Single().crystal);
            Assert.Equal(new object[] { 6, "一小" }, new object[] { users[0].age, users[0].school });
        }
    }
}
