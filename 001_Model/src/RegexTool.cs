using System.Net;
using System.Text.RegularExpressions;

/// <summary>
/// 格式检查和文本转换 (format checks only; nothing is verified with a server)
/// </summary>
public static class RegexTool
{
    /// <summary>
    /// 手机号: 11 digits starting with 1 and 3-9. Null or empty gives false.
    /// </summary>
    public static bool CheckPhone(string phone)
    {
        return IsMatch(phone, @"^1[3-9]\d{9}$");
    }

    /// <summary>
    /// 身份证号: 18 characters, 17 digits and a digit or X as check character (15 digits for the
    /// old cards).
    /// </summary>
    public static bool CheckIDCardNumber(string number)
    {
        return IsMatch(number, @"^(\d{15}|\d{17}[\dXx])$");
    }

    /// <summary>
    /// 港澳通行证: H or M and 8 or 10 digits, or C or W and 8 characters.
    /// </summary>
    public static bool CheckGangAoPassportNumber(string number)
    {
        return IsMatch(number, @"^([HMhm]\d{8}(\d{2})?|[CWcw][0-9A-Za-z]\d{7})$");
    }

    /// <summary>
    /// 台湾通行证: 8 or 10 digits, or a letter and 8 digits.
    /// </summary>
    public static bool CheckTaiwanPassportNumber(string number)
    {
        return IsMatch(number, @"^(\d{8}(\d{2})?|[A-Za-z]\d{8})$");
    }

    /// <summary>
    /// 护照: 5 to 17 letters and digits.
    /// </summary>
    public static bool CheckPassportNumber(string number)
    {
        return IsMatch(number, @"^[A-Za-z0-9]{5,17}$");
    }

    /// <summary>
    /// Html转文本: drops scripts, styles and tags, turns line breaks and block ends into new lines
    /// and decodes entities. Null gives "".
    /// </summary>
    public static string Html2Text(string html)
    {
        if (string.IsNullOrEmpty(html))
        {
            return string.Empty;
        }
        var text = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1\s*>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        text = Regex.Replace(text, @"<br\s*/?>|</(p|div|li|h\d)\s*>", "\n", RegexOptions.IgnoreCase);
        text = Regex.Replace(text, @"<[^>]*>", string.Empty);
        return WebUtility.HtmlDecode(text).Trim();
    }

    private static bool IsMatch(string value, string pattern)
    {
        return !string.IsNullOrEmpty(value) && Regex.IsMatch(value.Trim(), pattern);
    }
}
