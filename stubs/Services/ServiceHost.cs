// Replacement for the outside web services (content feed, weather, Instant System, addresses, journeys), run on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

/// <summary>HttpListener on http://127.0.0.1:port/ ; the first path segment chooses the service (mHandlers)</summary>
public sealed class ServiceHost : IDisposable
{
    #region Members
    private readonly HttpListener mListener = new HttpListener();
    /// <summary>One entry per service: first path segment → handler(context, rest of the path)</summary>
    private readonly Dictionary<string, Func<HttpListenerContext, string, int>> mHandlers;
    private static readonly Dictionary<string, string> mTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        { ".json", "application/json; charset=utf-8" }, { ".png", "image/png" }, { ".jpg", "image/jpeg" },
        { ".jpeg", "image/jpeg" }, { ".mp4", "video/mp4" }, { ".webm", "video/webm" },
    };
    #endregion

    #region Properties
    public int Port { get; }
    public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }
    public string FeedDir { get; }
    #endregion

    #region Start / stop
    private ServiceHost(int pPort, string pFeedDir)
    {
        FeedDir = Path.GetFullPath(pFeedDir ?? Path.Combine(AppContext.BaseDirectory, "feed"));
        mHandlers = new Dictionary<string, Func<HttpListenerContext, string, int>>
        {
            { "feed", ServeFeed },
            { "weather", (c, p) => WeatherService.Serve(c, FeedDir) },
            { "instant-system", (c, p) => InstantSystemService.Serve(c, p, FeedDir) },
            { "addresses", (c, p) => AddressService.Serve(c, FeedDir) },
            { "journeys", (c, p) => JourneyService.Serve(c, FeedDir) },
        };
        Port = pPort;
        mListener.Prefixes.Add(BaseUrl);
        mListener.Start();
        Task.Run(Loop);
    }

    /// <summary>Starts the services on 127.0.0.1:pPort (0 = a free port); pFeedDir defaults to the output folder's feed/</summary>
    public static ServiceHost Start(int pPort, string pFeedDir = null)
    {
        for (int lTry = 0; ; lTry++)
        {
            int lPort = pPort;
            if (lPort == 0)
            {
                TcpListener lTcp = new TcpListener(IPAddress.Loopback, 0);
                lTcp.Start();
                lPort = ((IPEndPoint)lTcp.LocalEndpoint).Port;
                lTcp.Stop();
            }
            try
            {
                return new ServiceHost(lPort, pFeedDir);
            }
            catch (HttpListenerException) when (pPort == 0 && lTry < 5) { }
        }
    }

    public void Dispose()
    {
        mListener.Close();
    }
    #endregion

    #region Requests
    private async Task Loop()
    {
        try
        {
            while (true)
            {
                HttpListenerContext lContext = await mListener.GetContextAsync();
                _ = Task.Run(() => Handle(lContext));
            }
        }
        catch (Exception) { }
    }

    private void Handle(HttpListenerContext pContext)
    {
        string lPath = pContext.Request.Url.AbsolutePath;
        int lStatus = 500;
        try
        {
            string[] lParts = lPath.TrimStart('/').Split('/', 2);
            lStatus = mHandlers.TryGetValue(lParts[0], out var lHandler)
                ? lHandler(pContext, Uri.UnescapeDataString(lParts.Length > 1 ? lParts[1] : ""))
                : 404;
        }
        catch (Exception e)
        {
            Console.WriteLine(lPath + " : " + e.Message);
        }
        try
        {
            if (lStatus != 200)
            {
                pContext.Response.StatusCode = lStatus;
            }
            pContext.Response.Close();
        }
        catch (Exception) { }
        Console.WriteLine(pContext.Request.HttpMethod + " " + pContext.Request.RawUrl + " " + lStatus);
    }

    /// <summary>GET /feed/&lt;relative path&gt; : the file under FeedDir; in a JSON file the services' address 127.0.0.1:8765
    /// (the transport API's URLs in the data) becomes this instance's</summary>
    private int ServeFeed(HttpListenerContext pContext, string pRelative)
    {
        string lFile = Path.GetFullPath(Path.Combine(FeedDir, pRelative));
        if (!lFile.StartsWith(FeedDir + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(lFile))
        {
            return 404;
        }
        byte[] lBody = Path.GetExtension(lFile) == ".json"
            ? System.Text.Encoding.UTF8.GetBytes(File.ReadAllText(lFile).Replace("127.0.0.1:8765", "127.0.0.1:" + Port))
            : File.ReadAllBytes(lFile);
        return Send(pContext, lBody, mTypes.TryGetValue(Path.GetExtension(lFile), out string lType) ? lType : "application/octet-stream");
    }

    private static int Send(HttpListenerContext pContext, byte[] pBody, string pType)
    {
        pContext.Response.ContentType = pType;
        pContext.Response.ContentLength64 = pBody.Length;
        pContext.Response.OutputStream.Write(pBody, 0, pBody.Length);
        return 200;
    }
    #endregion
}
