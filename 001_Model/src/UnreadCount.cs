using System;
using UnityEngine;


namespace Model
{
    /// <summary>
    /// 未读消息
    /// </summary>
    [Serializable]
    public class UnreadCount
    {
        /// <summary>
        /// 新闻数
        /// </summary>
        public int newsCount;

        /// <summary>
        /// 消息数
        /// </summary>
        public int msgCount;

        /// <summary>
        /// 抽奖次数
        /// </summary>
        public int lotteryCount;

        /// <summary>
        /// 动物数量
        /// </summary>
        public int animalCount;

	    /// <summary>
	    /// 学习中
	    /// </summary>
	    public bool isLearn;
        /// <summary>
        /// pk数量
        /// </summary>
        public int pkCount;
        /// <summary>
        /// 受邀请PK的数量
        /// </summary>
        public int pkInviteeCount;
        /// <summary>
        /// pk历史数量
        /// </summary>
        public int pkHistoryCount;
        /// <summary>
        /// 包名（版本号）
        /// </summary>
        public string version;

        /// <summary>
        /// 强制升级
        /// </summary>
        public bool isForceUpgrade;

        /// <summary>
        /// 作业数量
        /// </summary>
        public int homeWorkCount;

        /// <summary>
        /// Defaults to the running version, so IsUpdate stays false until a server value replaces
        /// it.
        /// </summary>
        public UnreadCount()
        {
            version = Application.version;
        }

        /// <summary>
        /// 是否更新
        /// </summary>
        /// <returns></returns>
        public bool IsUpdate()
        {
            // Compared part by part as numbers, so "1.10.0" is newer than "1.9.0". A null version throws.
            return VersionInfo.Compare(version, Application.version) > 0;
        }

        /// <summary>
        /// 版本比较
        /// </summary>
        /// <returns></returns>
        public int VersionCompare()
        {
            return VersionInfo.Compare(version, Application.version);
        }

        /// <summary>
        /// 强制升级
        /// </summary>
        /// <returns></returns>
        public bool IsForceUpgrade()
        {
            // Forced upgrade needs both the flag and a newer version string.
            return isForceUpgrade && IsUpdate();
        }
    }

}
