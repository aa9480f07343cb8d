// Stand-in for Unity's web access: a request to scheme://host/path is served from the file $WEB_ROOT/host/path
// (index.html for an empty path); a missing file is an HTTP 404; with WEB_ROOT unset every request is a network error.
using System;
using System.IO;

namespace UnityEngine
{
    internal static class WebRoot
    {
        internal static byte[] Fetch(string url, out string error, out long code)
        {
            error = null;
            code = 0;
            string root = Environment.GetEnvironmentVariable("WEB_ROOT");
            if (string.IsNullOrEmpty(root) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                error = "Cannot resolve destination host";
                return null;
            }
            string path = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
            string file = Path.Combine(root, uri.Host, path.Length == 0 ? "index.html" : path);
            if (!File.Exists(file))
            {
                code = 404;
                error = "HTTP/1.1 404 Not Found";
                return null;
            }
            code = 200;
            return File.ReadAllBytes(file);
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_Bytes;

        public WWW(string url)
        {
            this.url = url;
            m_Bytes = WebRoot.Fetch(url, out string e, out long code);
            error = e;
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public float progress { get { return 1f; } }
        public AssetBundle assetBundle { get { return null; } }

        public override bool keepWaiting { get { return false; } }

        public void Dispose() { }
    }
}
