/*
 * Setup finds three child panels and wires the universe and map-switch buttons from the data
 * manager's node list. It also reuses or creates the back button, hides it, turns terrain limits
 * on and hooks up the home video. Clicking a universe applies that node's terrain, copies its data
 * file into streaming assets and switches the application with the node's config and style.
 * Map-switch buttons only reapply terrain and camera and recolour themselves. NavigateTo reacts
 * only to the index, resetting to the first node, and the W and S keys toggle terrain limits.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Manager dérivé contenant les appels spécifiques Init et NavigateTo de l'arbo DemoCom
/// dans notre cas contient les élèments spécifiques de Demo.Com
/// par exxemple le composant récuperant les menus de democom générés ou la vidéo incrustée
/// </summary>
public class DemoComMenuManager : MenuManager
{ 
    /// <summary>
    /// Child panels found by name in Setup; child i of Universes and SwitchMap stands for node i of
    /// the data manager's list.
    /// </summary>
    private Transform Universes;
    private Transform Kalkin;
    private Transform SwitchMap;

    /// <summary>
    /// Back button shared across applications; Setup finds it in the scene or creates it from the
    /// BackCanvas prefab.
    /// </summary>
    private BackOnOtherApp backApp;

    public override void NavigateTo(string url)
    {
        //on réagit quand on arrive sur l'index
        if (url == "/")
        {
             // Every URL other than "/" is ignored; at the index the view returns to the first
             // node, so an empty node list throws here.
             UpdateTerrainLimitsAndCoordOffset(DataManager.GetInstance().GetAllNode()[0]);
        }
    }

    public override void Setup()
    {
        Universes = transform.Find("Universes");
        Kalkin = transform.Find("Kalkin");
        SwitchMap = transform.Find("SwitchMap");


        // Must come after the Find calls above, because SetButtons reads the Universes and
        // SwitchMap child counts.
        SetButtons(DataManager.GetInstance().GetAllNode());

        // Reusing an existing instance avoids a second back button when Setup runs again, since
        // Init keeps it alive across scene loads.
        backApp = FindAnyObjectByType<BackOnOtherApp>();

        if (backApp == null)
        {
            backApp = Instantiate(Resources.Load<GameObject>("BackCanvas")).GetComponent<BackOnOtherApp>();
            backApp.Init();
        }

        // Hidden on the index; ClickOnUniverse shows it just before switching away.
        backApp.gameObject.SetActive(false);
        BaseApplication.GetInstance().WorldMng.SetMode(WorldManager.LimitsMode.Limits);

        SetVideo();
    }

    private void SetVideo()
    {
        var video = transform.Find("Kalkin/Video");

        RawImage img = video.GetComponentInChildren<RawImage>();
        UnityEngine.Video.VideoPlayer player = video.GetComponentInChildren<VideoPlayer>();

        // Only the file name without its extension is kept from the style value and resolved
        // through MediaManager, e.g. "media/intro.mp4" becomes "intro".
        var videoName = Path.GetFileNameWithoutExtension(Style.GetStyle("DemoComMenu").GetString(DemoComMenuStyle.Video));
        player.url = MediaManager.GetInstance().GetFile(videoName);

        // A 500x282 render texture with a 24-bit depth buffer serves both as the player's output
        // and as the RawImage's texture.
        var tex = new RenderTexture(500, 282, 24);
        player.targetTexture = tex;
        img.texture = tex;
    }

    public override void UpdateLanguage()
    {

    }

    private void SetButtons(List<DataNode> pMenus)
    {
        // Extra buttons stay unwired and extra nodes get no button; e.g. 5 nodes with 3 universe
        // children wire only the first 3.
        for (int i = 0; i < pMenus.Count; i++)
        {
            DataNode lNode = pMenus[i];

            //set Universe buttons
            if (i < Universes.childCount)
            {
                // lNode is declared inside the loop, so each lambda captures its own node and not
                // the last one.
                Universes.GetChild(i).GetComponentInChildren<Button>().onClick.AddListener(() => { ClickOnUniverse(lNode); });
            }

            //set switch map buttons
            if (i < SwitchMap.childCount)
            {
                SwitchMap.GetChild(i).GetComponentInChildren<Text>(true).text = lNode.ContentNode["terrainName"];
                var lButton = SwitchMap.GetChild(i).GetComponentInChildren<Button>();
                lButton.onClick.AddListener(() => { SwitchMapLimits(lNode, lButton); });
                // The first map button starts green, matching the first node that NavigateTo("/")
                // applies.
                if (i == 0)
                {
                    lButton.image.color = Color.green;
                }
            }
        }
    }

    private void ClickOnUniverse(DataNode lNode)
    {
        // Order matters: the back button is shown and downloading is disabled first, and the data
        // file is copied before SwitchApplication runs.
        Debug.Log("Launch : " + lNode.Name);
        backApp.gameObject.SetActive(true);
        DataDownloader.ignoreDownload = true;
        UpdateTerrainLimitsAndCoordOffset(lNode);

        CopyDataFile(lNode.ContentNode["dataFile"]);

        BaseApplication.GetInstance().SwitchApplication(lNode.ContentNode["configPath"], lNode.ContentNode["styleFile"]);
    }

    //les jsons sont dans streaming asset => on veut executer sans passer par l'exe
    //donc on copie le bon json dans la foulée
    private void CopyDataFile(string filepath)
    {
        // Every file in streamingAssets/json-fr is deleted first, so after the copy only the
        // chosen node's data file is left there.
        var wdir = Path.Combine(Application.streamingAssetsPath, "json-fr");

        //delete all json file in wdir
        foreach (string f in Directory.GetFiles(wdir))
        {
            File.Delete(f);
        }

        File.Copy(filepath, Path.Combine(wdir, Path.GetFileName(filepath)));
    }

    private void SwitchMapLimits(DataNode pNode, UnityEngine.UI.Button pButton)
    {
        UpdateTerrainLimitsAndCoordOffset(pNode);

        // The clicked button turns green and every other button under SwitchMap turns white.
        foreach (var b in SwitchMap.GetComponentsInChildren<Button>())
        {
            if (b == pButton)
            {
                b.image.color = Color.green;
            }
            else
            {
                b.image.color = Color.white;
            }
        }
    }

    private void UpdateTerrainLimitsAndCoordOffset(DataNode lNode)
    {
        BaseApplication app = BaseApplication.GetInstance();

        // The four terrainBoundaries components are truncated to int; the last two
        // TerrainBoundaries arguments are fixed at -265000 and 385000 for every node.
        Vector4 lBoundaries = Utils.Str2Vec4(lNode.ContentNode["terrainBoundaries"]);
        app.WorldMng.SetLimits(new TerrainBoundaries((int)lBoundaries.x, (int)lBoundaries.y, (int)lBoundaries.z, (int)lBoundaries.w, -265000, 385000));

        // Set before GPSToWorld below, so the camera target is computed with the new node's
        // offset.
        app.CoordSystem.Offset = new Vector2(lNode.ContentNode["offset"][0].AsFloat, lNode.ContentNode["offset"][1].AsFloat);

        Config.ChangeConfiguration(lNode.ContentNode["configPath"]);

        var cameraLocation = app.CoordSystem.GPSToWorld(new GPSCoords(lNode.ContentNode["center"][0].AsFloat, lNode.ContentNode["center"][1].AsFloat));
        // Scaled into world units, e.g. a center_distance of 2000 with a Scale of 0.01 gives 20.
        float distance = lNode.ContentNode["center_distance"].AsFloat;
        distance *= app.CoordSystem.Scale;
        BaseApplication.GetInstance().CameraMgr.SetPos(app.CameraMgr.CenteringCoordsOn(cameraLocation, distance));
    }

    protected void Update()
    {
        // Keyboard override: W disables terrain limits and S restores them.
        if (Input.GetKeyDown(KeyCode.W))
        {
            BaseApplication.GetInstance().WorldMng.SetMode(WorldManager.LimitsMode.None);
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            BaseApplication.GetInstance().WorldMng.SetMode(WorldManager.LimitsMode.Limits);
        }
    }
}
