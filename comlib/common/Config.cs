using System.Net;

namespace comlib.common
{
    /// <summary>
    /// 系统配置
    /// </summary>
    public class Config
    {
        /// <summary>
        /// 用户信息
        /// </summary>
        public UserInfo userInfo = new UserInfo();
        /// <summary>
        /// 网络访问信息
        /// </summary>
        public WebInfo webInfo = new WebInfo();

        /// <summary>
        /// 用户信息
        /// </summary>
        public class UserInfo
        {
            public string LoginName;
            public string Password;
            public string CompanyId;
            /// <summary>
            /// 是否已登录
            /// </summary>
            public bool blLogined;
        }

        /// <summary>
        /// 网络访问信息
        /// </summary>
        public class WebInfo
        {
            public comlib.web.HttpClient client = new comlib.web.HttpClient("", null, true);
            /// <summary>
            /// 已登录的 cookies
            /// </summary>
            public CookieContainer cookies = new CookieContainer();
        }
    }
}
