/*
 * Counts answers and failures for one named record; the three-argument constructor leaves id at 0.
 */
namespace Model
{
    /// <summary>
    /// 重点卡片
    /// </summary>
    [System.Serializable]
    public class ChapterKeyRecord
    {
        public int id;

        public string name;

        public int answerCount;

        public int failureCount;

        public ChapterKeyRecord()
        {

        }

        public ChapterKeyRecord(string name, int answer, int failure)
        {
            this.name = name;
            answerCount = answer;
            failureCount = failure;
        }
    }
}
