// Stand-in for BestHTTP: HTTPRequest over HttpClient, which follows the system's proxy setting.
// The callback runs on the engine's main loop, with a response even when the connection fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Post }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    public class HTTPRequest
    {
        static readonly Lazy<HttpClient> client = new Lazy<HttpClient>(() => new HttpClient());
        readonly Uri uri;
        readonly HTTPMethods method;
        readonly OnRequestFinishedDelegate callback;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public Stream UploadStream;
        public OnDownloadProgressDelegate OnProgress;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            (this.uri, method, this.callback) = (uri, methodType, callback);
        }

        public void SetHeader(string name, string value) => headers[name] = value;

        public HTTPRequest Send()
        {
            int generation = Host.Generation;
            Task.Run(() => run(generation));
            return this;
        }

        async Task run(int generation)
        {
            var response = new HTTPResponse();
            try
            {
                var message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri);
                if (UploadStream != null)
                {
                    var body = new MemoryStream();
                    var buffer = new byte[8192];
                    for (int n; (n = UploadStream.Read(buffer, 0, buffer.Length)) > 0;)
                        body.Write(buffer, 0, n);
                    message.Content = new ByteArrayContent(body.ToArray());
                }
                foreach (var h in headers)
                    if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value))
                        message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var r = await client.Value.SendAsync(message, HttpCompletionOption.ResponseHeadersRead);
                long length = r.Content.Headers.ContentLength ?? -1;
                var data = new MemoryStream();
                var stream = await r.Content.ReadAsStreamAsync();
                var chunk = new byte[65536];
                for (int n; (n = await stream.ReadAsync(chunk)) > 0;)
                {
                    data.Write(chunk, 0, n);
                    long done = data.Length;
                    if (OnProgress != null)
                        Host.Post(() => OnProgress(this, done, length), generation);
                }
                (response.IsSuccess, response.StatusCode, response.Message, response.Data) =
                    (r.IsSuccessStatusCode, (int)r.StatusCode, r.ReasonPhrase, data.ToArray());
            }
            catch (Exception e)
            {
                response.Message = e.Message;
            }
            Host.Post(() => callback?.Invoke(this, response), generation);
        }
    }

    public class HTTPResponse
    {
        public bool IsSuccess;
        public int StatusCode;
        public string Message;
        public byte[] Data;
        public string DataAsText => Encoding.UTF8.GetString(Data ?? new byte[0]);
    }
}
