// Stand-in for Unity's web requests (see Core.cs): a request reads the file at its path, as the
// game only ever asks for files under Application.streamingAssetsPath.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public string url;
        public string error;
        public bool isDone;
        public DownloadHandler downloadHandler;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri, downloadHandler = new DownloadHandler() };

        /// <summary>
        /// SendWebRequest finishes before it returns, reading the url as a local file path, whereas
        /// Unity sends the request over the network and finishes it on a later frame.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (File.Exists(url)) downloadHandler.Receive(url);
            else error = "Cannot read " + url + ": the file does not exist";
            isDone = true;
            return new UnityWebRequestAsyncOperation { webRequest = this, isDone = true };
        }

        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest;
    }

    public class DownloadHandler
    {
        public byte[] data;

        public string text => Encoding.UTF8.GetString(data);

        internal virtual void Receive(string path) => data = File.ReadAllBytes(path);
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D texture;

        /// <summary>The texture is named after its file under StreamingAssets, such as "story_0/cover.png".</summary>
        internal override void Receive(string path)
        {
            base.Receive(path);
            texture = new Texture2D { name = Path.GetRelativePath(Application.streamingAssetsPath, path) };
        }

        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerTexture() };
    }
}
