// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm, a form POST started at construction that never
// blocks the frame. The standard proxy setting (http_proxy) applies. Written from how the game calls them.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class WWW
    {
        private Task<string> m_request;

        public WWW(string url, WWWForm form)
        {
            HttpClientHandler handler = new HttpClientHandler();
            string proxy = Environment.GetEnvironmentVariable(url.StartsWith("https") ? "https_proxy" : "http_proxy");
            if (!string.IsNullOrEmpty(proxy))
            {
                handler.Proxy = new WebProxy(proxy);
                handler.UseProxy = true;
            }
            HttpClient client = new HttpClient(handler);
            m_request = Task.Run(async () =>
            {
                using (client)
                {
                    HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.m_fields));
                    return await response.Content.ReadAsStringAsync();
                }
            });
        }
    }
}
