/*
 * Checks two parts of push handling: which scene a tapped notification leads to for each kind, and
 * when a failed alias registration is tried again. A JPushUnity component is kept across scene
 * loads so the same instance sees every load. The JPushBridge statics hold the tapped
 * notification, the registration id and the alias, which the tests set and read directly.
 */
using com.baby.aimoshu;
using JPush;
using Model;
using UnityEngine;
using Xunit;

public class PushTests
{
    [Fact]
    public void ATappedNotificationOpensThePageOfItsKind()
    {
        using (var run = new GameRun())
        {
            GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });
            // Only where each kind leads is looked at here: every page is a blank scene.
            foreach (string name in new[] { "Tapped", "StartMenu", "Friend", "PKInfo", "PlayerInfo", "Message", "HomeWork" })
            {
                // Empty scene builders make every destination load as an empty scene, so only its
                // name is compared.
                EngineHost.Scenes[name] = () => { };
            }
            // Kept with DontDestroyOnLoad so the component is still alive after each load it has
            // to react to.
            Object.DontDestroyOnLoad(new GameObject("JPushUnity").AddComponent<JPushUnity>().gameObject);

            // The push bridge hands the tapped notification over on the next scene load.
            System.Func<string, string, string> open = (type, id) =>
            {
                // The kind goes into extras.t and the id into extras.i; the title and content are
                // not checked.
                JPushBridge.tappedNotification = "{\"title\":\"爱魔数\",\"content\":\"...\",\"extras\":{\"t\":\"" + type + "\",\"i\":\"" + id + "\"}}";
                run.Load("Tapped");
                // Returns when the scene changes or after 1 unit; a kind that opens nothing leaves
                // Tapped loaded.
                run.RunUntil(() => run.Scene != "Tapped", 1);
                return run.Scene;
            };
            Assert.Equal("StartMenu", open("4", ""));
            Assert.Equal("Friend", open("5", ""));
            // Kind 5 also sets the static LevelManager.page to Ranking, checked here before the
            // next call can change it.
            Assert.Equal(LevelPage.Ranking, LevelManager.page);
            Assert.Equal("PKInfo", open("7", "42"));
            // TakeIntent is read at once, before another notification can replace it: kind 7
            // carries id 42 as the PKDetail extra.
            Intent intent = LevelManager.TakeIntent();
            Assert.Equal(LevelPage.PKDetail, intent.page);
            Assert.Equal(42, intent.GetIntExtra("PKDetail", 0));
            Assert.Equal("PlayerInfo", open("8", ""));
            Assert.Equal("Message", open("9", ""));
            // A waiting homework item is needed for kind a to lead to HomeWork, and the list is
            // emptied on the way.
            GameData.waitHomeworkList.Add(new HomeWork());
            Assert.Equal("HomeWork", open("a", ""));
            Assert.Empty(GameData.waitHomeworkList);
            // A plain notification opens nothing.
            Assert.Equal("Tapped", open("0", ""));
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void AFailedAliasIsAskedAgainOnlyAMinuteAfterATimeout()
    {
        using (var run = new GameRun())
        {
            GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });
            JPushUnity push = new GameObject("JPushUnity").AddComponent<JPushUnity>();
            // Kept across loads like the other test, so the retry timer is not lost with a scene.
            Object.DontDestroyOnLoad(push.gameObject);
            // Not yet registered: the service times out (6002).
            push.SetJPushAlias();
            // The registration id only arrives after the first attempt has already timed out.
            JPushBridge.registrationId = "r-1";
            // Another failure (6011, set too often) is not asked again.
            push.OnAliasCallback("{\"code\":6011,\"alias\":\"10001\",\"tags\":[]}");
            Assert.Null(JPushBridge.alias);
            // 59 units pass without an alias; the next 2 must bring it, so the retry lands between
            // 59 and 61 after the timeout.
            run.RunUntil(() => false, 59);
            Assert.Null(JPushBridge.alias);
            Assert.True(run.RunUntil(() => GameArchive.IsSetAlias(), 2));
            Assert.Equal("10001", JPushBridge.alias);
        }
    }
}
