/*
 * Compares each channel with exact float equality, so colors that differ only by rounding compare
 * unequal.
 */
using UnityEngine;

public static class ColorUtils
{
    public static bool Equals(Color a, Color b)
    {
        if (a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
