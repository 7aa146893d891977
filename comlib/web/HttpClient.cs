/*
 * Sends HTTP requests that share a cookie context: a caller sets Url, fills PostingData for a form
 * POST or leaves it empty for a GET, then calls GetString, which returns the answer read as UTF-8
 * text. Reset clears the form between requests and, unless keepContext was set, swaps in an empty
 * cookie container.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace comlib.web
{
    /// <summary>
    /// http 客户端：有提交数据时以表单 POST，否则 GET
    /// </summary>
    public class HttpClient
    {
        /// <summary>
        /// When true, Reset keeps Context, so cookies set by an earlier answer, such as a login
        /// session, go out with later requests.
        /// </summary>
        private readonly bool keepContext;

        public string Url { get; set; }
        /// <summary>
        /// 上下文，cookies 随每次请求发送，应答的 cookies 存入其中
        /// </summary>
        public HttpClientContext Context { get; private set; }
        /// <summary>
        /// 表单提交数据
        /// </summary>
        public NameValueCollection PostingData { get; } = new NameValueCollection();

        public HttpClient(string url, HttpClientContext context, bool keepContext)
        {
            Url = url;
            // A null context gets a new empty one, so Context and its Cookies are set from
            // construction on.
            Context = context ?? new HttpClientContext();
            this.keepContext = keepContext;
        }

        /// <summary>
        /// 发送请求，返回应答文本
        /// </summary>
        public string GetString()
        {
            var request = (HttpWebRequest)WebRequest.Create(Url);
            request.CookieContainer = Context.Cookies;
            if (PostingData.Count > 0)
            {
                // Each value of a repeated key becomes its own pair, escaped with
                // Uri.EscapeDataString; for example key a with values 1 and 2 and key b with value
                // "x y" give "a=1&a=2&b=x%20y".
                string form = string.Join("&", PostingData.AllKeys.SelectMany(k => PostingData.GetValues(k),
                    (k, v) => Uri.EscapeDataString(k) + "=" + Uri.EscapeDataString(v ?? "")));
                byte[] body = Encoding.UTF8.GetBytes(form);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            // GetResponse throws WebException for an error status, so callers get an exception
            // rather than the error body.
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// 重置：清空提交数据，不保持上下文时也清空 cookies
        /// </summary>
        public void Reset()
        {
            PostingData.Clear();
            if (!keepContext)
            {
                Context = new HttpClientContext();
            }
        }
    }

    /// <summary>
    /// http 上下文
    /// </summary>
    public class HttpClientContext
    {
        public CookieContainer Cookies { get; set; } = new CookieContainer();
    }
}
