namespace DorleRex
{
    /// <summary>
    /// Settable data holder; the string members stay null until assigned and UserPoint starts at
    /// zero.
    /// </summary>
    public class AccountInformation
    {
        /// <summary>
        /// 用户积分
        /// </summary>
        public int UserPoint { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string Avatar { get; set; }

        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName { get; set; }
    }
}
