/*
 * Keeps the game's local client state in Unity PlayerPrefs behind static methods: account records,
 * first-run and tutorial flags, download settings, the play-time limit, island data, per-island
 * first-entry flags, an event level, an authorized user, guidance bits, daily prompts, audio
 * settings and VIP-expiry prompts. Most groups keep a static field that is filled from PlayerPrefs
 * on first read, either by decoding JSON text with MiniJSON (and JsonUtils for model objects) or
 * by falling back to defaults. Later reads return that field. Changes to a returned object reach
 * storage only when the matching save or set method runs. Logout resets the account-bound groups
 * together.
 */
using Model;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class GameArchive
{
    /// <summary>
    /// Resets the account-bound data. The user and game user records are replaced by empty objects
    /// and their entries blanked. The three daily verification prompts and the VIP-expiry record
    /// return to their initial state, and the tutorial and alias flags are cleared. The guest id,
    /// islands, audio, download and play-time data are left as they are.
    /// </summary>
    public static void Logout()
    {
        CleanUser();
        CleanGameUser();
        CleanGuestVerified();
        CleanPhoneVerified();
        CleanCredentialVerified();
        CleanVipTime();

        SetFirstLearnFinished(false);

        SetAlias(false);
    }

    /// <summary>
    /// Reads the id through GetUser, which loads the stored record on its first call.
    /// </summary>
    public static bool IsLogin()
    {
        return !string.IsNullOrEmpty(GetUserId());
    }

    /// <summary>
    /// The flag is stored inverted. A value of 0, which is also the default for a missing key,
    /// means first install, so a new device reports true until SetFirstInstal(false) writes 1.
    /// </summary>
    public static bool IsFirstInstal()
    {
        return PlayerPrefs.GetInt(key_firstInstal, 0) == 0;
    }

    public static void SetFirstInstal(bool isFirstInstal)
    {
        PlayerPrefs.SetInt(key_firstInstal, isFirstInstal ? 0 : 1);
    }

    /// <summary>
    /// Any positive stored value counts as finished. A missing key reads as 0, so this is false
    /// until SetFirstLearnFinished(true) runs.
    /// </summary>
    public static bool IsFirstLearnFinished()
    {
        return PlayerPrefs.GetInt(key_firstLearnFinished, 0) > 0;
    }

    public static void SetFirstLearnFinished(bool isFirstLearnFinished)
    {
        PlayerPrefs.SetInt(key_firstLearnFinished, isFirstLearnFinished ? 1 : 0);
    }

    private const string key_firstInstal = "FirstInstall";
    private const string key_firstLearnFinished = "FirstLearnFinished";

    private const string key_guest = "Guest";
    private static string _guestId = null;
    /// <summary>
    /// A null field means the value has not been read yet. A missing key loads as an empty string,
    /// which is not null, so PlayerPrefs is read at most once per process unless SaveGuestId
    /// replaces the value.
    /// </summary>
    public static string GetGuestId()
    {
        if (_guestId == null)
        {
            _guestId = PlayerPrefs.GetString(key_guest, string.Empty);
        }
        return _guestId;
    }

    /// <summary>
    /// Updates the cache and storage together, so GetGuestId never returns a value older than the
    /// last save.
    /// </summary>
    public static void SaveGuestId(string guestId)
    {
        _guestId = guestId;
        PlayerPrefs.SetString(key_guest, guestId);
    }

    /// <summary>
    /// Clearing stores an empty string rather than deleting the key, and GetGuestId returns that
    /// empty string as-is.
    /// </summary>
    public static void ClearGuestId()
    {
        SaveGuestId(string.Empty);
    }

    private const string key_person = "PersonInfo";
    private static Model.User _user = null;
    public static string GetUserId()
    {
        return GetUser().id;
    }

    /// <summary>
    /// Loads once per process. A missing or empty entry yields a new Model.User, which is cached.
    /// Otherwise the stored JSON text is decoded into a Hashtable and turned into a User by
    /// JsonUtils.ParseUser. The caller gets the cached instance, so edits to it are seen by later
    /// calls but reach PlayerPrefs only through SaveUser.
    /// </summary>
    public static Model.User GetUser()
    {
        if (_user == null)
        {
            string cache = PlayerPrefs.GetString(key_person, string.Empty);
            if (string.IsNullOrEmpty(cache))
            {
                _user = new Model.User();
            }
            else
            {
                _user = JsonUtils.ParseUser((Hashtable)MiniJson.MiniJSON.jsonDecode(cache));
            }
        }
        return _user;
    }

    /// <summary>
    /// With no argument, writes the cached user, loading it first through GetUser if nothing was
    /// cached. With an argument, that user replaces the cache before it is written.
    /// </summary>
    public static void SaveUser(Model.User user = null)
    {
        if (user != null)
        {
            _user = user;
        }
        PlayerPrefs.SetString(key_person, JsonUtils.ToJsonString(GetUser()));
    }

    /// <summary>
    /// Blanks the stored entry and puts a new empty user in the cache, returning it so callers can
    /// fill it. A blank entry loads back as a new User on the next read.
    /// </summary>
    public static Model.User CleanUser()
    {
        PlayerPrefs.SetString(key_person, string.Empty);
        _user = new Model.User();
        return _user;
    }

    private const string key_player = "PlayerInfo";
    private static Model.GameUser _player = null;
    /// <summary>
    /// Uses the same load-once pattern as the user record, under its own key, with
    /// JsonUtils.ParseGameUser.
    /// </summary>
    public static Model.GameUser GetGameUser()
    {
        if (_player == null)
        {
            string cache = PlayerPrefs.GetString(key_player, string.Empty);
            if (string.IsNullOrEmpty(cache))
            {
                _player = new Model.GameUser();
            }
            else
            {
                _player = JsonUtils.ParseGameUser((Hashtable)MiniJson.MiniJSON.jsonDecode(cache));
            }
        }
        return _player;
    }

    /// <summary>
    /// With no argument, re-saves the cached game user. With an argument, that game user replaces
    /// the cache first.
    /// </summary>
    public static void SaveGameUser(Model.GameUser player = null)
    {
        if (player != null)
        {
            _player = player;
        }
        PlayerPrefs.SetString(key_player, JsonUtils.ToJsonString(GetGameUser()));
    }

    /// <summary>
    /// Blanks storage and caches a new empty game user.
    /// </summary>
    public static Model.GameUser CleanGameUser()
    {
        PlayerPrefs.SetString(key_player, string.Empty);
        _player = new Model.GameUser();
        return _player;
    }

    private const string key_setAlias = "Alias";
    public static bool IsSetAlias()
    {
        // Only a stored value of exactly 1 counts as set. The default 0, and any other value,
        // reads as false.
        return PlayerPrefs.GetInt(key_setAlias, 0) == 1;
    }

    public static void SetAlias(bool isSetAlias)
    {
        PlayerPrefs.SetInt(key_setAlias, isSetAlias ? 1 : 0);
    }

    /// <summary>
    /// isOtherSettingLoad guards these three settings fields. LoadOtherSettings fills all three
    /// together, and SaveOtherSettings writes all three together.
    /// </summary>
    private static bool isWifiAutoDownload = false;
    private static bool useLocalData = false;
    private static bool ignoreNetwork = false;
    private static bool isOtherSettingLoad = false;
    private const string key_autoDownload = "AutoDownload";
    /// <summary>
    /// True when useLocalData is off. When it is on, downloading is allowed only if Wi-Fi auto
    /// download is enabled and Unity reports reachability over a local-area network. For example,
    /// useLocalData true and isWifiAutoDownload true, while on carrier data, gives false. The
    /// settings are loaded first, so the fields hold the stored values.
    /// </summary>
    public static bool canDownload
    {
        get
        {
            LoadOtherSettings();
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                return !useLocalData || (isWifiAutoDownload && Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork);
            }
            else
            {
                return !useLocalData || (isWifiAutoDownload && Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork);
            }
        }
    }

    public static bool IsWifiAutoDownload()
    {
        LoadOtherSettings();
        return isWifiAutoDownload;
    }

    /// <summary>
    /// Writes all three settings fields, not only this one. If no load has run yet, useLocalData
    /// and ignoreNetwork are written with their false initial values, and the next
    /// LoadOtherSettings reads that record.
    /// </summary>
    public static void SetWifiAutoDownload(bool autoDownload)
    {
        isWifiAutoDownload = autoDownload;
        SaveOtherSettings();
    }

    /// <summary>
    /// Encodes the three flags as one JSON object, using the same names that LoadOtherSettings
    /// reads.
    /// </summary>
    public static void SaveOtherSettings()
    {
        Hashtable table = new Hashtable();
        table.Add("isWifiAutoDownload", isWifiAutoDownload);
        table.Add("useLocalData", useLocalData);
        table.Add("ignoreNetwork", ignoreNetwork);
        PlayerPrefs.SetString(key_autoDownload, MiniJson.MiniJSON.jsonEncode(table));
    }

    /// <summary>
    /// isForceLoad clears the loaded flag, so stored values are read again and replace any unsaved
    /// changes in the fields. A missing entry gives the defaults: Wi-Fi auto download on, the other
    /// two off. A stored object that lacks a name gives false for it, because the Hashtable returns
    /// null and Convert.ToBoolean turns null into false.
    /// </summary>
    private static void LoadOtherSettings(bool isForceLoad = false)
    {
        if (isForceLoad)
        {
            isOtherSettingLoad = false;
        }

        if (!isOtherSettingLoad)
        {
            string cache = PlayerPrefs.GetString(key_autoDownload, string.Empty);
            if (!string.IsNullOrEmpty(cache))
            {
                Hashtable table = MiniJson.MiniJSON.jsonDecode(cache) as Hashtable;
                isWifiAutoDownload = Convert.ToBoolean(table["isWifiAutoDownload"]);
                useLocalData = Convert.ToBoolean(table["useLocalData"]);
                ignoreNetwork = Convert.ToBoolean(table["ignoreNetwork"]);
            }
            else
            {
                isWifiAutoDownload = true;
                useLocalData = false;
                ignoreNetwork = false;
            }

            // The flag is set only after the fields are assigned. If decoding throws, it stays
            // false and the next call tries again.
            isOtherSettingLoad = true;
        }
    }

    /// <summary>
    /// healthGameTime is the play allowance compared with GameData.currentPlayTime.
    /// tempHealthGameTime is stored alongside it and is zeroed whenever the allowance is set.
    /// isLoadHealthGame makes LoadHealthGameData read storage once unless the load is forced.
    /// </summary>
    private static int healthGameTime = 0;
    private static int tempHealthGameTime = 0;
    private static bool isLoadHealthGame = false;
    private const string key_healthGameSystem = "HealthGameSystem";

    public static int GetHealthGameTime()
    {
        LoadHealthGameData();
        return healthGameTime;
    }

    public static void SetHealthGameTime(int time)
    {
        // Clearing the temporary value here means a new allowance always starts with
        // tempHealthGameTime at 0 in storage.
        healthGameTime = time;
        tempHealthGameTime = 0;
        SaveHealthGameData();
    }

    public static int GetTempHealthGameTime()
    {
        LoadHealthGameData();
        return tempHealthGameTime;
    }

    public static void SetTempHealthGameTime(int time)
    {
        tempHealthGameTime = time;
        SaveHealthGameData();
    }

    /// <summary>
    /// Returns true while play time stays within the allowance; equal values still pass, because
    /// only a strictly larger play time triggers rest. Past the allowance, the method marks rest
    /// time in GameData and returns false. If showUI is set, it first shows an alert with the
    /// remaining rest and passes GotoRestTimeScene as a callback.
    /// </summary>
    public static bool CheckHealthTime(bool showUI = true)
    {
        if (GetHealthGameTime() < GameData.currentPlayTime)
        {
            GameData.isRestTime = true;
            Debug.Log("currentPlayTime:" + GameData.currentPlayTime + "  currentRestTime:" + GameData.currentRestTime + "  restTime:" + (GameData.restTime - GameData.currentRestTime));
            if (showUI)
            {
                // The rest counters are in seconds. For example, restTime 600 and currentRestTime
                // 90 leave 510 s, and 510 / 60 = 8.5, which rounds up to 9 minutes.
                int restMinute = Mathf.CeilToInt((GameData.restTime - GameData.currentRestTime) / 60f);
                PublicUIManager.instance.ShowAlert(string.Empty, string.Format("您已经玩了很长时间了，\n\n先休息{0}分钟吧！", restMinute), true, false, GotoRestTimeScene, null, "确定", "取消");
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Leaves StartMenu alone if it is already the active scene; otherwise it asks LevelManager to
    /// go there.
    /// </summary>
    private static void GotoRestTimeScene()
    {
        if (!SceneManager.GetActiveScene().name.Equals("StartMenu"))
        {
            LevelManager.GotoStartMenu();
        }
    }

    /// <summary>
    /// Zeroes both counters and clears the rest flag, which ends any rest period.
    /// </summary>
    public static void InitRestTime()
    {
        GameData.currentPlayTime = 0;
        GameData.currentRestTime = 0;
        GameData.isRestTime = false;
    }

    /// <summary>
    /// Restores the allowance and counters once per process, or again when isForceLoad is true.
    /// Time since the last save is added to the rest counter, so time with the game closed counts
    /// as rest. The allowance is then brought within the GameData bounds.
    /// </summary>
    public static void LoadHealthGameData(bool isForceLoad = false)
    {
        if (isForceLoad)
        {
            isLoadHealthGame = false;
        }

        if (!isLoadHealthGame)
        {
            // The flag is set before reading. A decode or conversion failure is therefore not
            // retried by later calls until a forced load.
            isLoadHealthGame = true;

            string cache = PlayerPrefs.GetString(key_healthGameSystem, string.Empty);
            if (!string.IsNullOrEmpty(cache))
            {
                Hashtable table = MiniJson.MiniJSON.jsonDecode(cache) as Hashtable;
                healthGameTime = Convert.ToInt32(table["healthGameTime"]);
                tempHealthGameTime = Convert.ToInt32(table["tempHealthGameTime"]);
                DateTime prevGameTime = Convert.ToDateTime(table["prevGameTime"]);
                GameData.currentPlayTime = Convert.ToSingle(table["prevPlayTime"]);
                GameData.currentRestTime = Convert.ToSingle(table["prevRestTime"]);

                // For example, a saved prevRestTime of 100 with the game reopened 400 s later
                // gives 500. With restTime 300 this is over the limit, so InitRestTime zeroes both
                // play and rest. A clock moved backwards gives a negative difference, which lowers
                // the counter.
                GameData.currentRestTime += Convert.ToSingle((DateTime.UtcNow - prevGameTime).TotalSeconds);
                if (GameData.currentRestTime > GameData.restTime)
                {
                    // 休息时间已过
                    InitRestTime();
                }

                // Below the minimum, the allowance returns to the default rather than to the
                // minimum. Above the maximum, it is capped at the maximum.
                if (healthGameTime < GameData.defMinHealthGameTime)
                {
                    healthGameTime = GameData.defHealthGameTime;
                }

                if (healthGameTime > GameData.defMaxHealthGameTime)
                {
                    healthGameTime = GameData.defMaxHealthGameTime;
                }

            }
            else
            {
                // With no stored record, the allowance is the default and the counters start at
                // zero.
                healthGameTime = GameData.defHealthGameTime;
                tempHealthGameTime = 0;
                InitRestTime();
            }
        }
    }

    /// <summary>
    /// Stores the UTC time of the call with the counters, so the next LoadHealthGameData can add
    /// the elapsed time to the rest counter.
    /// </summary>
    public static void SaveHealthGameData()
    {
        Hashtable table = new Hashtable();
        table.Add("prevGameTime", DateTime.UtcNow.ToString());
        table.Add("prevPlayTime", GameData.currentPlayTime);
        table.Add("prevRestTime", GameData.currentRestTime);
        table.Add("tempHealthGameTime", tempHealthGameTime);
        table.Add("healthGameTime", healthGameTime);
        PlayerPrefs.SetString(key_healthGameSystem, MiniJson.MiniJSON.jsonEncode(table));
    }

    /// <summary>
    /// Each island has its own key and cache field, and null means not yet read.
    /// </summary>
    private const string key_iceland = "Iceland";
    private static Model.Island _ice = null;
    private const string key_woodland = "Woodland";
    private static Model.Island _wood = null;
    private const string key_fireland = "Fireland";
    private static Model.Island _fire = null;

    /// <summary>
    /// Routes each island to its setter by id, so each accepted island is cached and written at
    /// once. Ids other than the three handled types are skipped.
    /// </summary>
    public static void SaveIslands(Model.Island[] array)
    {
        foreach (var island in array)
        {
            switch (island.id)
            {
                case IslandType.Ice:
                    SetIceland(island);
                    break;
                case IslandType.Wood:
                    SetWoodland(island);
                    break;
                case IslandType.Fire:
                    SetFireland(island);
                    break;
            }
        }
    }

    /// <summary>
    /// Any other type gets a new island that is neither cached nor stored. Its type field is set
    /// from the enum value and it is marked not bought, whereas the cached islands are identified
    /// by id.
    /// </summary>
    public static Model.Island GetIsland(IslandType type)
    {
        switch (type)
        {
            case IslandType.Ice:
                return GetIceland();
            case IslandType.Wood:
                return GetWoodland();
            case IslandType.Fire:
                return GetFireland();
            default:
                return new Model.Island() { type = (int)type, isBuyed = false };
        }
    }

    /// <summary>
    /// Without a stored record, a default not-bought island with its id and display name is created
    /// and cached. It is written only when SetIceland or SaveIceland runs.
    /// </summary>
    public static Model.Island GetIceland()
    {
        if (_ice == null)
        {
            string cache = PlayerPrefs.GetString(key_iceland, string.Empty);
            if (string.IsNullOrEmpty(cache))
            {
                _ice = new Model.Island();
                _ice.id = IslandType.Ice;
                _ice.name = "冰妖岛";
                _ice.isBuyed = false;
            }
            else
            {
                _ice = JsonUtils.ParseIsland((Hashtable)MiniJson.MiniJSON.jsonDecode(cache));
            }
        }
        return _ice;
    }

    /// <summary>
    /// An island whose id is not Ice is ignored without error, so this slot holds only an ice
    /// island.
    /// </summary>
    public static void SetIceland(Model.Island ice)
    {
        if (ice.id == IslandType.Ice)
        {
            _ice = ice;
            SaveIceland();
        }
    }

    /// <summary>
    /// Does nothing until the ice island has been read or set, which leaves any stored record
    /// untouched.
    /// </summary>
    public static void SaveIceland()
    {
        if (_ice != null)
        {
            PlayerPrefs.SetString(key_iceland, JsonUtils.ToJsonString(_ice));
        }
    }

    /// <summary>
    /// Uses the same pattern as the ice island, with the wood key and id.
    /// </summary>
    public static Model.Island GetWoodland()
    {
        if (_wood == null)
        {
            string cache = PlayerPrefs.GetString(key_woodland, string.Empty);
            if (string.IsNullOrEmpty(cache))
            {
                _wood = new Model.Island();
                _wood.id = IslandType.Wood;
                _wood.name = "木妖岛";
                _wood.isBuyed = false;
            }
            else
            {
                _wood = JsonUtils.ParseIsland((Hashtable)MiniJson.MiniJSON.jsonDecode(cache));
            }
        }
        return _wood;
    }

    public static void SetWoodland(Model.Island wood)
    {
        if (wood.id == IslandType.Wood)
        {
            _wood = wood;
            SaveWoodland();
        }
    }

    public static void SaveWoodland()
    {
        if (_wood != null)
        {
            PlayerPrefs.SetString(key_woodland, JsonUtils.ToJsonString(_wood));
        }
    }

    /// <summary>
    /// Uses the same pattern as the ice island, with the fire key and id.
    /// </summary>
    public static Model.Island GetFireland()
    {
        if (_fire == null)
        {
            string cache = PlayerPrefs.GetString(key_fireland, string.Empty);
            if (string.IsNullOrEmpty(cache))
            {
                _fire = new Model.Island();
                _fire.id = IslandType.Fire;
                _fire.name = "火妖岛";
                _fire.isBuyed = false;
            }
            else
            {
                _fire = JsonUtils.ParseIsland((Hashtable)MiniJson.MiniJSON.jsonDecode(cache));
            }
        }
        return _fire;
    }

    public static void SetFireland(Model.Island fire)
    {
        if (fire.id == IslandType.Fire)
        {
            _fire = fire;
            SaveFireland();
        }
    }

    public static void SaveFireland()
    {
        if (_fire != null)
        {
            PlayerPrefs.SetString(key_fireland, JsonUtils.ToJsonString(_fire));
        }
    }

    private const string key_firstEnterLand = "FirstEnterLand";
    /// <summary>
    /// Maps each island enum name to a boolean first-entry flag. The table is loaded lazily and
    /// saved whole after every change.
    /// </summary>
    private static Hashtable firstEnterLand;

    /// <summary>
    /// Reads only while the table is null, and a missing entry yields an empty table.
    /// </summary>
    public static void LoadFirstEnterLand()
    {
        if (firstEnterLand == null)
        {
            string cache = PlayerPrefs.GetString(key_firstEnterLand, string.Empty);
            if (!string.IsNullOrEmpty(cache))
            {
                firstEnterLand = MiniJson.MiniJSON.jsonDecode(cache) as Hashtable;
            }
            else
            {
                firstEnterLand = new Hashtable();
            }
        }
    }

    public static void SaveFirstEnterLand()
    {
        if (firstEnterLand != null)
        {
            PlayerPrefs.SetString(key_firstEnterLand, MiniJson.MiniJSON.jsonEncode(firstEnterLand));
        }
    }

    /// <summary>
    /// An island with no entry counts as a first entry, so this returns true until
    /// SetFirstEnterLand stores false for it. Keys are enum names, so a renamed IslandType member
    /// no longer finds its stored flag.
    /// </summary>
    public static bool IsFirstEnterLand(IslandType type)
    {
        if (firstEnterLand == null)
        {
            LoadFirstEnterLand();
        }

        string key = type.ToString();
        if (firstEnterLand.ContainsKey(key))
        {
            return Convert.ToBoolean(firstEnterLand[key]);
        }
        return true;
    }

    /// <summary>
    /// Adds or replaces the island's flag, then writes the full table each time.
    /// </summary>
    public static void SetFirstEnterLand(IslandType type, bool isFirstEnter)
    {
        if (firstEnterLand == null)
        {
            LoadFirstEnterLand();
        }

        string key = type.ToString();
        if (firstEnterLand.ContainsKey(key))
        {
            firstEnterLand[key] = isFirstEnter;
        }
        else
        {
            firstEnterLand.Add(key, isFirstEnter);
        }

        SaveFirstEnterLand();
    }

    private const string key_2017NewYearLevel = "2017newYearLevel";
    private static ChapterEvent _newYear2017Level = null;
    /// <summary>
    /// Uses the same load-once pattern as the user record, with dedicated JsonUtils parse and
    /// encode helpers for ChapterEvent.
    /// </summary>
    public static ChapterEvent Get2017NewYearLevel()
    {
        if (_newYear2017Level == null)
        {
            string cache = PlayerPrefs.GetString(key_2017NewYearLevel, string.Empty);
            if (string.IsNullOrEmpty(cache))
            {
                _newYear2017Level = new ChapterEvent();
            }
            else
            {
                _newYear2017Level = JsonUtils.ParseNewYear2017Level((Hashtable)MiniJson.MiniJSON.jsonDecode(cache));
            }
        }
        return _newYear2017Level;
    }

    /// <summary>
    /// With no argument, re-saves the cached level, loading it first if needed.
    /// </summary>
    public static void Set2017NewYearLevel(ChapterEvent level = null)
    {
        if (level != null)
        {
            _newYear2017Level = level;
        }
        PlayerPrefs.SetString(key_2017NewYearLevel, JsonUtils.ToJsonStringFromNewYear2017Level(Get2017NewYearLevel()));
    }

    /// <summary>
    /// Sets the flag on the cached level and saves it in one step.
    /// </summary>
    public static void SetLoad2017NewYearCards()
    {
        Get2017NewYearLevel().isLoadCard = true;
        Set2017NewYearLevel();
    }

    /// <summary>
    /// Resets both the cache and storage, and a blank entry loads back as a new ChapterEvent.
    /// </summary>
    public static void Clean2017NewYearLevel()
    {
        _newYear2017Level = new ChapterEvent();
        PlayerPrefs.SetString(key_2017NewYearLevel, string.Empty);
    }

    private const string key_aiShangXueAuthorize = "AiShangXueAuthorize";
    private static VellaniaUser _aiShangXueAuthorizeUser = null;
    /// <summary>
    /// Uses the same load-once pattern as the user record, for a VellaniaUser under its own key.
    /// </summary>
    public static VellaniaUser GetAiShangXueAuthorizeUser()
    {
        if (_aiShangXueAuthorizeUser == null)
        {
            string cache = PlayerPrefs.GetString(key_aiShangXueAuthorize, string.Empty);
            if (string.IsNullOrEmpty(cache))
            {
                _aiShangXueAuthorizeUser = new VellaniaUser();
            }
            else
            {
                _aiShangXueAuthorizeUser = JsonUtils.ParseVellaniaUser((Hashtable)MiniJson.MiniJSON.jsonDecode(cache));
            }
        }
        return _aiShangXueAuthorizeUser;
    }

    /// <summary>
    /// With no argument, re-saves the cached value, loading it first if needed.
    /// </summary>
    public static void SetAiShangXueAuthorizeUser(VellaniaUser vellaniaUser = null)
    {
        if (vellaniaUser != null)
        {
            _aiShangXueAuthorizeUser = vellaniaUser;
        }
        PlayerPrefs.SetString(key_aiShangXueAuthorize, JsonUtils.ToJsonString(GetAiShangXueAuthorizeUser()));
    }

    public static void CleanAiShangXueAuthorizeUser()
    {
        _aiShangXueAuthorizeUser = new VellaniaUser();
        PlayerPrefs.SetString(key_aiShangXueAuthorize, string.Empty);
    }

    private const string key_guidance = "Guidance";
    /// <summary>
    /// Holds a bitmask of enabled guidance per card type, where -1 means not read yet. The default
    /// 1 + 2 + 4 = 7 enables the lowest three bits.
    /// </summary>
    private static int _guidance = -1;
    /// <summary>
    /// True when any bit of the type's integer value is set in the mask. For example, with mask 5,
    /// a value of 2 gives 5 &amp; 2 = 0, so false, while a value of 4 gives true. A type whose
    /// value is 0 always reads false.
    /// </summary>
    public static bool IsUseGuidance(CardType type)
    {
        if (_guidance < 0)
        {
            _guidance = PlayerPrefs.GetInt(key_guidance, 1 + 2 + 4);
        }
        return (_guidance & (int)type) != 0;
    }

    /// <summary>
    /// Sets or clears the type's bits and stores the whole mask. For example, mask 7 with value 2
    /// and use false gives 7 &amp; ~2 = 5.
    /// </summary>
    public static void SetUseGuidance(CardType type, bool use)
    {
        if (_guidance < 0)
        {
            _guidance = PlayerPrefs.GetInt(key_guidance, 1 + 2 + 4);
        }

        int value = (int)type;
        if (use)
        {
            _guidance |= value;
        }
        else
        {
            _guidance &= ~value;
        }
        PlayerPrefs.SetInt(key_guidance, _guidance);
    }

    private const string key_phoneAlert = "PhoneAlert";
    /// <summary>
    /// Each prompt field caches the day of year, from 1 to 366, for which that prompt was last
    /// recorded; -1 means not read.
    /// </summary>
    private static int _phoneAlert = -1;

    private const string key_credentialAlert = "CredentialAlert";
    private static int _credentialAlert = -1;

    private const string key_guestAlert = "GuestAlert";
    private static int _guestAlert = -1;

    /// <summary>
    /// True unless the stored day of year equals the given date's; only the day number is compared,
    /// not the year. A missing key loads as 0, which matches no day, so the first check is true.
    /// </summary>
    public static bool IsNeedPhoneVerifiedAlert(DateTime date)
    {
        if (_phoneAlert < 0)
        {
            _phoneAlert = PlayerPrefs.GetInt(key_phoneAlert, 0);
        }

        return date.DayOfYear != _phoneAlert;
    }

    /// <summary>
    /// Writes only when the day changes, so repeated calls on the same day cause no PlayerPrefs
    /// write.
    /// </summary>
    public static void SetPhoneVerifiedDate(DateTime date)
    {
        if (_phoneAlert != date.DayOfYear)
        {
            _phoneAlert = date.DayOfYear;
            PlayerPrefs.SetInt(key_phoneAlert, _phoneAlert);
        }
    }

    /// <summary>
    /// Stores -1 as well as caching it. Because -1 is below zero, the next check rereads
    /// PlayerPrefs, gets -1 again, and reports the prompt as needed on any day.
    /// </summary>
    public static void CleanPhoneVerified()
    {
        _phoneAlert = -1;
        PlayerPrefs.SetInt(key_phoneAlert, _phoneAlert);
    }

    /// <summary>
    /// Follows the same day-of-year rule as the phone prompt, with its own key.
    /// </summary>
    public static bool IsNeedCredentialVerifiedAlert(DateTime date)
    {
        if (_credentialAlert < 0)
        {
            _credentialAlert = PlayerPrefs.GetInt(key_credentialAlert, 0);
        }

        return date.DayOfYear != _credentialAlert;
    }

    public static void SetCredentialVerifiedDate(DateTime date)
    {
        if (_credentialAlert != date.DayOfYear)
        {
            _credentialAlert = date.DayOfYear;
            PlayerPrefs.SetInt(key_credentialAlert, _credentialAlert);
        }
    }

    public static void CleanCredentialVerified()
    {
        _credentialAlert = -1;
        PlayerPrefs.SetInt(key_credentialAlert, _credentialAlert);
    }

    /// <summary>
    /// Follows the same day-of-year rule as the phone prompt, with its own key.
    /// </summary>
    public static bool IsNeedGuestVerifiedAlert(DateTime date)
    {
        if (_guestAlert < 0)
        {
            _guestAlert = PlayerPrefs.GetInt(key_guestAlert, 0);
        }

        return date.DayOfYear != _guestAlert;
    }

    public static void SetGuestVerifiedDate(DateTime date)
    {
        if (_guestAlert != date.DayOfYear)
        {
            _guestAlert = date.DayOfYear;
            PlayerPrefs.SetInt(key_guestAlert, _guestAlert);
        }
    }

    public static void CleanGuestVerified()
    {
        _guestAlert = -1;
        PlayerPrefs.SetInt(key_guestAlert, _guestAlert);
    }

    private const string key_audio = "Audio";
    private static bool _musicMute = false;
    private static bool _soundMute = false;
    /// <summary>
    /// A negative _bgmSettingVolume serves as the not-loaded marker for all four audio fields.
    /// </summary>
    private static float _bgmSettingVolume = -1;
    private static float _soundSettingVolume = -1;
    /// <summary>
    /// Reads only while the music volume is negative. The stored object holds both mute flags and
    /// both volumes; the defaults are unmuted with 0.5 volumes.
    /// </summary>
    public static void LoadAudioSetting()
    {
        if (_bgmSettingVolume < 0)
        {
            string cache = PlayerPrefs.GetString(key_audio, string.Empty);
            if (!string.IsNullOrEmpty(cache))
            {
                Hashtable table = MiniJson.MiniJSON.jsonDecode(cache) as Hashtable;
                _musicMute = Convert.ToBoolean(table["musicMute"]);
                _soundMute = Convert.ToBoolean(table["soundMute"]);
                _bgmSettingVolume = Convert.ToSingle(table["bgmVolume"]);
                _soundSettingVolume = Convert.ToSingle(table["soundVolume"]);
            }
            else
            {
                _musicMute = false;
                _soundMute = false;
                _bgmSettingVolume = 0.5f;
                _soundSettingVolume = 0.5f;
            }
        }
    }

    public static bool GetMusicMute()
    {
        LoadAudioSetting();
        return _musicMute;
    }

    public static bool GetSoundMute()
    {
        LoadAudioSetting();
        return _soundMute;
    }

    public static float GetBgmVolume()
    {
        LoadAudioSetting();
        return _bgmSettingVolume;
    }

    public static float GetSoundVolume()
    {
        LoadAudioSetting();
        return _soundSettingVolume;
    }

    /// <summary>
    /// The setters change memory only, and SaveAudioSetting writes the values. Load first, which
    /// any getter does: while the volume marker is still negative, the next getter reloads storage
    /// and overwrites values set here.
    /// </summary>
    public static void SetMusicMute(bool mute)
    {
        _musicMute = mute;
    }

    public static void SetSoundMute(bool mute)
    {
        _soundMute = mute;
    }

    public static void SetBgmVolume(float volume)
    {
        _bgmSettingVolume = volume;
    }

    public static void SetSoundVolume(float volume)
    {
        _soundSettingVolume = volume;
    }

    public static void SaveAudioSetting()
    {
        Hashtable table = new Hashtable();
        table.Add("musicMute", _musicMute);
        table.Add("soundMute", _soundMute);
        // A volume that is still negative is saved as 0.5, so saving before any load writes the
        // default volumes.
        table.Add("bgmVolume", _bgmSettingVolume < 0 ? 0.5f : _bgmSettingVolume);
        table.Add("soundVolume", _soundSettingVolume < 0 ? 0.5f : _soundSettingVolume);
        PlayerPrefs.SetString(key_audio, MiniJson.MiniJSON.jsonEncode(table));
    }

    private const string key_vipTime = "VipTime";
    /// <summary>
    /// Records the VIP expiry already prompted for: time holds the expiry as text, while limit and
    /// buyArelt are prompt flags.
    /// </summary>
    private static Hashtable _vipTime = null;
    /// <summary>
    /// A missing entry gives DateTime.MinValue as text with both flags false. This default stays in
    /// memory until a setter writes it.
    /// </summary>
    private static void LoadVipTime()
    {
        if (_vipTime == null)
        {
            string cache = PlayerPrefs.GetString(key_vipTime, string.Empty);
            if (!string.IsNullOrEmpty(cache))
            {
                _vipTime = MiniJson.MiniJSON.jsonDecode(cache) as Hashtable;
            }
            else
            {
                _vipTime = new Hashtable();
                _vipTime.Add("time", DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss"));
                _vipTime.Add("limit", false);
                _vipTime.Add("buyArelt", false);
            }
        }
    }

    /// <summary>
    /// Compares formatted text to the second, so it is true only when this exact expiry was
    /// recorded by SetVipTimeOverdue. For example, expiries one second apart do not match.
    /// </summary>
    public static bool IsVipTimeOverdue(DateTime vipTime)
    {
        LoadVipTime();
        return _vipTime["time"].ToString().Equals(vipTime.ToString("yyyy-MM-dd HH:mm:ss"));
    }

    /// <summary>
    /// Records the expiry, clears the limit flag and sets the buy flag, then writes the whole
    /// record.
    /// </summary>
    public static void SetVipTimeOverdue(DateTime vipTime)
    {
        LoadVipTime();
        _vipTime["time"] = vipTime.ToString("yyyy-MM-dd HH:mm:ss");
        _vipTime["limit"] = false;
        _vipTime["buyArelt"] = true;
        PlayerPrefs.SetString(key_vipTime, MiniJson.MiniJSON.jsonEncode(_vipTime));
    }

    /// <summary>
    /// Returns all three values to their defaults and writes them.
    /// </summary>
    public static void CleanVipTime()
    {
        LoadVipTime();
        _vipTime["time"] = DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss");
        _vipTime["limit"] = false;
        _vipTime["buyArelt"] = false;
        PlayerPrefs.SetString(key_vipTime, MiniJson.MiniJSON.jsonEncode(_vipTime));
    }

    public static bool IsVipTimeLimitAlert()
    {
        LoadVipTime();
        return Convert.ToBoolean(_vipTime["limit"]);
    }

    /// <summary>
    /// Setting the limit flag also sets the buy flag, while clearing it leaves the buy flag
    /// unchanged.
    /// </summary>
    public static void SetVipTimeLimitAlert(bool isAlert)
    {
        LoadVipTime();
        _vipTime["limit"] = isAlert;
        if (isAlert)
        {
            _vipTime["buyArelt"] = true;
        }
        PlayerPrefs.SetString(key_vipTime, MiniJson.MiniJSON.jsonEncode(_vipTime));
    }

    public static bool IsVipTimeOverduedBuyAlert()
    {
        LoadVipTime();
        return Convert.ToBoolean(_vipTime["buyArelt"]);
    }

    /// <summary>
    /// Changes only the buy flag, then writes the whole record.
    /// </summary>
    public static void SetVipTimeOverduedBuyAlert(bool isAlert)
    {
        LoadVipTime();
        _vipTime["buyArelt"] = isAlert;
        PlayerPrefs.SetString(key_vipTime, MiniJson.MiniJSON.jsonEncode(_vipTime));
    }
}
