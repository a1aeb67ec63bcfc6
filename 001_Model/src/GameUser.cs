using System;

namespace Model
{
    /// <summary>
    /// 称号等级类型
    /// </summary>
    public enum EncourageStatus
    {
        /// <summary>
        /// Starts at 0, unlike most enums here, so an unset status reads as LearnBegain.
        /// </summary>
        LearnBegain = 0,    // 刚入门
        LearnNewHand,       // 新手
        LearnOld,           // 老手
        LearnUpLevel,       // 高手
        Received = 4        // 已鼓励：the player encouraged this friend (ranking gift button off)
    }

    /// <summary>
    /// 游戏玩家封装类
    /// </summary>
    [Serializable]
    public class GameUser
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public string id;

        /// <summary>
        /// 用户昵称
        /// </summary>
        public string nickname;

        /// <summary>
        /// 已获得的动物数量
        /// </summary>
        public int animalCount;

        /// <summary>
        /// 已拯救的动物数量
        /// </summary>
        public int saveAnimalCount;

        /// <summary>
        /// 学分
        /// </summary>
        public int point;

        /// <summary>
        /// 神晶
        /// </summary>
        public int crystal;

        /// <summary>
        /// 生命值
        /// </summary>
        public int HP;

        /// <summary>
        /// 好友数量
        /// </summary>
        public int friendCount;
        
        /// <summary>
        /// 玩家等级
        /// </summary>
        public int level;

        /// <summary>
        /// 玩家等级名称
        /// </summary>
        public string levelName;

        /// <summary>
        /// 玩家称号
        /// </summary>
        public EncourageStatus encourageStatus;

        /// <summary>
        /// 好友PK数量
        /// </summary>
        public int friendPKCount;

        /// <summary>
        /// 等待PK数量
        /// </summary>
        public int waitingPKCount;

        /// <summary>
        /// pk胜利数量
        /// </summary>
        private int m_pkWinCount;

        /// <summary>
        /// 平局数量
        /// </summary>
        private int m_pkDrawCount;

        /// <summary>
        /// pk失败数量
        /// </summary>
        private int m_pkLoseCount;

        /// <summary>
        /// 统计总数
        /// </summary>
        private int m_pkCound;

        /// <summary>
        /// 胜利次数
        /// </summary>
        public int pkWinCount
        {
            get { return m_pkWinCount; }
            set
            {
                m_pkWinCount = value;
                // Every setter recomputes the total from all three counts, so the counts can
                // arrive in any order. For example, 3 wins, 1 draw and 2 losses give 6.
                m_pkCound = pkWinCount + pkDrawCount + pkLoseCount;
            }
        }

        /// <summary>
        /// 平局次数
        /// </summary>
        public int pkDrawCount
        {
            get { return m_pkDrawCount; }
            set
            {
                m_pkDrawCount = value;
                m_pkCound = pkWinCount + pkDrawCount + pkLoseCount;
            }
        }

        /// <summary>
        /// 失败次数
        /// </summary>
        public int pkLoseCount
        {
            get { return m_pkLoseCount; }
            set
            {
                m_pkLoseCount = value;
                m_pkCound = pkWinCount + pkDrawCount + pkLoseCount;
            }
        }

        /// <summary>
        /// 总数量
        /// </summary>
        public int pkCound
        {
            // Read-only and derived. It is only correct once all three counts have been set
            // through their setters.
            get { return m_pkCound; }
        }

        /// <summary>
        /// MinValue means no VIP was bought; see isBuyedVipTime.
        /// </summary>
        public DateTime vipTime = DateTime.MinValue;
        public DateTime serverTime;
        public DateTime locationTime;

        /// <summary>
        /// 是否购买vip
        /// </summary>
        public bool isBuyedVipTime
        {
            get
            {
                var dateTime = DateTime.MinValue;
                return !dateTime.Equals(vipTime);
            }
        }

        /// <summary>
        /// 剩余天数
        /// </summary>
        public float vipDays
        {
            get
            {
                if (isBuyedVipTime)
                {
                    // Remaining time is the server-side gap minus the local time elapsed since
                    // locationTime. For example, VIP ending 10 days after serverTime, with 2 local
                    // days elapsed, gives 8.
                    long vipticks = vipTime.Ticks - serverTime.Ticks;
                    long loactionticks = DateTime.Now.Ticks - locationTime.Ticks;
                    // Goes negative once the VIP period has passed.
                    return (float) new TimeSpan(vipticks - loactionticks).TotalDays;
                }
                // -1 is returned when no VIP was ever bought.
                return -1;
            }
        }
    }
}
