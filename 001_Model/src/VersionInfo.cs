using System;
using UnityEngine;


namespace Model
{
    /// <summary>
    /// 版本信息
    /// </summary>
    [Serializable]
    public class VersionInfo
    {
        /// <summary>
        ///  升级标题
        /// </summary>
        public string title;

        /// <summary>
        /// 升级描述
        /// </summary>
        public string description;

        /// <summary>
        /// 升级包名（版本号）
        /// </summary>
        public string version;

        /// <summary>
        /// 升级包大小
        /// </summary>
        public int size;

        /// <summary>
        /// 升级连接
        /// </summary>
        public string appUrl;

        /// <summary>
        /// 强制升级
        /// </summary>
        public bool isForceUpgrade;

        /// <summary>
        /// 升级时间
        /// </summary>
        public DateTime time;

        /// <summary>
        /// 是否更新
        /// </summary>
        /// <returns></returns>
        public bool IsUpdate()
        {
            // The same string comparison as UnreadCount.IsUpdate. For example, "2.0" is newer than
            // "10.0" because '2' > '1'.
            return version.CompareTo(Application.version) > 0;
        }

        /// <summary>
        /// 版本比较
        /// </summary>
        /// <returns></returns>
        public int VersionCompare()
        {
            return version.CompareTo(Application.version);
        }

        /// <summary>
        /// 强制升级
        /// </summary>
        /// <returns></returns>
        public bool IsForceUpgrade()
        {
            // True only when forced and the server version compares as newer.
            return isForceUpgrade && IsUpdate();
        }
    }

}
