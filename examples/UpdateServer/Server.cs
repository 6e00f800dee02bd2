using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UpdateServer
{
    // A stand-in for the product update service, on loopback. It answers from a folder that holds
    // info.txt ("Name=<installation file>" and "Version=<x.y.z>" lines) and the file it names:
    //   /info      "Name=", "Size=", "Version=", "Url=" lines, Size being the file's length
    //   /download  the installation file
    // Anything else, or a folder without info.txt, is 404. The client's query (version, build,
    // category, edition, trial, locale, login...) is logged, not checked.
    public sealed class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;
        private readonly TextWriter log;

        public Server(int port, string folder, TextWriter log)
        {
            this.folder = folder;
            this.log = TextWriter.Synchronized(log);
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                catch (InvalidOperationException) { return; }
                log.WriteLine("{0} {1}", context.Request.HttpMethod, context.Request.Url.PathAndQuery);
                try
                {
                    byte[] body = Answer(context.Request.Url.AbsolutePath);
                    if (body == null)
                        context.Response.StatusCode = 404;
                    else
                        context.Response.OutputStream.Write(body, 0, body.Length);
                }
                catch (IOException ex) { log.WriteLine(ex.Message); }
                finally { context.Response.Close(); }
            }
        }

        private byte[] Answer(string path)
        {
            string infoFile = Path.Combine(folder, "info.txt");
            if (!File.Exists(infoFile))
                return null;
            Dictionary<string, string> info = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(infoFile))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    info[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            string name, version;
            info.TryGetValue("Name", out name);
            info.TryGetValue("Version", out version);
            string file = string.IsNullOrEmpty(name) ? null : Path.Combine(folder, name);
            if (path == "/info")
                return Encoding.UTF8.GetBytes(string.Format("Name={0}\r\nSize={1}\r\nVersion={2}\r\nUrl={3}download\r\n",
                    name, file != null && File.Exists(file) ? new FileInfo(file).Length : 0, version, Url));
            if (path == "/download" && file != null && File.Exists(file))
                return File.ReadAllBytes(file);
            return null;
        }
    }
}
