// Stand-in for the game maker's servers: the config server and the analytics endpoints. An HTTP
// server on a free port of 127.0.0.1 that serves the config files shipping with the game, read
// from their folder at each request: a GET gets the file named by the last part of its URL's path
// when there is one (the cross-promotion config), else the file named by its cfg-ver query value
// (`<cfg-ver>.json`: the game config, the ObroVia config), with the X-Organization header that
// the config fetcher checks; a file that isn't there is a 404. A POST (analytics) gets 200 with
// an empty body. Each request is logged on one line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public static class ConfigServer {
  static readonly Dictionary<string, HttpListener> running = new Dictionary<string, HttpListener>();

  /// <summary>Serves the files of configsFolder; gives the base URL, e.g. http://127.0.0.1:40123.</summary>
  public static string start(string configsFolder) {
    var probe = new TcpListener(IPAddress.Loopback, 0);
    probe.Start();
    var port = ((IPEndPoint) probe.LocalEndpoint).Port;
    probe.Stop();
    var baseUrl = $"http://127.0.0.1:{port}";
    var listener = new HttpListener();
    listener.Prefixes.Add(baseUrl + "/");
    listener.Start();
    lock (running) running[baseUrl] = listener;
    Task.Run(async () => {
      while (listener.IsListening) {
        HttpListenerContext ctx;
        try { ctx = await listener.GetContextAsync(); } catch (Exception) { return; }
        try { answer(ctx, configsFolder); } catch (Exception e) { Console.WriteLine($"[ConfigServer] {e.Message}"); }
      }
    });
    Console.WriteLine($"[ConfigServer] serving {Path.GetFullPath(configsFolder)} at {baseUrl}");
    return baseUrl;
  }

  /// <summary>Stops the server that start gave baseUrl for.</summary>
  public static void stop(string baseUrl) {
    HttpListener listener;
    lock (running) {
      if (!running.Remove(baseUrl, out listener)) return;
    }
    listener.Close();
  }

  static void answer(HttpListenerContext ctx, string configsFolder) {
    var request = ctx.Request;
    var response = ctx.Response;
    string served = null;
    if (request.HttpMethod == "POST") response.StatusCode = 200;
    else {
      var byPath = Path.Combine(configsFolder, Path.GetFileName(request.Url.AbsolutePath));
      var cfgVer = request.QueryString["cfg-ver"];
      var byCfgVer = cfgVer == null ? null : Path.Combine(configsFolder, Path.GetFileName(cfgVer + ".json"));
      served = File.Exists(byPath) ? byPath : byCfgVer != null && File.Exists(byCfgVer) ? byCfgVer : null;
      if (served == null) response.StatusCode = 404;
      else {
        var bytes = File.ReadAllBytes(served);
        response.ContentType = "application/json";
        response.Headers["X-Organization"] = "BelteLor";
        response.OutputStream.Write(bytes, 0, bytes.Length);
      }
    }
    Console.WriteLine(
      $"[ConfigServer] {request.HttpMethod} {request.Url.PathAndQuery} -> {response.StatusCode}" +
      (served == null ? "" : " " + Path.GetFileName(served))
    );
    response.Close();
  }
}
