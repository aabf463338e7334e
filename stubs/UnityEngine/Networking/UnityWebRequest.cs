// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine, web requests), handing on to
// HttpClient: the request runs in the background and its operation is done when the response (or the
// failure) is in, so a coroutine can yield it. The results are written before the done flag, which is
// set with a volatile write and read back with a volatile read before any result is returned.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        // Unity's requests have no timeout unless one is set.
        static readonly HttpClient s_client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly string m_url;
        readonly string m_method;
        readonly byte[] m_body;
        readonly string m_contentType;
        readonly List<KeyValuePair<string, string>> m_headers = new List<KeyValuePair<string, string>>();
        readonly DownloadHandler m_downloadHandler;
        UnityWebRequestAsyncOperation m_operation;
        CancellationTokenSource m_cancel;

        // Written by the background task before the operation is marked done.
        long m_responseCode;
        string m_error;
        bool m_networkError;

        UnityWebRequest(string url, string method, byte[] body, string contentType)
        {
            m_url = url;
            m_method = method;
            m_body = body;
            m_contentType = contentType;
            m_downloadHandler = new DownloadHandler(this);
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET", null, null);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST", formData.Encode(), "application/x-www-form-urlencoded");
        }

        /// <summary>Sends bodyData as UTF-8 bytes.</summary>
        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return new UnityWebRequest(uri, "PUT", Encoding.UTF8.GetBytes(bodyData), null);
        }

        public DownloadHandler downloadHandler
        {
            get { return m_downloadHandler; }
        }

        internal bool Done
        {
            get { return m_operation != null && Volatile.Read(ref m_operation.m_done); }
        }

        public string error
        {
            get { return Done ? m_error : null; }
        }

        /// <summary>The server could not be reached, or the request failed before a response came.</summary>
        public bool isNetworkError
        {
            get { return Done && m_networkError; }
        }

        /// <summary>The server answered with a status of 400 or more.</summary>
        public bool isHttpError
        {
            get { return Done && !m_networkError && m_responseCode >= 400; }
        }

        public void SetRequestHeader(string name, string value)
        {
            m_headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again.");
            m_operation = new UnityWebRequestAsyncOperation();
            m_cancel = new CancellationTokenSource();
            CancellationToken token = m_cancel.Token;
            Task.Run(() => Run(token));
            return m_operation;
        }

        async Task Run(CancellationToken token)
        {
            try
            {
                using (HttpRequestMessage message = BuildMessage())
                using (HttpResponseMessage response = await s_client.SendAsync(message, token))
                {
                    m_downloadHandler.m_data = await response.Content.ReadAsByteArrayAsync(token);
                    m_responseCode = (long)response.StatusCode;
                    if (m_responseCode >= 400)
                    {
                        m_error = "HTTP/" + response.Version + " " + m_responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                m_networkError = true;
                m_error = "Request aborted";
            }
            catch (Exception e)
            {
                m_networkError = true;
                m_error = e.InnerException?.Message ?? e.Message;
            }
            m_operation.m_progress = 1f;
            Volatile.Write(ref m_operation.m_done, true);
        }

        HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(new HttpMethod(m_method), m_url);
            if (m_body != null)
            {
                message.Content = new ByteArrayContent(m_body);
                if (m_contentType != null) message.Content.Headers.TryAddWithoutValidation("Content-Type", m_contentType);
            }
            foreach (KeyValuePair<string, string> header in m_headers)
            {
                if (message.Headers.TryAddWithoutValidation(header.Key, header.Value)) continue;
                // Content headers (Content-Type ...) belong to the body and replace what it had.
                message.Content?.Headers.Remove(header.Key);
                message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return message;
        }

        /// <summary>Aborts the request if it is still running.</summary>
        public void Dispose()
        {
            if (m_operation != null && !Done) m_cancel.Cancel();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        readonly UnityWebRequest m_request;
        internal byte[] m_data = new byte[0];

        internal DownloadHandler(UnityWebRequest request)
        {
            m_request = request;
        }

        /// <summary>The response body as UTF-8 text; empty until the response is in.</summary>
        public string text
        {
            get { return m_request.Done ? Encoding.UTF8.GetString(m_data) : ""; }
        }
    }
}
