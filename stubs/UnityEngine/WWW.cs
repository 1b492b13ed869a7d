// Stand-in of Unity's WWW and WWWForm: real HTTP through HttpClient. The request starts at once;
// a coroutine yields on it until isDone.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly MultipartFormDataContent Content = new MultipartFormDataContent();
        public void AddField(string fieldName, string value) { Content.Add(new StringContent(value ?? ""), fieldName); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW
    {
        static readonly HttpClient _client = new HttpClient();
        byte[] _bytes = new byte[0];

        public WWW(string url) : this(url, (HttpContent)null) { }
        public WWW(string url, WWWForm form) : this(url, form.Content) { }

        WWW(string url, HttpContent content)
        {
            Run(new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, url) { Content = content });
        }

        async Task Run(HttpRequestMessage request)
        {
            try
            {
                using (var response = await _client.SendAsync(request))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            isDone = true;
        }

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get { return _bytes; } }
        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); t.LoadImage(_bytes); return t; }
        }
    }
}
