/*
 * Picks a card level for a PK against a chosen user. SetSelectUser stores the opponent, each
 * toggle records its level when switched on, and the confirm button passes both to
 * onClickSelectCardLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;
using System;

public class UIPanelSelectPKCardLevel : UIPanel {

    public UIBaseToggleGroup toggleGroup;
    public Button btn_back;

    public Button btn_selectCardLevel;
    public Action<User, int> onClickSelectCardLevel;

    private int selectLevel;
    private User selectUser;

    protected override void Start() {
        base.Start();

        btn_selectCardLevel.onClick.AddListener(OnClickSelectCardLevel);
        var toggles = toggleGroup.GetToggleList();
        foreach(UIToggleGraphics toggle in toggles) {
            toggle.onValueChanged.AddListener(OnSelectCardLevel);
        }
        // Starts on the middle toggle, for example index 2 of 5; this needs at least one toggle.
        toggles[toggles.Count / 2].isOn = true;
    }

    void Update() {
        
    }

    void OnSelectCardLevel(bool isOn, int level) {
        if(isOn) selectLevel = level;
    }

    public void SetSelectUser(User user) {
        selectUser = user;
    }

    void OnClickSelectCardLevel() {
        if(onClickSelectCardLevel != null) {
            onClickSelectCardLevel(selectUser, selectLevel);
        }

        // The user is cleared after each confirm, so pressing again without SetSelectUser passes
        // null.
        selectUser = null;
    }
}
