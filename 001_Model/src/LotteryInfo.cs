using System;

namespace Model
{
    /// <summary>
    /// 抽奖机会封装类
    /// </summary>
    [Serializable]
    public class LotteryInfo
    {
        /// <summary>
        /// 免费次数
        /// </summary>
        public int freeCound;

        /// <summary>
        /// 免费价格
        /// </summary>
        public int freePrice;

        /// <summary>
        /// 价格
        /// </summary>
        public int price;

        /// <summary>
        /// 最大次数
        /// </summary>
        public int maxCound;

        /// <summary>
        /// 已经完成次数
        /// </summary>
        public int doneCound;
    }
}
