/*
 * Runs once at Awake, and only when NotchScreen.isNotchScreen is set and a canvas is assigned. It
 * insets each control panel's top and bottom edges by the safe area's top value, and raises each
 * bottom-anchored object by the safe area's bottom value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 检测是不是刘海屏
/// </summary>
public class CheckNotchScreen : MonoBehaviour
{
    public Canvas canvas;
    /// <summary> 需要改变的控制面板  </summary>
    public List<RectTransform> controlPanels;
    public List<RectTransform> bottomPositonObjects;
    public CanvasScaler scaler;

    private void Awake()
    {
        if (NotchScreen.isNotchScreen == true && canvas != null)
        {
            if (controlPanels != null)
            {
                for (int i = 0; i < controlPanels.Count; i++)
                {
                    // Safe-area values are screen pixels, so dividing by canvas.scaleFactor
                    // converts them to canvas units. With top 102 and scale factor 2, offsetMax.y
                    // drops by 51 and offsetMin.y rises by 51, which shrinks the panel from both
                    // ends.
                    controlPanels[i].offsetMax += new Vector2(0, -NotchScreen.safeArea.top / canvas.scaleFactor);
                    controlPanels[i].offsetMin += new Vector2(0, NotchScreen.safeArea.top / canvas.scaleFactor);
                }
            }

            //设置位置需要往上移动
            if (bottomPositonObjects != null)
            {
                for (int i = 0; i < bottomPositonObjects.Count; i++)
                {
                    bottomPositonObjects[i].anchoredPosition += new Vector2(0, NotchScreen.safeArea.bottom / canvas.scaleFactor);
                }
            }

        }
    }
}
