using System;

namespace Model
{
    /// <summary>
    /// 抽奖奖品类型 (server keys conditiontype and prizeType; None = 0 is "no prize")
    /// </summary>
    public enum LotteryType
    {
        None = 0,   // 未中奖
        Monster,    // 妖怪
        Animal,     // 解救动物机会
        Crystal,    // 神晶
        Health,     // 体力
        Lottery,    // 抽奖机会
        Point       // 学分
    }

    /// <summary>
    /// 抽奖转盘上的奖品
    /// </summary>
    [Serializable]
    public class LotteryItem
    {
        /// <summary>
        /// 中奖概率
        /// </summary>
        public int percent;

        /// <summary>
        /// 奖品数量
        /// </summary>
        public int prizeNum;

        /// <summary>
        /// 奖品类型
        /// </summary>
        public LotteryType type;
    }

    /// <summary>
    /// 抽奖结果
    /// </summary>
    [Serializable]
    public class LotteryResult
    {
        public int percent;
        public int prizeNum;
        public LotteryType type;

        /// <summary>
        /// 最大次数
        /// </summary>
        public int maxCount;

        /// <summary>
        /// 已经完成次数
        /// </summary>
        public int doneCount;
    }
}
