using System;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// 书本封装类
    /// </summary>
    [Serializable]
    public class Chapter
    {
        /// <summary>
        /// 书本Id
        /// </summary>
        public int id;

        /// <summary>
        /// 书本名字
        /// </summary>
        public string name;

        /// <summary>
        /// 书本封面资源地址
        /// </summary>
        public string coverImageURL;

        /// <summary>
        /// 书本描述
        /// </summary>
        public string description;

        /// <summary>
        /// Html书本描述
        /// </summary>
        public string htmlDescription;

        /// <summary>
        /// 书本所属岛屿
        /// </summary>
        public IslandType islandId;

        /// <summary>
        /// 书本对应的怪兽Id
        /// </summary>
        public int monsterId;

        /// <summary>
        /// 书本等级
        /// </summary>
        public int level;

        /// <summary>
        /// 书本的卡片数量
        /// </summary>
        public int cardCount;

        /// <summary>
        /// 书本价格
        /// </summary>
        public int price;

        /// <summary>
        /// 所有用户完成数量
        /// </summary>
        public int allUserFinishCardCount;

        /// <summary>
        /// 所有用户阅读人数
        /// </summary>
        public int allUserReadNum;
        
        /// <summary>
        /// 书本封面图片
        /// </summary>
        public Texture2D cover;

        /// <summary>
        /// 用户记录ID
        /// </summary>
        public int recordId;
        
        /// <summary>
        /// 用户Id
        /// </summary>
        public string userId;
        
        /// <summary>
        /// 是否已经购买
        /// </summary>
        public bool isBuyed;

        /// <summary>
        /// 是否看过
        /// </summary>
        public bool isRead;

        /// <summary>
        /// 历史是否读完
        /// </summary>
        public bool isHistoryFinished;

        /// <summary>
        /// 用户完成数量
        /// </summary>
        public int userFinishCardCount;
        
        /// <summary>
        /// 是否有新阅读卡片
        /// </summary>
        public bool isHaveNewCard;

        /// <summary>
        /// 是否已经选择
        /// </summary>
        public bool isSelected;

        /// <summary>
        /// 是否已经作业完成
        /// </summary>
        public bool isHomeWorkFinished;

        /// <summary>
        /// 检查是否读完
        /// </summary>
        /// <returns></returns>
        public bool IsFinished()
        {
            // A chapter with zero cards never counts as finished, and the history flag must also
            // be set. For example, cardCount 5, userFinishCardCount 5 and isHistoryFinished true
            // give true.
            return isHistoryFinished && cardCount != 0 && userFinishCardCount == cardCount;
        }

        /// <summary>
        /// 检查是否有新卡
        /// </summary>
        /// <returns></returns>
        public bool IsHaveNewCard()
        {
            // All three conditions are needed. Once every card is finished this is false, even
            // when isHaveNewCard is still set.
            return isHistoryFinished && userFinishCardCount < cardCount && isHaveNewCard;
        }
    }
}
