using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Start.exe [--seconds N] [--click LABEL@T]... [--type NAME=TEXT@T]... [--tap NAME@T]... [--key Escape@T]...
///           [--qq NICKNAME] [--wechat NICKNAME] [--launch JSON]
/// Starts the game server stand-in (unless GAME_SERVER_URL is set), loads Logo and runs the frame
/// loop until Application.Quit or N simulated seconds (default 20), printing the log and, at the end,
/// the text screen. At simulated second T: --click taps the shown button (or toggle) with that label that the player
/// can press; --type types TEXT into the shown input field with that object name and leaves it (on a dropdown TEXT is
/// the option index, on a slider the value); --tap touches and lets go of the shown object with that name (its pointer
/// handlers, or its button or toggle). NAME#k is the k-th shown object with that name. --qq and --wechat sign the QQ
/// or WeChat app in with that nickname; --launch has the partner app open the game with that deep link.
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
                case "--type":
                    string field = value.Substring(0, value.IndexOf('='));
                    string text = value.Substring(field.Length + 1, value.LastIndexOf('@') - field.Length - 1);
                    inputs.Add(new KeyValuePair<float, Action>(At(value), () => Type(field, text)));
                    break;
                case "--tap":
                    string name = value.Substring(0, value.LastIndexOf('@'));
                    inputs.Add(new KeyValuePair<float, Action>(At(value), () => Tap(name)));
                    break;
                case "--key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), value.Substring(0, value.LastIndexOf('@')));
                    inputs.Add(new KeyValuePair<float, Action>(At(value), () => Input.SetKeyDown(key)));
                    break;
                case "--qq":
                    // The game names the QQ app by both platform types (sign-in, invite tab).
                    ShareSDK.profiles[PlatformType.QQ] = ShareSDK.profiles[PlatformType.QQZone] = new System.Collections.Hashtable { { "userID", "qq-" + value }, { "nickname", value }, { "gender", "男" }, { "figureurl_qq_2", "" } };
                    break;
                case "--wechat":
                    ShareSDK.profiles[PlatformType.WeChat] = new System.Collections.Hashtable { { "userID", "wx-" + value }, { "openid", "wx-" + value }, { "nickname", value }, { "sex", 1 }, { "headimgurl", "" } };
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
    /// Taps the shown button (or else toggle) with that label that the player can press, as the player does.
    /// </summary>
    public static void Click(string label)
    {
        Selectable target = Pressable<Button>().FirstOrDefault(b => b.text == label) ?? (Selectable)Pressable<Toggle>().FirstOrDefault(t => t.text == label);
        Console.WriteLine("> click " + label + (target == null ? " (none to press)" : ""));
        Press(target);
    }

    /// <summary>
    /// Types the text into the shown input field with that name and leaves it, chooses the option with that index on a
    /// dropdown, or sets a slider's value.
    /// </summary>
    static void Type(string name, string text)
    {
        GameObject target = Named(name, "type " + name + "=" + text);
        if (target == null)
        {
            return;
        }
        InputField field = target.GetComponent<InputField>();
        Dropdown dropdown = target.GetComponent<Dropdown>();
        Slider slider = target.GetComponent<Slider>();
        if (field != null)
        {
            field.text = text;
            field.onEndEdit.Invoke(field.text);
        }
        else if (dropdown != null)
        {
            dropdown.value = int.Parse(text);
        }
        else if (slider != null)
        {
            slider.value = float.Parse(text);
        }
    }

    /// <summary>
    /// Touches and lets go of the shown object with that name: its pointer handlers (press, release, click), then its
    /// button or toggle if the player can press it.
    /// </summary>
    static void Tap(string name)
    {
        GameObject target = Named(name, "tap " + name);
        if (target == null)
        {
            return;
        }
        var pointer = new PointerEventData(null) { button = PointerEventData.InputButton.Left, position = target.transform.position, clickCount = 1 };
        foreach (IPointerDownHandler handler in Handlers<IPointerDownHandler>(target))
        {
            handler.OnPointerDown(pointer);
        }
        foreach (IPointerUpHandler handler in Handlers<IPointerUpHandler>(target))
        {
            handler.OnPointerUp(pointer);
        }
        foreach (IPointerClickHandler handler in Handlers<IPointerClickHandler>(target))
        {
            handler.OnPointerClick(pointer);
        }
        Press(Pressable<Selectable>().FirstOrDefault(s => s.gameObject == target));
    }

    /// <summary>The shown object with that name (NAME#k: the k-th of them), printing the input.</summary>
    static GameObject Named(string name, string input)
    {
        int hash = name.LastIndexOf('#');
        int k = hash < 0 ? 1 : int.Parse(name.Substring(hash + 1));
        string bare = hash < 0 ? name : name.Substring(0, hash);
        GameObject target = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(go => go.name == bare).Skip(k - 1).FirstOrDefault();
        Console.WriteLine("> " + input + (target == null ? " (not on screen)" : ""));
        return target;
    }

    /// <summary>The shown widgets of that type the player can press (not switched off).</summary>
    static IEnumerable<T> Pressable<T>() where T : Selectable
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Where(s => s.IsActive() && s.interactable);
    }

    /// <summary>The enabled components of the object that handle that pointer event.</summary>
    static T[] Handlers<T>(GameObject target)
    {
        return target.GetComponents(typeof(MonoBehaviour)).Cast<MonoBehaviour>().Where(c => c.isActiveAndEnabled).OfType<T>().ToArray();
    }

    static void Press(Selectable target)
    {
        if (target is Button)
        {
            ((Button)target).onClick.Invoke();
        }
        else if (target is Toggle)
        {
            ((Toggle)target).isOn = !((Toggle)target).isOn;
        }
    }
}
