/*
 * Panel whose close button, wired in Start, calls the inherited Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelWelcomeIsland : UIPanel {

    public Button btn_close;

    protected override void Start() {
        base.Start();

        btn_close.onClick.AddListener(Close);
    }
}
