// Stand-in for Unity: UnityEngine.Networking (UnityWebRequest with real HTTP through one HttpClient, completed in the background)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking;

public class UnityWebRequest : IDisposable
{
    public enum Result
    {
        InProgress,
        Success,
        ConnectionError,
        ProtocolError,
        DataProcessingError,
    }

    // Timeouts are per request (UnityWebRequest.timeout), so the shared client has none
    // requests sent and not finished: the engine's frame waits for them up to one frame of real time
    internal static int InFlight;
    private static readonly HttpClient cClient = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

    private readonly Dictionary<string, string> mHeaders = new Dictionary<string, string>();
    private readonly CancellationTokenSource mCancel = new CancellationTokenSource();
    private UnityWebRequestAsyncOperation mOperation;
    private volatile bool mDone;
    private volatile Result mResult = Result.InProgress;
    private long mReceived;
    private long mLength = -1;
    private volatile bool mDisposed;

    public UnityWebRequest(string url, string method)
    {
        this.url = url;
        this.method = method;
    }

    // As Unity's Get: a GET request with a DownloadHandlerBuffer
    public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

    public string url { get; set; }
    public string method { get; set; }

    /// <summary>Seconds; 0 = no timeout (as Unity).</summary>
    public int timeout { get; set; }

    public DownloadHandler downloadHandler { get; set; }

    public Result result => mResult;
    public string error { get; private set; }
    public long responseCode { get; private set; }
    public bool isDone => mDone;

    /// <summary>
    /// Internal in this stub, while Unity exposes downloadProgress as a public property of
    /// UnityWebRequest.
    /// </summary>
    internal float downloadProgress
    {
        get
        {
            if (mDone) return 1f;
            long lLength = Interlocked.Read(ref mLength);
            return lLength > 0 ? Math.Min(1f, Interlocked.Read(ref mReceived) / (float)lLength) : 0f;
        }
    }

    public void SetRequestHeader(string name, string value)
    {
        if (mOperation != null)
        {
            throw new InvalidOperationException("UnityWebRequest has already been sent and its request headers cannot be altered");
        }
        mHeaders[name] = value;
    }

    public UnityWebRequestAsyncOperation SendWebRequest()
    {
        if (mOperation != null)
        {
            throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
        }
        mOperation = new UnityWebRequestAsyncOperation(this);
        Interlocked.Increment(ref InFlight);
        Task.Run(RunAsync);
        return mOperation;
    }

    private async Task RunAsync()
    {
        byte[] lBody = null;
        try
        {
            if (timeout > 0 && timeout < 1000000)
            {
                mCancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            }
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri lUri) && lUri.IsFile)
            {
                lBody = await File.ReadAllBytesAsync(lUri.LocalPath, mCancel.Token);
                Finish(Result.Success, null, 0, lBody);
                return;
            }
            using HttpRequestMessage lRequest = new HttpRequestMessage(new HttpMethod(method), url);
            foreach (KeyValuePair<string, string> lHeader in mHeaders)
            {
                lRequest.Headers.TryAddWithoutValidation(lHeader.Key, lHeader.Value);
            }
            using HttpResponseMessage lResponse = await cClient.SendAsync(lRequest, HttpCompletionOption.ResponseHeadersRead, mCancel.Token);
            Interlocked.Exchange(ref mLength, lResponse.Content.Headers.ContentLength ?? -1);
            using (Stream lStream = await lResponse.Content.ReadAsStreamAsync(mCancel.Token))
            using (MemoryStream lMemory = new MemoryStream())
            {
                byte[] lBuffer = new byte[81920];
                int lRead;
                while ((lRead = await lStream.ReadAsync(lBuffer, 0, lBuffer.Length, mCancel.Token)) > 0)
                {
                    lMemory.Write(lBuffer, 0, lRead);
                    Interlocked.Add(ref mReceived, lRead);
                }
                lBody = lMemory.ToArray();
            }
            int lCode = (int)lResponse.StatusCode;
            if (lCode >= 200 && lCode < 300)
            {
                Finish(Result.Success, null, lCode, lBody);
            }
            else
            {
                Finish(Result.ProtocolError, $"HTTP/1.1 {lCode} {lResponse.ReasonPhrase}".TrimEnd(), lCode, lBody);
            }
        }
        catch (OperationCanceledException)
        {
            Finish(Result.ConnectionError, mDisposed ? "Request aborted" : "Request timeout", 0, lBody);
        }
        catch (Exception)
        {
            // Every other failure, including a host name that does not resolve, reports this one
            // message in this stub; Unity reports "Cannot resolve destination host" for a name
            // that fails to resolve.
            Finish(Result.ConnectionError, "Cannot connect to destination host", 0, lBody);
        }
    }

    private void Finish(Result pResult, string pError, long pCode, byte[] pBody)
    {
        responseCode = pCode;
        error = pError;
        downloadHandler?.ReceiveData(pBody ?? Array.Empty<byte>());
        mResult = pResult;
        mDone = true;
        Interlocked.Decrement(ref InFlight);
    }

    // Aborts a request still running; the handler stays readable
    public void Dispose()
    {
        if (mDisposed)
        {
            return;
        }
        mDisposed = true;
        // Only the request is cancelled here; Unity's Dispose by default
        // (disposeDownloadHandlerOnDispose) also disposes the download handler, after which its
        // data can no longer be read.
        if (!mDone)
        {
            mCancel.Cancel();
        }
    }
}

public class UnityWebRequestAsyncOperation : AsyncOperation
{
    private readonly UnityWebRequest mRequest;

    internal UnityWebRequestAsyncOperation(UnityWebRequest pRequest)
    {
        mRequest = pRequest;
    }

    public override bool isDone => mRequest.isDone;

    public override float progress => mRequest.downloadProgress;
}

public class DownloadHandler
{
    private volatile byte[] mData;

    public byte[] data => mData;

    // UTF-8 (a leading byte order mark is dropped)
    public string text
    {
        get
        {
            byte[] lData = mData;
            if (lData == null)
            {
                return "";
            }
            int lStart = lData.Length >= 3 && lData[0] == 0xEF && lData[1] == 0xBB && lData[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(lData, lStart, lData.Length - lStart);
        }
    }

    internal virtual void ReceiveData(byte[] pData)
    {
        mData = pData;
    }
}

public sealed class DownloadHandlerBuffer : DownloadHandler
{
}
