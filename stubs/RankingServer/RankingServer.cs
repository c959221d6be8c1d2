// Stand-in for the game's ranking server: a small HTTP server on loopback that keeps names and
// scores in memory.
//   GET  {prefix}ranking?start=S&end=E  -> one "name,score" line a rank, best first, ranks S to E (from 0)
//   POST {prefix}ranking  (form: name, score) -> 200 "OK", or 409 "EXISTS" when the board holds the name
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public class RankingServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, int> scores = new Dictionary<string, int>();

    public RankingServer(string prefix)
    {
        listener.Prefixes.Add(prefix);
    }

    /// <summary>The URL in the game's setting.</summary>
    public static string DefaultPrefix() =>
        JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Setting.json"))).RootElement.GetProperty("_serverUrl").GetString();

    public static void Main(string[] args)
    {
        RankingServer server = new RankingServer(args.Length > 0 ? args[0] : DefaultPrefix());
        server.Start();
        Console.WriteLine("ranking server on " + string.Join(" ", server.listener.Prefixes));
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                Answer(context);
            }
        }) { IsBackground = true }.Start();
    }

    public void Dispose() => listener.Close();

    void Answer(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        int status = 200;
        string body;
        bool ranking = request.Url.AbsolutePath.TrimEnd('/').EndsWith("/ranking");
        if (ranking && request.HttpMethod == "GET")
        {
            int start = int.TryParse(request.QueryString["start"], out int s) ? s : 0;
            int end = int.TryParse(request.QueryString["end"], out int e) ? e : 99;
            lock (scores)
                body = string.Concat(scores.OrderByDescending(p => p.Value).ThenBy(p => p.Key, StringComparer.Ordinal)
                    .Skip(start).Take(Math.Max(0, end - start + 1)).Select(p => p.Key + "," + p.Value + "\n"));
        }
        else if (ranking && request.HttpMethod == "POST")
        {
            string form = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            var fields = form.Split('&').Select(f => f.Split('=', 2)).Where(f => f.Length == 2)
                .ToDictionary(f => WebUtility.UrlDecode(f[0]), f => WebUtility.UrlDecode(f[1]));
            if (!fields.TryGetValue("name", out string name) || name == "" || !fields.TryGetValue("score", out string text) || !int.TryParse(text, out int score))
            {
                status = 400;
                body = "BAD";
            }
            else
            {
                lock (scores)
                {
                    if (scores.ContainsKey(name)) { status = 409; body = "EXISTS"; }
                    else { scores[name] = score; body = "OK"; }
                }
            }
        }
        else
        {
            status = 404;
            body = "NOT FOUND";
        }
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = "text/plain; charset=utf-8";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}
