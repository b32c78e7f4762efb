// Stand-in for the Unity engine: UnityEngine.Networking (UnityWebRequest and its handlers), WWW and
// WWWForm. Requests do real HTTP with HttpClient. A WWW runs on a worker thread and the frame loop
// sees it end through isDone. UnityWebRequest.SendWebRequest waits for the answer, so its
// operation is done (and its completed callbacks run) on the caller's thread, as the game expects
// of the main thread. When the environment variable UNITY_URL_BASE is set (e.g.
// http://127.0.0.1:8080), the scheme, host and port of every request's URL are replaced by it, so
// runs and tests talk to this machine; unset, URLs are used as they are.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking {
  /// <summary>One HTTP exchange, run on a worker thread; the results are read once done.</summary>
  sealed class HttpTransfer {
    static readonly HttpClient client =
      new HttpClient(new SocketsHttpHandler { AllowAutoRedirect = true, ConnectTimeout = TimeSpan.FromSeconds(10) });

    volatile bool _done;
    public bool done => _done;
    /// <summary>Set when no HTTP answer came back (bad URL, no connection, aborted).</summary>
    public string networkError;
    public long status;
    public string reason;
    public byte[] body = new byte[0];
    public Dictionary<string, string> headers = new Dictionary<string, string>();
    readonly System.Threading.CancellationTokenSource cancel = new System.Threading.CancellationTokenSource();

    public static string rewrite(string url) {
      var baseUrl = Environment.GetEnvironmentVariable("UNITY_URL_BASE");
      if (string.IsNullOrEmpty(baseUrl) || url == null) return url;
      if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !Uri.TryCreate(baseUrl, UriKind.Absolute, out var to))
        return url;
      return new UriBuilder(uri) { Scheme = to.Scheme, Host = to.Host, Port = to.Port }.Uri.AbsoluteUri;
    }

    Task running;

    public void start(
      string method, string url, byte[] upload, string contentType, IEnumerable<KeyValuePair<string, string>> requestHeaders,
      int timeoutSeconds
    ) {
      running = Task.Run(async () => {
        try {
          var msg = new HttpRequestMessage(new HttpMethod(method), rewrite(url));
          if (upload != null) {
            msg.Content = new ByteArrayContent(upload);
            if (contentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
          }
          foreach (var h in requestHeaders) {
            if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) {
              if (msg.Content != null) {
                msg.Content.Headers.Remove("Content-Type");
                msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
              }
            }
            else if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
              msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
          }
          if (timeoutSeconds > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
          using (var response = await client.SendAsync(msg, cancel.Token)) {
            var bytes = await response.Content.ReadAsByteArrayAsync();
            var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var h in response.Headers.Concat(response.Content.Headers)) hs[h.Key] = string.Join(", ", h.Value);
            headers = hs;
            body = bytes;
            reason = response.ReasonPhrase;
            status = (long) response.StatusCode;
          }
        }
        catch (OperationCanceledException) { networkError = "Request timeout"; }
        catch (Exception e) { networkError = e.InnerException?.Message ?? e.Message; }
        _done = true;
      });
    }

    public void wait() { running.Wait(); }

    public void abort() { cancel.Cancel(); }
  }

  public class DownloadHandler : IDisposable {
    internal HttpTransfer transfer;

    public byte[] data => transfer != null && transfer.done ? transfer.body : null;
    public string text => data == null ? null : Encoding.UTF8.GetString(data);

    public void Dispose() { }
  }

  public class DownloadHandlerBuffer : DownloadHandler { }

  public class UploadHandler : IDisposable {
    public byte[] data { get; protected set; }
    public string contentType { get; set; }

    public void Dispose() { }
  }

  public class UploadHandlerRaw : UploadHandler {
    public UploadHandlerRaw(byte[] data) { this.data = data; }
  }

  public class UnityWebRequestAsyncOperation : AsyncOperation {
    public UnityWebRequest webRequest { get; internal set; }
  }

  public class UnityWebRequest : IDisposable {
    public string url { get; set; }
    public string method { get; set; }
    public int timeout { get; set; }
    public DownloadHandler downloadHandler { get; set; }
    public UploadHandler uploadHandler { get; set; }

    HttpTransfer transfer;

    public UnityWebRequest(string url, string method) {
      this.url = url;
      this.method = method;
    }

    public static UnityWebRequest Get(string uri) =>
      new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

    /// <summary>The text goes out form-urlencoded, as Unity sends it; null sends no body.</summary>
    public static UnityWebRequest Post(string uri, string postData) {
      var request = new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer() };
      if (!string.IsNullOrEmpty(postData))
        request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData))) {
          contentType = "application/x-www-form-urlencoded"
        };
      return request;
    }

    public static UnityWebRequest Post(string uri, WWWForm formData) {
      var request = new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer() };
      request.uploadHandler = new UploadHandlerRaw(formData.data) { contentType = formData.headers["Content-Type"] };
      return request;
    }

    public UnityWebRequestAsyncOperation SendWebRequest() {
      var op = new UnityWebRequestAsyncOperation { webRequest = this };
      if (transfer == null) {
        transfer = new HttpTransfer();
        if (downloadHandler != null) downloadHandler.transfer = transfer;
        transfer.start(method, url, uploadHandler?.data, uploadHandler?.contentType, new Dictionary<string, string>(), timeout);
        transfer.wait();
      }
      op.finish();
      return op;
    }

    public bool isDone => transfer != null && transfer.done;
    public bool isNetworkError => isDone && transfer.networkError != null;
    public bool isHttpError => isDone && transfer.networkError == null && transfer.status >= 400;
    public long responseCode => isDone ? transfer.status : 0;

    public string error =>
      isNetworkError ? transfer.networkError
      : isHttpError ? $"HTTP/1.1 {transfer.status} {transfer.reason}"
      : null;

    public string GetResponseHeader(string name) =>
      isDone && transfer.headers.TryGetValue(name, out var value) ? value : null;

    public void Dispose() { }
  }
}

