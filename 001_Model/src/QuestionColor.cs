/*
 * Keeps the colors a card draws its zones, items and answer feedback with. Each color is held
 * twice: as a serialized hex string and as a non-serialized Color parsed from it. Setting a hex
 * property stores the string and then parses it into its matching Color. InitColor re-parses all
 * ten strings in one pass. Because the Color fields get no value from serialization, they need
 * InitColor, or a hex setter, after the strings are loaded.
 */
using System;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// 题目颜色
    /// </summary>
    [Serializable]
    public class QuestionColor
    {
        /// <summary>
        /// 题目区域颜色
        /// </summary>
        [NonSerialized]
        public Color questionZone;
        /// <summary>
        /// 主体区域颜色
        /// </summary>
        [NonSerialized]
        public Color subjectZone;
        /// <summary>
        /// 答案区域颜色
        /// </summary>
        [NonSerialized]
        public Color answerZone;

        /// <summary>
        /// 题目区域颜色字符串
        /// </summary>
        [SerializeField]
        private string _hexQuestionZone = "#000000AA";

        /// <summary>
        /// 主体区域颜色字符串
        /// </summary>
        [SerializeField]
        private string _hexSubjectZone = "#008800AA";

        /// <summary>
        /// 答案区域颜色字符串
        /// </summary>
        [SerializeField]
        private string _hexAnswerZone = "#FF0000AA";

        /// <summary>
        /// 题目区域颜色字符串
        /// </summary>
        public string hexQuestionZone
        {
            // The getter returns only the stored string and never reads back from questionZone, so
            // writing the Color directly leaves this string unchanged.
            get { return _hexQuestionZone; }
            set
            {
                _hexQuestionZone = value;
                // The bool result of the parse is not checked, so a string Unity cannot read is
                // still stored and returned. For example, "#000000AA" parses to black with alpha
                // 170/255, about 0.67.
                ColorUtility.TryParseHtmlString(value, out questionZone);
            }
        }

        /// <summary>
        /// 主体区域颜色字符串
        /// </summary>
        public string hexSubjectZone
        {
            get { return _hexSubjectZone; }
            set
            {
                _hexSubjectZone = value;
                // Writes only subjectZone; the default "#008800AA" has green 136/255, about 0.53,
                // and alpha about 0.67.
                ColorUtility.TryParseHtmlString(value, out subjectZone);
            }
        }

        /// <summary>
        /// 答案区域颜色字符串
        /// </summary>
        public string hexAnswerZone
        {
            get { return _hexAnswerZone; }
            set
            {
                _hexAnswerZone = value;
                // Writes only answerZone, from a default of "#FF0000AA", which is red at alpha
                // about 0.67.
                ColorUtility.TryParseHtmlString(value, out answerZone);
            }
        }

        /// <summary>
        /// 主体区域边缘颜色
        /// </summary>
        [NonSerialized]
        public Color subjectItemFrame;

        /// <summary>
        /// 主体区域内部颜色
        /// </summary>
        [NonSerialized]
        public Color subjectItemAttract;

        /// <summary>
        /// 主体区域边缘颜色字符串
        /// </summary>
        public string hexSubjectItemFrame
        {
            get { return _hexSubjectItemFrame; }
            set
            {
                _hexSubjectItemFrame = value;
                // The backing strings for the item frame and attract colors are declared further
                // down; C# allows that, and the setter rule is the same.
                ColorUtility.TryParseHtmlString(value, out subjectItemFrame);
            }
        }

        /// <summary>
        /// 主体区域内部颜色字符串
        /// </summary>
        public string hexSubjectItemAttract
        {
            get { return _hexSubjectItemAttract; }
            set
            {
                _hexSubjectItemAttract = value;
                // The default "#00000000" has alpha 0, so the inside of a subject item draws fully
                // transparent until it is set.
                ColorUtility.TryParseHtmlString(value, out subjectItemAttract);
            }
        }


        /// <summary>
        /// 主体区域边缘颜色字符串
        /// </summary>
        [SerializeField]
        private string _hexSubjectItemFrame = "#00FF0088";

        /// <summary>
        /// 主体区域内部颜色字符串
        /// </summary>
        [SerializeField]
        private string _hexSubjectItemAttract = "#00000000";


        /// <summary>
        /// 答案区域边缘颜色
        /// </summary>
        [NonSerialized]
        public Color answerItemFrame;

        /// <summary>
        /// 答案区域内部颜色
        /// </summary>
        [NonSerialized]
        public Color answerItemAttract;

        /// <summary>
        /// 答案区域边缘颜色字符串
        /// </summary>
        public string hexAnswerItemFrame
        {
            get { return _hexAnswerItemFrame; }
            set
            {
                _hexAnswerItemFrame = value;
                // The default "#00000088" is black at alpha 136/255, about 0.53.
                ColorUtility.TryParseHtmlString(value, out answerItemFrame);
            }
        }

        /// <summary>
        /// 答案区域内部颜色字符串
        /// </summary>
        public string hexAnswerItemAttract
        {
            get { return _hexAnswerItemAttract; }
            set
            {
                _hexAnswerItemAttract = value;
                // Writes only answerItemAttract, which also defaults to alpha 0.
                ColorUtility.TryParseHtmlString(value, out answerItemAttract);
            }
        }

        /// <summary>
        /// 答案区域边缘颜色字符串
        /// </summary>
        [SerializeField]
        private string _hexAnswerItemFrame = "#00000088";

        /// <summary>
        /// 答案区域内部颜色字符串
        /// </summary>
        [SerializeField]
        private string _hexAnswerItemAttract = "#00000000";
        /// <summary>
        /// 错误答案闪烁
        /// </summary>
        [NonSerialized]
        public Color errorAnswer;

        /// <summary>
        /// 错误答案闪烁字符串
        /// </summary>
        public string hexErrorAnswer
        {
            get { return _hexErrorAnswer; }
            set
            {
                _hexErrorAnswer = value;
                // The default "#FF000099" is red at alpha 153/255, which is 0.6.
                ColorUtility.TryParseHtmlString(value, out errorAnswer);
            }
        }

        /// <summary>
        /// 错误答案闪烁字符串
        /// </summary>
        [SerializeField]
        private string _hexErrorAnswer = "#FF000099";

        /// <summary>
        /// 正确答案闪烁
        /// </summary>
        [NonSerialized]
        public Color line;

        /// <summary>
        /// 正确答案闪烁字符串
        /// </summary>
        public string hexLine
        {
            get { return _hexLine; }
            set
            {
                _hexLine = value;
                // Fills the field named line; its default "#00FF00AA" is green at alpha about
                // 0.67.
                ColorUtility.TryParseHtmlString(value, out line);
            }
        }

        /// <summary>
        /// 正确答案闪烁字符串
        /// </summary>
        [SerializeField]
        private string _hexLine = "#00FF00AA";


        /// <summary>
        /// 答案撤销闪烁
        /// </summary>
        [NonSerialized]
        public Color lineCancel;

        /// <summary>
        /// 答案撤销闪烁字符串
        /// </summary>
        public string hexLineCancel
        {
            get { return _hexLineCancel; }
            set
            {
                _hexLineCancel = value;
                // Fills lineCancel; its default string matches the answer zone's, "#FF0000AA".
                ColorUtility.TryParseHtmlString(value, out lineCancel);
            }
        }

        /// <summary>
        /// 答案撤销闪烁字符串
        /// </summary>
        [SerializeField]
        private string _hexLineCancel = "#FF0000AA";

        /// <summary>
        /// Call this after any load that sets the private strings without going through the
        /// setters; otherwise the Color fields keep whatever values they held before.
        /// </summary>
        public void InitColor()
        {
            // Reads through the getters, so each Color matches the string its getter returns.
            ColorUtility.TryParseHtmlString(hexQuestionZone, out questionZone);
            ColorUtility.TryParseHtmlString(hexSubjectZone, out subjectZone);
            ColorUtility.TryParseHtmlString(hexAnswerZone, out answerZone);

            ColorUtility.TryParseHtmlString(hexSubjectItemFrame, out subjectItemFrame);
            ColorUtility.TryParseHtmlString(hexSubjectItemAttract, out subjectItemAttract);

            ColorUtility.TryParseHtmlString(hexAnswerItemFrame, out answerItemFrame);
            ColorUtility.TryParseHtmlString(hexAnswerItemAttract, out answerItemAttract);

            // Each call writes its own field, so the order of these lines does not change the
            // result.
            ColorUtility.TryParseHtmlString(hexLine, out line);
            ColorUtility.TryParseHtmlString(hexErrorAnswer, out errorAnswer);
            ColorUtility.TryParseHtmlString(hexLineCancel, out lineCancel);
        }
    }
}
