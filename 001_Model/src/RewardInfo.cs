namespace Model
{
    /// <summary>
    /// 完成奖励信息
    /// </summary>
    public class RewardInfo
    {
        /// <summary>
        /// 填写学校奖励
        /// </summary>
		public int school;

        /// <summary>
        /// 填写班级奖励
        /// </summary>
		public int className;

        /// <summary>
        /// 填写昵称奖励
        /// </summary>
		public int nickname;

        /// <summary>
        /// 设置头像奖励
        /// </summary>
		public int avatar;

        /// <summary>
        /// 填写邮箱奖励
        /// </summary>
		public int email;

        /// <summary>
        /// 填写手机奖励
        /// </summary>
		public int phone;
        
        /// <summary>
        /// 填写证件号奖励
        /// </summary>
		public int credential;
    }
}
