/*
 * Wraps string.IsNullOrEmpty: true for null or "", false for whitespace such as " ".
 */
namespace comlib.common
{
    /// <summary>
    /// 字符串工具类
    /// </summary>
    public class StringHelperLib
    {
        public static bool IsNullOrEmpty(string str)
        {
            return string.IsNullOrEmpty(str);
        }
    }
}
