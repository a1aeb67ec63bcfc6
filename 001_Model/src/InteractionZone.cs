using System;

namespace Model
{
    /// <summary>
    /// 交互区域
    /// </summary>
    [Serializable]
    public class InteractionZone
    {
        /// <summary>
        /// 交互区域Id
        /// </summary>
        public int id;

        /// <summary>
        /// 边框区域 (fields, not properties, so the parsers can set frame.id in place)
        /// </summary>
        public CardRect frame;

        /// <summary>
        /// 吸附区域
        /// </summary>
        public CardRect attract;
    }
}
