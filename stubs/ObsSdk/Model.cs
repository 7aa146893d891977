// Stand-in for the Huawei OBS .NET SDK's model classes: only what HwcFileHelper uses.
using System;
using System.Net;

namespace OBS.Model
{
    public class ObsWebServiceResponse : IDisposable
    {
        public HttpStatusCode StatusCode { get; set; }
        public string RequestId { get; set; }
        public string ObjectUrl { get; set; }
        public void Dispose() { }
    }

    public class GetObjectMetadataResponse : ObsWebServiceResponse
    {
        public HttpStatusCode HttpStatusCode => StatusCode;
    }

    public class GetObjectRequest
    {
        public string BucketName { get; set; }
        public string ObjectKey { get; set; }
        public string DownloadFile { get; set; }
    }
}
