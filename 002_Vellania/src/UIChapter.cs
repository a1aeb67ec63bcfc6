/*
 * Shows one chapter as a selectable cell whose toggle graphic doubles as the cover image. SetModel
 * stores the chapter, copies the cell id to the toggle, and shows the cached cover or asks
 * NetworkOperate to load it. Toggle changes are forwarded with this cell through
 * onSelectChapterChanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Model;

[RequireComponent(typeof(ToggleGraphics))]
public class UIChapter : BaseTableViewCell
{
    public RawImage rawimg_icon;
    public ToggleGraphics toggle;
    public Chapter chapter { get; private set; }

    public Action<bool, UIChapter> onSelectChapterChanged;
    public Action<Texture2D> onLoadChapterImage;

    protected override void Start()
    {
        base.Start();
        if (toggle == null)
        {
            toggle = GetComponent<ToggleGraphics>();
        }
        // The cast requires the toggle's target graphic to be a RawImage.
        rawimg_icon = (RawImage)toggle.targetGraphic;
        toggle.onValueChanged.AddListener(OnSelectChapterChanged);
    }

    /// <summary>
    /// The texture is cached on the chapter even on error. It is shown only if this cell still
    /// holds a chapter with the same id, since SetModel may have been called again before the load
    /// finished.
    /// </summary>
    private void OnLoadChapterCover(Chapter chapter, Texture2D texture, bool isError)
    {
        chapter.cover = texture;
        if (!isError && chapter.id == this.chapter.id)
        {
            rawimg_icon.texture = chapter.cover;
            if (onLoadChapterImage != null)
            {
                onLoadChapterImage(chapter.cover);
            }
        }
    }

    public void SetModel(Chapter chapter)
    {
        this.chapter = chapter;
        toggle.id = id;

        if (chapter.cover != null)
        {
            rawimg_icon.texture = chapter.cover;
        }
        else
        {
            NetworkOperate.instance.LoadChapterCover(chapter, OnLoadChapterCover);
        }
    }

    public void SetToggleGroup(ToggleGroup toggleGroup)
    {
        if (toggle.group == null)
        {
            toggle.group = toggleGroup;
        }
    }

    private void OnSelectChapterChanged(bool isOn)
    {
        if (onSelectChapterChanged != null)
        {
            onSelectChapterChanged(isOn, this);
        }
    }
}
