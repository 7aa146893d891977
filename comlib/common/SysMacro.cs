namespace comlib.common
{
    /// <summary>
    /// 系统设置，由宿主程序设置
    /// </summary>
    public class SysMacro
    {
        /// <summary>
        /// 业务服务器地址，如 http://host:port
        /// </summary>
        public static string BellatroServerRealUrl = "";
        /// <summary>
        /// 当前主题名
        /// </summary>
        public static string CurrentThemesName = "";
    }
}
