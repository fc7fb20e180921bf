namespace VALDETEC.Toolkit.Right
{
    /// <summary>
    /// 登录用户的信息
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// 用户标识
        /// </summary>
        public object UserId { get; set; }
    }
}
