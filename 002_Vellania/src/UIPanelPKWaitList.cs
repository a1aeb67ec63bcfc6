/*
 * Keeps an optional close button in step with this list panel. The button is shown on enable and
 * hidden on disable and destroy, and it is also toggled through the inherited onActive event. Its
 * click calls Close. Every step checks for null, so the panel works without a button.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIPanelPKWaitList : UIPanelPKList {

    public Button btn_close;

    protected override void Awake() {
        base.Awake();
        if(btn_close != null) {
            // Subscribed in Awake and removed in OnDestroy, so the handler never outlives the
            // panel.
            onActive += btn_close.gameObject.SetActive;
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
        if(btn_close != null) {
            btn_close.gameObject.SetActive(true);
        }
    }

    protected override void Start() {
        base.Start();
        if(btn_close != null) {
            btn_close.onClick.AddListener(Close);
        }
    }

    protected override void OnDisable() {
        base.OnDisable();
        if(btn_close != null) {
            btn_close.gameObject.SetActive(false);
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        if(btn_close != null) {
            btn_close.gameObject.SetActive(false);
            onActive -= btn_close.gameObject.SetActive;
        }
    }
}
