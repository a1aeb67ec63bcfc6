using System;

namespace Model
{
    /// <summary>
    /// 奖励道具类型
    /// </summary>
    public enum Prop
    {
        /// <summary>
        /// The numbers are explicit because PropItem parses either a name or its number.
        /// </summary>
        Point = 0,  // 学分
        Crystal = 1,  // 神晶 (also 水晶: a lottery chance in the daily check-in)
        Animal = 2  // 动物: a chance to rescue an animal
    }

    /// <summary>
    /// 每天奖励封装类
    /// </summary>
    public class DailyReward
    {
        /// <summary>
        /// 天数
        /// </summary>
        public int days;
        /// <summary>
        /// 道具数量
        /// </summary>
        public PropItem prop;
    }

    /// <summary>
    /// 奖励道具
    /// </summary>
    public struct PropItem
    {
        /// <summary>
        /// 道具类型
        /// </summary>
        public Prop item;

        /// <summary>
        /// 数量
        /// </summary>
        public int num;

        /// <summary>
        /// Expects "Type,num". Enum.Parse accepts a name or a number, so "Crystal,5" and "1,5" both
        /// give Crystal 5. A missing comma or a bad part throws.
        /// </summary>
        public PropItem(string str)
        {
            string[] parts = str.Split(',');
            item = (Prop) Enum.Parse(typeof (Prop), parts[0]);
            num =  int.Parse(parts[1]);
        }

        public PropItem(Prop type, int v)
        {
            item = type;
            num = v;
        }

        public override string ToString()
        {
            // Writes the enum name, for example "Point,10", which the parsing constructor and
            // Parse read back.
            return item + "," + num;
        }

        public void ParseString(string str)
        {
            var args = str.Split(',');
            item = (Prop) Enum.Parse(typeof (Prop), args[0]);
            num = int.Parse(args[1]);
        }

        /// <summary>
        /// Uses the same format and the same exceptions as the string constructor.
        /// </summary>
        public static PropItem Parse(string str)
        {
            var item = new PropItem();
            item.ParseString(str);
            return item;
        }
    }
}
