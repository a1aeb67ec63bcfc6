/*
 * Turns the time since a date into a "… ago" phrase. It picks the largest unit that fits, treating
 * a year as 365 days, a month as 30 and a week as 7, then days, hours and minutes, and floors the
 * count. The vertical form puts the number and each character on its own line.
 */
using DG.Tweening;
using System;
using UnityEngine;
/// <summary> 时间天数、周数、月数、年数格式化。</summary>
public class TimeUtils {
    public TimeUtils() {
    }

    /// <summary> 年月周日小时分钟 前； isVertical控制前两个参数輸出以换行輸出：如DD\nMM\n... </summary>
    public static string DateStringFromNow(DateTime dt, bool isVertical = false) {
        // A future date gives a negative span, so no branch matches and it falls through to the
        // one-minute text.
        TimeSpan span = DateTime.Now - dt;
        if (span.TotalDays >= 365) {
            int totalYears = (int)Math.Floor(span.TotalDays / 365);
            return (isVertical == true) ? string.Format("{0}\n年\n前", totalYears) : string.Format("{0}年前", totalYears);
        } else if (span.TotalDays >= 30) {
            // For example, 45 days gives 45 / 30 = 1.5, floored to 1 month, and 400 days reaches
            // the year branch as 1 year.
            int totalMonths = (int)Math.Floor(span.TotalDays / 30);
            return (isVertical == true) ? string.Format("{0}\n个\n月\n前", totalMonths) : string.Format("{0}个月前", totalMonths);
        } else if (span.TotalDays >= 7) {
            int totalWeeks = (int)Math.Floor(span.TotalDays / 7);
            return (isVertical == true) ? string.Format("{0}\n周\n前", totalWeeks) : string.Format("{0}周前", totalWeeks);
        } else if (span.TotalDays >= 1) {
            int totalDays = (int)Math.Floor(span.TotalDays);
            return (isVertical == true) ? string.Format("{0}\n天\n前", totalDays) : string.Format("{0}天前", totalDays);
        } else if (span.TotalHours >= 1) {
            int totalHour = (int)Math.Floor(span.TotalHours);
            return (isVertical == true) ? string.Format("{0}\n小\n时\n前", totalHour) : string.Format("{0}小时前", totalHour);
        } else if (span.TotalMinutes > 1) {
            int totalMinute = (int)Math.Floor(span.TotalMinutes);
            return (isVertical == true) ? string.Format("{0}\n分\n钟\n前", totalMinute) : string.Format("{0}分钟前", totalMinute);
        }
        return (isVertical == true) ? "1\n分\n钟\n前" : "1分钟前";
    }
}
