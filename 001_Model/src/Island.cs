using System;

namespace Model
{
    /// <summary>
    /// 岛屿种类枚举
    /// </summary>
    public enum IslandType
    {
        /// <summary>
        /// Starts at 1. Island.id and Chapter.islandId hold these values, so 0 names no island.
        /// </summary>
        Learn = 1,             // 学习岛 (the learn island)
        SummerCreekIsland,     // 夏溪岛
        GiganticSnowIsland,    // 巨雪岛
        Fire,                  // 火妖岛
        Ice,                   // 冰妖岛
        Wood,                  // 木妖岛
        Yu,                    // 雨岛
        Event,                 // 活动章节
        NewYear,               // 2017新年关卡
        APK,                   // 好友PK
        HOMEWORK               // 课后作业
    }

    /// <summary>
    /// 岛屿封装类
    /// </summary>
    [Serializable]
    public class Island
    {
        /// <summary>
        /// Typed as the enum rather than an int, so ids outside the listed members are still
        /// accepted but unnamed.
        /// </summary>
        public IslandType id;
        public string name;
        public int type;
        public string description;
        public int monsterId;
        public bool isBuyed;
    }
}
