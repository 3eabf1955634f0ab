// Stand-in for UnityEngine's web requests (UnityEngine.Networking.UnityWebRequest, WWWForm): real HTTP through HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) => fields[fieldName] = value;
    }

    public class AsyncOperation : CustomYieldInstruction
    {
        internal Task task;
        public override bool keepWaiting => !task.IsCompleted;
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text;
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly HttpRequestMessage request;
        public bool isNetworkError;
        public string error;
        public readonly DownloadHandler downloadHandler = new DownloadHandler();

        UnityWebRequest(HttpRequestMessage request) => this.request = request;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(new HttpRequestMessage(HttpMethod.Get, uri));

        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new UnityWebRequest(new HttpRequestMessage(HttpMethod.Post, uri) { Content = new FormUrlEncodedContent(formData.fields) });

        /// <summary>
        /// The request starts at Send and runs on HttpClient with its default timeout. Unlike
        /// Unity, an HTTP error status leaves error unset; only a transport failure sets it.
        /// </summary>
        public AsyncOperation Send() => new AsyncOperation { task = Run() };

        // A transport failure is a network error; any HTTP status gives its body as text.
        async Task Run()
        {
            try
            {
                var response = await client.SendAsync(request);
                downloadHandler.text = await response.Content.ReadAsStringAsync();
            }
            catch (HttpRequestException e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }

        public void Dispose() => request.Dispose();
    }
}
