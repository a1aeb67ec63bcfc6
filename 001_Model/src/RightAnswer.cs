using System;
using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// 正确答案
    /// </summary>
    [Serializable]
    public class RightAnswer
    {
        /// <summary>
        /// 正确答案描述文本
        /// </summary>
        public string description;

        /// <summary>
        /// 正确答案列表
        /// </summary>
        public List<int> answer;
    }
}
