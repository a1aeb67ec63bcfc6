using System;
using System.IO;
using System.Linq;
using cn.sharesdk.unity3d;
using com.baby.aimoshu;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One run of the game for a test: the server stand-in on a free port, a fresh persistent folder,
/// the start program's scene table, stand-ins back to "nothing installed".
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly Server.GameServer server;
    readonly string folder;

    public GameRun()
    {
        server = new Server.GameServer();
        server.Start();
        folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        Environment.SetEnvironmentVariable("PARTNER_SERVER_URL", server.Url);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        EngineHost.Reset();
        // A script's OnDestroy during the reset may have made the shared UI again, outside any
        // scene: it goes too.
        UnityEngine.Object.DestroyImmediate(PublicUIManager.instance.gameObject);
        ShareSDK.ResetStandIn();
        VellaniaBridge.ResetStandIn();
        JPushBridge.ResetStandIn();
        com.unity3d.player.UnityPlayerActivity.ResetStandIn();
        GameArchive.Logout();
        GameArchive.ClearGuestId();
        GameData.Clear();
        // The home tips of an earlier run are not this run's.
        GameData.unreadCount = null;
        // Nor are its play-time limit and play time.
        GameArchive.LoadHealthGameData(true);
        GameData.vellaniaAction = Vellania.VellaniaAction.None;
        // Nor is its partner sign-in, kept in memory.
        Vellania.VellaniaApi.CancelAuthorize();
        // The page an earlier run's scene asked for is not this run's.
        LevelManager.page = Model.LevelPage.None;
        EngineHost.Scenes.Clear();
        SceneTable.Register();
    }

    public string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    public string Screen
    {
        get { return EngineHost.ScreenText(); }
    }

    public void Load(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    public bool RunUntil(Func<bool> done, float seconds = 10)
    {
        return EngineHost.RunUntil(done, seconds);
    }

    public bool RunUntilScene(string scene, float seconds = 10)
    {
        return RunUntil(() => Scene == scene, seconds);
    }

    /// <summary>
    /// Taps the shown button (or else toggle) with that label, a frame after the screen showed it;
    /// false when no such button is on screen.
    /// </summary>
    public bool Click(string label)
    {
        EngineHost.Step();
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.text == label);
        if (button != null)
        {
            button.onClick.Invoke();
            return true;
        }
        Toggle toggle = UnityEngine.Object.FindObjectsOfType<Toggle>().FirstOrDefault(t => t.gameObject.activeInHierarchy && t.text == label);
        if (toggle == null)
        {
            return false;
        }
        toggle.isOn = !toggle.isOn;
        return true;
    }

    /// <summary>
    /// Types into the input field, a frame after the screen showed it; false when it is not shown.
    /// </summary>
    public bool Type(InputField field, string text)
    {
        EngineHost.Step();
        if (!field.gameObject.activeInHierarchy)
        {
            return false;
        }
        field.text = text;
        return true;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        server.Dispose();
        try { Directory.Delete(folder, true); File.Delete(folder + ".PlayerPrefs.json"); } catch (Exception) { }
    }
}
