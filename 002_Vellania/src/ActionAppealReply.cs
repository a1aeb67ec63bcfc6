/// <summary>
/// Fetches the reply to the player's appeal of a card that a message (by its id) announces; the
/// reply has the feedback reply's form.
/// </summary>
public class ActionAppealReply : ActionFeedbackReply
{
    protected override string commandType
    {
        get { return "/Card/GetAppealReply"; }
    }
}
