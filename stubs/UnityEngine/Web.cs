// Stand-in for Unity's WWW and JsonUtility: WWW does a real HTTP GET of its URL, JsonUtility
// hands on to Newtonsoft.Json (public fields).
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly Task _request;

        public WWW(string url)
        {
            this.url = url;
            _request = Task.Run(() =>
            {
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(url);
                    request.Timeout = 10000;
                    using (var response = (HttpWebResponse)request.GetResponse())
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        text = reader.ReadToEnd();
                    }
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            });
        }

        public string url { get; private set; }
        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return _request.IsCompleted; } }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }

        /// <summary>
        /// Nothing happens on dispose, so the request keeps running; Unity's WWW aborts and frees
        /// its request.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            // Newtonsoft also writes public properties, which Unity's JsonUtility skips.
            return JsonConvert.SerializeObject(obj);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
