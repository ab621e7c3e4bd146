/*
 * Checks application start-up against the local services. Today's data and style files are
 * downloaded into per-language and style folders, older data files of that language are removed,
 * and the nodes built from them can be read through DataManager. OldFile plants an older data file
 * first, so each test can tell whether start-up replaced it, kept it on a demo machine, or fell
 * back on it with the services down. The node tree test also loads a module file, adds a node and
 * resets the data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The start: BaseApplication downloads the feed from the services, loads the nodes and navigates to "/".
/// </summary>
public class StartTests : AppTest
{
    /// <summary>
    /// Downloaded files are named with the day in yyyyMMdd followed by a suffix. This prefix tells
    /// today's downloads apart from the planted file.
    /// </summary>
    private readonly string mToday = DateTime.Now.ToString("yyyyMMdd");

    /// <summary>
    /// Creates the language folder if needed and writes a data file with the single node "old",
    /// named Ancien. Its name dates it before today.
    /// </summary>
    private static string OldFile(string pLanguage)
    {
        string lDir = Path.Combine(Application.streamingAssetsPath, "json-" + pLanguage);
        Directory.CreateDirectory(lDir);
        string lPath = Path.Combine(lDir, "20200101_data_0.json");
        File.WriteAllText(lPath, "{\"menu\": [{\"id\": \"old\", \"name\": \"Ancien\"}]}");
        return lPath;
    }

    [Fact]
    public void Start_DownloadsTodaysFilesAndLoadsBothLanguages()
    {
        string lOld = OldFile("fr");
        StartApplication();
        Assert.NotNull(BaseApplication.GetInstance().MenuMgr as EmptyMenuManager);
        // A successful download deletes the older data file of that language.
        Assert.False(File.Exists(lOld));
        Assert.True(File.Exists(Path.Combine(Application.streamingAssetsPath, "json-fr", mToday + "_data_0.json")));
        Assert.True(File.Exists(Path.Combine(Application.streamingAssetsPath, "project_styles", mToday + "_styles_0.json")));
        DataManager lData = DataManager.GetInstance();
        Assert.Equal("Le château", lData.GetNode("castle", "fr").Name);
        Assert.Equal("The castle", lData.GetNode("castle", "en").Name);
        Assert.NotNull(Style.GetStyle("BreadcrumbTitle"));
    }

    [Fact]
    public void Start_BuildsTheNodeTree()
    {
        StartApplication();
        DataManager lData = DataManager.GetInstance();
        DataNode lPractical = lData.GetNode("/home/practical");
        Assert.Equal("practical", lPractical.Id);
        // Lookups by url and by id return the same node instance.
        Assert.Same(lPractical, lData.GetNode("practical"));
        // le nœud virtuel est ignoré, ses enfants restent sous son parent
        Assert.Null(lData.GetNode("transport_group"));
        Assert.Equal("/home/practical/bus_station", lData.GetNode("bus_station").Url);
        Assert.Contains(lData.GetNode("bus_station"), lPractical.Children);
        // copy_id : copie du nœud existant
        DataNode lCopy = lData.GetNode("/home/practical/lake_");
        Assert.Equal("Le lac", lCopy.Name);
        Assert.Contains(lCopy, lPractical.Children);
        Assert.Same(lPractical, lData.GetParentNode(lData.GetNode("bus_station")));
        Assert.Equal("/legend/legend_poi", lData.GetNode("legend_poi").Url);
        Assert.Equal("/mobility/mobility_home", lData.GetNode("mobility_home").Url);
        List<DataNode> lDiscover = lData.GetNodeAndChildren("/home/discover");
        // The node comes first, then its children in feed order.
        Assert.Equal(new[] { "discover", "castle", "lake" }, lDiscover.ConvertAll(n => n.Id));

        string lModuleFile = Path.Combine(Path.GetTempPath(), "module-" + Guid.NewGuid() + ".json");
        // The module file has a top node "lines" holding a copy of an id that exists nowhere, plus
        // a plain child. Only line1 is checked, with its url rooted at the file's top node.
        File.WriteAllText(lModuleFile, "{\"menu\": [{\"id\": \"lines\", \"name\": \"Lignes\", \"menu\": [{\"id\": \"ghost\", \"copy_id\": \"absent\"}, {\"id\": \"line1\", \"name\": \"Ligne 1\"}]}]}");
        CoroutineObject.GetInstance().StartCoroutine(lData.LoadFileFromModule(lModuleFile));
        // LoadFileFromModule is a coroutine, so frames must run before its nodes appear.
        Engine.Run(20);
        Assert.Equal("/lines/line1", lData.GetNode("line1").Url);
        lData.AddData(new DataNode("extra", "/extra", null, "Extra", "-1"), "fr");
        Assert.NotNull(lData.GetNode("/extra"));
        // After Reset, nodes loaded at start-up are gone too.
        lData.Reset();
        Assert.Null(lData.GetNode("castle"));
    }

    [Fact]
    public void DemoMachine_KeepsItsFilesWithoutDownloading()
    {
        string lOld = OldFile("fr");
        // Flips the demo_machine flag in the configuration text before starting.
        StartApplication(c => c.Replace("\"demo_machine\": false", "\"demo_machine\": true"));
        Assert.True(File.Exists(lOld));
        Assert.False(File.Exists(Path.Combine(Application.streamingAssetsPath, "json-fr", mToday + "_data_0.json")));
        // l'anglais, absent, est téléchargé
        Assert.True(File.Exists(Path.Combine(Application.streamingAssetsPath, "json-en", mToday + "_data_0.json")));
        Assert.Equal("Ancien", DataManager.GetInstance().GetNode("old", "fr").Name);
    }

    [Fact]
    public void FailedDownload_LogsAndKeepsOldFiles()
    {
        string lOld = OldFile("fr");
        OldFile("en");
        List<string> lErrors = CaptureLog(LogType.Error);
        // Disposing the services and starting on their old port makes every download fail. A data
        // file was planted for each language first, so the start-up has something to fall back on.
        mServices.Dispose();
        StartApplication(null, mServices.Port);
        Assert.Contains(lErrors, e => e.StartsWith("Erreur lors du chargement du fichier de données"));
        Assert.True(File.Exists(lOld));
        Assert.Equal("Ancien", DataManager.GetInstance().GetNode("old", "fr").Name);
    }
}
