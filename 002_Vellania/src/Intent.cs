using System.Collections.Generic;
using Model;

/// <summary>
/// What a scene is opened for: the page to show and named extras. LevelManager fills it before
/// loading the scene; the scene reads it back with Scene.GetIntent().
/// </summary>
public class Intent
{
    public LevelPage page;

    private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

    public Intent(LevelPage page)
    {
        this.page = page;
    }

    public Intent PutExtra(string key, object value)
    {
        extras[key] = value;
        return this;
    }

    public int GetIntExtra(string key, int def)
    {
        return GetExtra(key, def);
    }

    public bool GetBoolExtra(string key, bool def)
    {
        return GetExtra(key, def);
    }

    public T GetExtra<T>(string key, T def)
    {
        object value;
        if (extras.TryGetValue(key, out value) && value is T)
        {
            return (T)value;
        }
        return def;
    }
}
