using System;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// 角色类型
    /// </summary>
    public enum RoleType
    {
        /// <summary>
        /// Student is 0, so a default-constructed role is Student, which also matches the field
        /// initializer.
        /// </summary>
        Student,    // 学生
        Teacher     // 老师
    }

    /// <summary>
    /// 证件类型
    /// </summary>
    public enum CredentialType
    {
        /// <summary>
        /// No document chosen (the real-name form's blank first option).
        /// </summary>
        None = -1,      // 未填写
        /// <summary>
        /// IDCard is 0, so an unset credentialType selects the ID card check.
        /// </summary>
        IDCard,         // 身份证
        GangAoPassport, // 港澳通行证
        TaiwanPassport, // 台湾通行证
        Passport        // 护照
    }

    /// <summary>
    /// 用户封装类
    /// </summary>
    [Serializable]
    public class User
    {
        /// <summary>
        /// 游客登录标识
        /// </summary>
        public const string GuestId = "FennevikAiMoShu_Ios_Guest_Login";
        /// <summary>
        /// A display name for guests. IsGuest does not compare against it or against GuestId.
        /// </summary>
        public const string GuestName = "游客";

        /// <summary>
        /// 用户Id
        /// </summary>
        public string id;

        /// <summary>
        /// 昵称
        /// </summary>
        public string nickname;

        /// <summary>
        /// 年龄
        /// </summary>
        public int age = -1;

        /// <summary>
        /// 性别
        /// </summary>
        public int sex;

        /// <summary>
        /// 头像资源地址
        /// </summary>
        public string avatarUrl;

        /// <summary>
        /// 学校
        /// </summary>
        public string school;

        /// <summary>
        /// 班级
        /// </summary>
        public string className;

        /// <summary>
        /// 角色类型
        /// </summary>
        public RoleType roleType = RoleType.Student;

        /// <summary>
        /// 邮箱
        /// </summary>
        public string email;

        /// <summary>
        /// 邮箱是否验证
        /// </summary>
        public bool emailVerified;

        /// <summary>
        /// 电话号码
        /// </summary>
        public string phoneNumber;

        /// <summary>
        /// 教育平台账号开放号
        /// </summary>
        public string openVELLANIA;

        /// <summary>
        /// 微信账号开放号
        /// </summary>
        public string openWeChat;

        /// <summary>
        /// QQ账号开放号
        /// </summary>
        public string openQQ;

        /// <summary>
        /// 教育平台账号开放昵称
        /// </summary>
        public string vellaniaNickname;

        /// <summary>
        /// QQ账号开放昵称
        /// </summary>
        public string qqNickname;

        /// <summary>
        /// 微信账号开放昵称
        /// </summary>
        public string wechatNickname;

        /// <summary>
        /// 真实姓名
        /// </summary>
        public string realName;

        /// <summary>
        /// 证件类型
        /// </summary>
        public CredentialType credentialType;

        /// <summary>
        /// 证件号码
        /// </summary>
        public string credentialNumber;

        /// <summary>
        /// 手机是否验证
        /// </summary>
        public bool phoneVerified
        {
            // Checks only the format of phoneNumber through RegexTool. No server-side verification
            // flag is read.
            get { return RegexTool.CheckPhone(phoneNumber); }
        }
        /// <summary>
        /// 是不是教师
        /// </summary>
        public bool isTeacher
        {
            get { return roleType == RoleType.Teacher; }
        }

        /// <summary>
        /// 证件是否验证
        /// </summary>
        public bool IsCredentialVerified
        {
            // Also a format check. The rule applied depends on credentialType, and any value
            // outside the four types gives false.
            get
            {
                switch (credentialType)
                {
                    case CredentialType.IDCard: return RegexTool.CheckIDCardNumber(credentialNumber);
                    case CredentialType.GangAoPassport: return RegexTool.CheckGangAoPassportNumber(credentialNumber);
                    case CredentialType.TaiwanPassport: return RegexTool.CheckTaiwanPassportNumber(credentialNumber);
                    case CredentialType.Passport: return RegexTool.CheckPassportNumber(credentialNumber);
                    default: return false;
                }
            }
        }

        /// <summary>
        /// 头像
        /// </summary>
        public Texture2D avatar;

        /// <summary>
        /// 复制服务器数据
        /// </summary>
        /// <param name="user"></param>
        public void Copy(User user)
        {
            // Copies the profile fields only. The avatar texture is not touched, so a loaded
            // avatar survives a refresh from server data.
            id = user.id;
            nickname = user.nickname;
            age = user.age;
            sex = user.sex;
            avatarUrl = user.avatarUrl;
            school = user.school;
            className = user.className;
            email = user.email;
            emailVerified = user.emailVerified;
            phoneNumber = user.phoneNumber;
            credentialNumber = user.credentialNumber;
            credentialType = user.credentialType;
            realName = user.realName;
            openVELLANIA = user.openVELLANIA;
            openWeChat = user.openWeChat;
            openQQ= user.openQQ;
            vellaniaNickname = user.vellaniaNickname;
            qqNickname = user.qqNickname;
            wechatNickname = user.wechatNickname;
            realName = user.realName;
            roleType = user.roleType;
        }

        /// <summary>
        /// 复制
        /// </summary>
        public User Copy()
        {
            // Returns a new User with the same field values. The avatar texture is not carried
            // over.
            var user = new User();
            user.id = id;
            user.nickname = nickname;
            user.age = age;
            user.sex = sex;
            user.avatarUrl = avatarUrl;
            user.school = school;
            user.className = className;
            user.email = email;
            user.emailVerified = emailVerified;
            user.phoneNumber = phoneNumber;
            user.credentialNumber = credentialNumber;
            user.credentialType = credentialType;
            user.realName = realName;
            user.openVELLANIA = openVELLANIA;
            user.openWeChat = openWeChat;
            user.openQQ = openQQ;
            user.vellaniaNickname = vellaniaNickname;
            user.qqNickname = qqNickname;
            user.wechatNickname = wechatNickname;
            user.realName = realName;
            user.roleType = roleType;
            return user;
        }

        /// <summary>
        /// 检测是否尚未注册
        /// </summary>
        /// <returns>是否尚未注册</returns>
        public bool IsNotRegister()
        {
            // Registration is judged only by a non-empty id, so a converted ThirdUser, which has
            // no id, counts as not registered.
            return string.IsNullOrEmpty(id);
        }

        /// <summary>
        /// 检查是否绑定教育平台
        /// </summary>
        public bool IsBindVellania()
        {
            return !string.IsNullOrEmpty(openVELLANIA);
        }

        /// <summary>
        /// 检查是否绑定QQ
        /// </summary>
        public bool IsBindQQ()
        {
            return !string.IsNullOrEmpty(openQQ);
        }

        /// <summary>
        /// 检查是否绑定微信
        /// </summary>
        public bool IsBindWeChat()
        {
            return !string.IsNullOrEmpty(openWeChat);
        }

        /// <summary>
        /// 是否游客
        /// </summary>
        /// <returns></returns>
        public bool IsGuest()
        {
            // A user counts as a guest when none of the three platform open ids is bound,
            // regardless of id or nickname.
            return !(IsBindQQ() || IsBindWeChat() || IsBindVellania());
        }
    }
}
