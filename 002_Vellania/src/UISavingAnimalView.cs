using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// 解救动物表现界面
/// </summary>
public class UISavingAnimalView : UIView, IPointerDownHandler {
    /// <summary>
    /// 引导
    /// </summary>
    public Guidance guidance;
    /// <summary>
    /// 要解救的动物图片
    /// </summary>
    public RawImage rawimg_animal;
    /// <summary>
    /// 动物Canvasgroup
    /// </summary>
    public CanvasGroup canvasGroup;
    /// <summary>
    /// 取消按钮
    /// </summary>
    public Button btn_cancel;
    /// <summary>
    /// 解救动物回调
    /// </summary>
    public UnityAction onSaveAnimal;
    /// <summary>
    /// 点击次数
    /// </summary>
    private int clickCount;
    /// <summary>
    /// 裂纹列表
    /// </summary>
    public List<Graphic> crackList;
    /// <summary>
    /// 抖动动画
    /// </summary>
    private Tween tween;
    protected override void Start() {
        base.Start();
        btn_cancel.onClick.AddListener(Hide);
    }
    protected override void OnEnable() {
        // Reset here because the view is reused; each enable starts a fresh round with cancel
        // usable and no cracks shown. A shake cut off by closing the view (which stops Vibrate
        // before its Kill) is ended too, or it would keep playing and block every tap.
        if (tween != null) {
            tween.Kill();
            rawimg_animal.rectTransform.anchoredPosition = new Vector2(0, 20);
        }
        clickCount = 0;
        btn_cancel.enabled = true;
        for (int i = 0; i < crackList.Count; i++) {
            crackList[i].enabled = false;
        }
        // Hint shows for 8 seconds. OnDisable hides it early if the view closes first.
        StartCoroutine(GuidanceShow(8));
    }
    protected override void OnDisable() {
        guidance.Hide();
    }
    /// <summary>
    /// 但凡点击动物
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData) {
        // Taps are ignored while the shake tween runs, so one crack is revealed per finished shake
        // rather than per tap.
        if (tween == null || tween.IsPlaying() == false) {
            if (clickCount < crackList.Count) {
                for (int i = 0; i < crackList.Count; i++) {
                    // Only the crack at index clickCount is shown; the previous one is hidden, so
                    // cracks replace each other instead of stacking.
                    crackList[i].enabled = i == clickCount;
                }
                StartCoroutine(Vibrate(0.5f));
            }
            // With N cracks, the save fires on tap N+1. Without a callback set, the tap still
            // counts and later taps do nothing.
            if (clickCount == crackList.Count) {  // 裂纹全部显示后再点击，解救
                if (onSaveAnimal != null) {
                    btn_cancel.enabled = false;
                    Handheld.Vibrate();
                    onSaveAnimal.Invoke();
                }
            }
            // Incremented on every accepted tap, even past the save, so the save can fire only
            // once per enable.
            clickCount++;
        }
    }
    /// <summary>
    /// 引导
    /// </summary>
    /// <param name="seconds"></param>
    /// <returns></returns>
    private IEnumerator GuidanceShow(float seconds) {
        guidance.Show();
        guidance.Click(rawimg_animal.rectTransform.anchoredPosition, true);
        yield return new WaitForSeconds(seconds);
        guidance.Hide();
    }
    /// <summary>
    /// 震动
    /// </summary>
    /// <param name="seconds"></param>
    /// <returns></returns>
    private IEnumerator Vibrate(float seconds) {
        if (tween == null || tween.IsPlaying() == false) {
            // Loops forever in yoyo between the current position and (20, 20); only the Kill below
            // (or in OnEnable) ends it.
            tween = rawimg_animal.rectTransform.DOAnchorPos(new Vector2(20, 20), 0.1f, true).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            Handheld.Vibrate();
            yield return new WaitForSeconds(seconds);  // 等待n秒后停止动画播放，恢复位置
        }
        if (tween != null) {
            tween.Kill();
            // Resting position is assumed to be (0, 20); the shake does not restore the original
            // anchoredPosition.
            rawimg_animal.rectTransform.anchoredPosition = new Vector2(0, 20);
        }
        yield return null;
    }
}
