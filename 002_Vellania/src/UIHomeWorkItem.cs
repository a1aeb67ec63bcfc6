/*
 * Fills a homework row in one of two ways. It uses a HomeWork record, with its creation time
 * formatted by TimeUtils, or a separate chapter, level and key with no time. txt_name and txt_time
 * may be absent from the prefab. txt_key and img_timeBG must be set.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;

public class UIHomeWorkItem : BaseTableViewCell
{
    public Image img_timeBG;
    public Text txt_time;
    public Text txt_name;
    public Text txt_key;

    public void SetModel(HomeWork homeWork)
    {
        txt_key.text = homeWork.keyRecord.name;

        if (txt_name != null)
        {
            txt_name.text = string.Format("{0}  <color=#f97f68>({1})</color>", homeWork.chapter.name, homeWork.level.name);
        }

        if (txt_time != null)
        {
            txt_time.text = TimeUtils.DateStringFromNow(homeWork.createTime, true);
        }
    }

    public void SetModel(Chapter chapter, HomeWorkLevel level, ChapterKeyDetails chapterKey)
    {
        txt_key.text = chapterKey.name;

        if (txt_name != null)
        {
            txt_name.text = string.Format("{0}  <color=#f97f68>({1})</color>", chapter.name, level.name);
        }

        if (txt_time != null)
        {
            // Clears the time so text left by an earlier bind does not stay.
            txt_time.text = string.Empty;
        }
    }

    public void SetTimeColor(Color bgColor, Color textColor)
    {
        // img_timeBG has no null check, unlike txt_time, so it must be assigned.
        img_timeBG.color = bgColor;

        if (txt_time != null)
        {
            txt_time.color = textColor;
        }
    }
}
