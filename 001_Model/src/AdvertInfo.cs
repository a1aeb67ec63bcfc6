using System;
using UnityEngine;


namespace Model
{
    /// <summary>
    /// 广告封装类
    /// </summary>
    [Serializable]
    public class AdvertInfo
    {
        /// <summary>
        /// 广告Id
        /// </summary>
        public int id; 

        /// <summary>
        /// 广告图片路径
        /// </summary>
        public string coverImageUrl; 

        /// <summary>
        /// 广告位置
        /// </summary>
        public int position;

        /// <summary>
        /// 广告连接
        /// </summary>
        public string url;

        /// <summary>
        /// 图片数据
        /// </summary>
        public byte[] imageData;

        public bool isGif
        {
            get
            {
                // Takes the text from the last '.'; a url with no '.' is no gif. A suffix such as
                // ".GIF?v" still matches because the check lowercases and uses Contains.
                var dot = url.LastIndexOf('.');
                return dot >= 0 && url.Substring(dot).ToLower().Contains("gif");
            }
        }
    }   

}
