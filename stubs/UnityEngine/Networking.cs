// Stand-in for UnityEngine.Networking.UnityWebRequest over HttpClient; the request runs in the
// background and the coroutine that waits on it resumes once it is done.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task m_Task;

        public override bool isDone
        {
            get { return m_Task.IsCompleted; }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();

        readonly string m_Url;
        UnityWebRequestAsyncOperation m_Operation;

        public int timeout;
        public long responseCode { get; private set; }
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; private set; } = new DownloadHandler();

        public bool isDone
        {
            get { return m_Operation != null && m_Operation.isDone; }
        }

        UnityWebRequest(string url)
        {
            m_Url = url;
        }

        public static UnityWebRequest Get(string url)
        {
            return new UnityWebRequest(url);
        }

        public UnityWebRequestAsyncOperation Send()
        {
            m_Operation = new UnityWebRequestAsyncOperation { m_Task = Run() };
            return m_Operation;
        }

        async Task Run()
        {
            try
            {
                // A timeout of 0 or less waits 30 seconds here. Unity's UnityWebRequest applies no
                // timeout at all when timeout is 0.
                using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30));
                using HttpResponseMessage response = await s_Client.GetAsync(m_Url, cts.Token);
                responseCode = (long)response.StatusCode;
                downloadHandler.text = await response.Content.ReadAsStringAsync();
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }

        /// <summary>
        /// Does nothing here. Unity's Dispose releases the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
