/*
 * Runs a prize wheel. It first asks the server for the wheel's items, prices, free spins and daily
 * limits, then lays the items onto the wheel slots in shuffled order. On a confirmed start it
 * takes crystals and one free spin, spins the wheel endlessly and sends the result request. When
 * the result arrives, the spin continues until at least runTime seconds have passed since the
 * start. The wheel then eases onto the slot matching the prize, and the prize is applied to the
 * saved user and announced. Server errors and lack of crystals stop the spin and give back what
 * was taken.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System.Collections;
using Model;

public class UIPanelLottery : UIPanel
{
    public Button btn_back;
    public RectTransform lotteryPanel;
    public Text txt_count;
    public Button btn_start;
    public AudioClip soundWin;
    public AudioClip soundLose;

    /// <summary>
    /// Wheel slots; slot i sits at an angle of 360 / items.Length * i degrees, which GetAngle
    /// relies on when landing.
    /// </summary>
    public UILotteryItem[] items = null;
    public Sprite spr_health, spr_crystal, spr_animal, spr_point, spr_lottery, spr_moster, spr_none;
    /// <summary>
    /// Larger icons shown in the result alert; GetSprite picks these or the slot icons above by its
    /// isResult flag.
    /// </summary>
    public Sprite spr_healthResult, spr_crystalResult, spr_animalResult, spr_pointResult, spr_lotteryResult, spr_mosterResult, spr_noneResult;
    /// <summary>
    /// Server items sorted by descending percent; they are reused in turn when there are fewer
    /// items than slots.
    /// </summary>
    public List<LotteryItem> lotteryItemList = new List<LotteryItem>();

    /// <summary>
    /// Free spins left; change it through SetFreeCound so the label and the menu badge stay in
    /// step.
    /// </summary>
    public int freeCound = 0;
    /// <summary>
    /// Crystal cost of a free spin; 0 means a free spin starts without a confirmation prompt.
    /// </summary>
    public int freePrice = 0;
    public int price = 0;
    /// <summary>
    /// Daily limit and spins used; the server refreshes both with every result.
    /// </summary>
    public int maxCound = 0;
    public int doneCound = 0;
    /// <summary>
    /// Set when a spin starts; the result handler measures elapsed time from here against runTime.
    /// </summary>
    private float startTime = 0f;
    private float runTime = 3f;
    /// <summary>
    /// Last server result; its prizeNum is set to -1 while a result is still awaited.
    /// </summary>
    public LotteryResult prizeItem = null;
    public UIAlert panel_alert = null;
    public UIPanel2DAnima panel_2dAnima = null;
    public UIStoreManager panel_store = null;

    /// <summary>
    /// Current rotation tween: first the endless spin, then the landing turn; it is killed before
    /// it is replaced.
    /// </summary>
    private Tweener tweener;
    /// <summary>
    /// Records whether the current spin used a free spin, so refunds return freePrice rather than
    /// price.
    /// </summary>
    private bool isFreeLottery = false;
    /// <summary>
    /// Random order of slot indices from RandomOnly, used to scatter items over the wheel.
    /// </summary>
    private int[] sort = null;
    private ActionLotteryInfo action_lotteryInfo;
    private ActionLotteryResult action_lotteryResult;

    protected override void Start()
    {
        base.Start();
        PublicUIManager.instance.onClickEscape += OnClickEscape;
        this.RequestLotteryInfo();
        panel_store.onBuyedGoods = OnBuyedGoods;
        panel_store.onBuyedIOSProduct = OnBuyedIOSProduct;

        btn_back.onClick.AddListener(LevelManager.GotoStartMenu);
        btn_start.onClick.AddListener(this.OnClickLotteryStart);
        // The start button stays off until OnActionLotteryInfo has filled in prices and counts.
        btn_start.interactable = false;
        txt_count.text = string.Empty;
        panel_2dAnima.onClose = OnAnimaClose;
    }
    void Update()
    {
    }

    #region Request
    /// <summary>
    /// The request action is built once and reused; the loading overlay is closed when the info
    /// arrives.
    /// </summary>
    private void RequestLotteryInfo()
    {
        PublicUIManager.instance.ShowLoading();
        if (action_lotteryInfo == null)
        {
            action_lotteryInfo = new ActionLotteryInfo();
            action_lotteryInfo.onError = PublicUIManager.instance.OnActionError;
            action_lotteryInfo.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_lotteryInfo.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_lotteryInfo.onReceive = OnActionLotteryInfo;
        }
        action_lotteryInfo.Run();
    }
    private void OnActionLotteryInfo(LotteryInfo info, LotteryItem[] array)
    {
        PublicUIManager.instance.CloseLoading();
        btn_start.interactable = true;
        this.freePrice = info.freePrice;
        this.price = info.price;
        this.maxCound = info.maxCound;
        this.doneCound = info.doneCound;
        SetFreeCound(info.freeCound);
        SetLotteryItemPanel(array);
    }

    /// <summary>
    /// Unlike the info request, errors and lack of crystals go to local handlers, because those
    /// must undo the charge made in StartLottery.
    /// </summary>
    private void RequestLotteryResult()
    {
        btn_start.interactable = false;
        if (action_lotteryResult == null)
        {
            action_lotteryResult = new ActionLotteryResult();
            action_lotteryResult.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_lotteryResult.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_lotteryResult.onError = this.OnActionError;
            action_lotteryResult.onLackCrystal = this.OnLackCrystal;
            action_lotteryResult.onReceive = OnActionLotteryResult;
        }
        action_lotteryResult.Run();
    }
    /// <summary>
    /// Stops the endless spin so the wheel halts where it is. The crystals and free spin taken off
    /// in StartLottery are given back.
    /// </summary>
    private void OnLackCrystal(string title, string msg)
    {
        tweener.Kill();
        GameArchive.GetGameUser().crystal += isFreeLottery ? freePrice : price;
        SetFreeCound(isFreeLottery ? freeCound + 1 : freeCound);
        btn_start.interactable = true;
        panel_store.OnLackCrystal(title, msg);
    }
    /// <summary>
    /// Undoes the charge the same way as OnLackCrystal, then passes the message to the shared error
    /// handler.
    /// </summary>
    private void OnActionError(string title, string msg)
    {
        tweener.Kill();
        GameArchive.GetGameUser().crystal += isFreeLottery ? freePrice : price;
        SetFreeCound(isFreeLottery ? freeCound + 1 : freeCound);
        btn_start.interactable = true;
        PublicUIManager.instance.OnActionError(title, msg);
    }
    /// <summary>
    /// Example: a reply 1.2 s after the start waits 1.8 s more with a runTime of 3 s; a reply after
    /// 4 s lands the wheel at once.
    /// </summary>
    private void OnActionLotteryResult(LotteryResult item)
    {
        this.prizeItem = item;
        this.maxCound = item.maxCount;
        this.doneCound = item.doneCount;
        Debug.Log("MaxCound:" + maxCound + "  doneCound:" + doneCound);
        //判断转盘转动是否已经超过设定的时间
        float callBackTime = Time.time - startTime;
        if (callBackTime > runTime)
        {
            RunOutTweener();
        }
        else
        {
            StartCoroutine(WaitRunOutTweener(runTime - callBackTime));
        }
    }
    private IEnumerator WaitRunOutTweener(float time)
    {
        yield return new WaitForSeconds(time);
        RunOutTweener();
    }
    /// <summary>
    /// The endless spin is killed first, so the landing tween starts from wherever the wheel now
    /// stands.
    /// </summary>
    private void RunOutTweener()
    {
        tweener.Kill();
        OutTweener();
    }
    /// <summary>
    /// If the wheel has already passed the target angle, one extra turn is added so it keeps
    /// turning forward. The time keeps the spin speed of 0.2 s per turn. Example: z = 300 and
    /// target 90 give a target of 450 and a time of 0.2 × 150 / 360 ≈ 0.083 s.
    /// </summary>
    private void OutTweener()
    {
        float angle = GetAngle(prizeItem);
        if (lotteryPanel.localEulerAngles.z > angle)
        {
            angle += 360f;
        }
        float time = 0.2f * (angle - lotteryPanel.localEulerAngles.z) / 360f;
        tweener = lotteryPanel.DORotate(new Vector3(0, 0, angle), time, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(1, LoopType.Incremental);
        tweener.OnComplete(OnLotteryResult);
    }
    /// <summary>
    /// A Monster prize returns early after opening the animation; its message comes from
    /// OnAnimaClose. The user is saved only for real prizes. An Animal prize gets a second button
    /// that goes to the animals scene.
    /// </summary>
    private void OnLotteryResult()
    {
        btn_start.interactable = true;
        string msg = string.Empty;
        if (prizeItem.type == LotteryType.None)
        {
            msg = "很遗憾，您未能中奖";
            AudioManager.PlaySound(soundLose);
        }
        else if (prizeItem.type == LotteryType.Monster)//妖怪2D动画
        {
            panel_2dAnima.Show();
            return;
        }
        else
        {
            AudioManager.PlaySound(soundWin);
            switch (prizeItem.type)
            {
                case LotteryType.Animal:
                    msg = string.Format("恭喜您，获得了<color=red> {0} </color>次解救动物机会。", prizeItem.prizeNum);
                    break;
                case LotteryType.Crystal:
                    msg = string.Format("恭喜您，获得了<color=red> {0} </color>个水晶。", prizeItem.prizeNum);
                    GameArchive.GetGameUser().crystal += prizeItem.prizeNum;
                    break;
                case LotteryType.Health:
                    msg = string.Format("恭喜您，获得了<color=red> {0} </color>点体力。", prizeItem.prizeNum);
                    GameArchive.GetGameUser().HP += prizeItem.prizeNum;
                    break;
                case LotteryType.Lottery:
                    msg = string.Format("恭喜您，获得了<color=red> {0} </color>次抽奖机会。", prizeItem.prizeNum);
                    SetFreeCound(freeCound + prizeItem.prizeNum);
                    break;
                case LotteryType.Point:
                    msg = string.Format("恭喜您，获得了<color=red> {0} </color>点积分。", prizeItem.prizeNum);
                    GameArchive.GetGameUser().point += prizeItem.prizeNum;
                    break;
            }
            GameArchive.SaveGameUser();
        }
        if (prizeItem.type != LotteryType.Monster)//妖怪类型，等动画结束之后显示文本
        {
            if (prizeItem.type == LotteryType.Animal)
            {
                ShowImageAlert(GetSprite(prizeItem.type, true), msg, true, null, "继 续 玩", true, LevelManager.GotoAnimals, "马上解救");
            }
            else
            {
                ShowImageAlert(GetSprite(prizeItem.type, true), msg, true, null, "确定");
            }
        }
    }

    #endregion

    /// <summary>
    /// Fills the shared alert with an icon, a message and up to two buttons, then shows it.
    /// </summary>
    private void ShowImageAlert(Sprite icon, string iconMessage, bool showBtn1 = true, UnityAction btn1Event = null, string btn1Name = "确定", bool showBtn2 = false, UnityAction btn2Event = null, string btn2Name = "取消")
    {
        panel_alert.SetIcon(icon, iconMessage);
        panel_alert.SetButtons(showBtn1, btn1Event, btn1Name, showBtn2, btn2Event, btn2Name);
        panel_alert.Show();
    }

    /// <summary>
    /// Updates local crystals after a store purchase and saves. Crystal and Health goods take their
    /// price off crystals, and Health also adds HP. IOS non-consumables add crystals. goods.info
    /// must hold an integer for the types that parse it, or Convert.ToInt32 throws.
    /// </summary>
    private void OnBuyedGoods(GoodsInfo goods)
    {
        switch (goods.type)
        {
            case GoodsType.Crystal:
                GameArchive.GetGameUser().crystal -= (int)goods.price;
                break;
            case GoodsType.Health:
                GameArchive.GetGameUser().crystal -= (int)goods.price;
                GameArchive.GetGameUser().HP += System.Convert.ToInt32(goods.info);
                break;
            case GoodsType.IOSNoConsumable:
                GameArchive.GetGameUser().crystal += System.Convert.ToInt32(goods.info);
                break;
        }
        GameArchive.SaveGameUser();
    }

    /// <summary>
    /// The crystal count is the fourth dot-separated part of the product id; for example,
    /// "a.b.c.60" gives 60. Ids with fewer than four parts throw.
    /// </summary>
    private void OnBuyedIOSProduct(string productId)
    {
        int count = int.Parse(productId.Split('.')[3]);
        PublicUIManager.instance.ShowAlert(string.Empty, string.Format("恭喜您，获得了<color=red> {0} </color>个水晶。", count));
    }

    /// <summary>
    /// Shown after the monster animation closes; the pronoun changes to the plural form when
    /// prizeNum is above 1.
    /// </summary>
    private void OnAnimaClose()
    {
        string msg = string.Format("很不幸，您释放出来<color=red> {0} </color>只妖怪，并被{1}揍了一顿。", prizeItem.prizeNum, prizeItem.prizeNum > 1 ? "它们" : "它");
        ShowImageAlert(GetSprite(prizeItem.type, true), msg);
    }


    /// <summary>
    /// Needs at least one item, since i % 0 throws. Example: with 8 slots and 5 items, five
    /// shuffled slots get items 0–4. The other three slots get items 0–2 again, so the most likely
    /// items appear twice.
    /// </summary>
    private void SetLotteryItemPanel(LotteryItem[] array)
    {
        lotteryItemList.Clear();
        lotteryItemList.AddRange(array);
        lotteryItemList.Sort((x, y) => { return -x.percent.CompareTo(y.percent); });
        //把概率设置到转盘显示
        sort = RandomOnly(0, items.Length);
        int lotteryItemCount = lotteryItemList.Count;
        LotteryItem itemInfo;
        for (int i = 0; i < items.Length; i++)
        {
            itemInfo = lotteryItemList[i % lotteryItemCount];
            items[sort[i]].SetItem(itemInfo, GetSprite(itemInfo.type, false));
        }
    }

    /// <summary>
    /// Returns null for any type not listed.
    /// </summary>
    private Sprite GetSprite(LotteryType type, bool isResult)
    {
        switch (type)
        {
            case LotteryType.Animal: return isResult ? spr_animalResult : spr_animal;
            case LotteryType.Crystal: return isResult ? spr_crystalResult : spr_crystal;
            case LotteryType.Health: return isResult ? spr_healthResult : spr_health;
            case LotteryType.Lottery: return isResult ? spr_lotteryResult : spr_lottery;
            case LotteryType.Monster: return isResult ? spr_mosterResult : spr_moster;
            case LotteryType.Point: return isResult ? spr_pointResult : spr_point;
            case LotteryType.None: return isResult ? spr_noneResult : spr_none;
            default: return null;
        }
    }


    /// <summary>
    /// Finds the first slot whose item matches both type and prize amount. With 8 slots, a match at
    /// index 3 gives 135°. No match gives 0, which is the angle of slot 0.
    /// </summary>
    private float GetAngle(LotteryResult item)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if ((item.type == items[i].model.type) && (item.prizeNum == items[i].model.prizeNum))
            {
                return (360f / items.Length) * i;
            }
        }
        return 0f;
    }

    /// <summary>
    /// Checks the daily limit, then free spins, then crystals. Each charged path asks for
    /// confirmation, and StartLottery runs from the alert's second button. A free spin with
    /// freePrice 0 starts at once, and too few crystals opens the store.
    /// </summary>
    private void OnClickLotteryStart()
    {
        if (doneCound < maxCound)
        {
            if (freeCound > 0)
            {
                if (freePrice > 0)
                {
                    if (GameArchive.GetGameUser().crystal >= freePrice)
                    {
                        string msg = string.Format("是否消耗{0}个水晶开始抽奖？", freePrice);
                        PublicUIManager.instance.ShowAlert(string.Empty, msg, true, true, null, StartLottery, "算了", "好");
                    }
                    else
                    {
                        panel_store.OnLackCrystal(string.Empty, "您的水晶不足，先去购买水晶吧。");
                        return;
                    }
                }
                else
                {
                    StartLottery();
                }
            }
            else
            {
                if (GameArchive.GetGameUser().crystal >= price)
                {
                    string msg = string.Format("您已经没有免费抽奖机会了, 是否消耗{0}个水晶继续抽奖？", price);
                    PublicUIManager.instance.ShowAlert(string.Empty, msg, true, true, null, StartLottery, "算了", "好");
                }
                else
                {
                    panel_store.OnLackCrystal(string.Empty, "您的水晶不足，先去购买水晶吧。");
                    return;
                }
            }
        }
        else
        {
            PublicUIManager.instance.ShowAlert(string.Empty, string.Format("每日限抽{0}次呦，明天再来玩吧。", maxCound), true, false, null, null, "确定", "取消");
        }
    }


    /// <summary>
    /// Takes freePrice when a free spin remains, otherwise price, and removes one free spin.
    /// SetFreeCound clamps the count at 0.
    /// </summary>
    private void StartLottery()
    {
        //减去水晶
        isFreeLottery = freeCound > 0;
        if (freeCound > 0)
        {
            GameArchive.GetGameUser().crystal -= freePrice;
        }
        else
        {
            GameArchive.GetGameUser().crystal -= price;
        }
        this.startTime = Time.time;
        // -1 代表需要等待后台的抽奖结果，还未获取到结果
        this.prizeItem.prizeNum = -1;
        SetFreeCound(freeCound - 1);
        //转到初始位置
        float z = lotteryPanel.localEulerAngles.z;
        if (z < 0)
        {
            z += 360f;
        }
        // The first turn covers only what is left up to 360° at 0.2 s per full turn; for example,
        // z = 90 gives 0.15 s. The endless incremental loops then keep it turning until it is
        // killed.
        float time = (1f - z / 360f) * 0.2f;
        tweener = lotteryPanel.DORotate(new Vector3(0, 0, 360f), time, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        // The request is sent after the spin begins, so the reply is measured against a startTime
        // that is already set.
        RequestLotteryResult();
    }
    //数组随机不重复数方法  
    int[] RandomOnly(int ranMin, int ranMax)
    {
        int length = ranMax - ranMin;
        int[] tempArr = new int[length];//初始值  
        int[] randomArr = new int[length];//随机数值  
        for (int a = 0; a < length; a++)
        {
            tempArr[a] = a + ranMin;
        }
        for (int a = 0; a < length; a++)
        {
            int r = Random.Range(ranMin, ranMax);
            randomArr[a] = tempArr[r - ranMin];
            tempArr[r - ranMin] = tempArr[ranMax - ranMin - 1];
            ranMax--;
        }

        return randomArr;
    }
    /// <summary>
    /// Counts at or below zero are stored as 0. The value is copied into the unread counts that the
    /// main menu shows on the lottery badge.
    /// </summary>
    private void SetFreeCound(int count)
    {
        this.freeCound = count;
        if (freeCound > 0)
        {
            txt_count.text = string.Format("您有<color=red> {0} </color>次免费抽奖机会", freeCound);
        }
        else
        {
            freeCound = 0;
            txt_count.text = "您已经没有免费抽奖机会了";
        }
        GameData.unreadCount.lotteryCount = freeCound;
    }

    /// <summary>
    /// Escape closes the topmost open layer: first the animation, then the store, then the alert,
    /// otherwise it leaves the scene.
    /// </summary>
    private void OnClickEscape()
    {
        if (panel_2dAnima.activeSelf)
        {
            panel_2dAnima.Close();
        }
        else if (panel_store.activeSelf)
        {
            panel_store.btn_back.onClick.Invoke();
        }
        else if (panel_alert.activeSelf)
        {
            panel_alert.Hide();
        }
        else
        {
            this.btn_back.onClick.Invoke();
        }
    }
    /// <summary>
    /// Unsubscribes from the shared escape event and calls RemoveAllAction on each request action
    /// that was created.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        PublicUIManager.instance.onClickEscape -= OnClickEscape;
        if (action_lotteryResult != null)
        {
            action_lotteryResult.RemoveAllAction();
        }
        if (action_lotteryInfo != null)
        {
            action_lotteryInfo.RemoveAllAction();
        }
    }
}
