/*
 * Shared base for the homework list controllers: the API object, per-level colours, and paging
 * that starts at page 1 with 25 rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHomeWorkListBaseController : ViewController
{

    public HomeWorkAPI homeworkAPI;

    public Color beginnerBGColor;
    public Color intermediateBGColor;
    public Color advancedBGColor;

    public Color beginnerTextColor;
    public Color intermediateTextColor;
    public Color advancedTextColor;

    protected int pageIndex = 1;
    protected int pageSize = 25;
}
