using System.Collections.Generic;

namespace BellatroPublicLib.Models
{
    /// <summary>
    /// 操作结果
    /// </summary>
    public class ActionResult
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 请求ID
        /// </summary>
        public string request_id { get; set; }
        /// <summary>
        /// 资源地址
        /// </summary>
        public string keyResource { get; set; }
        /// <summary>
        /// 已添加的消息
        /// </summary>
        public List<string> Messages { get; } = new List<string>();

        /// <summary>
        /// 添加消息
        /// </summary>
        public void AddMessage(string message)
        {
            Messages.Add(message);
        }
    }
}
