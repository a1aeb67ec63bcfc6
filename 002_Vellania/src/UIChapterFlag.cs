/*
 * Picks one of three flag sprites for a chapter: normal when no cards are finished, finish when
 * the history is finished, and gaming otherwise. The zero check runs first, so it wins over
 * isHistoryFinished.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIChapterFlag : MonoBehaviour
{
    public Image img_flag;
    public Sprite spr_normal;
    public Sprite spr_gaming;
    public Sprite spr_finish;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetFlag(Chapter chapter)
    {
        if (chapter.userFinishCardCount == 0)
        {
            img_flag.overrideSprite = spr_normal;
        }
        else if (chapter.isHistoryFinished)
        {
            img_flag.overrideSprite = spr_finish;
        }
        else
        {
            img_flag.overrideSprite = spr_gaming;
        }
    }
}
