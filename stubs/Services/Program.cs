// Replacement for the outside web services (content feed, weather, Instant System, addresses, journeys), run on 127.0.0.1.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

internal static class Program
{
    /// <summary>[--port N] : runs until standard input closes, Ctrl+C or SIGTERM</summary>
    private static int Main(string[] pArgs)
    {
        int lPort = 8765;
        int lIndex = Array.IndexOf(pArgs, "--port");
        if (lIndex >= 0 && (lIndex + 1 >= pArgs.Length || !int.TryParse(pArgs[lIndex + 1], out lPort)))
        {
            Console.Error.WriteLine("usage: Services [--port N]");
            return 2;
        }
        ManualResetEventSlim lStop = new ManualResetEventSlim();
        using (ServiceHost lHost = ServiceHost.Start(lPort))
        using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; lStop.Set(); }))
        {
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; lStop.Set(); };
            Console.WriteLine("Services on " + lHost.BaseUrl);
            new Thread(() =>
            {
                while (Console.In.ReadLine() != null) { }
                // a background job reads /dev/null: only a signal stops it
                if (new FileInfo("/proc/self/fd/0").LinkTarget != "/dev/null")
                {
                    lStop.Set();
                }
            }) { IsBackground = true }.Start();
            lStop.Wait();
        }
        return 0;
    }
}
