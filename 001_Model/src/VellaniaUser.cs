namespace Model
{
    /// <summary>
    /// 第三方登录根据教育平台获取的用户
    /// </summary>
    public class VellaniaUser : ThirdUser
    {
        /// <summary>
        ///  手机号
        /// </summary>
        public string phone;

        /// <summary>
        /// 学校 
        /// </summary>
        public string kindergarten;

        /// <summary>
        /// 年龄
        /// </summary>
        public int age;

        /// <summary>
        /// 班级
        /// </summary>
        public string className;

        /// <summary>
        /// accessToken，用于下一步通过该方式方式该用户的相关资料
        /// </summary>
        public string accessToken;

        /// <summary>
        /// token类型，目前都是bearer
        /// </summary>
        public string tokenType;

        /// <summary>
        /// 有效期时间，单位为秒
        /// </summary>
        public string expiresIn;
        /// <summary>
        /// Kept as a string, like expiresIn.
        /// </summary>
        public string state;


        /// <summary>
        /// openId goes into openVELLANIA, so a non-empty openId makes IsBindVellania true and IsGuest
        /// false.
        /// </summary>
        public override User ChangeToUser()
        {
            var mUser = base.ChangeToUser();
            mUser.openVELLANIA = openId;
            mUser.vellaniaNickname = nickname;
            mUser.phoneNumber = phone;
            mUser.school = kindergarten;
            mUser.age = age;
            return mUser;
        }
    }
}
