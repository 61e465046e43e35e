// Stand-in for the Unity engine's WWW and WWWForm (plain, not the engine): GET, or POST of a form, through
// .NET's HttpClient, whose proxy setting (http_proxy, or HttpClient.DefaultProxy) says where requests go.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public class WWW
    {
        static HttpClient client;
        readonly Task task;
        readonly string url;
        byte[] bytes = new byte[0];
        string failure;
        Texture2D decoded;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            client ??= new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
            task = Send(form);
        }

        async Task Send(WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                bytes = await response.Content.ReadAsByteArrayAsync();
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        internal void Wait() => task.Wait();

        /// <summary>Null on success, else the status or the failure.</summary>
        public string error
        {
            get { Wait(); return failure; }
        }

        public string text
        {
            get { Wait(); return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>The decoded image, named by the URL's last part, or null when there is none.</summary>
        public Texture2D texture
        {
            get
            {
                Wait();
                if (decoded == null)
                {
                    Texture2D image = new Texture2D(0, 0) { name = url.Substring(url.LastIndexOf('/') + 1) };
                    if (image.LoadImage(bytes)) decoded = image;
                }
                return decoded;
            }
        }
    }
}
