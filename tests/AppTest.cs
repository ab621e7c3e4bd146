using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the tests that start the application: the services in-process on a free port, fresh downloaded files, the log.
/// </summary>
public abstract class AppTest : EngineTest
{
    /// <summary>
    /// Port 0 takes a free port, so tests that run at once don't clash; StartApplication writes
    /// mServices.Port into the config.
    /// </summary>
    protected readonly ServiceHost mServices = ServiceHost.Start(0);
    protected readonly List<string> mLogs;

    protected AppTest()
    {
        // Captured before any start, so the "Navigate to" lines written while starting are kept.
        mLogs = CaptureLog(LogType.Log);
        // Downloaded folders left by an earlier test are removed, so each test downloads its data
        // afresh.
        foreach (string lDir in new[] { "json-fr", "json-en", "project_styles" })
        {
            string lPath = Path.Combine(Application.streamingAssetsPath, lDir);
            if (Directory.Exists(lPath))
            {
                Directory.Delete(lPath, true);
            }
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        mServices.Dispose();
    }

    /// <summary>
    /// Starts BaseApplication on config.json pointed at the services (or at pPort), edited by pEdit.
    /// </summary>
    protected void StartApplication(Func<string, string> pEdit = null, int pPort = 0)
    {
        string lConfig = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "config.json"));
        lConfig = lConfig.Replace("127.0.0.1:8765", "127.0.0.1:" + (pPort == 0 ? mServices.Port : pPort));
        // A file of its own per call, so tests never overwrite each other's config.
        string lPath = Path.Combine(Path.GetTempPath(), "config-test-" + Guid.NewGuid() + ".json");
        File.WriteAllText(lPath, pEdit == null ? lConfig : pEdit(lConfig));
        Config.ChangeConfiguration(lPath);
        new GameObject("App").AddComponent<BaseApplication>();
        // The first navigation to "/" marks the application as started.
        Assert.True(Engine.RunUntil(() => mLogs.Contains("Navigate to : /"), 3000));
    }

    /// <summary>
    /// Starts the Valvovo kiosk (config-valvovo.json, portrait screen) on pServices (default: mServices),
    /// its config edited by pEdit, and lets its menus and camera settle.
    /// </summary>
    protected void StartValvovo(Func<string, string> pEdit = null, ServiceHost pServices = null)
    {
        ServiceHost lServices = pServices ?? mServices;
        // The edit passed below drops the config.json text it is given, so config-valvovo.json
        // replaces it whole, its port already rewritten.
        string lConfig = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "config-valvovo.json")).Replace("127.0.0.1:8765", "127.0.0.1:" + lServices.Port);
        // Set before the start, so the kiosk lays out for portrait from its first frame.
        Engine.SetScreen(1080, 1920);
        StartApplication(c => pEdit == null ? lConfig : pEdit(lConfig), lServices.Port);
        Engine.Run(45);
    }
}
