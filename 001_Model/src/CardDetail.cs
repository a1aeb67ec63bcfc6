using System;
using UnityEngine;
using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// 内部卡片类型
    /// </summary>
    public enum CardType
    {
        /// <summary>
        /// Numbering starts at 1, so a zero value from data matches no card type.
        /// </summary>
        ClickPair = 1,      //全交互: click pairs
        DragPair,           //全自动: drag pieces onto subjects
        OneKey,             //一键
        Line                //半自动: draw lines; 1, 2, 4 are the guidance bits		
    }

    /// <summary>
    /// 卡片基本信息
    /// </summary>
    [Serializable]
    public class CardBaseInfo
    {
        /// <summary>
        /// 卡片Id
        /// </summary>
        public int id;

        /// <summary>
        /// 卡片名字
        /// </summary>
        public string name;

        /// <summary>
        /// 卡片对应书本Id
        /// </summary>
        public int charterId;

        /// <summary>
        /// 描述
        /// </summary>
        public string description;

        /// <summary>
        /// Html描述
        /// </summary>
        public string htmlDescription;

        /// <summary>
        /// 卡片价钱
        /// </summary>
        public int price;

        /// <summary>
        /// 卡片血量
        /// </summary>
        public int hp;

        /// <summary>
		/// 记录用户ID
		/// </summary>
        public string userId;

        /// <summary>
        /// 记录id
        /// </summary>
        public int recordId;

		/// <summary>
		/// 过关率
		/// </summary>
		public int rate;

        /// <summary>
        /// 是否已经购买
        /// </summary>
        public bool isBuyed;

        /// <summary>
        /// 是否申诉
        /// </summary>
        public bool isAppeal;
        
        /// <summary>
        /// 经验
        /// </summary>
        public int point;

        /// <summary>
        /// 使用时间
        /// </summary>
        public float useTime;

        /// <summary>
        /// 答题数量
        /// </summary>
        private int m_AnswerCount;

        /// <summary>
        /// 答对的数量
        /// </summary>
        private int m_AnswerSuccessCount;

        /// <summary>
        /// 答题数量
        /// </summary>
        public int answerCount
        {
            // Each setter recomputes answerFailureCount, so the two counts can be set in either
            // order. Setting success first can leave a negative value until the count is set. For
            // example, success 7 before count gives -7, and count 10 afterwards gives 3.
            get { return m_AnswerCount; }
            set
            {
                m_AnswerCount = value;
                answerFailureCount = m_AnswerCount - m_AnswerSuccessCount;
            }
        }

        /// <summary>
        /// 答对的数量
        /// </summary>
        public int answerSuccessCount
        {
            get { return m_AnswerSuccessCount; }
            set
            {
                m_AnswerSuccessCount = value;
                answerFailureCount = m_AnswerCount - m_AnswerSuccessCount;
            }
        }

        /// <summary>
        /// 答错的数量
        /// </summary>
        public int answerFailureCount { get; private set; }

        /// <summary>
        /// 卡片编号
        /// </summary>
        public int number;
    }

    /// <summary>
    /// 卡片操作详细数据封装类
    /// </summary>
    [Serializable]
    public class CardDetail
    {
        /// <summary>
        /// 基本信息
        /// </summary>
        public CardBaseInfo baseInfo = new CardBaseInfo();

        /// <summary>
        /// 卡片对应怪兽
        /// </summary>
        public int monsterId;

        /// <summary>
        /// 卡片背景图片资源地址
        /// </summary>
        public string cardBGImageURL;

        /// <summary>
        /// 卡片图片资源地址
        /// </summary>
        public string cardImageURL;

        /// <summary>
        /// 卡片提示音频资源地址
        /// </summary>
        public string cardInfoAudioURL;

        /// <summary>
        /// 卡片操作颜色
        /// </summary>
        public QuestionColor color = new QuestionColor();

        /// <summary>
        /// 缩放区域字典
        /// </summary>
        public Dictionary<int, CardRect> rectZoneDict = new Dictionary<int, CardRect>();

        /// <summary>
        /// 交互区域字典
        /// </summary>
        public Dictionary<int, InteractionZone> interactionZoneDict = new Dictionary<int, InteractionZone>();

        /// <summary>
        /// 交互类型
        /// </summary>
        public CardType type;

        /// <summary>
        /// 答案类型
        /// </summary>
        public AnswerType answerType;

        /// <summary>
        /// 是否允许缩放
        /// </summary>
        public bool isScale;

        /// <summary>
        /// 是否开启显示所有答案
        /// </summary>
        public bool isShowAllAnswer;

        /// <summary>
        /// 一下三个时间分别对应星星得分
        /// </summary>
        public float[] rateTime;

        /// <summary>
        /// 解题提示需要消耗的神晶数量
        /// </summary>
        public int answerTipsCrystal;

        /// <summary>
        /// 问题列表
        /// </summary>
        public Question[] questions;

        /// <summary>
        /// 卡片图片
        /// </summary>
        public Texture2D cardImage;

        /// <summary>
        /// 卡片背景图片
        /// </summary>
        public Texture2D cardBackground;

        /// <summary>
        /// 卡片提示音频
        /// </summary>
        public AudioClip cardInfoAudio;

        /// <summary>
        /// 回答结果类型
        /// </summary>
        public AnswerResultType answerResult;

        /// <summary>
        /// 检查答案
        /// </summary>
        public AnswerResultType CheckAnswer()
        {
            // Starts as ErrorAll, so an empty questions array returns ErrorAll.
            answerResult = AnswerResultType.ErrorAll;
            int success = 0;
            for (int i = 0; i < questions.Length; i++)
            {
                // Each question stores its own result as it is checked. Questions after the first
                // NotAnswer are never checked.
                answerResult = questions[i].CheckAnswer();
                if (answerResult == AnswerResultType.Right)
                {
                    success++;
                }
                else if (answerResult == AnswerResultType.NotAnswer)
                {
                    // One unanswered question makes the whole card NotAnswer, whatever the other
                    // questions scored.
                    return answerResult;
                }
            }
            // With a single question, that question's result, including NotComplete, passes
            // through unchanged. With several, only full or zero success is mapped. For example, 2
            // of 3 right gives ErrorPart.
            if (questions.Length > 1)
            {
                if (success == 0)
                {
                    answerResult = AnswerResultType.ErrorAll;
                }
                else if (success != questions.Length)
                {
                    // Here success is between 1 and Length-1. Any non-Right result, NotComplete
                    // included, counts as not right.
                    answerResult = AnswerResultType.ErrorPart;
                }
                else if (success == questions.Length)
                {
                    answerResult = AnswerResultType.Right;
                }
            }
            return answerResult;
        }
    }
}
