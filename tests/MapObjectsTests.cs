/*
 * Checks the map objects built from the feed's map node once the application has started. It
 * covers which MapObject subclass each node gets, where it sits in world space, which module owns
 * it, and its colour and selection components. It then covers the measures a Track derives from
 * its projected points, the show and hide rules of Displayer3D and the modules, the track selector
 * animation, and the camera-driven line width and POI orientation. The constructor starts the
 * application again for every case, so states left by one case, such as hidden objects, do not
 * carry over. The helpers look nodes up by id in DataManager and read the activeSelf of their
 * objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The map objects of the feed's "map" node (the summit point, the ridge trail crossing the hill, the pasture triangle),
/// built by the application's own start and shown through Displayer3D and the map modules (scale 0.1, origin (910000, 6450000)).
/// </summary>
public class MapObjectsTests : AppTest
{
    public MapObjectsTests()
    {
        StartApplication();
    }

    private static DataNode Node(string pId) => DataManager.GetInstance().GetNode(pId);

    private static GameObject GO(string pId) => Node(pId).MapObject.gameObject;

    /// <summary>
    /// The order is fixed as summit, ridge trail, pasture, which is the order of every expected
    /// array below.
    /// </summary>
    private static bool[] Shown() => new[] { GO("summit").activeSelf, GO("ridge_trail").activeSelf, GO("pasture").activeSelf };

    private static void AssertNear(Vector3 pExpected, Vector3 pActual, float pTolerance = 0.01f)
    {
        // The distance is measured in world units, so the default 0.01 is 0.1 m at the map scale.
        Assert.True((pExpected - pActual).magnitude < pTolerance, "expected " + pExpected + ", got " + pActual);
    }

    private static void AssertColor(Color pExpected, Color pActual)
    {
        // Sums the four absolute channel differences, so one channel off by 0.01 fails just as
        // four channels each off by 0.0025 would.
        Assert.True(Mathf.Abs(pExpected.r - pActual.r) + Mathf.Abs(pExpected.g - pActual.g) + Mathf.Abs(pExpected.b - pActual.b) + Mathf.Abs(pExpected.a - pActual.a) < 0.01f, "expected " + pExpected + ", got " + pActual);
    }

    private static void AssertAngle(float pExpected, float pActual)
    {
        // Wraps the difference into [-180, 180) before comparing, so 450 against 90 gives ((360 %
        // 360) + 540) % 360 - 180 = 0. The +540 keeps C#'s sign-preserving % positive for
        // differences above -540.
        Assert.InRange(((pActual - pExpected) % 360f + 540f) % 360f - 180f, -0.5f, 0.5f);
    }

    [Fact]
    public void Feed_GivesEachKindItsObjectAtItsWorldPosition()
    {
        BaseApplication.GetModule(out POIModule lPOIs);
        BaseApplication.GetModule(out TrackModule lTracks);
        BaseApplication.GetModule(out ZoneModule lZones);
        // No Object3DModule is loaded, and GetModule reports that by returning false.
        Assert.False(BaseApplication.GetModule(out Object3DModule _));
        Point lPoint = Assert.IsType<Point>(Node("summit").MapObject);
        Track lTrack = Assert.IsType<Track>(Node("ridge_trail").MapObject);
        Zone lZone = Assert.IsType<Zone>(Node("pasture").MapObject);
        // The castle node yields no MapObject, unlike the three map nodes.
        Assert.Null(Node("castle").MapObject);

        // le sommet : 800 m
        AssertNear(new Vector3(200, 80, 200), lPoint.WorldCoordinates);
        // The GameObject is placed exactly at the computed world coordinates and parented under
        // the POI module.
        AssertNear(lPoint.WorldCoordinates, GO("summit").transform.position);
        Assert.Same(lPOIs.transform, GO("summit").transform.parent);
        Assert.NotNull(GO("summit").GetComponent<LookAt>());
        // Clicks go through PritetroSelectable, whose mapObj leads back to the same Point
        // instance.
        PritetroSelectable lSelectable = GO("summit").GetComponent<PritetroSelectable>();
        Assert.Same(lPoint, lSelectable.mapObj);
        Assert.True(lSelectable.isClickable);
        Assert.Same(lPOIs, lPoint.RefModule);

        // la trace : points projetés sur le terrain, objet au départ, sélectionnable, ligne
        Assert.Equal(6, lTrack.Points.Length);
        // World x 50 is 910500 m and x 170 is 911700 m, and heights of 300 m and 680 m become 30
        // and 68.
        AssertNear(new Vector3(50, 30, 200), lTrack.Points[0]);
        AssertNear(new Vector3(170, 68, 200), lTrack.Points[2]);
        // The track's GameObject sits at its first point.
        AssertNear(lTrack.Points[0], GO("ridge_trail").transform.position);
        Assert.Same(lTracks, lTrack.RefModule);
        Assert.Same(lTrack, GO("ridge_trail").GetComponentInChildren<PritetroSelectable>().mapObj);
        // The style gives 0-255 components, divided here into Unity's 0-1 range.
        AssertColor(new Color(230 / 255f, 80 / 255f, 30 / 255f), GO("ridge_trail").GetComponent<MeshRenderer>().material.color);
        // Assert.Same requires the line component to hold the very Points array of the track, not
        // an equal copy.
        Assert.Same(lTrack.Points, GO("ridge_trail").transform.Find("Line").GetComponent<ChairliftLineSize>().Points);

        // la zone : centroïde du triangle (911400, 6450800), terrain (200+0.8*(340-200)) m
        AssertNear(new Vector3(140, 31.2f, 80), lZone.WorldCoordinates);
        AssertNear(lZone.WorldCoordinates, GO("pasture").transform.position);
        Assert.Same(lZones, lZone.RefModule);
        // The zone colour carries alpha 128/255, about half transparent.
        AssertColor(new Color(60 / 255f, 160 / 255f, 60 / 255f, 128 / 255f), GO("pasture").GetComponent<MeshRenderer>().material.color);

        // un objet par langue, seul celui de la langue courante a son objet 3D
        Assert.IsType<Point>(DataManager.GetInstance().GetNode("summit", "en").MapObject);
        // The English node has its own Point, but only the current language's object received a
        // GameObject.
        Assert.Null(DataManager.GetInstance().GetNode("summit", "en").MapObject.gameObject);

        DataManager lData = DataManager.GetInstance();
        // GetAllNodeByMapObjectType filters by MapObject type and is keyed by node id. Asking for
        // the base MapObject type also returns the zone.
        Assert.Contains("ridge_trail", lData.GetAllNodeByMapObjectType<Track>().Keys);
        Assert.DoesNotContain("summit", lData.GetAllNodeByMapObjectType<Track>().Keys);
        Assert.Contains("summit", lData.GetAllNodeByMapObjectType<Point>().Keys);
        Assert.Contains("pasture", lData.GetAllNodeByMapObjectType<MapObject>().Keys);
    }

    [Fact]
    public void Track_MeasuresItsLengthAltitudesAndClimbsOverTheHill()
    {
        Track lTrack = (Track)Node("ridge_trail").MapObject;
        // altitudes aux points : 300, 440, 680, 680, 440, 380 m ; segments de 600 m à plat, puis 200 m
        float lLength = Mathf.Sqrt(600 * 600 + 140 * 140) + 2 * Mathf.Sqrt(600 * 600 + 240 * 240) + 600 + Mathf.Sqrt(200 * 200 + 60 * 60);
        Assert.Equal(lLength, lTrack.LengthInMeters, 0);
        // Distance is the same length in kilometres.
        Assert.Equal(lLength / 1000f, lTrack.Distance, 3);
        Assert.Equal(300f, lTrack.minAltitude, 1);
        Assert.Equal(680f, lTrack.maxAltitude, 1);
        // The positive climb is 140 + 240 = 380 m, and the descent is -240 - 60 = -300 m, kept
        // negative.
        Assert.Equal(380f, lTrack.CumulatedHeight_Positive, 1);
        Assert.Equal(-300f, lTrack.CumulatedHeight_Negative, 1);
    }

    [Fact]
    public void Displayer3D_ShowsAndHidesDataWithChildrenAndGroups()
    {
        Displayer3D lDisp = BaseApplication.GetInstance().Disp3D;
        DataNode lMap = Node("map");
        List<DataNode> lSummit = new List<DataNode> { Node("summit") };

        // Every object starts visible after start-up.
        Assert.Equal(new[] { true, true, true }, Shown());
        lDisp.HideAll();
        Assert.Equal(new[] { false, false, false }, Shown());
        lDisp.ShowAll();
        Assert.Equal(new[] { true, true, true }, Shown());

        // enfants, sauf ceux que le parent ignore en 3D ; HideData des enfants ne tient pas compte de cette liste
        lDisp.HideAll();
        lMap.IgnoreDisplay3DChildren.Add("pasture");
        lDisp.ShowData(lMap);
        // Without the children flag, ShowData on the map node shows none of the three objects.
        Assert.Equal(new[] { false, false, false }, Shown());
        lDisp.ShowData(lMap, true);
        // With children, the ignored pasture stays hidden.
        Assert.Equal(new[] { true, true, false }, Shown());
        lDisp.ShowData(Node("pasture"));
        lDisp.HideData(lMap, true);
        Assert.Equal(new[] { false, false, false }, Shown());
        lDisp.ShowData(lMap, true);

        // les données d'un groupe ne sont touchées que par ce groupe
        lDisp.AddGroup("fiche", lSummit);
        // The summit now belongs to group fiche, so a plain HideData and a HideData for another
        // group both leave it shown. HideAllExcept without a group also spares it and hides only
        // the trail.
        lDisp.HideData(Node("summit"));
        lDisp.HideData(lSummit, "other");
        lDisp.HideAllExcept(new List<DataNode> { Node("pasture") });
        Assert.Equal(new[] { true, false, false }, Shown());
        // Only the fiche group can hide the summit. After that, ShowData on the map with children
        // shows the trail but neither the grouped summit nor the ignored pasture.
        lDisp.HideData(lSummit, "fiche");
        lDisp.ShowData(lMap, true);
        Assert.Equal(new[] { false, true, false }, Shown());
        lDisp.ShowData(lSummit, "fiche");
        lDisp.ShowData(Node("pasture"));
        // HideAllExcept for fiche hides the group's summit and everything else outside the list,
        // leaving only the pasture.
        lDisp.HideAllExcept(new List<DataNode> { Node("pasture") }, "fiche");
        Assert.Equal(new[] { false, false, true }, Shown());
        // les enfants d'une donnée cachée pour son groupe : ceux du groupe aussi
        lDisp.ShowData(lSummit, "fiche");
        lDisp.HideData(lMap, true, "fiche");
        Assert.Equal(new[] { false, false, false }, Shown());
        lDisp.ShowData(Node("pasture"));
        // Once removed from the group, the summit obeys plain calls again.
        lDisp.RemoveGroup("fiche", lSummit);
        lDisp.ShowData(Node("summit"));
        Assert.Equal(new[] { true, false, true }, Shown());

        // les modules : un objet, une liste, leurs seuls objets
        BaseApplication.GetModule(out POIModule lPOIs);
        // A module only handles its own kind: the POI module refuses the track and returns false,
        // and ShowAll skips it.
        Assert.False(lPOIs.Show(Node("ridge_trail")));
        Assert.True(lPOIs.Hide(Node("summit")));
        Assert.False(GO("summit").activeSelf);
        lPOIs.ShowAll(new List<DataNode> { Node("ridge_trail"), Node("summit") });
        Assert.Equal(new[] { true, false, true }, Shown());
    }

    [Fact]
    public void TrackModes_SelectRunsTheSelectorAlongTheTrackAndPreviewFades()
    {
        BaseApplication.GetModule(out TrackModule lTracks);
        Track lTrack = (Track)Node("ridge_trail").MapObject;
        MeshRenderer lRenderer = GO("ridge_trail").GetComponent<MeshRenderer>();
        Color lMain = new Color(230 / 255f, 80 / 255f, 30 / 255f);

        // Select accepts only a track and returns false on a Point. Selecting leaves the renderer
        // at normalColor.
        Assert.True(lTracks.Select(Node("ridge_trail")));
        Assert.False(lTracks.Select(Node("summit")));
        Assert.Equal(lTrack.normalColor, lRenderer.material.color);
        // Track_deltaHeight : 10 m au-dessus de la trace ; 8 s pour la parcourir, à mi-longueur après 4 s
        Engine.Run(1);
        // The selector is found by position: one world unit (10 m) above the first point, within
        // 0.05.
        Selector lSelector = System.Array.Find(Object.FindObjectsByType<Selector>(FindObjectsSortMode.None), s => (lTrack.Points[0] + Vector3.up - s.transform.position).magnitude < 0.05f);
        Assert.NotNull(lSelector);
        TrailRenderer lTrail = lSelector.GetComponentInChildren<TrailRenderer>();
        // The trail starts at half opacity.
        Assert.Equal(0.5f, lTrail.material.color.a);
        Engine.Run(120);
        // Worked midpoint: the 3D length is about 2717 m, so half is 1359 m. The first two
        // segments take 616 + 646 = 1262 m, up to x = 170, which leaves 96 m on the flat 680 m
        // segment. That puts x at about 179.6 and y at 68 + 1 = 69.
        AssertNear(new Vector3(179.65f, 69, 200), lSelector.transform.position, 0.5f);
        Assert.True(lTrail.enabled);

        // Preview fades the track to alpha 0.45 while keeping its hue, and the selector is gone
        // one step later.
        Assert.True(lTracks.Preview());
        AssertColor(new Color(lMain.r, lMain.g, lMain.b, 0.45f), lRenderer.material.color);
        Engine.Run(1);
        Assert.Null(Object.FindFirstObjectByType<Selector>());

        // Unselect restores the opaque base colour.
        Assert.True(lTracks.Unselect(Node("ridge_trail")));
        AssertColor(lMain, lRenderer.material.color);
    }

    [Fact]
    public void Selector_OfATrackOfOnePointStaysOnIt()
    {
        // deux points à moins d'un mètre : la trace n'en garde qu'un
        DataNode lData = new DataNode("dot", "/dot", SimpleJSON.JSON.Parse("{\"behaviour\": {\"world\": {\"geometry\": {\"type\": \"LineString\", \"coordinates\": [[911000, 6451000], [911000.5, 6451000]]}}}}"), "Dot", "-1");
        // CreateMapObject builds a Track from the LineString geometry, and the selector comes from
        // the Resources prefab, outside any module.
        Track lTrack = (Track)MapObject.CreateMapObject(lData.Behaviour.WorldNode, lData, lData.Behaviour.WorldStyle);
        Selector lSelector = Object.Instantiate(Resources.Load<GameObject>("Selector")).GetComponent<Selector>();
        lSelector.SetTrack(lTrack);
        Engine.Run(2);
        // With one point there is no segment to run along, so after two steps the selector must
        // still sit on that point.
        AssertNear(lTrack.Points[0], lSelector.transform.position);
    }

    [Fact]
    public void LineWidthAndPOIOrientation_FollowTheCamera()
    {
        CameraManager lCamera = BaseApplication.GetInstance().CameraMgr;
        Track lTrack = (Track)Node("ridge_trail").MapObject;
        LineRenderer lLine = GO("ridge_trail").GetComponentInChildren<LineRenderer>();
        // A size of 0.0001 puts the three camera positions below, inside and above the clamp
        // range.
        lLine.GetComponent<ChairliftLineSize>().size = 0.0001f;

        // largeur : carré de la distance au point le plus proche * size, bornée à [0.005, 0.01]
        lCamera.SetPos(lTrack.Points[2] + Vector3.up * 8);
        Engine.Run(1);
        // 8 units above Points[2]: 8² * 0.0001 = 0.0064, within the bounds.
        Assert.Equal(0.0064f, lLine.widthMultiplier, 4);
        lCamera.SetPos(lTrack.Points[3] + new Vector3(0, 6, 0));
        Engine.Run(1);
        // 6² * 0.0001 = 0.0036 is below 0.005, so the lower bound applies.
        Assert.Equal(0.005f, lLine.widthMultiplier, 4);
        lCamera.SetPos(new Vector3(200, 300, 0));
        Engine.Run(1);
        // Far above and away, the squared distance exceeds the range, and the width is capped at
        // 0.01.
        Assert.Equal(0.01f, lLine.widthMultiplier, 4);

        // le POI se tourne vers la caméra autour de la verticale seulement (x et z figés)
        Transform lPOI = GO("summit").transform;
        // The summit is at (200, 80, 200). A camera along +x gives a yaw of 90 and one along +z a
        // yaw of 0, while the frozen x rotation stays 0.
        lCamera.SetPos(new Vector3(300, 180, 200));
        Engine.Run(1);
        AssertAngle(90f, lPOI.eulerAngles.y);
        AssertAngle(0f, lPOI.eulerAngles.x);
        lCamera.SetPos(new Vector3(200, 180, 300));
        Engine.Run(1);
        AssertAngle(0f, lPOI.eulerAngles.y);
        AssertAngle(0f, lPOI.eulerAngles.x);
        // Unfrozen, a rise of 100 units over 100 units of ground distance tilts the POI up by 45
        // degrees, which Unity's x angle expresses as -45.
        lPOI.GetComponent<LookAt>().freezeXRotation = false;
        Engine.Run(1);
        AssertAngle(-45f, lPOI.eulerAngles.x);
    }
}
