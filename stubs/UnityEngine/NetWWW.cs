// Stand-in for the Unity engine (UnityEngine): WWW (file:// and http over HttpClient on a background task) and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, byte[]>> m_fields = new List<KeyValuePair<string, byte[]>>();
        readonly List<string[]> m_files = new List<string[]>();
        readonly string m_boundary = "----UnityStandIn" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, byte[]>(fieldName, Encoding.UTF8.GetBytes(value ?? ""))); m_files.Add(null); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
            m_files.Add(new[] { fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream" });
        }
        bool Multipart { get { return m_files.Any(f => f != null); } }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", Multipart ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded" } }; }
        }
        public byte[] data
        {
            get
            {
                if (!Multipart)
                    return Encoding.UTF8.GetBytes(string.Join("&", m_fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.Value)))));
                var ms = new MemoryStream();
                for (int i = 0; i < m_fields.Count; i++)
                {
                    var head = "--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + m_fields[i].Key + "\"" +
                        (m_files[i] != null ? "; filename=\"" + m_files[i][0] + "\"\r\nContent-Type: " + m_files[i][1] : "") + "\r\n\r\n";
                    var b = Encoding.UTF8.GetBytes(head);
                    ms.Write(b, 0, b.Length);
                    ms.Write(m_fields[i].Value, 0, m_fields[i].Value.Length);
                    ms.Write(new byte[] { 13, 10 }, 0, 2);
                }
                var end = Encoding.UTF8.GetBytes("--" + m_boundary + "--\r\n");
                ms.Write(end, 0, end.Length);
                return ms.ToArray();
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        readonly Task m_task;
        volatile bool m_done;
        byte[] m_bytes = new byte[0];
        string m_error;
        Dictionary<string, string> m_headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_task = Task.Run(() => Run(url, postData, headers));
        }

        void Run(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                string u = url ?? "";
                if (u.StartsWith("jar:")) u = u.Substring(4).Replace("!/assets", "");
                if (u.StartsWith("file:") || !u.Contains("://"))
                {
                    string path = u.StartsWith("file:") ? Uri.UnescapeDataString(u.Substring(5)).TrimStart('/') : u;
                    if (u.StartsWith("file:")) path = "/" + path;
                    if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
                    else m_error = "Couldn't open file " + path;
                    return;
                }
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, u);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            if (req.Content == null) req.Content = new ByteArrayContent(new byte[0]);
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                using (var resp = s_http.Send(req))
                {
                    m_bytes = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    var hd = new Dictionary<string, string> { { "STATUS", "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase } };
                    foreach (var h in resp.Headers.Concat(resp.Content.Headers)) hd[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    m_headers = hd;
                    if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e) { m_error = e.InnerException != null ? e.InnerException.Message : e.Message; }
            finally { m_done = true; }
        }

        internal void WaitDone() { try { m_task.Wait(TimeSpan.FromSeconds(90)); } catch (Exception) { } }

        public override bool keepWaiting { get { return !m_done; } }
        public bool isDone { get { return m_done; } }
        /// <summary>
        /// Progress jumps from 0 to 1 on completion; Unity reports partial progress while the
        /// transfer runs.
        /// </summary>
        public float progress { get { return m_done ? 1f : 0f; } }
        public float uploadProgress { get { return m_done ? 1f : 0f; } }
        public string url { get; private set; }
        public string error { get { return m_done ? m_error : null; } }
        public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
        public int bytesDownloaded { get { return bytes.Length; } }
        public string text
        {
            get
            {
                var b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public Dictionary<string, string> responseHeaders { get { return m_done ? m_headers : new Dictionary<string, string>(); } }
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        /// <summary>
        /// Each read gives a new blank 2x2 texture and ignores the downloaded bytes, where Unity
        /// decodes them into the texture.
        /// </summary>
        public Texture2D texture { get { var t = new Texture2D(2, 2); return t; } }
        public Texture2D textureNonReadable { get { return texture; } }
        /// <summary>
        /// Does nothing, leaving the texture as it was; Unity loads the downloaded image into it.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D texture) { }
        public AudioClip audioClip { get { return GetAudioClip(false); } }
        /// <summary>
        /// Every overload ignores its arguments and the downloaded bytes and returns a newly
        /// created clip, where Unity decodes the audio.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD) { return AudioClip.Create("www", 44100, 1, 44100, false); }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(threeD); }
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) { return GetAudioClip(threeD); }
        public AudioClip GetAudioClipCompressed() { return GetAudioClip(false); }
        public AudioClip GetAudioClipCompressed(bool threeD) { return GetAudioClip(false); }
        public AudioClip GetAudioClipCompressed(bool threeD, AudioType audioType) { return GetAudioClip(false); }
        /// <summary>
        /// Does not stop the background request; Unity's Dispose aborts a download still in
        /// progress.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace("+", " ")); }
    }
}
