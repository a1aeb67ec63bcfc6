namespace Model
{
    /// <summary>
    /// 作业状态 (sent as status, clamped to -1..1; the homework tabs cast their ids -1, 0, 1 to it)
    /// </summary>
    public enum HomeWorkStatus
    {
        error = -1,     // 错题
        wait = 0,       // 待完成
        finish = 1,     // 已完成
        NOTSTART = 2    // 老师查看书本，不是作业
    }
}
