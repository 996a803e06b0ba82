// Stand-in for UnityEngine.WWW and WWWForm: real HTTP through one shared HttpClient (system proxy settings,
// default certificate checks); the request runs in the background and isDone turns true when it has finished.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }
        internal HttpContent Content()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields);
            string boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N");
            var m = new MultipartFormDataContent(boundary);
            m.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("multipart/form-data; boundary=" + boundary);
            foreach (var f in fields) m.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
            foreach (var f in files)
            {
                var b = new ByteArrayContent(f.Item2);
                b.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(f.Item4);
                m.Add(b, f.Item1, f.Item3);
            }
            return m;
        }
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        byte[] body = new byte[0];
        string err;
        Texture2D tex;
        public string url { get; private set; }

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            HttpRequestMessage req;
            try
            {
                req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null) req.Content = form.Content();
            }
            catch (Exception e) { Finish(null, e.Message); return; }
            Task.Run(() => Send(req));
        }

        async Task Send(HttpRequestMessage req)
        {
            try
            {
                using (HttpResponseMessage res = await client.SendAsync(req, cancel.Token))
                {
                    byte[] b = await res.Content.ReadAsByteArrayAsync();
                    Finish(b, res.IsSuccessStatusCode ? null : (int)res.StatusCode + " " + res.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                Finish(null, e is OperationCanceledException ? "Aborted" : e.GetBaseException().Message);
            }
        }
        void Finish(byte[] b, string error)
        {
            body = b ?? new byte[0];
            err = error;
            done = true;
        }

        public bool isDone { get { return done; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done ? body : new byte[0]; } }
        public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }
        public Texture2D texture
        {
            get
            {
                if (!done) return new Texture2D(8, 8);
                if (tex == null) { tex = new Texture2D(2, 2); tex.LoadImage(body); }
                return tex;
            }
        }
        public void Dispose() { if (!done) cancel.Cancel(); }
    }
}
