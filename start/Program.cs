using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start.exe [--seconds N] [--click LABEL@T]... [--key Escape@T]... [--qq NICKNAME] [--launch JSON]
/// Starts the game server stand-in (unless GAME_SERVER_URL is set), loads Logo and runs the frame
/// loop until Application.Quit or N simulated seconds (default 20), printing the log and, at the end,
/// the text screen. --click taps the shown button (or toggle) with that label at simulated second T; --qq signs
/// the QQ app in with that nickname; --launch has the partner app open the game with that deep link.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = 20;
        var inputs = new List<KeyValuePair<float, Action>>();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string value = args[i + 1];
            switch (args[i])
            {
                case "--seconds":
                    seconds = float.Parse(value);
                    break;
                case "--click":
                    string label = value.Substring(0, value.LastIndexOf('@'));
                    inputs.Add(new KeyValuePair<float, Action>(At(value), () => Click(label)));
                    break;
                case "--key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), value.Substring(0, value.LastIndexOf('@')));
                    inputs.Add(new KeyValuePair<float, Action>(At(value), () => Input.SetKeyDown(key)));
                    break;
                case "--qq":
                    // The game names the QQ app by both platform types (sign-in, invite tab).
                    ShareSDK.profiles[PlatformType.QQ] = ShareSDK.profiles[PlatformType.QQZone] = new System.Collections.Hashtable { { "userID", "qq-" + value }, { "nickname", value }, { "gender", "男" }, { "figureurl_qq_2", "" } };
                    break;
                case "--launch":
                    com.baby.aimoshu.VellaniaBridge.launch = value;
                    break;
                default:
                    Console.Error.WriteLine("unknown argument " + args[i]);
                    return 2;
            }
        }

        Server.GameServer server = null;
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
        {
            server = new Server.GameServer();
            server.LoadBook(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
            server.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        }
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PARTNER_SERVER_URL")))
        {
            Environment.SetEnvironmentVariable("PARTNER_SERVER_URL", Environment.GetEnvironmentVariable("GAME_SERVER_URL"));
        }
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
        {
            string folder = Path.Combine(Path.GetTempPath(), "islands-game-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        }
        Console.WriteLine("game server: " + Environment.GetEnvironmentVariable("GAME_SERVER_URL"));
        Console.WriteLine("persistent data: " + Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH"));

        SceneTable.Register();
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
        {
            PrintRequests(server);
            Console.WriteLine("scene: " + scene.name + " at " + Time.unscaledTime.ToString("F1") + " s");
        };
        UnityEngine.SceneManagement.SceneManager.LoadScene("Logo");
        float end = Time.unscaledTime + seconds;
        foreach (var input in inputs.OrderBy(p => p.Key))
        {
            Run(input.Key, server);
            input.Value();
        }
        Run(end, server);

        Console.WriteLine("end: scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " at " + Time.unscaledTime.ToString("F1") + " s");
        EngineHost.PrintScreen();
        if (server != null)
        {
            server.Dispose();
        }
        return 0;
    }

    static int printed;

    /// <summary>
    /// Runs frames until simulated second t or Application.Quit, printing each request the server
    /// stand-in gets.
    /// </summary>
    static void Run(float t, Server.GameServer server)
    {
        while (!EngineHost.QuitRequested && Time.unscaledTime < t - 1e-4f)
        {
            EngineHost.Step();
            PrintRequests(server);
        }
    }

    static void PrintRequests(Server.GameServer server)
    {
        if (server != null)
        {
            foreach (var request in server.Requests.Skip(printed))
            {
                Console.WriteLine("server: " + request.Method + " " + request.Path + " " + string.Join("&", request.Query.Concat(request.Form).Select(f => f.Key + "=" + f.Value)));
                printed++;
            }
        }
    }

    static float At(string value)
    {
        return float.Parse(value.Substring(value.LastIndexOf('@') + 1));
    }

    /// <summary>
    /// Taps the shown button (or else toggle) with that label, as the player does.
    /// </summary>
    public static void Click(string label)
    {
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.text == label);
        Toggle toggle = button != null ? null : UnityEngine.Object.FindObjectsOfType<Toggle>().FirstOrDefault(t => t.gameObject.activeInHierarchy && t.text == label);
        Console.WriteLine("> click " + label + (button == null && toggle == null ? " (not on screen)" : ""));
        if (button != null)
        {
            button.onClick.Invoke();
        }
        else if (toggle != null)
        {
            toggle.isOn = !toggle.isOn;
        }
    }
}
