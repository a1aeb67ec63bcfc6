using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Server addresses and local cache folders. The server base comes from the GAME_SERVER_URL
/// setting. Cache folders lie under the persistent data path and are created on every call,
/// because clearing the cache in the settings deletes them while the game runs and the writers
/// (Encryption.CreateFile) create no folders.
/// </summary>
public static class UrlManager
{
    const string defaultServerUrl = "http://127.0.0.1:8377";

    /// <summary>The server base, without a trailing '/'.</summary>
    public static string GetServerUrl()
    {
        string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        return (string.IsNullOrEmpty(url) ? defaultServerUrl : url).TrimEnd('/');
    }

    /// <summary>commandType starts with '/', e.g. "/Card/ChapterList".</summary>
    public static string GetUrl(string commandType)
    {
        return GetServerUrl() + commandType;
    }

    /// <summary>No trailing separator.</summary>
    public static string GetPersistentDataPath()
    {
        return Application.persistentDataPath.TrimEnd('/');
    }

    /// <summary>A file URL of the folder holding the empty database shipped with the game.</summary>
    public static string GetEnptyDatabasePath()
    {
        return "file://" + Application.streamingAssetsPath.TrimEnd('/');
    }

    /// <summary>The folder (created) with a trailing separator.</summary>
    private static string GetCacheFolder(string name)
    {
        string path = GetPersistentDataPath() + "/" + name + "/";
        Directory.CreateDirectory(path);
        return path;
    }

    public static string GetCardPersistentDataPath(int chapterId)
    {
        return GetCacheFolder("Card/" + chapterId);
    }

    public static string GetCardAudioPersistentDataPath(int chapterId)
    {
        return GetCacheFolder("CardAudio/" + chapterId);
    }

    public static string GetChapterPersistentDataPath()
    {
        return GetCacheFolder("Chapter");
    }

    public static string GetNewsCachePersistentDataPath()
    {
        return GetCacheFolder("News");
    }

    public static string GetAdvertCachePersistentDataPath()
    {
        return GetCacheFolder("Advert");
    }

    public static string GetGoodsCachePersistentDataPath()
    {
        return GetCacheFolder("Goods");
    }

    public static string GetAnimalCachePersistentDataPath()
    {
        return GetCacheFolder("Animal");
    }

    public static string GetAnimalAudioPersistentDataPath()
    {
        return GetCacheFolder("AnimalAudio");
    }

    public static string GetPhotoCachePersistentDataPath()
    {
        return GetCacheFolder("Photo");
    }

    public static string GetCaptureScreenshotPath()
    {
        return GetCacheFolder("Screenshot");
    }

    /// <summary>The web page showing a chapter report, handed to the share services.</summary>
    public static string GetShareChapterReportUrl(string userId, int chapterId)
    {
        return GetUrl(string.Format("/Share/ChapterReport?userId={0}&chapterId={1}", Uri.EscapeDataString(userId ?? string.Empty), chapterId));
    }

    /// <summary>The web page showing a solved card, handed to the share services.</summary>
    public static string GetShareCardAnswerUrl(int cardId, float finishTime, int rate)
    {
        return GetUrl(string.Format(System.Globalization.CultureInfo.InvariantCulture, "/Share/CardAnswer?cardId={0}&finishTime={1}&rate={2}", cardId, finishTime, rate));
    }

    /// <summary>The shared image of a chapter report.</summary>
    public static string GetShareImageUrl(int reportId)
    {
        return GetUrl(string.Format("/Share/ReportImage?reportId={0}", reportId));
    }
}
