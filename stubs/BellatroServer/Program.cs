// Stand-in Bellatro business server for tests and the example: listens on 127.0.0.1 only.
// POST /tax/login.do (loginname, password, companyId) starts a session cookie;
// POST /tax/biz-datas/query.do (companyId, searchCode, aliasField, key) answers, within a session,
// the aliasField values of that company's searchCode rows that contain key.
// Usage: BellatroServer.exe <port> <dataFile>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace BellatroServer
{
    public class Program
    {
        class Data
        {
            public List<Dictionary<string, string>> users { get; set; }
            public List<Dictionary<string, string>> rows { get; set; }
        }

        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("Bellatro stand-in listening on http://127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(int port, string dataFile)
        {
            var data = JsonConvert.DeserializeObject<Data>(File.ReadAllText(dataFile));
            var sessions = new HashSet<string>();
            return LoopbackServer.Start(port, context =>
            {
                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(Handle(context.Request, context.Response, data, sessions)));
                context.Response.ContentType = "application/json; charset=UTF-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
            });
        }

        static object Handle(HttpListenerRequest request, HttpListenerResponse response, Data data, HashSet<string> sessions)
        {
            string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            var form = new Dictionary<string, string>();
            foreach (var pair in text.Split('&').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2))
            {
                string name = Uri.UnescapeDataString(pair[0].Replace('+', ' '));
                if (!form.ContainsKey(name)) form[name] = Uri.UnescapeDataString(pair[1].Replace('+', ' '));
            }
            Func<string, string> field = name => form.TryGetValue(name, out string value) ? value : null;
            switch (request.Url.AbsolutePath)
            {
                case "/tax/login.do":
                    var user = data.users.FirstOrDefault(u => u["loginname"] == field("loginname") && u["password"] == field("password") && u["companyId"] == field("companyId"));
                    if (user == null) return new { success = false, message = "用户名或密码错误" };
                    string token = Guid.NewGuid().ToString("N");
                    sessions.Add(token);
                    response.Cookies.Add(new Cookie("SESSION", token, "/"));
                    return new { success = true };
                case "/tax/biz-datas/query.do":
                    var cookie = request.Cookies["SESSION"];
                    if (cookie == null || !sessions.Contains(cookie.Value)) return new { success = false, message = "未登录" };
                    var rows = data.rows.Where(r => r["companyId"] == field("companyId") && r["searchCode"] == field("searchCode")
                        && field("aliasField") != null && r.TryGetValue(field("aliasField"), out string value) && value.Contains(field("key") ?? ""));
                    return new { success = true, data = rows.Select(r => new { result = r[field("aliasField")] }) };
            }
            response.StatusCode = 404;
            return new { success = false, message = "not found" };
        }
    }
}
