/*
 * Fills one chapter key-record row: SetModel sets the name, picks its color by whether any answers
 * exist, and shows failures out of answers on a slider, while SetSliderLength sets the slider's
 * width on its own.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 章节重点记录item
/// </summary>
public class UIChapterKeyRecordItem : BaseTableViewCell {
    /// <summary>
    /// 名称
    /// </summary>
    public Text txt_name;
    /// <summary>
    /// 有做题的题目名颜色
    /// </summary>
    public Color col_record;
    /// <summary>
    /// 没有做题的题目名颜色
    /// </summary>
    public Color col_noRecord;
    /// <summary>
    /// slider的长度
    /// </summary>
    public RectTransform rect_slider;
    /// <summary>
    /// 错误次数slider
    /// </summary>
    public Slider slider;
    /// <summary>
    /// 设置模板
    /// </summary>
    /// <param name="model"></param>
    public void SetModel(Model.ChapterKeyRecord model) {
        txt_name.text = model.name;
        // Zero or fewer answers count as no record, so the slider is hidden rather than given an
        // empty range.
        if (model.answerCount > 0) {
            if (txt_name.color != col_record) {
                txt_name.color = col_record;
            }
            slider.gameObject.SetActive(true);
            slider.maxValue = model.answerCount;
            slider.minValue = 0;
            // E.g. 5 answers and 2 failures give a 0 to 5 range with value 2, a bar two fifths
            // full.
            slider.value = model.failureCount;
        }
        else {
            if (txt_name.color != col_noRecord) {
                txt_name.color = col_noRecord;
            }
            slider.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 设置sliderLength
    /// </summary>
    /// <param name="length"></param>
    public void SetSliderLength(float length) {
        // The height is kept from the current size.
        if (rect_slider.sizeDelta.x != length) {
            rect_slider.sizeDelta = new Vector2(length,
                rect_slider.sizeDelta.y);
        }
    }
}
