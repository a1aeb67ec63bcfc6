using Gif2Textures;
using MiniJson;
using Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class NetworkOperate : MonoBehaviour
{
    private static NetworkOperate _instance;
    /// <summary>
    /// Creates the hosting GameObject on first read. Awake runs inside AddComponent while _instance
    /// is still null, so Awake registers the new component itself, and the assignment here then
    /// stores the same object.
    /// </summary>
    public static NetworkOperate instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("NetworkOperate");
                _instance = go.AddComponent<NetworkOperate>();
                DontDestroyOnLoad(go);
            }

            return _instance;
        }
    }

    private void Awake()
    {
        Debug.Log("NetworkOperate.Awake");
        // Any copy that wakes after the first destroys its own GameObject, so instance keeps
        // pointing at the first one.
        if (_instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public void LoadCardImage(CardDetail card, Action<CardDetail, Texture2D, bool> onLoadCard)
    {
        LoadCardImage(card, false, onLoadCard);
    }

    public void LoadCardBackground(CardDetail card, Action<CardDetail, Texture2D, bool> onLoadCard)
    {
        LoadCardImage(card, true, onLoadCard);
    }

    public void LoadCardAudio(CardDetail card, Action<CardDetail, AudioClip, bool> onLoadCardAudio)
    {
        LoadCardAudioClip(card, onLoadCardAudio);
    }

    /// <summary>
    /// Card fronts and backgrounds share the same per-charterId directory, so the two files are
    /// told apart only by the hashes of their URLs.
    /// </summary>
    private void LoadCardImage(CardDetail card, bool isBackground, Action<CardDetail, Texture2D, bool> onLoadCard)
    {
        DownloadOrLoadCacheImage(isBackground ? card.cardBGImageURL : card.cardImageURL, UrlManager.GetCardPersistentDataPath(card.baseInfo.charterId), card, onLoadCard);
    }

    private void LoadCardAudioClip(CardDetail card, Action<CardDetail, AudioClip, bool> onLoadCardAudio)
    {
        // A card with no audio URL is reported as an error with a null clip, and no request is
        // made.
        if (string.IsNullOrEmpty(card.cardInfoAudioURL))
        {
            if (onLoadCardAudio != null)
            {
                onLoadCardAudio(card, null, true);
            }

            return;
        }

        string url = card.cardInfoAudioURL;
        string path = UrlManager.GetCardAudioPersistentDataPath(card.baseInfo.charterId) + url.GetHashCode() + url.Substring(url.LastIndexOf('.')); //默认是题卡的音频缓存目录.

        //缓存文件处理.
        bool isFileExists = File.Exists(path);
        // With no cached file and downloads not allowed, the callback gets an error and nothing is
        // requested.
        if (!isFileExists) //如果文件不存在.
        {
            if (!GameArchive.canDownload) //并且不允许下载.
            {
                Debug.Log("题卡语音:" + card.baseInfo.charterId + "_" + card.baseInfo.id + ":" + card.baseInfo.name + ". 加载失败.没有本地数据,并且当前网络状态不允许下载.");

                if (onLoadCardAudio != null)
                {
                    onLoadCardAudio(card, null, true);
                }

                return;
            }
        }
        else //文件存在则使用本地文件.
        {
            url = "file://" + path;
        }

        //加载服务器数据.
        StartCoroutine(HttpDownloadAudioClip(url, (audioClip, bytes, isError) =>
        {
            // The clip is stored on the card before the callback runs, even when it is null after
            // an error.
            card.cardInfoAudio = audioClip;
            
            if (onLoadCardAudio != null)
            {
                onLoadCardAudio(card, audioClip, isError);
            }

            // The raw downloaded bytes are written only after a network fetch; a clip that was
            // read from the cache is not written again.
            if (!isError && !isFileExists)
            {
                Encryption.CreateFile(path, bytes);
            }
        }));
    }

    public void LoadChapterCover(Chapter chapter, Action<Chapter, Texture2D, bool> onLoadChapterCover)
    {
        DownloadOrLoadCacheImage(chapter.coverImageURL, UrlManager.GetChapterPersistentDataPath(), chapter, onLoadChapterCover);
    }

    public void LoadPhoto(User user, Action<User, Texture2D, bool> OnLoadPhoto)
    {
        DownloadOrLoadCacheImage(user.avatarUrl, UrlManager.GetPhotoCachePersistentDataPath(), user, OnLoadPhoto);
    }

    public void LoadAnimalAvatar(AnimalInfo animal, Action<AnimalInfo, Texture2D, bool> onLoadAnimalAvatar)
    {
        DownloadOrLoadCacheImage(animal.avatarUrl, UrlManager.GetAnimalCachePersistentDataPath(), animal, onLoadAnimalAvatar);
    }

    public void LoadAnimalAudio(AnimalInfo animal, Action<AnimalInfo, AudioClip, bool> onLoadAnimalAudio)
    {
        LoadAnimalAudioClip(animal, onLoadAnimalAudio);
    }

    /// <summary>
    /// Works like LoadCardAudioClip, but all animal voices are cached in one directory rather than
    /// one per charterId.
    /// </summary>
    private void LoadAnimalAudioClip(AnimalInfo animal, Action<AnimalInfo, AudioClip, bool> onLoadAnimalAudio)
    {
        if (string.IsNullOrEmpty(animal.voiceUrl))
        {
            if (onLoadAnimalAudio != null)
            {
                onLoadAnimalAudio(animal, null, true);
            }

            return;
        }

        string url = animal.voiceUrl;
        string path = UrlManager.GetAnimalAudioPersistentDataPath() + url.GetHashCode() + url.Substring(url.LastIndexOf('.')); //默认是动物介绍语音缓存目录.

        //缓存文件处理.
        bool isFileExists = File.Exists(path);
        // As with card audio, no cache and no download allowed ends after the error callback.
        if (!isFileExists) //如果文件不存在.
        {
            if (!GameArchive.canDownload) //并且不允许下载.
            {
                Debug.Log("动物介绍声音:" + animal.id + "_" + animal.name + ". 加载失败.没有本地数据,并且当前网络状态不允许下载.");

                if (onLoadAnimalAudio != null)
                {
                    onLoadAnimalAudio(animal, null, true);
                }

                return;
            }
        }
        else //文件存在则使用本地文件.
        {
            url = "file://" + path;
        }

        //加载服务器数据.
        StartCoroutine(HttpDownloadAudioClip(url, (audioClip, bytes, isError) =>
        {
            animal.animalInfoAudio = audioClip;
            
            if (onLoadAnimalAudio != null)
            {
                onLoadAnimalAudio(animal, audioClip, isError);
            }

            if (!isError && !isFileExists)
            {
                Encryption.CreateFile(path, bytes);
            }
        }));
    }

    public void LoadNewsImage(NewsInfo news, Action<NewsInfo, Texture2D, bool> onLoadNewsImage)
    {
        DownloadOrLoadCacheImage(news.coverImageUrl, UrlManager.GetNewsCachePersistentDataPath(), news, onLoadNewsImage);
    }

    public void LoadAdvertImage(AdvertInfo advert, Action<AdvertInfo, bool, byte[], bool> onLoadAdvertImage)
    {
        StartCoroutine(_LoadAdvertImage(advert, onLoadAdvertImage));
    }

    /// <summary>
    /// Adverts keep the raw bytes instead of a Texture2D, so GIF data reaches the caller unchanged
    /// along with advert.isGif; the callback receives (advert, isGif, bytes, isError).
    /// </summary>
    private IEnumerator _LoadAdvertImage(AdvertInfo advert, Action<AdvertInfo, bool, byte[], bool> onLoadAdvertImage)
    {
        if (string.IsNullOrEmpty(advert.coverImageUrl))
        {
            if (onLoadAdvertImage != null)
            {
                onLoadAdvertImage(advert, false, null, true);
            }

            yield break;
        }

        string url = advert.coverImageUrl;
        string path = UrlManager.GetAdvertCachePersistentDataPath();

        // The cache name is the URL hash with no extension, inside the shared advert directory.
        bool isFileExists = File.Exists(path + url.GetHashCode());
        bool isGif = advert.isGif;
        if (!isFileExists)
        {
            // No cache and no download allowed: report the error and request nothing.
            if (!GameArchive.canDownload)
            {
                if (onLoadAdvertImage != null)
                {
                    onLoadAdvertImage(advert, isGif, null, true);
                }

                yield break;
            }
        }
        else
        {
            url = "file://" + path + url.GetHashCode();
        }

        WWW www = new WWW(url);
        yield return www;

        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            advert.imageData = www.bytes;
            if (onLoadAdvertImage != null)
            {
                onLoadAdvertImage(advert, isGif, www.bytes, false);
            }

            if (!isFileExists)
            {
                // url is replaced only when the cache file existed, and this write runs only when
                // it did not. Here url is therefore still the original address, and its hash
                // matches the lookup above.
                Encryption.CreateFile(path + url.GetHashCode(), www.bytes);
            }
        }
        else
        {
            Debug.Log("图片加载失败.没有本地数据,并且网络错误." + www.error + "  " + www.url);
            if (onLoadAdvertImage != null)
            {
                onLoadAdvertImage(advert, isGif, null, true);
            }
        }
    }

    public void LoadGoodsImage(GoodsInfo goods, Action<GoodsInfo, Texture2D, bool> onLoadGoodsImage)
    {
        DownloadOrLoadCacheImage(goods.imageUrl, UrlManager.GetGoodsCachePersistentDataPath(), goods, onLoadGoodsImage);
    }

    /// <summary>
    /// Only GET tasks go ahead; any other method ends the coroutine without calling onReceive. The
    /// caller supplies parseHttpReceive, so the same coroutine serves both string and Hashtable
    /// replies.
    /// </summary>
    private IEnumerator HttpGet<T>(HttpTask task, Action<T> onReceive, Action<UnityWebRequest, Action<T>> parseHttpReceive)
    {
        switch (task.httpMethod)
        {
            case HttpMethod.Get:
                string param = HttpUtility.BuildQueryString(task.parameters);
                if (!string.IsNullOrEmpty(param))
                {
                    // The query is appended to task.baseUrl itself, so the task keeps the full URL
                    // after this call; if BuildQueryString returns "page=2", a baseUrl of "/list"
                    // becomes "/list?page=2".
                    task.baseUrl = string.Format("{0}?{1}", task.baseUrl, param);
                }
                    
                break;
            default:
                yield break;
        }

        using (UnityWebRequest http = UnityWebRequest.Get(task.baseUrl))
        {
            AddHeaders(http, task.headers);

            yield return http.SendWebRequest();

            // The parser runs after both success and failure; it is skipped only when no callback
            // was given.
            if (onReceive != null)
            {
                parseHttpReceive(http, onReceive);
            }
        }
    }

    /// <summary>
    /// The POST counterpart sends the parameters as a WWWForm body; a task that is not POST ends
    /// with no callback.
    /// </summary>
    private IEnumerator HttpPost<T>(HttpTask task, Action<T> onReceive, Action<UnityWebRequest, Action<T>> parseHttpReceive)
    {
        switch (task.httpMethod)
        {
            case HttpMethod.Post:
                WWWForm form = HttpUtility.BuildQueryWWWForm(task.parameters);
                using (UnityWebRequest http = UnityWebRequest.Post(task.baseUrl, form))
                {
                    AddHeaders(http, task.headers);

                    yield return http.SendWebRequest();

                    if (onReceive != null)
                    {
                        parseHttpReceive(http, onReceive);
                    }
                }

                break;
            default:
                yield break;
        }
    }

    private void AddHeaders(UnityWebRequest http, Dictionary<string, string> headers)
    {
        // A null header map is allowed and adds nothing.
        if (headers != null)
            foreach (var header in headers)
            {
                http.SetRequestHeader(header.Key, header.Value);
            }
    }

    /// <summary>
    /// The callback type picks the overload. A string callback gets the raw body, or an
    /// ActionResult serialized to JSON on failure. A task whose method is neither GET nor POST
    /// starts nothing.
    /// </summary>
    public void HttpText(HttpTask task, Action<string> onReceive)
    {
        switch (task.httpMethod)
        {
            case HttpMethod.Get:
                StartCoroutine(HttpGet(task, onReceive, ParseHttpReceive));
                break;
            case HttpMethod.Post:
                StartCoroutine(HttpPost(task, onReceive, ParseHttpReceive));
                break;
        }
    }

    /// <summary>
    /// Routes the same way as the string overload, but replies are decoded into a Hashtable.
    /// </summary>
    public void HttpText(HttpTask task, Action<Hashtable> onReceive)
    {
        switch (task.httpMethod)
        {
            case HttpMethod.Get:
                StartCoroutine(HttpGet(task, onReceive, ParseHttpReceive));
                break;
            case HttpMethod.Post:
                StartCoroutine(HttpPost(task, onReceive, ParseHttpReceive));
                break;
        }
    }

    /// <summary>
    /// Fetches the image directly, with no cache lookup and no cache write.
    /// </summary>
    public void HttpDownloadImage(string url, Action<Texture2D, bool> onReceive)
    {
        StartCoroutine(HttpDownloadTexture(url, onReceive));
    }


    /// <summary>
    /// Generic over the item, so each loader gets its own model back with the texture. Cached files
    /// are found as path + url.GetHashCode(), with no extension.
    /// </summary>
    private void DownloadOrLoadCacheImage<T>(string url, string path, T t, Action<T, Texture2D, bool> onReceive)
    {
        if (string.IsNullOrEmpty(url))
        {
            if (onReceive != null)
            {
                onReceive(t, null, true);
            }

            return;
        }

        bool isFileExists = File.Exists(path + url.GetHashCode());
        if (!isFileExists)
        {
            if (!GameArchive.canDownload)
            {
                Debug.Log(url + ". 加载失败.没有本地数据,并且当前网络状态不允许下载.");

                if (onReceive != null)
                {
                    onReceive(t, null, true);
                }

                return;
            }
        }
        else
        {
            url = "file://" + path + url.GetHashCode();
        }

        StartCoroutine(HttpDownloadTexture(url, (texture, isError) =>
        {
            if (onReceive != null)
            {
                onReceive(t, texture, isError);
            }

            // The texture is saved as PNG whatever format was downloaded, and only after a
            // successful network fetch; url is unchanged on that path, so its hash matches the
            // lookup.
            if (!isFileExists && !isError && texture != null)
            {
                Encryption.CreateFile(path + url.GetHashCode(), texture.EncodeToPNG());
            }
        }));
    }
    private IEnumerator HttpDownloadTexture(string url, Action<Texture2D, bool> onReceive)
    {
        using (UnityWebRequest http = UnityWebRequestTexture.GetTexture(url))
        {
            yield return http.SendWebRequest();

            if (onReceive != null)
            {
                ParseHttpReceive(http, onReceive);
            }       
        }
    }

    /// <summary>
    /// Public but returns an IEnumerator, so callers must run it with StartCoroutine.
    /// </summary>
    public IEnumerator HttpDownloadAudioClip(string url, Action<AudioClip, Byte[], bool> onReceive)
    {
        // The type comes from the URL ending: .wav or .WAV gives WAV, and .mp3 or .MP3 gives MPEG.
        // Any other casing, such as .Mp3, or any other extension leaves UNKNOWN.
        AudioType type = AudioType.UNKNOWN;

        if (url.EndsWith(".wav") || url.EndsWith(".WAV"))
        {
            type = AudioType.WAV;
        }
        else if (url.EndsWith(".mp3") || url.EndsWith(".MP3"))
        {
            type = AudioType.MPEG;
        }
        else
        {
            type = AudioType.UNKNOWN;
        }

        using (UnityWebRequest http = UnityWebRequestMultimedia.GetAudioClip(url, type))
        {
            yield return http.SendWebRequest();

            // onReceive is called only when the request reports isDone.
            if (onReceive != null && http.isDone)
            {
                ParseHttpReceive(http, onReceive);
            }
        }
    }

    private void ParseHttpReceive(UnityWebRequest http, Action<string> onReceive)
    {
        // Failures become an ActionResult carrying the HTTP response code and error text,
        // serialized to JSON, so callers parse one string shape for both outcomes.
        if (http.isHttpError || http.isNetworkError)
        {
            ActionResult result = new ActionResult();
            result.state = http.responseCode;
            result.message = http.error;

            onReceive(LitJsonUtils.ToJsonString(result));
        }
        else
        {
            onReceive(http.downloadHandler.text);
        }
    }

    private void ParseHttpReceive(UnityWebRequest http, Action<Hashtable> onReceive)
    {
        if (http.isHttpError || http.isNetworkError)
        {
            ActionResult result = new ActionResult();
            result.state = http.responseCode;
            result.message = http.error;

            onReceive(result.ToHashtable());
        }
        else
        {
            // The successful body is expected to be a JSON object; it is decoded and cast to
            // Hashtable.
            onReceive((Hashtable)MiniJSON.jsonDecode(http.downloadHandler.text));
        }
    }

    private void ParseHttpReceive(UnityWebRequest http, Action<Texture2D, bool> onReceive)
    {
        Texture2D texture = null;
        // A throw from GetContent is caught and reported as an error with a null texture.
        try
        {
            texture = DownloadHandlerTexture.GetContent(http);
        }
        catch (Exception ex)
        {
            Debug.Log("ParseHttpReceive:Exception: " + ex);
            onReceive(null, true);
            return;
        }
        
        bool isError = http.isHttpError || http.isNetworkError;
        // On an HTTP or network error, any decoded texture is dropped and null is passed instead.
        onReceive(isError ? null : texture, isError);
    }

    private void ParseHttpReceive(UnityWebRequest http, Action<AudioClip , byte[], bool> onReceive)
    {
        if (http.isHttpError || http.isNetworkError)
        {
            onReceive(null, null, true);
        }
        else
        {
            // Success passes both the decoded clip and its raw bytes; the loaders write those
            // bytes to the cache.
            onReceive(DownloadHandlerAudioClip.GetContent(http), http.downloadHandler.data, false);
        }
    }

    ///****************************Vellania*******************************/
    public void HttpVellania(HttpTask task, Action<Hashtable> onReceive)
    {
        // Only GET is sent; a POST task logs an error and its callback never runs.
        switch (task.httpMethod)
        {
            case HttpMethod.Get:
                StartCoroutine(HttpGet(task, onReceive, ParseVellaniaHttpReceive));
                break;
            case HttpMethod.Post:
                Debug.LogError("Not have post method.");
                break;
        }
    }

    /// <summary>
    /// Normalizes a reply into ret and msg keys. Status is removed and mapped 200 to 0 and 400 to
    /// 1, while other codes pass through. Msg, then Message, is moved into msg, so Message wins
    /// when both are present. For example, {"Status":400,"Msg":"bad","data":[]} becomes data plus
    /// ret 1 and msg "bad".
    /// </summary>
    public static void ParseVellaniaHttpReceive(string jsonString, Action<Hashtable> onReceive)
    {
        Hashtable hashtable = (Hashtable)MiniJSON.jsonDecode(jsonString);
        if (hashtable != null)
        {
            // A missing Status reads as null, which Convert.ToInt32 turns into 0, so ret ends up
            // 0, the same as for 200.
            int status = Convert.ToInt32(hashtable["Status"]);
            hashtable.Remove("Status");

            string message = string.Empty;
            if (hashtable.ContainsKey("Msg"))
            {
                message = Convert.ToString(hashtable["Msg"]);
                hashtable.Remove("Msg");
            }
            if (hashtable.ContainsKey("Message"))
            {
                message = Convert.ToString(hashtable["Message"]);
                hashtable.Remove("Message");
            }

            if (status == 200) { status = 0; }
            if (status == 400) { status = 1; }

            if (hashtable.ContainsKey("ret"))
            {
                hashtable["ret"] = status;
            }
            else
            {
                hashtable.Add("ret", status);
            }

            if (hashtable.ContainsKey("msg"))
            {
                hashtable["msg"] = message;
            }
            else
            {
                hashtable.Add("msg", message);
            }
            onReceive(hashtable);
        }
        else
        {
            // When the text does not decode into an object, the callback gets state -1 and a fixed
            // message.
            ActionResult result = new ActionResult();
            result.state = -1;
            result.message = "服务端错误";

            onReceive(result.ToHashtable());
        }
    }

    private void ParseVellaniaHttpReceive(UnityWebRequest http, Action<Hashtable> onReceive)
    {
        // Transport failures skip the Status mapping and use the response code directly as state.
        if (http.isHttpError || http.isNetworkError)
        {
            ActionResult result = new ActionResult();
            result.state = http.responseCode;
            result.message = http.error;

            onReceive(result.ToHashtable());
        }
        else
        {
            NetworkOperate.ParseVellaniaHttpReceive(http.downloadHandler.text, onReceive);
        }
    }
}
