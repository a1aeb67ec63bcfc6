using System;

namespace Model
{
    /// <summary>
    /// 答题得分
    /// A struct, like CardRect and PKPrizeItem: a field that is never assigned can still be written.
    /// </summary>
    [Serializable]
    public struct ScoreData
    {
        /// <summary>
        /// 学分
        /// </summary>
        public int point;

        /// <summary>
        /// 过关率
        /// </summary>
        public int rate;

        /// <summary>
        /// 解救动物数量
        /// </summary>
        public int animalNum;
    }
}
