/*
 * Shows a ratio as text, slider and percent. Unit 3 of total 4 gives 3/4 at the given font size, a
 * slider value of 0.75 and a P-formatted percent. A total of zero or less leaves only the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPKRateItem : UIView 
{
    public Text txt_rate;
    public Text txt_percent;
    public Slider slider_rate;

    public void SetText(string result, int fontSize, int unit, int total)
    {
        if (total > 0)
        {
            this.txt_rate.text = string.Format("{0}：<size={1}>{2}/{3}</size>", result, fontSize, unit, total);
            this.slider_rate.value = (float)unit / total;
            this.txt_percent.text = slider_rate.value.ToString("P");
        }
        else
        {
            this.txt_rate.text = result;
            this.slider_rate.value = 0;
            this.txt_percent.text = string.Empty;
        }
    }
}
