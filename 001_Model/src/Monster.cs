using System;

namespace Model
{
    /// <summary>
    /// 怪兽种类
    /// </summary>
    public enum MonsterType
    {
        /// <summary>
        /// Numbering starts at 1, so default(MonsterType), which is 0, is not a named member.
        /// </summary>
        TerrestrialMonster = 1,     // 陆行猫
        SeaMonster,                 // 水行猫
        FlyMonster                  // 飞行猫
    }

    /// <summary>
    /// 怪兽等级
    /// </summary>
    public enum MonsterLevel
    {
        /// <summary>
        /// Starts at 1 like MonsterType, so an unset field reads as 0 and matches no member.
        /// </summary>
        Adult = 1,  // 成猫
        Young       // 幼猫
    }

    /// <summary>
    /// 怪兽封装类
    /// </summary>
    [Serializable]
    public class Monster
    {
        /// <summary>
        /// 怪兽Id
        /// </summary>
        public int id;

        /// <summary>
        /// 怪兽名字
        /// </summary>
        public string name;

        /// <summary>
        /// 怪兽种类
        /// </summary>
        public MonsterType type;

        /// <summary>
        /// 怪兽等级
        /// </summary>
        public MonsterLevel level;

        /// <summary>
        /// 怪兽描述
        /// </summary>
        public string description;        
    }
}
