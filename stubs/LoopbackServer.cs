// Shared by the stand-in servers in stubs/: serves requests on 127.0.0.1:port, one at a time.
using System;
using System.Net;
using System.Threading;

static class LoopbackServer
{
    public static HttpListener Start(int port, Action<HttpListenerContext> handle)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (Exception) { return; }
                using (context.Response)
                {
                    // One request a connection: Mono's client fails now and then on a reused one.
                    context.Response.KeepAlive = false;
                    handle(context);
                }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }
}
