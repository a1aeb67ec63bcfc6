/*
 * Holds screen facts shared across UI scripts. screenRatio is computed once, from Screen size at
 * first use of the class. isNotchScreen starts false, and safeArea defaults to 102 top and bottom
 * with zero left and right.
 */
using UnityEngine;
using UnityEngine.UI;

public static class NotchScreen
{
    public static bool isNotchScreen;
    public static float screenRatio = 0;
    public static RectOffset safeArea = new RectOffset(0, 0, 102, 102);

    static NotchScreen()
    {
        screenRatio = Screen.width * 1f / Screen.height;
        isNotchScreen = false;
    }

    public static bool IsChangeMatchWidthOrHeight(Vector2 referenceResolution)
    {
        return IsChangeMatchWidthOrHeight(referenceResolution.x / referenceResolution.y);
    }

    /// <summary>
    /// True when the design ratio differs from the device ratio beyond Mathf.Approximately's
    /// tolerance. For example, a 1080x1920 reference gives 0.5625, while a 1080x2340 screen gives
    /// about 0.4615, so the result is true.
    /// </summary>
    public static bool IsChangeMatchWidthOrHeight(float referenceResolutionRatio)
    {
        //当前设计比例和设备的比例
        return !Mathf.Approximately(referenceResolutionRatio, screenRatio);
    }

}
