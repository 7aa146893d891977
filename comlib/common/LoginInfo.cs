namespace comlib.common
{
    /// <summary>
    /// 登录结果 json 对象
    /// </summary>
    public class LoginInfo
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool success { get; set; }
    }
}
