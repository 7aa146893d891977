// Stand-in OBS server for tests and the example: listens on 127.0.0.1 only, with one access key
// and secret key (and, when given, the security token it must come with). A bucket is a subfolder
// of the data folder and its objects are files in it.
// Usage: ObsServer.exe <port> <accessKey> <secretKey> <dataFolder> [securityToken]
using System;
using System.IO;
using System.Net;
using System.Threading;
using OBS;

namespace ObsServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1], args[2], args[3], args.Length > 4 ? args[4] : null);
            Console.WriteLine("OBS stand-in listening on http://127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(int port, string accessKey, string secretKey, string dataFolder, string securityToken = null)
        {
            return LoopbackServer.Start(port, context =>
            {
                var response = context.Response;
                response.Headers["x-obs-request-id"] = Guid.NewGuid().ToString("N");
                byte[] body = null;
                try { response.StatusCode = Handle(context.Request, accessKey, secretKey, securityToken, dataFolder, out body); }
                catch (Exception) { response.StatusCode = 500; }
                if (body != null) response.OutputStream.Write(body, 0, body.Length);
            });
        }

        private static int Handle(HttpListenerRequest request, string accessKey, string secretKey, string securityToken, string dataFolder, out byte[] body)
        {
            body = null;
            string[] path = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/').Split(new[] { '/' }, 2);
            // A path with no object key gets 400 here, while OBS serves bucket operations, such as
            // listing objects, on such paths.
            if (path.Length < 2 || path[1] == "") return 400;
            string expected = "OBS " + accessKey + ":" + ObsClient.Sign(secretKey, request.HttpMethod, request.Headers["Date"], "/" + path[0] + "/" + path[1]);
            // Refusals here carry a status code only, while OBS answers errors with an XML body
            // that names the error.
            if (request.Headers["Authorization"] != expected) return 403;
            if (!string.IsNullOrEmpty(securityToken) && request.Headers["x-obs-security-token"] != securityToken) return 403;
            string bucket = Path.Combine(dataFolder, path[0]);
            string file = Path.Combine(bucket, path[1]);
            if (!Directory.Exists(bucket) || (request.HttpMethod != "PUT" && request.HttpMethod != "DELETE" && !File.Exists(file))) return 404;
            switch (request.HttpMethod)
            {
                case "PUT":
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    using (var output = File.Create(file)) request.InputStream.CopyTo(output);
                    return 200;
                case "DELETE":
                    File.Delete(file);
                    return 204;
                case "HEAD":
                    return 200;
                case "GET":
                    body = File.ReadAllBytes(file);
                    return 200;
            }
            return 405;
        }
    }
}
