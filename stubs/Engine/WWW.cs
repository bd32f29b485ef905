// Stands in for UnityEngine.WWW and WWWForm: a real HTTP POST of a form's fields, run in the background.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>The fields of a form, posted as application/x-www-form-urlencoded.</summary>
    public class WWWForm
    {
        public readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) =>
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    /// <summary>
    /// Posts the form when made; `yield return www;` waits until it is done. Setting the
    /// environment variable STATS_SERVICE_URL sends every request there instead of to the url given.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        public const string UrlVariable = "STATS_SERVICE_URL";
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private volatile bool done;

        public string url { get; }
        public bool isDone => done;
        /// <summary>The response body (empty until done, or when nothing came back).</summary>
        public string text { get; private set; } = string.Empty;
        /// <summary>Null on success; the failure message on an exception or a non-success status.</summary>
        public string error { get; private set; }
        public override bool keepWaiting => !isDone;

        public WWW(string url, WWWForm form)
        {
            string target = Environment.GetEnvironmentVariable(UrlVariable);
            this.url = string.IsNullOrEmpty(target) ? url : target;
            var fields = form != null ? new List<KeyValuePair<string, string>>(form.fields) : new List<KeyValuePair<string, string>>();
            Task.Run(() => Post(fields));
        }

        private async Task Post(List<KeyValuePair<string, string>> fields)
        {
            try
            {
                using var content = new FormUrlEncodedContent(fields);
                using var response = await client.PostAsync(url, content);
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
        }
    }
}

namespace UnityEngine.Networking
{
    // OnlineClass imports this namespace but posts through WWW; nothing here is used.
    internal static class NamespaceMarker { }
}
