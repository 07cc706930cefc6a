// Stand-in for the game's HTTP server (remote settings and cloud saves): a small HttpListener on
// 127.0.0.1 that the host and the tests start. Requests are answered on a background thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Stubs
{
    /// <summary>
    /// GET /v2/cfg/{appid}: the settings file cfg.json (read on each request).
    /// GET /v2/save/{appid}/{uid}: the body last posted there, 404 when nothing is stored.
    /// POST /v2/save/{appid}/{uid}: stores the body (in memory, kept across Stop/Start, and in the
    /// saves file when one is given) and answers it.
    /// </summary>
    public static class GameServer
    {
        static HttpListener listener;
        static string origin, file;
        static readonly Dictionary<string, string> saves = new Dictionary<string, string>();

        /// <summary>
        /// Starts the server on a free port if it is not running, points GAME_SERVER_ORIGIN at it
        /// and returns that origin. A savesFile (JSON: "appid/uid" to the body) is read now and
        /// written on each save, so the saves outlive the process.
        /// </summary>
        public static string Start(string savesFile = null)
        {
            lock (saves)
            {
                if (savesFile != null)
                {
                    file = savesFile;
                    if (File.Exists(file))
                        foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))) saves[kv.Key] = kv.Value;
                }
                if (listener == null)
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                    origin = "http://127.0.0.1:" + port;
                    listener = new HttpListener();
                    listener.Prefixes.Add(origin + "/");
                    listener.Start();
                    var l = listener;
                    Task.Run(() => Serve(l));
                }
                Environment.SetEnvironmentVariable("GAME_SERVER_ORIGIN", origin);
                return origin;
            }
        }

        public static void Stop()
        {
            lock (saves)
            {
                listener?.Close();
                listener = null;
            }
        }

        static void Serve(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { return; }
                try { Answer(ctx); }
                catch (Exception) { ctx.Response.Abort(); }
            }
        }

        static void Answer(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string[] p = req.Url.AbsolutePath.Trim('/').Split('/');
            string body = null;
            if (p.Length == 3 && p[0] == "v2" && p[1] == "cfg" && req.HttpMethod == "GET")
            {
                body = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "cfg.json"));
            }
            else if (p.Length == 4 && p[0] == "v2" && p[1] == "save")
            {
                string key = p[2] + "/" + p[3];
                if (req.HttpMethod == "POST")
                {
                    using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    lock (saves)
                    {
                        saves[key] = body;
                        if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(saves));
                    }
                }
                else if (req.HttpMethod == "GET")
                {
                    lock (saves) saves.TryGetValue(key, out body);
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
            ctx.Response.StatusCode = body == null ? 404 : 200;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
