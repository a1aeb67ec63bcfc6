/// <summary>
/// What the press started on a card: nothing, a new piece or line, or taking back a placed one.
/// </summary>
public enum OperationType
{
    None,
    Add,
    Reverse
}
