/*
 * Drives the homework screen, filled either from an existing homework with its status or from a
 * chosen chapter's key details as a not-started homework. Its card list feeds the table. Clicking
 * a card asks the API to check that card; on success the returned health and crystals are saved,
 * the homework context is copied into GameData, and loading starts with that card. Lack-of-health
 * and lack-of-crystal events are relayed only while enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Model;
using UnityEngine.Events;

public class UIHomeWorkController : ViewController, ITableViewDataSource, ITableViewDelegate
{
    public Action<string, string> onLackCrystal;//缺少水晶
    public Action<string, string> onLackHealth;//体力少
    public HomeWorkAPI homeworkAPI;
    public UIHomeWorkView homeworkView;

    [SerializeField]
    private HomeWork homework;

    //作业状态
    private HomeWorkStatus status;

    //所选关卡
    [SerializeField]
    private ChapterKeyDetails chapterKeyDetails;

    public List<CardBaseInfo> cardList;

    //状态检测是否可点击
    private bool isCheckState = false;

    private CardBaseInfo selectCard = null;

    public override UIView view
    {
        get
        {
            return homeworkView;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // This controller serves as both delegate and data source of its own view.
        homeworkView.SetDelegateAndDataSource(this, this);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribed here and removed in OnDisable, so a disabled screen does not keep these
        // handlers on the API.
        homeworkAPI.onLackHealth += OnLackHealth;
        homeworkAPI.onLackCrystal += OnLackCrystal;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        homeworkAPI.onLackHealth -= OnLackHealth;
        homeworkAPI.onLackCrystal -= OnLackCrystal;
    }

    public void SetHomeWork(HomeWorkStatus status,HomeWork model)
    {
        this.homework = model;
        cardList = model.cardList;
        this.status = status;
        this.homeworkView.SetModel(status, this.homework);
        this.homeworkView.ReloadTableView(true);
    }

    public void SetChapterKeyDetails(Chapter chapter,ChapterKeyDetails model)
    {
        this.chapterKeyDetails = model;
        // Only the chapter is known here, so a new HomeWork holds just the chapter and the status
        // is forced to NOTSTART.
        this.homework = new HomeWork { chapter = chapter };
        cardList = model.cardList;
        this.status = HomeWorkStatus.NOTSTART;
        this.homeworkView.SetModel(chapter);
        this.homeworkView.ReloadTableView(true);
    }

    public int GetDataCount()
    {
        if (cardList == null || cardList == null)
        {
            return 0;
        }
        return cardList.Count;
    }

    public void GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index)
    {
        UIHomeWorkCardItem item = (UIHomeWorkCardItem)cell;
        item.SetModel(status, cardList[index]);
        item.onClickCell = OnClickHomeWorkCard;
    }

    private void OnClickHomeWorkCard(int index)
    {
        // isCheckState blocks further card clicks until the check ends in success, error, or a
        // lack-of-health or lack-of-crystal event, each of which resets it.
        if (!isCheckState)
        {
            isCheckState = true;
            selectCard = cardList[index];
            this.homeworkAPI.RequestCheckCardStatus(selectCard, OnCheckCardStatus, OnCheckCardStatusError);
        }
    }

    /// <summary>
    /// 请求成功
    /// </summary>
    private void OnCheckCardStatus(int hp, int crystalNum, int crystalPrice, int hpPrice)
    {
        // The saved user is updated before the scene change so the new health and crystal count
        // persist.
        GameArchive.GetGameUser().HP = hp;
        GameArchive.GetGameUser().crystal = crystalNum;
        GameArchive.SaveGameUser(null);
        GameData.currentChapter = this.homework.chapter;
        GameData.cardList = this.cardList;
        GameData.currentHomeWork = homework;
        GameData.currentHomeWorkStatus = status;
        GameData.currentIsland = IslandType.HOMEWORK;
        isCheckState = false;

        // The prices returned by the check are written onto the chosen card, which is the object
        // handed to the loading step.
        selectCard.price = crystalPrice;
        selectCard.hp = hpPrice;

        LevelManager.GotoLoading(selectCard);
    }

    private void OnCheckCardStatusError(string title, string msg)
    {
        PublicUIManager.instance.OnActionError(title, msg);
        isCheckState = false;
    }

    private void OnLackCrystal(string title,string msg)
    {
        isCheckState = false;
        if (onLackCrystal != null)
        {
            onLackCrystal(title, msg);
        }
    }

    private void OnLackHealth(string title, string msg)
    {
        isCheckState = false;
        if (onLackHealth != null)
        {
            onLackHealth(title, msg);
        }
    }
}
