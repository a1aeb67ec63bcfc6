/*
 * Holds a third-party login profile; ChangeToUser copies its nickname, avatar url and sex into a
 * new User, without openId, which overrides may add.
 */
namespace Model
{
    /// <summary>
    /// 第三方用户封装类
    /// </summary>
    public class ThirdUser
    {
        public string openId;
		public string nickname;
        public string avatarUrl;
        public int sex;

		/// <summary>
		/// 转换成User
		/// </summary>
		/// <returns>平台账号</returns>
		public virtual User ChangeToUser()
		{
			var mUser = new User();
			mUser.nickname = nickname;
			mUser.avatarUrl = avatarUrl;
			mUser.sex = sex;
			return mUser;
		}
    }
}
