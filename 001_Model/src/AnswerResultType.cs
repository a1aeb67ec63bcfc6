namespace Model
{
    /// <summary>
    /// 回答结果类型 (not stored; NotAnswer is 0, so a result never checked reads as not answered)
    /// </summary>
    public enum AnswerResultType
    {
        NotAnswer = 0,  // 未作答
        Right,          // 全部正确
        ErrorAll,       // 全部错误
        ErrorPart,      // 部分错误
        NotComplete     // 答对但未答完
    }
}
