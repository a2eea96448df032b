// Stand-in for Unity's WWW and WWWForm (engine not available here): a real HTTP POST through HttpClient, which follows http_proxy.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// WWWForm keeps fields in the order they are added and sends them url-encoded, or as multipart
    /// once any binary data is present. WWW posts that content as soon as it is built, through one
    /// HttpClient that is rebuilt whenever http_proxy changes. Its text, error and IsDone block
    /// until the answer arrives or ten seconds pass, unlike Unity's WWW, which loads in the
    /// background and lets callers poll.
    /// </summary>
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

        public void AddField(string fieldName, string value) { entries.Add(new KeyValuePair<string, object>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { entries.Add(new KeyValuePair<string, object>(fieldName, contents ?? new byte[0])); }

        // Unity sends url-encoded fields, or multipart/form-data (in the order added) once binary data is added.
        internal HttpContent ToContent()
        {
            List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
            foreach (KeyValuePair<string, object> e in entries)
            {
                if (!(e.Value is string)) return ToMultipart();
                fields.Add(new KeyValuePair<string, string>(e.Key, (string)e.Value));
            }
            return new FormUrlEncodedContent(fields);
        }

        HttpContent ToMultipart()
        {
            MultipartFormDataContent multi = new MultipartFormDataContent();
            foreach (KeyValuePair<string, object> e in entries)
            {
                if (e.Value is string) { multi.Add(new StringContent((string)e.Value, Encoding.UTF8), Quote(e.Key)); continue; }
                ByteArrayContent data = new ByteArrayContent((byte[])e.Value);
                data.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                data.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = Quote(e.Key), FileName = Quote(e.Key + ".dat") };
                multi.Add(data);
            }
            return multi;
        }

        static string Quote(string s) { return "\"" + s + "\""; }
    }

    public sealed class WWW : IDisposable, IEngineWait
    {
        internal static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
        static HttpClient client;
        static string clientProxy;

        readonly Task<HttpResponseMessage> request;
        string responseText;
        string responseError;
        bool finished;

        public WWW(string url, WWWForm form)
        {
            try { request = Client().PostAsync(url, form.ToContent()); }
            catch (Exception e) { Finish(null, e.Message); }
        }

        // The proxy comes from http_proxy as it is now (the system default caches it once per process).
        static HttpClient Client()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
            if (client != null && proxy == clientProxy) return client;
            HttpClientHandler handler = new HttpClientHandler { UseProxy = true };
            if (proxy != "") handler.Proxy = new WebProxy(proxy);
            client = new HttpClient(handler) { Timeout = Timeout };
            clientProxy = proxy;
            return client;
        }

        public string text { get { Wait(); return responseText; } }
        public string error { get { Wait(); return responseError; } }
        bool IEngineWait.IsDone { get { Wait(); return true; } }

        // Blocks until the answer is in (or the timeout), so a run repeats exactly whatever the network's speed.
        void Wait()
        {
            if (finished) return;
            try
            {
                if (!request.Wait(Timeout)) { Finish("", "timeout"); return; }
                HttpResponseMessage response = request.Result;
                string body = response.Content.ReadAsStringAsync().Result;
                int code = (int)response.StatusCode;
                Finish(body, response.IsSuccessStatusCode ? null : code + " " + response.ReasonPhrase);
            }
            catch (AggregateException e) { Finish("", e.InnerException.Message); }
            catch (Exception e) { Finish("", e.Message); }
        }

        void Finish(string body, string err)
        {
            responseText = body ?? "";
            responseError = err;
            finished = true;
        }

        /// <summary>
        /// Does nothing here, so a request still under way keeps running, unlike Unity's WWW, which
        /// aborts it.
        /// </summary>
        public void Dispose() { }
    }
}
