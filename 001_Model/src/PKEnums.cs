namespace Model
{
    /// <summary>
    /// PK类型: the role of a user in a duel, and the duel list asked for (sent as type to
    /// /PK/PKRecordList)
    /// </summary>
    public enum PKType
    {
        All = 0,        // 全部（不筛选）
        Invitee,        // 被邀请人 / 收到的PK
        Sponsor,        // 发起人 / 发起的PK
        History,        // 历史记录
        SelectFriend    // 选择好友（与好友的PK列表）
    }

    /// <summary>
    /// PK状态 (server status, SQLite PKInfo.status)
    /// </summary>
    public enum PKStatus
    {
        waiting = 0,    // 等待被邀请人接受
        continuing,     // 已接受，进行中
        ignore          // 已忽略（拒绝）
    }

    /// <summary>
    /// PK胜负状态 (server resultStatus, SQLite PKInfo.resultStatus). Default must be 0: the parsers
    /// compute the result locally when the server sends none.
    /// </summary>
    public enum PKResultStatus
    {
        Default = 0,    // 没有结果
        Wait,           // 等待对方答题
        SponsorWin,     // 发起人胜
        InviteeWin,     // 被邀请人胜
        DrawWin,        // 都答对且用时相同
        DrawLose,       // 都答错
        Expired,        // 已失效
        Error           // 错误（不是真正的结果）
    }

    /// <summary>
    /// 单方的PK结果 (computed, not stored)
    /// </summary>
    public enum PKSingleResultStatus
    {
        Wait = 0,   // 还未答题
        Error,      // 回答错误
        Win,        // 胜
        Lose,       // 负
        Draw        // 平局
    }

    /// <summary>
    /// 卡片答题状态 (server and SQLite inviteeAnswerStatus/sponsorAnswerStatus; None must be 0, the
    /// parsers read a missing status as None)
    /// </summary>
    public enum CardAnswerStatus
    {
        None = 0,   // 未答题
        True,       // 答对
        False       // 答错
    }
}
