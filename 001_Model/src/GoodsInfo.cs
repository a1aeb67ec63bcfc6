using System;
using UnityEngine;


namespace Model
{
    /// <summary>
    /// 物品类型
    /// </summary>
    public enum GoodsType
    {
        /// <summary>
        /// Used only as a filter value when querying. No goods item should carry it.
        /// </summary>
        All = -1,   // 全部（不存在的一个类型，只在动态获取的时候使用）
        Vip = 0,    // Vip物品
        Crystal,    // 神晶物品
        Health,     // 体力物品（用神晶购买）
        IOSNoConsumable // iOS非消耗型商品（购买后加info个神晶）
    }
    /// <summary>
    /// 物品封装类
    /// </summary>
    [Serializable]
    public class GoodsInfo
    {
        /// <summary>
        /// 物品Id
        /// </summary>
	    public int id;

        /// <summary>
        /// 物品名称
        /// </summary>
        public string name;

        /// <summary>
        /// 物品价格
        /// </summary>
        public float price;

        /// <summary>
        /// 物品简介
        /// </summary>
        public string info;

        /// <summary>
        /// 物品状态
        /// </summary>
        public int status;
        
        /// <summary>
        /// 物品类型
        /// </summary>
        public GoodsType type;

        /// <summary>
        /// 物品图片资源地址
        /// </summary>
        public string imageUrl;

        /// <summary>
        /// 物品详细描述
        /// </summary>
        public string description;

        /// <summary>
        /// 物品图片
        /// </summary>
        public Texture2D image;
    }
}
