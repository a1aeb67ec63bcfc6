using System;
using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// 作业类型枚举
    /// </summary>
    public enum HomeWorkLevelType
    {
        /// <summary>
        /// The explicit values start at 0, unlike most enums here.
        /// </summary>
        CardHomeWork = 0,
        RangeHomeWork = 1,
        IslandHomeWork = 2,
        /// <summary>
        /// 初级/中级/高级: the difficulty of a homework's chapter (server keys difKey, charterLevel;
        /// the tabs and time badges of the homework screens), a meaning the members above lack.
        /// Their numbers follow on from the members above.
        /// </summary>
        Beginner = 3,
        Intermediate = 4,
        Advanced = 5
    }

    /// <summary>
    /// 作业类型封装类
    /// </summary>
    [Serializable]
    public class HomeWorkLevel
    {
        /// <summary>
        /// 作业类型
        /// </summary>
        public HomeWorkLevelType type;
        /// <summary>
        /// 作业类型名字
        /// </summary>
        public string name;
    }

    /// <summary>
    /// 作业信息封装类
    /// </summary>
    [Serializable]
    public class HomeWork
    {
        /// <summary>
        /// 卡片数据
        /// </summary>
        public List<CardBaseInfo> cardList;
        /// <summary>
        /// 作业Id
        /// </summary>
        public string id;

        /// <summary>
        /// 作业章节
        /// </summary>
        public Chapter chapter;

        /// <summary>
        /// 作业类型数据
        /// </summary>
        public HomeWorkLevel level;

        /// <summary>
        /// 章节重点卡片
        /// </summary>
        public ChapterKeyRecord keyRecord;

        /// <summary>
        /// 作业创建时间
        /// </summary>
        public DateTime createTime;

        /// <summary>
        /// 作业开始时间
        /// </summary>
        public DateTime startTime;

        /// <summary>
        /// 作业结束时间
        /// </summary>
        public DateTime endTime;
        /// <summary>
        /// Left at default(DateTime) unless it is set.
        /// </summary>
        public DateTime finishTime;

        /// <summary>
        /// 作业评语
        /// </summary>
        public string comment;

        /// <summary>
        /// All nested objects are created here, so a new HomeWork has no null members, only empty
        /// ones.
        /// </summary>
        public HomeWork()
        {
            cardList = new List<CardBaseInfo>();
            chapter = new Chapter();
            level = new HomeWorkLevel();
            keyRecord = new ChapterKeyRecord();
        }
    }

    /// <summary>
    /// 关卡封装类
    /// </summary>
    [Serializable]
    public class HomeWorkLand
    {
        /// <summary>
        /// 关卡数据
        /// </summary>
        public HomeWorkLevel level;

        /// <summary>
        /// 关卡数据
        /// </summary>
        public List<Chapter> chapterList;

        /// <summary>
        /// Both members start non-null, so callers can add chapters straight away.
        /// </summary>
        public HomeWorkLand()
        {
            level = new HomeWorkLevel();
            chapterList = new List<Chapter>();
        }
    }
}
