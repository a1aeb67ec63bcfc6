/// <summary>
/// The kind of platform account linked to a game account (sent as "type" when linking or
/// unlinking). The partner app's account (爱上学) is the Vellania one.
/// </summary>
public enum BindType
{
    QQ = 1,
    WeChat = 2,
    Vellania = 3
}
