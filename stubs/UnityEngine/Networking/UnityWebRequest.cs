// Stand-in for Unity's UnityWebRequest: served from WEB_ROOT as UnityEngine.WWW is; a texture from the web is a blank placeholder.
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : System.IDisposable
    {
        readonly string m_Url;
        bool m_Sent;

        protected UnityWebRequest(string url, DownloadHandler handler)
        {
            m_Url = url;
            downloadHandler = handler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, new DownloadHandler()); }

        public DownloadHandler downloadHandler { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isNetworkError { get { return m_Sent && responseCode == 0 && error != null; } }
        public bool isHttpError { get { return responseCode >= 400; } }

        /// <summary>
        /// Fetches at once and returns an already finished operation, while Unity's request runs in
        /// the background and finishes on a later frame.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_Sent = true;
            byte[] data = WebRoot.Fetch(m_Url, out string e, out long code);
            error = e;
            responseCode = code;
            if (data != null) downloadHandler.Receive(data);
            var op = new UnityWebRequestAsyncOperation();
            op.Complete();
            return op;
        }

        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        /// <summary>
        /// Does nothing; Unity's releases the request's native resources.
        /// </summary>
        public void Dispose() { }

        internal static UnityWebRequest Create(string uri, DownloadHandler handler) { return new UnityWebRequest(uri, handler); }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        byte[] m_Data;

        public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }

        internal virtual void Receive(byte[] data) { m_Data = data; }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal override void Receive(byte[] data)
        {
            base.Receive(data);
            texture = new Texture2D { name = "web texture" };
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return UnityWebRequest.Create(uri, new DownloadHandlerTexture()); }
    }
}
