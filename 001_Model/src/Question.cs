using System;

namespace Model
{
    /// <summary>
    /// 答案类型
    /// </summary>
    public enum AnswerType
    {
        /// <summary>
        /// No answer type (no lineType sent); line guidance is skipped.
        /// </summary>
        Null = 0,
        /// <summary>
        /// Starts at 1, like the other enums in this model. Order and Random pair one to one.
        /// </summary>
        Order = 1, //有序
        Random, //无序
        SINGLE, //连线: one line per answer end
        MULTI, //连线: lines may share ends, no pair twice
        PATH, //连线: one path through the answers
        Many, //拖拽: pieces are copies; a subject holds several, no id twice
        MultiselectManyToMany, //拖拽: pieces are copies
        MultiselectOneToMany //拖拽: a piece sits on only one subject
    }

    /// <summary>
    /// 题目类型
    /// </summary>
    [Serializable]
    public class Question
    {
        /// <summary>
        /// 是否是Tab
        /// </summary>
        public bool isTabHost;

        /// <summary>
        /// 是否是多选
        /// </summary>
        public bool isMultiselect;

        /// <summary>
        /// 题目区域
        /// </summary>
        public CardRect questionZone;

        /// <summary>
        /// 主体区域
        /// </summary>
        public CardRect subjectZone;

        /// <summary>
        /// 答案区域
        /// </summary>
        public CardRect answerZone;

        /// <summary>
        /// 主体列表
        /// </summary>
        public SubjectItem[] subjectItems;

        /// <summary>
        /// 答案列表
        /// </summary>
        public InteractionZone[] answerItems;

        /// <summary>
        /// 交互类型
        /// </summary>
        public CardType type;

        /// <summary>
        /// 答案类型
        /// </summary>
        public AnswerType answerType;

        /// <summary>
        /// 回答结果
        /// </summary>
        public AnswerResultType result;

        /// <summary>
        /// 检查答案
        /// </summary>
        public AnswerResultType CheckAnswer()
        {
            // Starts as ErrorAll, so a question with no subject items returns ErrorAll.
            result = AnswerResultType.ErrorAll;
            int success = 0;
            for (int i = 0; i < subjectItems.Length; i++)
            {
                // An Order question matches each subject's picks in order, any other without order.
                result = subjectItems[i].CheckAnswer(answerType == AnswerType.Order);
                if (result == AnswerResultType.Right)
                {
                    success++;
                }
                else if (result == AnswerResultType.NotAnswer)
                {
                    // An unanswered subject makes the whole question NotAnswer at once. Later
                    // subjects keep their previous result.
                    return result;
                }
            }
            // The same aggregation as CardDetail.CheckAnswer. For example, 1 of 2 subjects right
            // gives ErrorPart, and a single subject passes its own result through.
            if (subjectItems.Length > 1)
            {
                if (success == 0)
                {
                    result = AnswerResultType.ErrorAll;
                }
                else if (success != subjectItems.Length)
                {
                    result = AnswerResultType.ErrorPart;
                }
                else if (success == subjectItems.Length)
                {
                    result = AnswerResultType.Right;
                }
            }
            return result;
        }
    }
}
