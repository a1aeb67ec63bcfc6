namespace Model
{
    /// <summary>
    /// 故事概览
    /// </summary>
    [System.Serializable]
    public class ChapterRecordOverview
    {
        /// <summary>
        /// 故事Id
        /// </summary>
        public int chapterId;

	    /// <summary>
	    /// 超越率
	    /// </summary>
	    public float surpassRate;

        /// <summary>
        /// 卡片数
        /// </summary>
        public int cardCount;

        /// <summary>
        /// 过关率
        /// </summary>
        public float successRate;

        /// <summary>
        /// 操作次数
        /// </summary>
        public int playCount;

        /// <summary>
        /// 成功次数
        /// </summary>
        public int successCount;
    }
}
