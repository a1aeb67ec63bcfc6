/*
 * Lays out a map of three islands. One island sits enlarged in front and is the only clickable
 * one, and swipes rotate the others into that place. Chapter flags, and on one island the user's
 * photo, are placed along each island's DOTween path. SetDefaultIsland brings forward the first
 * unfinished island of wood and fire, or otherwise ice, and the chosen island is stored in
 * GameData.currentIsland, where the swipe handlers read it to find the next one. Clicking an
 * island opens it only when GameData.unreadCount reports isLearn.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using System;
using System.Collections.Generic;

using DG.Tweening;
using Model;

public class UIIslandManager : MonoBehaviour, IDragHandler, IEndDragHandler
{
    public UIChapterFlag flagPrefab;
    public UIUserPhoto userPhoto;
    public Button btn_photo;
    public RectTransform rect_fire;
    public RectTransform rect_ice;
    public RectTransform rect_wood;
    public Button btn_fire;
    public Button btn_ice;
    public Button btn_wood;

    public DOTweenPath path_fire;
    public DOTweenPath path_ice;
    public DOTweenPath path_wood;

    public Transform trans_flag_fire;
    public Transform trans_flag_ice;
    public Transform trans_flag_wood;

    public List<UIChapterFlag> list_flag_fire;
    public List<UIChapterFlag> list_flag_ice;
    public List<UIChapterFlag> list_flag_wood;
    void Awake()
    {
        // Every island button starts disabled; SetIsland later enables only the front one.
        SetIslandInteractable();
    }

    void Start()
    {
        btn_photo.onClick.AddListener(LevelManager.GotoUserInfo);
        btn_ice.onClick.AddListener(OnClickGotoIce);
        btn_fire.onClick.AddListener(OnClickGotoFire);
        btn_wood.onClick.AddListener(OnClickGotoWood);
    }

    void Update()
    {

    }

    public void SetDefaultIsland()
    {
        bool isWoodFinished = GameData.IsWoodFinished(false);
        bool isFireFinished = GameData.IsFireFinished(false);

        if (!isWoodFinished)
            SetIsland(IslandType.Wood);
        else if (!isFireFinished)
            SetIsland(IslandType.Fire);
        else
            SetIsland(IslandType.Ice);

        // The three isAddPhoto conditions are mutually exclusive and cover every case, so the
        // photo lands on exactly one path. For example, wood finished and fire unfinished puts it
        // on the fire path.
        SetChapterFlag(ref list_flag_wood, GameData.chapterWoodList, path_wood.GetTween(), rect_wood, trans_flag_wood, !isWoodFinished);
        SetChapterFlag(ref list_flag_fire, GameData.chapterFireList, path_fire.GetTween(), rect_fire, trans_flag_fire, isWoodFinished && !isFireFinished);
        SetChapterFlag(ref list_flag_ice, GameData.chapterIceList, path_ice.GetTween(), rect_ice, trans_flag_ice, isWoodFinished && isFireFinished);
    }

    /// <summary>
    /// Reuses the flags already in listFlag and instantiates more when the chapter list is longer,
    /// then positions each flag and, if isAddPhoto, the photo. The ref parameter lets a null list
    /// be replaced by a new one that the caller keeps.
    /// </summary>
    void SetChapterFlag(ref List<UIChapterFlag> listFlag, List<Chapter> list, Tween path, RectTransform rect, Transform trans, bool isAddPhoto)
    {
        int count = list.Count;
        if (listFlag == null)
        {
            listFlag = new List<UIChapterFlag>();
        }

        int existingFlagCount = listFlag.Count, index_finished = 0;
        for (int i = 0; i < count; i++)
        {
            Chapter chapter = list[i];
            UIChapterFlag flag;
            if (i < existingFlagCount)
            {
                flag = listFlag[i];
            }
            else
            {
                flag = Instantiate(flagPrefab);
                listFlag.Add(flag);
            }

            Transform tfFlag = flag.transform;
            // Flag i sits at path fraction (i+1)/count, so 4 chapters land at 0.25, 0.5, 0.75 and
            // 1.0. The path start is used only by the photo when no chapter is finished.
            tfFlag.position = path.PathGetPoint((i + 1f) / count);

            // The first call keeps the world position, which turns the path point into an offset
            // from trans. The second call keeps local values, so that offset carries over
            // unchanged into rect's space.
            tfFlag.SetParent(trans, true);
            tfFlag.SetParent(rect, false);

            Vector3 pos = tfFlag.localPosition;
            // Zero z and unit scale remove any depth or scale left over from the reparenting.
            pos.z = 0;
            tfFlag.localPosition = pos;
            tfFlag.localScale = new Vector3(1, 1, 1);

            flag.SetFlag(chapter);

            // index_finished advances only while every chapter from the start is finished, so the
            // states true, true, false, true stop it at 2.
            if (isAddPhoto && i == index_finished && chapter.isHistoryFinished)
                index_finished = i + 1;
        }

        if (isAddPhoto)
        {
            // The photo stands at the last flag of that leading finished run, or at the path start
            // when none is finished, so 2 of 4 gives 0.5. The count == 0 test avoids a division by
            // zero, and the y offset of 15 below lifts the photo above the point.
            userPhoto.transform.position = path.PathGetPoint(count == 0 ? 0 : index_finished * 1f / count);

            userPhoto.transform.SetParent(trans);
            userPhoto.transform.SetParent(rect, false);

            Vector3 pos = userPhoto.transform.localPosition;
            pos.z = 0;
            pos.y += 15;
            userPhoto.transform.localPosition = pos;

            userPhoto.Show();
            userPhoto.transform.SetAsLastSibling();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Only the final drag delta is checked, and a horizontal value between -1 and 1 changes
        // nothing.
        if (eventData.delta.x < -1)
        {
            OnLeft();
        }
        else if (eventData.delta.x > 1)
        {
            OnRight();
        }
    }

    void OnLeft()
    {
        // Swiping left cycles wood → fire → ice → wood, and swiping right cycles the other way.
        // Any other island type is left as it is.
        switch (GameData.currentIsland)
        {
            case IslandType.Wood:
                SetIsland(IslandType.Fire);
                break;
            case IslandType.Ice:
                SetIsland(IslandType.Wood);
                break;
            case IslandType.Fire:
                SetIsland(IslandType.Ice);
                break;
        }
    }

    void OnRight()
    {
        switch (GameData.currentIsland)
        {
            case IslandType.Wood:
                SetIsland(IslandType.Ice);
                break;
            case IslandType.Ice:
                SetIsland(IslandType.Fire);
                break;
            case IslandType.Fire:
                SetIsland(IslandType.Wood);
                break;
        }
    }

    void OnClickGotoWood()
    {
        if (CheckGogoIsland())
            LevelManager.GotoWood();
    }

    void OnClickGotoFire()
    {
        if (CheckGogoIsland())
            LevelManager.GotoFire();
    }

    void OnClickGotoIce()
    {
        if (CheckGogoIsland())
            LevelManager.GotoIce();
    }

    bool CheckGogoIsland()
    {
        // A null unreadCount counts as not ready. The alert's second button calls
        // LevelManager.GotoLearn, and false is returned so no island opens.
        if (GameData.unreadCount != null && GameData.unreadCount.isLearn)
            return true;
        else
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "请先到学魔数内学习和体验", true, true, null, LevelManager.GotoLearn, "取消", "确定");
            return false;
        }

    }

    public void SetIslandInteractable(Button btn = null)
    {
        btn_ice.interactable = false;
        btn_fire.interactable = false;
        btn_wood.interactable = false;

        if (btn != null)
            btn.interactable = true;
    }

    void SetIsland(IslandType type)
    {
        GameData.currentIsland = type;
        switch (type)
        {
            case IslandType.Wood:
                rect_fire.DOAnchorPos(new Vector2(126, 88), 1f);
                rect_fire.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 1f);
                rect_ice.DOAnchorPos(new Vector2(-130, 88), 1f);
                rect_ice.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 1f);

                rect_wood.DOAnchorPos(new Vector2(0, -160), 1f);
                rect_wood.DOScale(new Vector3(1, 1, 1), 1f);
                // SetAsLastSibling draws the front island above the other two. The tweens take one
                // second, while the buttons switch at once.
                rect_wood.SetAsLastSibling();

                SetIslandInteractable(btn_wood);
                break;
            case IslandType.Fire:
                rect_fire.DOAnchorPos(new Vector2(9, -42), 1f);
                rect_fire.DOScale(new Vector3(1f, 1f, 1f), 1f);
                rect_ice.DOAnchorPos(new Vector2(130, 88), 1f);
                rect_ice.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 1f);

                rect_wood.DOAnchorPos(new Vector2(-140, -16), 1f);
                rect_wood.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 1f);
                rect_fire.SetAsLastSibling();

                SetIslandInteractable(btn_fire);
                break;
            case IslandType.Ice:
                rect_fire.DOAnchorPos(new Vector2(-130, 71), 1f);
                rect_fire.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 1f);

                rect_ice.DOAnchorPos(new Vector2(0, -25), 1f);
                rect_ice.DOScale(new Vector3(1, 1, 1), 1f);

                rect_wood.DOAnchorPos(new Vector2(145,-16), 1f);
                rect_wood.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 1f);
                rect_ice.SetAsLastSibling();

                SetIslandInteractable(btn_ice);
                break;
        }
    }

}
