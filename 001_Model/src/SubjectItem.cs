/*
 * Checks one subject's picks in myAnswer against each accepted list in answers, records wrong
 * picks in errorAnswer and stores the outcome in result.
 */
using System;
using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// 题目主体类型
    /// </summary>
    [Serializable]
    public class SubjectItem
    {
        /// <summary>
        /// 主体交互区域
        /// </summary>
        public InteractionZone zone;

        /// <summary>
        /// 答案数组
        /// </summary>
        public RightAnswer[] answers;

        /// <summary>
        /// 结果答案
        /// </summary>
        public AnswerResultType result;

        /// <summary>
        /// 我的答案
        /// </summary>
        public List<int> myAnswer;

        /// <summary>
        /// 错误答案
        /// </summary>
        public List<int> errorAnswer = new List<int>();

        /// <summary>
        /// 检查答案是否一样
        /// </summary>
        /// <returns></returns>
        public AnswerResultType CheckAnswer(bool isOrder)
        {
            result = AnswerResultType.ErrorAll;
            // A null or empty myAnswer gives NotAnswer before answers is read, and errorAnswer is
            // left as it was.
            if (myAnswer == null || myAnswer.Count == 0)
            {
                result = AnswerResultType.NotAnswer;
                return result;
            }

            // Lists are tried from last to first and errorAnswer is cleared for each one, so after
            // a miss it holds the wrong picks of the list at index 0.
            for (int i = answers.Length - 1; i >= 0; i--)
            {
                errorAnswer.Clear();
                result = AnswerResultType.ErrorAll;
                for (int j = 0; j < myAnswer.Count; j++)
                {
                    if (isOrder)
                    {
                        // In order mode, pick j must equal entry j, and a pick past the list's end
                        // is wrong; for example, picks [2,1] against [1,2] give two errors.
                        if (j >= answers[i].answer.Count || myAnswer[j] != answers[i].answer[j])
                        {
                            errorAnswer.Add(myAnswer[j]);
                        }
                    }
                    else
                    {
                        // Without order, membership is enough, so picks [2,1] match the list
                        // [1,2].
                        if (!answers[i].answer.Contains(myAnswer[j]))
                        {
                            errorAnswer.Add(myAnswer[j]);
                        }
                    }
                }
                if (errorAnswer.Count == 0)
                {
                    // With no wrong pick but too few, such as [1] against [1,2], the result is
                    // NotComplete, but the next list tried resets it to ErrorAll.
                    if (myAnswer.Count == answers[i].answer.Count)
                    {
                        result = AnswerResultType.Right;
                        return result;
                    }
                    else
                    {
                        result = AnswerResultType.NotComplete;
                    }
                }
            }
            // This is reached only without an exact match: the result of the list at index 0,
            // ErrorAll or NotComplete, or ErrorAll when answers is empty.
            return result;
        }
    }
}
