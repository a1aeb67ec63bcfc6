using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The PK lists' empty state: with no friend, buttons to add one, refresh the friends or duel a
/// random player; with friends but no duel, a text and a button to pick a friend.
/// </summary>
public class UIPanelPKNoRecord : UIPanel
{
    public GameObject panel_noFriend;
    public Button btn_addFriend;
    public Button btn_refreshFriend;
    public Button btn_randomPK;

    public GameObject panel_noRecord;
    public Text txt_noRecord;
    public Button btn_selectFriend;

    private Action addFriend;
    private Action selectFriend;
    private Action refreshFriend;
    private Action randomPK;

    protected override void Start()
    {
        base.Start();
        btn_addFriend.onClick.AddListener(() => Invoke(addFriend));
        btn_selectFriend.onClick.AddListener(() => Invoke(selectFriend));
        btn_refreshFriend.onClick.AddListener(() => Invoke(refreshFriend));
        btn_randomPK.onClick.AddListener(() => Invoke(randomPK));
    }

    public void SetAction(Action addFriend, Action selectFriend, Action refreshFriend, Action randomPK)
    {
        this.addFriend = addFriend;
        this.selectFriend = selectFriend;
        this.refreshFriend = refreshFriend;
        this.randomPK = randomPK;
    }

    public void ShowPanelNoFriend()
    {
        SetActive(true);
        panel_noFriend.SetActive(true);
        panel_noRecord.SetActive(false);
    }

    public void ShowPanelNoRecord()
    {
        SetActive(true);
        panel_noFriend.SetActive(false);
        panel_noRecord.SetActive(true);
    }

    public void SetNoRecordText(string text)
    {
        txt_noRecord.text = text;
    }

    private static void Invoke(Action action)
    {
        if (action != null)
        {
            action();
        }
    }
}
