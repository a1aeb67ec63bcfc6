/*
 * Groups a list of cards under an id and a name; cardList starts empty, never null.
 */
using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// 重点卡片详情
    /// </summary>
    [System.Serializable]
    public class ChapterKeyDetails
    {
        public int id;

        public string name;

        public List<CardBaseInfo> cardList;

        public ChapterKeyDetails()
        {
            cardList = new List<CardBaseInfo>();
        }
    }
}
