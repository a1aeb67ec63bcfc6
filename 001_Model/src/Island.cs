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
        IceberBenryIsland = 1, // 冰山莓岛
        SummerCreekIsland,     // 夏溪岛
        GiganticSnowIsland,    // 巨雪岛
        FlyMonster,            // 飞行怪兽
        SeaMonster,            // 海洋怪兽
        TreeMonster,           // 树木怪兽
        Yu                     // 雨岛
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
