using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using comlib.common;
using GalroVia.Biz;
using GalroVia.Helpers;
using Xunit;

public class GalroViaTests : IDisposable
{
    readonly HttpListener server;
    readonly string serverUrl;

    public GalroViaTests()
    {
        int port = Ports.Free();
        serverUrl = "http://127.0.0.1:" + port;
        server = BellatroServer.Program.Start(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
        // A static field, so each test instance sets it again to its own port.
        SysMacro.BellatroServerRealUrl = serverUrl;
    }

    public void Dispose()
    {
        server.Close();
    }

    static Config NewConfig(string password = "123456")
    {
        var config = new Config();
        config.userInfo.LoginName = "zhangsan";
        config.userInfo.Password = password;
        config.userInfo.CompanyId = "C001";
        return config;
    }

    [Fact]
    public void DoLogin_RightWrongPasswordAndNoServer()
    {
        var config = NewConfig();
        new QueryBiz(config);
        Assert.True(HttpHelper.DoLogin(config.userInfo));
        Assert.True(config.userInfo.blLogined);

        var wrong = NewConfig("bad");
        new QueryBiz(wrong);
        Assert.False(HttpHelper.DoLogin(wrong.userInfo));
        Assert.False(wrong.userInfo.blLogined);

        server.Close();
        // After Close the login request cannot connect, and DoLogin is expected to answer false
        // rather than throw.
        Assert.False(HttpHelper.DoLogin(NewConfig().userInfo));
        // Once logged in, no request is sent.
        Assert.True(HttpHelper.DoLogin(config.userInfo));
    }

    [Fact]
    public void GetQueryData_EveryQueryInARowCarriesTheSession()
    {
        new QueryBiz(NewConfig());
        Assert.Equal("{\"success\":true,\"data\":[{\"result\":\"北京华信科技有限公司\"},{\"result\":\"北京华远商贸有限公司\"}]}",
            HttpHelper.GetQueryData("customer", "name", "北京"));
        Assert.Equal("{\"success\":true,\"data\":[{\"result\":\"Beijing Software Ltd\"}]}", HttpHelper.GetQueryData("customer", "name", "Soft"));
        Assert.Contains("BJ002", HttpHelper.GetQueryData("customer", "code", "BJ"));
        Assert.Null(HttpHelper.GetQueryData("customer", "name", " "));
        Assert.Null(HttpHelper.GetQueryData("", "name", "北京"));
    }

    [Fact]
    public void GetQueryDatas_Messages()
    {
        var biz = new QueryBiz(NewConfig());
        var found = biz.GetQueryDatas("customer", "name", "华信");
        Assert.True(found.success);
        Assert.Equal(new[] { "北京华信科技有限公司", "上海华信物流有限公司" }, found.data.ConvertAll(d => d.result));

        var none = biz.GetQueryDatas("customer", "name", "不存在");
        Assert.False(none.success);
        Assert.Equal("未查询到数据！", none.message);

        // A server that answers no JSON.
        server.Close();
        var bad = new HttpListener();
        bad.Prefixes.Add(serverUrl + "/");
        bad.Start();
        Task.Run(() =>
        {
            var context = bad.GetContext();
            var body = Encoding.UTF8.GetBytes("<html>error</html>");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        });
        Assert.StartsWith("查询失败！解析时异常：", biz.GetQueryDatas("customer", "name", "北京").message);
        bad.Close();

        // With no listener on the port, a fresh QueryBiz is expected to report only "查询失败！",
        // without the parse-error text above.
        Assert.Equal("查询失败！", new QueryBiz(NewConfig()).GetQueryDatas("customer", "name", "北京").message);
    }
}
