using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Game.Tests {
  /// <summary>
  /// An HTTP server on 127.0.0.1 that UNITY_URL_BASE points the game's URLs at while it runs.
  /// Each request gets the answer of `respond`, called with the path; a null answer is never sent.
  /// </summary>
  sealed class LocalServer : IDisposable {
    public class Answer {
      public int status = 200;
      public string body = "";
      public string header, headerValue;
    }

    readonly HttpListener listener = new HttpListener();
    readonly string oldBase = Environment.GetEnvironmentVariable("UNITY_URL_BASE");

    public LocalServer(Func<string, Answer> respond) {
      var probe = new TcpListener(IPAddress.Loopback, 0);
      probe.Start();
      var port = ((IPEndPoint) probe.LocalEndpoint).Port;
      probe.Stop();
      listener.Prefixes.Add($"http://127.0.0.1:{port}/");
      listener.Start();
      Environment.SetEnvironmentVariable("UNITY_URL_BASE", $"http://127.0.0.1:{port}");
      Task.Run(async () => {
        while (listener.IsListening) {
          HttpListenerContext ctx;
          try { ctx = await listener.GetContextAsync(); } catch (Exception) { return; }
          var answer = respond(ctx.Request.Url.AbsolutePath);
          if (answer == null) continue;
          ctx.Response.StatusCode = answer.status;
          if (answer.header != null) ctx.Response.Headers[answer.header] = answer.headerValue;
          var bytes = Encoding.UTF8.GetBytes(answer.body);
          ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
          ctx.Response.Close();
        }
      });
    }

    public void Dispose() {
      Environment.SetEnvironmentVariable("UNITY_URL_BASE", oldBase);
      listener.Close();
    }
  }
}
