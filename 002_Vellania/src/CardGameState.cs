/// <summary>
/// State of the card being played: input is taken only while Play.
/// </summary>
public enum CardGameState
{
    Play,   // 答题中
    Over    // 已提交
}
