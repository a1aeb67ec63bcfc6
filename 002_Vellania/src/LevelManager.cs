using Model;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Every move between scenes: each Goto loads its scene by name, with an Intent when the scene
/// must open a given page; the BackTo methods hand the player back to the partner app.
/// </summary>
public static class LevelManager
{
    /// <summary>
    /// The page the next scene opens on; the scene that reads it resets it.
    /// </summary>
    public static LevelPage page = LevelPage.None;

    /// <summary>
    /// Set while the player is in the sign-up flow (GotoRegister).
    /// </summary>
    public static bool isRegistering;

    /// <summary>
    /// The card the Loading scene loads (GotoLoading).
    /// </summary>
    public static CardBaseInfo card;

    private static Intent intent;

    /// <summary>
    /// Hands the intent of the scene being loaded to it, once.
    /// </summary>
    public static Intent TakeIntent()
    {
        Intent taken = intent;
        intent = null;
        return taken;
    }

    private static void Load(string scene, Intent sceneIntent = null)
    {
        intent = sceneIntent;
        SceneManager.LoadScene(scene);
    }

    public static void GotoLogo()
    {
        Load("Logo");
    }

    public static void GotoStartMenu()
    {
        Load("StartMenu");
    }

    /// <summary>
    /// The start menu, opening the given page (the store on goodsType for DetailsPage).
    /// </summary>
    public static void GotoStartMenu(LevelPage startPage, GoodsType goodsType)
    {
        page = startPage;
        GameData.storeType = goodsType;
        Load("StartMenu");
    }

    public static void GotoFirstInstall()
    {
        Load("FirstInstall");
    }

    public static void GotoRegister()
    {
        isRegistering = true;
        Load("Register");
    }

    public static void GotoPhoneVerifies(bool onlyPhone)
    {
        // UIRegisterManager.KEY_ONLY_PHONE_VERIFIES
        Load("Register", new Intent(LevelPage.Phone).PutExtra("KeyOnlyPhoneVerifies", onlyPhone));
    }

    public static void GotoSelectUser(User[] users)
    {
        // UIRegisterManager.KEY_SELECT_USER
        Load("Register", new Intent(LevelPage.SelectUser).PutExtra("KeySelectUser", users));
    }

    public static void GotoCredentialVerifies()
    {
        // UIRegisterManager.KEY_ONLY_CREDENTIAL_VERIFIES
        Load("Register", new Intent(LevelPage.Credential).PutExtra("KeyOnlyCredentialVerifies", true));
    }

    public static void GotoUserInfo()
    {
        Load("PlayerInfo");
    }

    /// <summary>
    /// The profile scene opening the given page (BindAccount, Edit).
    /// </summary>
    public static void GotoUserInfo(LevelPage userInfoPage)
    {
        Load("PlayerInfo", new Intent(userInfoPage));
    }

    public static void GotoLearn()
    {
        GameData.currentIsland = IslandType.Learn;
        Load("Learn");
    }

    public static void GotoWood()
    {
        GameData.currentIsland = IslandType.Wood;
        Load("Island");
    }

    public static void GotoFire()
    {
        GameData.currentIsland = IslandType.Fire;
        Load("Island");
    }

    public static void GotoIce()
    {
        GameData.currentIsland = IslandType.Ice;
        Load("Island");
    }

    public static void GotoLoading(CardBaseInfo loadCard)
    {
        card = loadCard;
        Load("Loading");
    }

    /// <summary>
    /// The card-play scene, for GameData.loadedCard (the Loading scene goes on to it).
    /// </summary>
    public static void GotoCardGame()
    {
        Load("CardGame");
    }

    /// <summary>
    /// From a card back to where it was chosen: the island's chapter cards (page CardList), the
    /// homework, the duels, the news event chapter or the partner New Year page.
    /// </summary>
    public static void BackToCardList()
    {
        switch (GameData.currentIsland)
        {
            case IslandType.HOMEWORK:
                page = LevelPage.Homework;
                GotoHomeWork();
                break;
            case IslandType.APK:
                GotoPKInfo();
                break;
            case IslandType.NewYear:
                BackToNewYearEvent();
                break;
            case IslandType.Event:
                GotoIslandEvent();
                break;
            case IslandType.Learn:
                page = LevelPage.CardList;
                GotoLearn();
                break;
            case IslandType.Fire:
                page = LevelPage.CardList;
                GotoFire();
                break;
            case IslandType.Ice:
                page = LevelPage.CardList;
                GotoIce();
                break;
            default:
                page = LevelPage.CardList;
                GotoWood();
                break;
        }
    }

    public static void GotoLoading2017NewYear()
    {
        Load("Loading2017NewYear");
    }

    public static void GotoPKInfo()
    {
        Load("PKInfo");
    }

    public static void GotoPKDetail(int pkId)
    {
        // UIPKInfoManager.KEY_PK_DETAIL
        Load("PKInfo", new Intent(LevelPage.PKDetail).PutExtra("PKDetail", pkId));
    }

    public static void GotoFriend()
    {
        Load("Friend");
    }

    public static void GotoMessage()
    {
        Load("Message");
    }

    public static void GotoAnimals()
    {
        Load("Animals");
    }

    public static void GotoNews()
    {
        Load("News");
    }

    /// <summary>
    /// The event chapter's cards, for GameData.eventChapter (a news item's linked chapter).
    /// </summary>
    public static void GotoIslandEvent()
    {
        Load("IslandEvent");
    }

    public static void GotoLottery()
    {
        Load("Lottery");
    }

    public static void GotoHomeWork()
    {
        Load("HomeWork");
    }

    /// <summary>
    /// Opens the scene of a deep-link or push page, with the page its scene reads.
    /// </summary>
    public static void GotoPage(LevelPage target)
    {
        switch (target)
        {
            case LevelPage.RecruitLearning:
            case LevelPage.SaveAnimal:
                page = LevelPage.NewYear;
                GotoAnimals();
                break;
            case LevelPage.RecruitFriend:
                page = LevelPage.NewYearEvent;
                GotoFriend();
                break;
            case LevelPage.RankingsActivity:
                page = LevelPage.Ranking;
                GotoFriend();
                break;
            case LevelPage.WaitHomeworkActivity:
                GotoHomeWork();
                break;
            case LevelPage.NewMessageListActivity:
                GotoMessage();
                break;
            case LevelPage.AchievementActivity:
                GotoUserInfo();
                break;
            default:
                GotoStartMenu();
                break;
        }
    }

    public static void BackToNewYearEvent()
    {
        ShareSDKManager.vellaniaApi.BackTo2017NewYear();
    }

    public static void BackToAiShangXue()
    {
        ShareSDKManager.vellaniaApi.BackToAiShangXue();
    }
}
