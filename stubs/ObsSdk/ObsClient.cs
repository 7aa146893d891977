// Stand-in for the Huawei OBS .NET SDK (not served by any registry here): only the members that
// HwcFileHelper calls. Real HTTP, path style (endpoint/bucket/key), each request signed with
// "Authorization: OBS <accessKey>:<base64 HMAC-SHA1 of verb, Date and /bucket/key>", and a temporary
// account's security token, when given, in "x-obs-security-token".
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using OBS.Model;

namespace OBS
{
    public class ObsClient
    {
        private readonly string accessKey, secretKey, securityToken, endPoint;

        public ObsClient(string accessKey, string secretKey, string securityToken, string endPoint)
        {
            this.accessKey = accessKey;
            this.secretKey = secretKey;
            this.securityToken = securityToken;
            this.endPoint = endPoint.TrimEnd('/');
        }

        /// <summary>
        /// This stub signs only verb, Date and resource, while OBS's string to sign also takes
        /// Content-MD5, Content-Type and the x-obs- headers, the security token among them.
        /// </summary>
        public static string Sign(string secretKey, string verb, string date, string resource)
        {
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(secretKey)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(verb + "\n" + date + "\n" + resource)));
            }
        }

        public ObsWebServiceResponse PutObject(string bucketName, string objectKey, Stream input)
        {
            return Send<ObsWebServiceResponse>("PUT", bucketName, objectKey, input, null);
        }

        public ObsWebServiceResponse PutObject(string bucketName, string objectKey, string filePath)
        {
            using (var input = File.OpenRead(filePath))
            {
                return PutObject(bucketName, objectKey, input);
            }
        }

        public GetObjectMetadataResponse GetObjectMetadata(string bucketName, string objectKey)
        {
            return Send<GetObjectMetadataResponse>("HEAD", bucketName, objectKey, null, null);
        }

        public ObsWebServiceResponse DeleteObject(string bucketName, string objectKey)
        {
            return Send<ObsWebServiceResponse>("DELETE", bucketName, objectKey, null, null);
        }

        public ObsWebServiceResponse GetObject(GetObjectRequest request)
        {
            return Send<ObsWebServiceResponse>("GET", request.BucketName, request.ObjectKey, null, request.DownloadFile);
        }

        private T Send<T>(string verb, string bucketName, string objectKey, Stream input, string downloadFile) where T : ObsWebServiceResponse, new()
        {
            string resource = "/" + bucketName + "/" + objectKey;
            string url = endPoint + "/" + Uri.EscapeDataString(bucketName) + "/" + string.Join("/", Array.ConvertAll(objectKey.Split('/'), Uri.EscapeDataString));
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = verb;
                request.Date = DateTime.UtcNow;
                request.Headers["Authorization"] = "OBS " + accessKey + ":" + Sign(secretKey, verb, request.Headers["Date"], resource);
                if (!string.IsNullOrEmpty(securityToken)) request.Headers["x-obs-security-token"] = securityToken;
                if (input != null)
                {
                    using (var body = request.GetRequestStream())
                    {
                        input.CopyTo(body);
                    }
                }
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    if (downloadFile != null)
                    {
                        using (var file = File.Create(downloadFile))
                        {
                            response.GetResponseStream().CopyTo(file);
                        }
                    }
                    return new T { StatusCode = response.StatusCode, RequestId = response.Headers["x-obs-request-id"], ObjectUrl = endPoint + resource };
                }
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;
                string message = response == null ? ex.Message : (int)response.StatusCode + " " + response.StatusCode;
                throw new ObsException(message) { RequestId = response?.Headers["x-obs-request-id"], HostId = new Uri(url).Host };
            }
        }
    }

    public class ObsException : Exception
    {
        public ObsException(string message) : base(message) { }
        public string RequestId { get; set; }
        public string HostId { get; set; }
    }
}
