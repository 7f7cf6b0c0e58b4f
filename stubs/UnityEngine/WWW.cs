// Stand-in for Unity's WWW and WWWForm: a real HTTP request (HttpClient) started in the constructor, a GET,
// or a POST of the form's fields (application/x-www-form-urlencoded). A coroutine that
// yields it waits for the answer (up to the timeout) on its first check, so a run does not depend on how
// fast the network is compared with the frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly Task task;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        byte[] data;
        string errorText;
        Texture2D textureField;

        public WWW(string url)
        {
            this.url = url;
            task = Fetch(url, null);
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Fetch(url, form);
        }

        async Task Fetch(string address, WWWForm form)
        {
            try
            {
                Task<HttpResponseMessage> request = form == null
                    ? client.GetAsync(address, cancel.Token)
                    : client.PostAsync(address, new FormUrlEncodedContent(form.fields), cancel.Token);
                using (HttpResponseMessage response = await request.ConfigureAwait(false))
                {
                    data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                data = new byte[0];
                errorText = e is OperationCanceledException ? "Request timeout" : e.Message;
            }
        }

        public string url { get; }

        public bool isDone => task.IsCompleted;

        public override bool keepWaiting
        {
            get
            {
                if (!task.IsCompleted) task.Wait(TimeSpan.FromSeconds(15));
                return !task.IsCompleted;
            }
        }

        public string error => isDone ? errorText : null;

        public byte[] bytes => isDone ? data : new byte[0];

        // UTF-8 text, without a byte-order mark.
        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public Texture2D texture
        {
            get
            {
                if (textureField == null)
                {
                    textureField = new Texture2D(2, 2);
                    textureField.LoadImage(bytes);
                }
                return textureField;
            }
        }

        public void Dispose() => cancel.Cancel();
    }

    public partial class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }
}
