using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebProvidersHost
{
    // Serves an ASP.NET site folder on 127.0.0.1:<port>: WebProvidersHost.exe <port> <site folder>; this assembly
    // must be in the site's bin folder (the ASP.NET application domain loads the request host from there).
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Both arguments are required; the port parses with the current culture.
            int port = int.Parse(args[0]);
            string root = Path.GetFullPath(args[1]);
            // Returns a proxy to a RequestHost in a new application domain, with the site folder
            // as "/".
            var host = (RequestHost)ApplicationHost.CreateApplicationHost(typeof(RequestHost), "/", root);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + port + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                // Requests run concurrently on the thread pool and share one host. The loop never
                // ends; the process has to be stopped.
                ThreadPool.QueueUserWorkItem(state => Serve(host, context));
            }
        }

        private static void Serve(RequestHost host, HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            var names = new List<string>();
            var values = new List<string>();
            foreach (string name in request.Headers.AllKeys)
            {
                names.Add(name);
                values.Add(request.Headers[name]);
            }
            int status;
            string[] headers;
            // The page is passed without its leading "/" and the query without "?", the form
            // SimpleWorkerRequest takes.
            byte[] body = host.Process(request.HttpMethod, request.Url.AbsolutePath.TrimStart('/'), request.Url.Query.TrimStart('?'), names.ToArray(), values.ToArray(), out status, out headers);
            context.Response.StatusCode = status;
            // Headers come as name/value pairs. An odd last entry is skipped. Content-Length is
            // dropped because ContentLength64 sets it from the body actually written.
            for (int i = 0; i + 1 < headers.Length; i += 2)
                if (!string.Equals(headers[i], "Content-Length", StringComparison.OrdinalIgnoreCase))
                    context.Response.Headers.Add(headers[i], headers[i + 1]);
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    // Runs in the site's application domain: one request through HttpRuntime, its status, headers and body handed back.
    public class RequestHost : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            // A null lease keeps the proxy alive for the domain's lifetime. With the default
            // lease, calls after an idle spell would fail.
            return null;
        }

        public byte[] Process(string method, string page, string query, string[] headerNames, string[] headerValues, out int status, out string[] headers)
        {
            var output = new StringWriter();
            var request = new WorkerRequest(method, page, query, output, headerNames, headerValues);
            HttpRuntime.ProcessRequest(request);
            // ProcessRequest may finish on another thread; EndOfRequest signals when the status,
            // headers and output are complete.
            request.Done.WaitOne();
            status = request.Status;
            headers = request.ResponseHeaders.ToArray();
            // The response is captured as text and sent as UTF-8, whatever charset the page
            // declared.
            return System.Text.Encoding.UTF8.GetBytes(output.ToString());
        }
    }

    internal class WorkerRequest : SimpleWorkerRequest
    {
        private readonly string method;
        /// <summary>
        /// Header names match case-insensitively; a repeated name keeps its last value.
        /// </summary>
        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly ManualResetEvent Done = new ManualResetEvent(false);
        public readonly List<string> ResponseHeaders = new List<string>();
        /// <summary>
        /// Stays 200 when the page never calls SendStatus.
        /// </summary>
        public int Status = 200;

        public WorkerRequest(string method, string page, string query, TextWriter output, string[] headerNames, string[] headerValues)
            : base(page, query, output)
        {
            this.method = method;
            for (int i = 0; i < headerNames.Length; i++)
                requestHeaders[headerNames[i]] = headerValues[i];
        }

        public override string GetHttpVerbName()
        {
            return method;
        }

        public override string GetKnownRequestHeader(int index)
        {
            string value;
            return requestHeaders.TryGetValue(GetKnownRequestHeaderName(index), out value) ? value : null;
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            Status = statusCode;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            // Stored as alternating name, value entries, the layout the caller walks in pairs.
            ResponseHeaders.Add(GetKnownResponseHeaderName(index));
            ResponseHeaders.Add(value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            ResponseHeaders.Add(name);
            ResponseHeaders.Add(value);
        }

        public override void EndOfRequest()
        {
            base.EndOfRequest();
            // Set after the base call so Process reads nothing before the request has fully ended.
            Done.Set();
        }
    }
}
