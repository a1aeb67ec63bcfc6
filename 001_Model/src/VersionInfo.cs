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
            // Compared part by part as numbers, as UnreadCount.IsUpdate does: "1.10" is newer than "1.9".
            return Compare(version, Application.version) > 0;
        }

        /// <summary>
        /// 版本比较
        /// </summary>
        /// <returns></returns>
        public int VersionCompare()
        {
            return Compare(version, Application.version);
        }

        /// <summary>
        /// Compares two dotted versions part by part as numbers; a missing or non-numeric part counts as 0.
        /// </summary>
        public static int Compare(string a, string b)
        {
            string[] x = a.Split('.'), y = b.Split('.');
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                int m, n;
                int.TryParse(i < x.Length ? x[i] : "0", out m);
                int.TryParse(i < y.Length ? y[i] : "0", out n);
                if (m != n)
                {
                    return m.CompareTo(n);
                }
            }
            return 0;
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
