/*
 * Holds one PK match on a card between a sponsor and an invitee, each with an answer record, and
 * works out the outcome. Methods that take a user id test inviteeUser.id first and treat every
 * other id as the sponsor. GetSponsorResultStatus and GetInviteeResultStatus both give one side's
 * view through a shared private comparer. UpdateResultStatus writes the overall resultStatus from
 * both records.
 */
using Model;
using System;

namespace Model
{
    /// <summary>
    /// PK封装类
    /// </summary>
    [Serializable]
    public class PKInfo
    {
        /// <summary>
        /// id
        /// </summary>
        public int id;
        /// <summary>
        /// 卡片
        /// </summary>
        public CardBaseInfo card;
        /// <summary>
        /// 状态
        /// </summary>
        public PKStatus status;
        /// <summary>
        /// 被邀请人信息
        /// </summary>
        public User inviteeUser;
        /// <summary>
        /// 发起人信息
        /// </summary>
        public User sponsorUser;
        /// <summary>
        /// 被邀请人答题记录
        /// </summary>
        public AnswerRecord inviteeAnswerRecord;
        /// <summary>
        /// 发起人答题记录
        /// </summary>
        public AnswerRecord sponsorAnswerRecord;
        /// <summary>
        /// 胜负状态
        /// </summary>
        public PKResultStatus resultStatus;
        /// <summary>
        /// 是否已经看过结果
        /// </summary>
        public bool isResultRead;

        /// <summary>
        /// Both answer records exist from construction, so the result methods can read status and
        /// useTime at once; the two user fields are not created here and stay null until set.
        /// </summary>
        public PKInfo()
        {
            inviteeAnswerRecord = new AnswerRecord();
            sponsorAnswerRecord = new AnswerRecord();
        }

        /// <summary>
        /// 检查是否是我的Pk
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns>是否属于当前用户的Pk</returns>
        public bool CheckIsMyPK(string userId)
        {
            // Throws if inviteeUser, or its id, is null; sponsorUser is read only when the
            // invitee's id does not match.
            return inviteeUser.id.Equals(userId) || sponsorUser.id.Equals(userId);
        }

        /// <summary>
        /// 获取用户的答题记录
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns>用户的答题记录</returns>
        public AnswerRecord GetAnswerRecord(string userId)
        {
            // Any id that is not the invitee's, even one belonging to neither side, gets the
            // sponsor's record, so check CheckIsMyPK first when in doubt.
            return inviteeUser.id.Equals(userId) ? inviteeAnswerRecord : sponsorAnswerRecord;
        }
        public PKType GetPKType(string userId)
        {
            // Follows the same rule: any id other than the invitee's counts as Sponsor.
            return inviteeUser.id.Equals(userId) ? PKType.Invitee : PKType.Sponsor;
        }
        /// <summary>
        /// 发起人的结果状态
        /// </summary>
        /// <returns>发起人的结果状态</returns>
        public PKSingleResultStatus GetSponsorResultStatus()
        {
            // The arguments go own side first, opponent second; GetInviteeResultStatus swaps them.
            return GetSingleResultStatus(sponsorAnswerRecord.useTime, inviteeAnswerRecord.useTime, sponsorAnswerRecord.status, inviteeAnswerRecord.status);
        }
        /// <summary>
        /// 被受邀请人的结果状态
        /// </summary>
        /// <returns>被受邀请人的结果状态</returns>
        public PKSingleResultStatus GetInviteeResultStatus()
        {
            return GetSingleResultStatus(inviteeAnswerRecord.useTime, sponsorAnswerRecord.useTime, inviteeAnswerRecord.status, sponsorAnswerRecord.status);
        }

        /// <summary>
        /// 获取结果状态
        /// </summary>
        /// <param name="time1"></param>
        /// <param name="time2"></param>
        /// <param name="status1"></param>
        /// <param name="status2"></param>
        /// <returns></returns>
        private PKSingleResultStatus GetSingleResultStatus(float time1, float time2, CardAnswerStatus status1, CardAnswerStatus status2)
        {
            switch (status1)
            {
                case CardAnswerStatus.None: return PKSingleResultStatus.Wait;
                case CardAnswerStatus.False: return PKSingleResultStatus.Error;
                case CardAnswerStatus.True:
                    // A right answer wins when it took a positive time below the opponent's, or
                    // when the opponent answered False; for example, 12.5 s against 15 s gives
                    // Win.
                    if ((0 < time1 && time1 < time2) || status2 == CardAnswerStatus.False)
                    {
                        return PKSingleResultStatus.Win;
                    }
                    else if (status2 == CardAnswerStatus.True && 0 < time1 && time1 == time2)
                    {
                        // Both right with equal positive times gives Draw; any other right answer,
                        // such as a slower one, falls to Lose.
                        return PKSingleResultStatus.Draw;
                    }
                    else
                    {
                        return PKSingleResultStatus.Lose;
                    }
                default: return PKSingleResultStatus.Wait;
            }
        }

        /// <summary>
        /// 更新PK结果
        /// </summary>
        public void UpdateResultStatus()
        {
            // The match stays Wait until both sides have a status other than None.
            if (inviteeAnswerRecord.status == CardAnswerStatus.None ||
                sponsorAnswerRecord.status == CardAnswerStatus.None)
            {
                resultStatus = PKResultStatus.Wait;
            }
            else if (inviteeAnswerRecord.status != sponsorAnswerRecord.status)
            {
                // When the statuses differ, the invitee wins if its status is True; otherwise the
                // sponsor wins.
                resultStatus = inviteeAnswerRecord.status == CardAnswerStatus.True ?
                    PKResultStatus.InviteeWin : PKResultStatus.SponsorWin;
            }
            else
            {
                // Both False gives DrawLose. For other equal statuses, equal useTime gives DrawWin
                // and the smaller time wins; for example, invitee 20 s against sponsor 18 s gives
                // SponsorWin.
                if (inviteeAnswerRecord.status == CardAnswerStatus.False && sponsorAnswerRecord.status == CardAnswerStatus.False)
                    resultStatus = PKResultStatus.DrawLose;
                else if (inviteeAnswerRecord.useTime == sponsorAnswerRecord.useTime)
                    resultStatus = PKResultStatus.DrawWin;
                else
                    resultStatus = inviteeAnswerRecord.useTime > sponsorAnswerRecord.useTime ?
                        PKResultStatus.SponsorWin : PKResultStatus.InviteeWin;
            }
        }

        /// <summary>
        /// 检查是否是PK
        /// </summary>
        /// <param name="pkId">pkId</param>
        /// <returns>是否是PK</returns>
        public static bool IsPK(int pkId)
        {
            // Only ids above zero count as a PK.
            return pkId > 0;
        }
    }

    /// <summary>
    /// Pk奖励封装类
    /// </summary>
    [Serializable]
    public struct PKPrizeItem
    {
        public int prizeNum;
        public LotteryType type;

        public PKPrizeItem(LotteryType t, int num)
        {
            type = t;
            prizeNum = num;
        }
    }

    /// <summary>
    /// 答题记录封装类
    /// </summary>
    [Serializable]
    public class AnswerRecord
    {
        public int id;
        public int cardId;
        public int userId;
        /// <summary>
        /// status and useTime are the only fields the result methods above read.
        /// </summary>
        public CardAnswerStatus status;
        public float useTime;
        public int point;
        public int animal;
        public int rate;
        public int pkPoint;
        public int pkAnimal;
        public int pkHealth;
    }
}
