using System;
using System.IO;
using System.Net;
using CyleVia;
using Xunit;

public class HwcFileHelperTests : IDisposable
{
    const string Ak = "test-ak", Sk = "test-sk", Token = "test-token", Bucket = "bucket";
    readonly string dataFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
    readonly string endPoint;
    readonly HttpListener server;

    public HwcFileHelperTests()
    {
        Directory.CreateDirectory(Path.Combine(dataFolder, Bucket));
        int port = Ports.Free();
        endPoint = "http://127.0.0.1:" + port;
        server = ObsServer.Program.Start(port, Ak, Sk, dataFolder, Token);
    }

    public void Dispose()
    {
        server.Close();
        Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void UploadStream_WithGivenAccount_StoresObjectAndReadsMetadata()
    {
        var helper = new HwcFileHelper(Ak, Sk, endPoint, Token);
        var result = helper.UploadStream(Bucket, "docs/a.txt", new MemoryStream(new byte[] { 1, 2, 3 }));
        Assert.True(result.IsSuccess);
        Assert.False(string.IsNullOrEmpty(result.request_id));
        // keyResource is the endpoint plus /bucket/key; on disk the key's slash becomes a
        // subfolder, docs/a.txt.
        Assert.Equal(endPoint + "/bucket/docs/a.txt", result.keyResource);
        Assert.Equal(new[] { "上传成功。" }, result.Messages);
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(dataFolder, Bucket, "docs", "a.txt")));

        var meta = helper.GetObjMetaData(Bucket, "docs/a.txt");
        Assert.True(meta.IsSuccess);
        Assert.Equal(new[] { "获取成功。" }, meta.Messages);
    }

    [Fact]
    public void ResetHwcSetting_SendsLaterCallsToNewAccount()
    {
        var helper = new HwcFileHelper(Ak, "wrong-sk", endPoint, Token);
        var refused = helper.UploadStream(Bucket, "a.txt", new MemoryStream(new byte[] { 1 }));
        Assert.False(refused.IsSuccess);
        Assert.StartsWith("上传异常:403", refused.Messages[0]);
        Assert.StartsWith("request_id:", refused.Messages[1]);
        Assert.True(refused.Messages[1].Length > "request_id:".Length);

        helper.ResetHwcSetting(Ak, Sk, endPoint, Token);
        Assert.True(helper.UploadStream(Bucket, "a.txt", new MemoryStream(new byte[] { 1 })).IsSuccess);
        // Empty or missing values fall back to HwcSetting, which now holds the new account.
        Assert.True(new HwcFileHelper().GetObjMetaData(Bucket, "a.txt").IsSuccess);
        Assert.True(new HwcFileHelper("", "", "").GetObjMetaData(Bucket, "a.txt").IsSuccess);
    }

    [Fact]
    public void UploadFile_DownloadObj_DeleteObj_RoundTrip()
    {
        var helper = new HwcFileHelper(Ak, Sk, endPoint, Token);
        string source = Path.Combine(dataFolder, "source.bin"), copy = Path.Combine(dataFolder, "copy.bin");
        // Random bytes from a fixed seed, so every run uploads the same content.
        var bytes = new byte[70000];
        new Random(1).NextBytes(bytes);
        File.WriteAllBytes(source, bytes);

        Assert.Equal(new[] { "上传成功。" }, helper.UploadFile(Bucket, "dir/file.bin", source).Messages);
        var download = helper.DownloadObj(Bucket, "dir/file.bin", copy);
        Assert.True(download.IsSuccess);
        Assert.Equal(bytes, File.ReadAllBytes(copy));

        // With no file name the object lands in the program's base folder under its own name.
        string inBase = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "file.bin");
        Assert.True(helper.DownloadObj(Bucket, "dir/file.bin").IsSuccess);
        Assert.Equal(bytes, File.ReadAllBytes(inBase));
        File.Delete(inBase);

        var deleted = helper.DeleteObj(Bucket, "dir/file.bin");
        Assert.True(deleted.IsSuccess);
        Assert.Equal(new[] { "删除成功。" }, deleted.Messages);
        Assert.False(File.Exists(Path.Combine(dataFolder, Bucket, "dir", "file.bin")));

        var meta = helper.GetObjMetaData(Bucket, "dir/file.bin");
        Assert.False(meta.IsSuccess);
        // A HEAD answer has no body, so the message holds only the status text the client builds
        // from the code, 404 NotFound.
        Assert.Equal("GetObjectMetadata exception.\r\n404 NotFound", meta.Messages[0]);
        Assert.StartsWith("RequestId:", meta.Messages[1]);
        var missing = helper.DownloadObj(Bucket, "dir/file.bin", Path.Combine(dataFolder, "missing.bin"));
        Assert.False(missing.IsSuccess);
        Assert.Equal("DownloadObj exception.", missing.Messages[0]);
        Assert.Equal("404 NotFound", missing.Messages[2]);
        // A failed GET leaves no file behind: the client creates the target only after a
        // successful answer.
        Assert.False(File.Exists(Path.Combine(dataFolder, "missing.bin")));
    }
}