namespace UnityEngine {
  public class WWWForm {
    readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

    public void AddField(string fieldName, string value) {
      fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    }

    /// <summary>The fields form-urlencoded, in the order they were added.</summary>
    public byte[] data => Encoding.UTF8.GetBytes(string.Join("&",
      fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))
    ));

    public Dictionary<string, string> headers =>
      new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
  }

  /// <summary>
  /// The old request class: starts on construction, a GET without post data and a POST with it.
  /// </summary>
  public class WWW : CustomYieldInstruction, IDisposable {
    public readonly string url;
    readonly HttpTransfer transfer = new HttpTransfer();

    public WWW(string url) : this(url, null, new Dictionary<string, string>()) { }
    public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

    public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
      this.url = url;
      string contentType = null;
      if (postData != null && !headers.TryGetValue("Content-Type", out contentType))
        contentType = "application/x-www-form-urlencoded";
      transfer.start(postData == null ? "GET" : "POST", url, postData, contentType, headers, 0);
    }

    public override bool keepWaiting => !isDone;
    public bool isDone => transfer.done;

    public string error =>
      !isDone ? null
      : transfer.networkError != null ? transfer.networkError
      : transfer.status >= 400 ? $"{transfer.status} {transfer.reason}"
      : null;

    public byte[] bytes => isDone ? transfer.body : new byte[0];
    public string text => Encoding.UTF8.GetString(bytes);

    public Dictionary<string, string> responseHeaders {
      get {
        if (!isDone) return new Dictionary<string, string>();
        var hs = new Dictionary<string, string>(transfer.headers, StringComparer.OrdinalIgnoreCase);
        if (transfer.networkError == null) hs["STATUS"] = $"HTTP/1.1 {transfer.status} {transfer.reason}";
        return hs;
      }
    }

    /// <summary>
    /// The stand-in decodes no pictures: a downloaded PNG gives blank art of its size, anything
    /// else blank art of 8 x 8 (the size of Unity's "no picture" texture).
    /// </summary>
    public Texture2D texture {
      get {
        var b = bytes;
        var png = b.Length >= 24 && b[0] == 137 && b[1] == 80 && b[2] == 78 && b[3] == 71;
        return png
          ? new Texture2D(System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(16)),
              System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(20)))
          : new Texture2D(8, 8);
      }
    }

    public void Dispose() { transfer.abort(); }
  }
}
