using System;
using UnityEngine;


namespace Model
{
    /// <summary>
    /// 新闻封装类
    /// </summary>
    [Serializable]
    public class NewsInfo
    {
        /// <summary>
        /// 新闻Id
        /// </summary>
        public int id; 

        /// <summary>
        /// 新闻封面图片路径
        /// </summary>
        public string coverImageUrl; 

        /// <summary>
        /// 新闻标题
        /// </summary>
        public string title;

        /// <summary>
        /// 新闻文本内容
        /// </summary>
        public string content;

        /// <summary>
        /// 新闻HTML内容
        /// </summary>
        public string htmlContent;

        /// <summary>
        /// 是否链接书本
        /// </summary>
        public bool isLinkChapter;
        /// <summary>
        /// Only meaningful when isLinkChapter is true.
        /// </summary>
        public ChapterEvent linkChapter;

        /// <summary>
        /// 图片对象
        /// </summary>
        public Texture2D coverImage;
    }   

}
