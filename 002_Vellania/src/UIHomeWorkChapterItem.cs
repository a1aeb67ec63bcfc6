/*
 * Binds a Chapter to a selectable cell with its name, a background color and a cover icon. The
 * cover is loaded when missing. SetNormal and SetDisable switch interactivity and the gray
 * material.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;

public class UIHomeWorkChapterItem : BaseTableViewCell {

    public Text txt_name;
    public RawImage rawimg_icon;
    public Material mat_gary;

    public Selectable selectable;
    public Chapter model { get; private set; }

    public void SetModel(Chapter chapter, Color bgColor)
    {
        model = chapter;
        txt_name.text = model.name;

        selectable.targetGraphic.color = bgColor;

        rawimg_icon.texture = model.cover;

        // Requests the cover whenever it is null, with no URL check, so a chapter without a cover
        // asks again on each bind.
        if (model.cover == null)
        {
            NetworkOperate.instance.LoadChapterCover(model, OnLoadChapterCover);
        }
    }

    public void SetNormal()
    {
        SetDisable(false);
    }

    public void SetDisable()
    {
        SetDisable(true);
    }

    /// <summary>
    /// SetDisable turns the item off and SetNormal turns it back on; both the target and the extra
    /// graphics share the gray material.
    /// </summary>
    private void SetDisable(bool isDisable)
    {
        selectable.interactable = !isDisable;

        // Null puts back the graphic's default material when the item is re-enabled.
        selectable.targetGraphic.material = isDisable ? mat_gary : null;

        for (int i = 0; i < selectable.otherChangeColorGraphics.Count; i++)
        {
            selectable.otherChangeColorGraphics[i].material = isDisable ? mat_gary : null;
        }
    }

    private void OnLoadChapterCover(Chapter chapter, Texture2D texture, bool isError)
    {
        // Stores the result on the chapter even on error or after the cell has been rebound. The
        // icon changes only on success for the bound chapter.
        chapter.cover = texture;

        if (!isError && model.id == chapter.id)
        {
            rawimg_icon.texture = chapter.cover;
        }
    }
}
