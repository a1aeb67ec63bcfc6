using System;

namespace Model
{
    /// <summary>
    /// 书本事件
    /// </summary>
    [Serializable]
    public class ChapterEvent
    {
        /// <summary>
        /// 书本Id
        /// </summary>
        public int chapterId;

        /// <summary>
        /// 书本名字
        /// </summary>
        public string chapterName;

        /// <summary>
        /// 是否需要加载
        /// </summary>
        public bool isLoadCard;
    }

}
