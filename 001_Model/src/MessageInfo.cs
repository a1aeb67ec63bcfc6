using System;
using UnityEngine;


namespace Model
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Starts at 1, so a zero type from data matches neither kind of message.
        /// </summary>
        Missive = 1,    // 用户私信消息
        Friend = 2,     // 好友申请消息
        Encourage = 3,  // 鼓励消息
        Feedback = 4,   // 意见反馈的回复（"查看" opens the reply）
        Appeal = 5,     // 申诉的回复（"查看" opens the reply）
        GiveCrystal = 6, // 赠送水晶（no buttons）
    }

    /// <summary>
    /// 消息封装类
    /// </summary>
    [Serializable]
    public class MessageInfo
    {
        /// <summary>
        /// 消息Id
        /// </summary>
        public int id; 
        
        /// <summary>
        /// 消息标题
        /// </summary>
        public string title;

        /// <summary>
        /// 消息内容
        /// </summary>
        public string content;

        /// <summary>
        /// 消息类型
        /// </summary>
        public MessageType type;

        /// <summary>
        /// 申请的好友信息
        /// </summary>
        public int pid;

        /// <summary>
        /// 目标Id
        /// </summary>
        public string otherId;

        /// <summary>
        /// 目标状态
        /// </summary>
        public int otherStatus;

        /// <summary>
        /// 消息发送时间
        /// </summary>
        public DateTime time;

        /// <summary>
        /// 消息状态
        /// </summary>
        public int status;

        /// <summary>
        /// 消息链接
        /// </summary>
        public string url;

        /// <summary>
        /// 私信发送者信息
        /// </summary>
        private User m_user;

        /// <summary>
        /// 消息发送者信息
        /// </summary>
        public User user
        {
            // Created lazily as an empty User, so user is never null. Callers fill it in place.
            get { return m_user ?? (m_user = new User()); }
        }
    }


}
