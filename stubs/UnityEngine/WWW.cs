// Stand-in of Unity's WWW and WWWForm: real HTTP through HttpClient. The request starts at once;
// a coroutine yields on it until isDone.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly MultipartFormDataContent Content = new MultipartFormDataContent();
        public void AddField(string fieldName, string value) { Content.Add(new StringContent(value ?? ""), fieldName); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            var part = new ByteArrayContent(contents);
            if (mimeType != null) part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mimeType);
            Content.Add(part, fieldName, fileName ?? fieldName);
        }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient _client = new HttpClient();
        readonly Task _task;
        byte[] _bytes = new byte[0];

        public WWW(string url) : this(url, (HttpContent)null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.Content, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, new ByteArrayContent(postData ?? new byte[0]), headers) { }

        WWW(string url, HttpContent content, Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, url) { Content = content };
            if (headers != null)
            {
                foreach (var h in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && content != null)
                    {
                        content.Headers.Remove(h.Key);
                        content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            _task = Run(request);
        }

        async Task Run(HttpRequestMessage request)
        {
            try
            {
                using (var response = await _client.SendAsync(request))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync();
                    var headers = new Dictionary<string, string>();
                    foreach (var h in response.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    responseHeaders = headers;
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            isDone = true;
        }

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        public byte[] bytes { get { return _bytes; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(_bytes); } }
        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); t.LoadImage(_bytes); return t; }
        }
        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(_bytes); }
        public void Dispose() { }
    }
}
