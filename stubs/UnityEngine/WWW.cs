// Stand-in for the Unity engine (the host): WWW, real reads of file:// URLs and of http:// on this machine,
// done when the WWW is made (so runs repeat frame for frame).
// A host name is looked up in the data folder's hosts file ("127.0.0.1 name" lines), as a player's machine would;
// any other host does not answer, and error says so.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        private static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly string m_Url;
        private byte[] m_Bytes = new byte[0];
        private string m_Error;
        private string m_Folder;
        private readonly Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
        private Texture2D m_Texture;
        private AssetBundle m_Bundle;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            // A relative URL is taken against the page the player runs from (Application.absoluteURL),
            // as the web player does.
            m_Url = url.Contains("://") ? url : Application.absoluteURL + url;
            Fetch(postData, headers);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public string url { get { return m_Url; } }
        public bool isDone { get { return true; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }
        public int bytesDownloaded { get { return bytes.Length; } }
        public int size { get { return bytes.Length; } }
        public string error { get { return m_Error; } }
        public byte[] bytes { get { return m_Bytes; } }
        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public string data { get { return text; } }
        public Dictionary<string, string> responseHeaders { get { return m_ResponseHeaders; } }
        // The picture in the data, named after the URL (as the sound and the film are).
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null) { m_Texture = new Texture2D(2, 2); m_Texture.LoadImage(bytes); m_Texture.name = System.IO.Path.GetFileNameWithoutExtension(new Uri(m_Url).AbsolutePath); }
                return m_Texture;
            }
        }
        public Texture2D textureNonReadable { get { return texture; } }
        // The sound in the data: nothing plays sound here, so a blank clip named after the URL.
        public AudioClip audioClip { get { AudioClip clip = new AudioClip(); clip.name = System.IO.Path.GetFileNameWithoutExtension(url); return clip; } }
        // The film in the data: nothing decodes video here, so a blank movie named after the URL.
        public MovieTexture movie { get { MovieTexture m = new MovieTexture(); m.name = System.IO.Path.GetFileNameWithoutExtension(url); return m; } }
        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

        // A folder URL gives a bundle of the folder's files; other data must be a bundle file (a zip archive).
        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && m_Error == null)
                {
                    m_Bundle = m_Folder != null ? AssetBundle.FromFolder(m_Folder) : AssetBundle.CreateFromMemoryImmediate(m_Bytes);
                    if (m_Bundle == null) Debug.LogError("The AssetBundle '" + m_Url + "' can't be loaded because it is not a valid AssetBundle.");
                }
                return m_Bundle;
            }
        }

        public void Dispose() { }

        private void Fetch(byte[] postData, Hashtable headers)
        {
            try
            {
                if (m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) ReadFile();
                else Download(postData, headers);
            }
            catch (Exception e) { m_Error = e.Message; }
        }

        private void ReadFile()
        {
            // A file's URL names the file by its path; a query after it is no part of the path.
            string path = Uri.UnescapeDataString(m_Url.Substring(7).Split('?')[0]);
            if (path.Length >= 3 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            if (Directory.Exists(path)) { m_Folder = path; return; }
            if (!File.Exists(path)) { m_Error = "Couldn't open file " + path; return; }
            m_Bytes = File.ReadAllBytes(path);
        }

        private void Download(byte[] postData, Hashtable headers)
        {
            Uri uri;
            if (!Uri.TryCreate(m_Url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                m_Error = "<url> malformed";
                return;
            }
            string address = ResolveHost(uri.Host);
            IPAddress literal;
            if (address == null) { m_Error = IPAddress.TryParse(uri.Host.Trim('[', ']'), out literal) ? "Couldn't connect to host" : "Couldn't resolve host name"; return; }
            UriBuilder target = new UriBuilder(uri) { Host = address.Split(':')[0] };
            if (address.Contains(":") && uri.IsDefaultPort) target.Port = int.Parse(address.Split(':')[1]);
            HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target.Uri);
            request.Headers.Host = uri.IsDefaultPort ? uri.Host : uri.Host + ":" + uri.Port;
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
                foreach (DictionaryEntry h in headers)
                {
                    string name = "" + h.Key, value = "" + h.Value;
                    if (request.Content != null && name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.Remove("Content-Type");
                        request.Content.Headers.TryAddWithoutValidation(name, value);
                    }
                    else request.Headers.TryAddWithoutValidation(name, value);
                }
            try
            {
                using (HttpResponseMessage response = s_Http.Send(request))
                {
                    MemoryStream body = new MemoryStream();
                    response.Content.ReadAsStream().CopyTo(body);
                    m_Bytes = body.ToArray();
                    foreach (var h in response.Headers) m_ResponseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    foreach (var h in response.Content.Headers) m_ResponseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    m_ResponseHeaders["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (HttpRequestException) { m_Error = "Couldn't connect to host"; }
            catch (TaskCanceledException) { m_Error = "Timed out"; }
        }

        // This machine's address for a host name ("127.0.0.1", or "127.0.0.1:port" when the hosts file gives a port
        // for a server that can't listen on the URL's own port, as it may for 127.0.0.1 itself), or null when the host
        // is not this machine.
        internal static string ResolveHost(string host)
        {
            IPAddress ip;
            bool literal = IPAddress.TryParse(host.Trim('[', ']'), out ip);
            if (literal && !IPAddress.IsLoopback(ip)) return null;
            string hosts = Path.Combine(Application.dataPath, "hosts");
            if (!File.Exists(hosts)) hosts = null;
            foreach (string raw in hosts != null ? File.ReadAllLines(hosts) : new string[0])
            {
                string line = raw.Split('#')[0];
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2 || !IPAddress.TryParse(parts[0].Split(':')[0], out ip) || !IPAddress.IsLoopback(ip)) continue;
                for (int i = 1; i < parts.Length; i++)
                    if (parts[i].Equals(host, StringComparison.OrdinalIgnoreCase)) return parts[0];
            }
            return literal || host.Equals("localhost", StringComparison.OrdinalIgnoreCase) ? "127.0.0.1" : null;
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
        public static string EscapeURL(string s, Encoding e) { return WebUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
        public static string UnEscapeURL(string s, Encoding e) { return WebUtility.UrlDecode(s); }
    }
}
