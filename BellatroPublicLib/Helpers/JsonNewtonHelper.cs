using Newtonsoft.Json;

namespace BellatroPublicLib.Helpers
{
    /// <summary>
    /// Newtonsoft.Json 工具类
    /// </summary>
    public class JsonNewtonHelper
    {
        /// <summary>
        /// 反序列化
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
