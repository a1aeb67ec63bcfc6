namespace Model
{
    /// <summary>
    /// 推送类型: constants, not an enum, because PushExtras.type is a char (key t) and the push
    /// handler switches on it.
    /// </summary>
    public static class NotificationType
    {
        public const char Normal = '0';         // 普通
        public const char 章节闯关 = '1';
        public const char 软件更新 = '2';
        public const char 自定义提醒 = '3';
        public const char 每日一练 = '4';
        public const char 学习 = '5';
        public const char PK约战 = '6';
        public const char PK邀战 = '7';
        public const char 成就 = '8';
        public const char 活动 = '9';
        public const char 作业 = 'a';
    }
}
