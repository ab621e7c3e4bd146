/*
 * Turns a JSON line node into world-space track points and derives its statistics. The raw
 * coordinates are thinned by minimum spacing and halved repeatedly while there are more than 21000
 * of them. They are then converted from GPS to world space and projected onto the terrain, and
 * distance, altitude range and cumulative climb and descent are measured and divided by the
 * coordinate system scale. CreateGameObject builds the mesh once, either through TrackBuilder or
 * by cloning the "fr" instance for another language. SetMode recolors the mesh and its children
 * and, in Active mode only, spawns a Selector that loops along the points with a fading trail.
 * ChairliftLineSize scales a LineRenderer width by camera distance, and the two style classes
 * declare the style keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

/// <summary>
/// Description d'une trace sur la carte, spécialisée pour les skilift
/// </summary>
public class Track : MapObject
{
    /// <summary>
    /// Distance en km
    /// </summary>
    public float Distance
    {
        get;
        protected set;
    }

    /// <summary>
    /// Tableau de points relevés sur le terrain
    /// </summary>
    public Vector3[] Points
    {
        get;
        set;
    }

    /// <summary>
    /// Indique si l'objetc est cliquable
    /// </summary>
    public bool Clickable
    {
        get;
        protected set;
    }

    /// <summary>
    /// Longueur en mètre.
    /// </summary>
    public float LengthInMeters
    {
        get;
        protected set;
    }

    /// <summary>
    /// indique si la trace est utilisable pour la station simulée
    /// </summary>
    public bool Simulable
    {
        get;
        protected set;
    }

    /// <summary>
    /// Lowest and highest projected y among the converted points, divided by the coordinate system
    /// scale; with no points they keep their float.MaxValue and float.MinValue sentinels divided by
    /// the scale.
    /// </summary>
    public float minAltitude
    {
        get;
        protected set;
    }
    public float maxAltitude
    {
        get;
        protected set;
    }
    /// <summary>
    /// Sum of the rises between consecutive points, divided by scale; the matching negative sum
    /// holds the drops as a value that is zero or below.
    /// </summary>
    public float CumulatedHeight_Positive
    {
        get;
        private set;
    }
    public float CumulatedHeight_Negative
    {
        get;
        private set;
    }
    /// <summary>
    /// Static, so it accumulates the milliseconds spent in ConvertAndSimplifyPoint across every
    /// Track instance; nothing here resets it.
    /// </summary>
    public static float timeToConvert;
    /// <summary>
    /// SetMode applies selectedColor in Preview mode and normalColor in Active and every other
    /// mode; a non-"fr" duplicate copies both from the "fr" instance.
    /// </summary>
    public Color selectedColor = new Color(1, 1, 1, .45f);
    public Color normalColor = new Color(1, 1, 1, .8f);

    public override GameObject CreateGameObject(AMapModule pModule, string pLanguage = "fr")
    {
        // The object is built only on the first call; later calls return the cached mGO, whatever
        // language is passed.
        if (mGO == null)
        {
            RefModule = pModule;
            //si la langue passé n'est pas la langue actuelle, on est là pour créer une version duplicata de la même chose mais avec la bonne langue, evite d'avoir à refaire tout les calculs
            if (pLanguage != "fr")
            {
                // For another language, the already built "fr" object with the same Data.Id is
                // cloned instead of rebuilding the mesh; if that node or its object is missing,
                // the track is built from scratch.
                DataNode originalNode = DataManager.GetInstance().GetNode(Data.Id, "fr");
                if (originalNode != null && originalNode.MapObject != null && originalNode.MapObject.gameObject != null)
                {
                    mGO = GameObject.Instantiate(originalNode.MapObject.gameObject);
                    mGO.name = "duplicate";

                    normalColor = ((Track)originalNode.MapObject).normalColor;
                    selectedColor = ((Track)originalNode.MapObject).selectedColor;

                    mGO.GetComponent<MeshRenderer>().material.color = originalNode.MapObject.gameObject.GetComponent<MeshRenderer>().material.color;
                    // Points the clone's selectable at this Track, so interacting with the
                    // duplicate targets this instance rather than the "fr" one.
                    mGO.GetComponentInChildren<PritetroSelectable>().mapObj = this;
                }
                else
                {
                    mGO = TrackBuilder.CreateTrack(this, Data.Behaviour.WorldStyle);
                }

            }
            else
            {
                mGO = TrackBuilder.CreateTrack(this, Data.Behaviour.WorldStyle);
            }

        }

        return mGO;
    }

    /// <summary>
    /// Indique si le node json passé en paramétre et valide pour creer une telle instance 
    /// </summary> 
    public override bool JSONNodeIsValidToCreateInstance(SimpleJSON.JSONNode pRoot)
    {
        // Only the type tag is checked; any value other than "LineString" rejects the node.
        if (pRoot[cTypeTag].Value == "LineString")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Charge un objet json représentant un MapObject
    /// </summary>
    public override void LoadObject(SimpleJSON.JSONNode pRoot)
    {
        // Must run before the length loop below; it also fills Distance, the altitudes and the
        // cumulative heights as side effects.
        Points = ConvertAndSimplifyPoint(pRoot);
        Clickable = true;
        Simulable = true;

        //on mesure la longueur    
        LengthInMeters = 0;
        // Sums the segment lengths in world units and divides by scale; with zero or one point the
        // result stays 0. Because the same points and scale are used, this equals Distance × 1000
        // up to float rounding.
        for (int i = 1; i < Points.Length; i++)
        {
            LengthInMeters += Vector3.Distance(Points[i - 1], Points[i]);
        }
        LengthInMeters /= BaseApplication.GetInstance().CoordSystem.Scale;
    }

    /// <summary>
    /// Convertie les coordonnées GPS 
    /// </summary>
    protected virtual Vector3[] ConvertAndSimplifyPoint(SimpleJSON.JSONNode pRoot)
    {
        Stopwatch lStopWatch = new Stopwatch();
        lStopWatch.Start();

        ICoordinatesSystem lCoordSys = BaseApplication.GetInstance().CoordSystem;
        IWorldManager lWorldMng = BaseApplication.GetInstance().WorldMng;

        //Conversion des coordonnées gps
        SimpleJSON.JSONNode lNode = pRoot[cCoordinatesTag];
        var lList = new List<GPSCoords>();
        // The threshold is compared squared (1 × 1) against the raw coordinate delta to the last
        // kept point, not to the previous raw point. For example, with the last kept point at (10,
        // 20), (10.5, 20.5) gives 0.5 and is dropped, while (11, 21) gives 2 and is kept.
        float lMinSqrDelta = 1f;
        for (int i = 0; i < lNode.Count; i++)
        {
            if (i == 0)
            {
                // The first coordinate is always kept, so any non-empty coordinate list yields at
                // least one point; only elements [0] and [1] of each entry are read.
                lList.Add(new GPSCoords(lNode[i][0].AsFloat, lNode[i][1].AsFloat));
            }
            else
            {
                var lCurrentCoord = new Vector2(lNode[i][0].AsFloat, lNode[i][1].AsFloat);
                Vector2 lDelta = lList[lList.Count - 1].ToVector2() - lCurrentCoord;
                if (lDelta.sqrMagnitude > lMinSqrDelta * lMinSqrDelta)
                    lList.Add(new GPSCoords(lCurrentCoord.x, lCurrentCoord.y));
            }
        }

        // Each pass keeps the even indices, which is ceil(n/2) points: 50000 becomes 25000, then
        // 12500. When the count is even, the final point is dropped.
        while (lList.Count > 21000)
        {
            var lSublist = new List<GPSCoords>();
            for (int i = 0; i < lList.Count; i += 2)
                lSublist.Add(lList[i]);
            lList = lSublist;
        }

        // GPSToWorld converts the kept coordinates, then vertical projection gives every point its
        // y from the terrain.
        Vector3[] lCoordConverted = lWorldMng.VerticalProjectPositionsOnTerrain(lCoordSys.GPSToWorld(lList.ToArray()));

        // Sentinels are set so that the first point replaces both bounds.
        minAltitude = float.MaxValue;
        maxAltitude = float.MinValue;
        Distance = 0;
        CumulatedHeight_Negative = 0;
        CumulatedHeight_Positive = 0;

        for (int i = 0; i < lCoordConverted.Length; i++)
        {
            if (lCoordConverted[i].y < minAltitude)
                minAltitude = lCoordConverted[i].y;
            if (lCoordConverted[i].y > maxAltitude)
                maxAltitude = lCoordConverted[i].y;
            // The first point has no predecessor, so distance and height deltas start at the
            // second point. A flat segment, with a delta of 0, falls into the negative sum and
            // adds nothing.
            if (i != 0)
            {
                Distance += Vector3.Distance(lCoordConverted[i - 1], lCoordConverted[i]);
                var delta = lCoordConverted[i].y - lCoordConverted[i - 1].y;
                if (delta > 0)
                    CumulatedHeight_Positive += delta;
                else
                    CumulatedHeight_Negative += delta;
            }
        }
        // World units are divided by scale to get meters, then by 1000 to get km. For example,
        // 5000 world units at scale 2 give 2500 m, which is 2.5 km.
        Distance /= BaseApplication.GetInstance().CoordSystem.Scale;
        Distance /= 1000;

        CumulatedHeight_Positive /= BaseApplication.GetInstance().CoordSystem.Scale;
        CumulatedHeight_Negative /= BaseApplication.GetInstance().CoordSystem.Scale;

        minAltitude /= BaseApplication.GetInstance().CoordSystem.Scale;
        maxAltitude /= BaseApplication.GetInstance().CoordSystem.Scale;
        
        lStopWatch.Stop();
        timeToConvert += lStopWatch.ElapsedMilliseconds;
        return lCoordConverted;
    }

    /// <summary>
    /// Returns a fixed 4.0, independent of the track.
    /// </summary>
    protected float GetSpeed()
    {
        return 4.0f;
    }

    /// <summary>
    /// Holds at most one Selector per Track. It is created on entering Active mode and destroyed on
    /// entering any other mode.
    /// </summary>
    GameObject selector;
    public override void SetMode(int mode)
    {
        MeshRenderer mr;
        switch (mode)
        {
            case (int)eGameMode.Active:
                // Any exception, for example from a null mGO or a missing "Selector" resource, is
                // swallowed, and the remaining recoloring or selector setup in this branch is
                // skipped.
                try
                {
                    mr = mGO.GetComponent<MeshRenderer>();
                    if (mr != null)
                        mr.material.color = normalColor;

                    if (selector == null)
                    {
                        // Instantiates the "Selector" prefab and calls SetTrack immediately,
                        // before its first Update runs, so its points and trail are ready when
                        // Move first executes.
                        selector = GameObject.Instantiate(Resources.Load<GameObject>("Selector"));
                        selector.GetComponent<Selector>().SetTrack(this);
                    }

                    // Children of gameObject get the same color; children without a MeshRenderer
                    // are skipped.
                    for (int i = 0; i < gameObject.transform.childCount; i++)
                    {
                        mr = gameObject.transform.GetChild(i).GetComponent<MeshRenderer>();
                        if (mr != null)
                            mr.material.color = normalColor;
                    }
                }
                catch
                {
                    //do nothing
                }
                break;
            case (int)eGameMode.Preview:
                // The selector is removed outside the try, so it disappears even if the recoloring
                // below throws.
                if (selector != null)
                {
                    UnityEngine.Object.Destroy(selector);
                    selector = null;
                }

                try
                {
                    mr = mGO.GetComponent<MeshRenderer>();
                    if (mr != null)
                        mr.material.color = selectedColor;

                    for (int i = 0; i < gameObject.transform.childCount; i++)
                    {
                        mr = gameObject.transform.GetChild(i).GetComponent<MeshRenderer>();
                        if (mr != null)
                            mr.material.color = selectedColor;
                    }
                }
                catch
                {
                    //do nothing
                }

                break;
            // Any mode other than Active and Preview removes the selector and restores
            // normalColor.
            default:
                if (selector != null)
                {
                    UnityEngine.Object.Destroy(selector);
                    selector = null;
                }
                try
                {
                    mr = mGO.GetComponent<MeshRenderer>();
                    if (mr != null)
                        mr.material.color = normalColor;
                    for (int i = 0; i < gameObject.transform.childCount; i++)
                    {
                        mr = gameObject.transform.GetChild(i).GetComponent<MeshRenderer>();
                        if (mr != null)
                            mr.material.color = normalColor;
                    }
                }
                catch
                {
                    //do nothing
                }
                break;
        }
    }

    public override Vector3 GetCamPositionToViewObject(string url)
    {
        // An empty url skips the POV lookup. Otherwise a position stored for that url is used with
        // the camera manager's povDistance, and if none is found the camera frames all Points.
        if (url != "")
        {
            POVModule povModule;
            BaseApplication.GetModule(out povModule);
            Vector3 v;
            if (povModule.GetPosForURL(url, out v))
            {
                return BaseApplication.GetInstance().CameraMgr.CenteringCoordsOn(v, BaseApplication.GetInstance().CameraMgr.povDistance);
            }
        }
        return GetCamPositionToViewObject();
    }

    public override Vector3 GetCamPositionToViewObject()
    {
        return BaseApplication.GetInstance().CameraMgr.CenteringCoordsOn(this.Points);
    }
}

/// <summary>
/// Points and cam must be assigned, and Points must be non-empty, before the first Update, which
/// reads Points[0] and cam.position.
/// </summary>
public class ChairliftLineSize : MonoBehaviour
{
    public float size = 0.0005f;
    public Vector3[] Points;
    public Transform cam;
    LineRenderer line;

    // Start is called before the first frame update
    void Start()
    {
        line = GetComponent<LineRenderer>();

    }

    // Update is called once per frame
    void Update()
    {
        // Scans every point each frame to find the one nearest the camera.
        Vector3 p = Points[0];
        for (int i = 0; i < Points.Length; i++)
        {
            if (Vector3.Distance(cam.position, Points[i]) < Vector3.Distance(cam.position, p))
            {
                p = Points[i];
            }
        }
        // Width is the squared distance times size, clamped to [0.005, 0.01]. With size 0.0005, a
        // distance of 4 gives 0.008, 2 gives 0.005 after clamping, and 10 gives 0.01 after
        // clamping. The width therefore only varies between about 3.16 and 4.47 units.
        line.widthMultiplier = Mathf.Clamp((cam.position - p).sqrMagnitude * size, 0.005f, 0.01f);
    }
}


/// <summary>
/// Moves along the track points at constant speed by arc length, leaving a trail, then waits for
/// the trail to fade and restarts from the beginning.
/// </summary>
public class Selector : MonoBehaviour
{
    Vector3[] track;
    /// <summary>
    /// Cumulative lengths: entry i is the path length from track[0] to track[i+1]. For example,
    /// points at 0, 3 and 7 along a line give [3, 7] and a totalLength of 7.
    /// </summary>
    List<float> dummySegLengths = new List<float>();
    float animationFrac = 0f;
    float totalLength;
    TrailRenderer lTrail;
    Transform cam;
    float deltaHeight = 0;
    bool move = true;
    /// <summary>
    /// Time at which the end was passed; Move waits from this moment before restarting.
    /// </summary>
    float endReachTime = 0f;
    void Update()
    {
        Move();

        if (lTrail != null)
        {
            // The trail grows 0.025 wide per unit of camera distance with a minimum of 0.2, so it
            // stays at 0.2 within 8 units.
            lTrail.widthMultiplier = Mathf.Max(0.2f, Vector3.Distance(transform.position, cam.position) * 0.025f);
        }
    }

    public void SetTrack(Track pTrack, float pStartPercent = 0)
    {
        cam = BaseApplication.GetInstance().CameraMgr.transform;
        // The start fraction is in 0..1 of the total path length.
        animationFrac = pStartPercent;

        //pTrack.Points  sont les valeurs en worldspace des points de coordonnées de la trace
        //track sont les valeurs en world space des points de coordonnées de la trace, également
        track = pTrack.Points;
        dummySegLengths.Clear();
        try
        {
            //on check si le delta existe, on pourra avoir d'autres parametres
            if (pTrack.Data.Behaviour.WorldStyle.InfoExist(TrackStyle.deltaHeight))
            {
                deltaHeight = pTrack.Data.Behaviour.WorldStyle.GetFloat(TrackStyle.deltaHeight);
                deltaHeight *= BaseApplication.GetInstance().CoordSystem.Scale;
            }
        }
        catch
        {
            deltaHeight = 0;
        }

        //on met la position de l'objet animé à la pos de départ de la trace
        transform.position = track[0];
        //une trace d'un seul point : le sélecteur reste sur ce point
        enabled = track.Length > 1;
        // Disabling the component stops Unity from calling Update, so Move never touches the unset
        // trail or the empty length list of a one-point track.
        if (!enabled)
        {
            return;
        }

        // Fills dummySegLengths with running totals; the last total is the whole path length.
        float segLength = 0f;
        for (int i = 1; i < track.Length; i++)
        {
            segLength += (track[i] - track[i - 1]).magnitude;
            dummySegLengths.Add(segLength);
        }
        totalLength = dummySegLengths[dummySegLengths.Count - 1];

        // Needs a TrailRenderer in the children and a Renderer on the track's object. The width
        // tapers from 1 at the head to 0 at the tail over 0.5 s, and the color is the track color
        // lightened by 0.3 per channel with alpha 0.5.
        lTrail = GetComponentInChildren<TrailRenderer>();
        var curv = new AnimationCurve();

        curv.AddKey(0, 1);
        curv.AddKey(1, 0);
        lTrail.widthCurve = curv;
        lTrail.time = 0.5f;
        var ncolor = pTrack.gameObject.GetComponent<Renderer>().material.color;
        ncolor += new Color(0.3f, 0.3f, 0.3f);
        ncolor.a = 0.5f;
        lTrail.material.color = ncolor;
    }

    void Move()
    {
        if (move)
        {
            // The selector faces along the current segment, so it turns at each point.
            transform.position = GetPosOnTrack(animationFrac, out Vector3 forward);
            transform.LookAt(transform.position + forward.normalized);
            lTrail.enabled = true;
        }

        // The extra step of one frame lets the selector reach the end; since Vector3.Lerp clamps
        // to [0,1], fractions slightly above 1 stay on the last point.
        if (animationFrac > 1 + Time.smoothDeltaTime)
        {
            animationFrac = 0f;
            endReachTime = Time.time;
            move = false;
        }
        if (move)
            animationFrac += Time.smoothDeltaTime / 8;

        // After stopping, the code waits twice the trail time (1 s with 0.5) so the trail fades,
        // then hides it, jumps to the start and clears it before moving again.
        if (!move && Time.time - endReachTime > lTrail.time * 2)
        {
            lTrail.enabled = false;
            transform.position = GetPosOnTrack(0f, out Vector3 forward);
            lTrail.Clear();
            move = true;
        }
    }

    /// <summary>
    /// fonction qui retourne la position du spawn d'un objet sur la course. 
    /// </summary>
    /// <param name="perc">fraction = pourcentage du trajet voulu sur l'ensemble déjà parcourue</param>
    Vector3 GetPosOnTrack(float perc, out Vector3 forward)
    {
        // With cumulative lengths [3, 7] and perc 0.5, the target length is 3.5 and GetSeg returns
        // 1. The local fraction is (3.5 − 3) / (7 − 3) = 0.125 between track[1] and track[2].
        int lSeg = GetSeg(perc);
        float percBetweenPoints = perc * totalLength;

        if (lSeg > 0)
        {
            percBetweenPoints -= dummySegLengths[lSeg - 1];
            percBetweenPoints = percBetweenPoints / (dummySegLengths[lSeg] - dummySegLengths[lSeg - 1]);
        }
        else
        {
            percBetweenPoints = percBetweenPoints / dummySegLengths[0];
        }

        Vector3 l1 = track[lSeg];
        Vector3 l2 = track[lSeg + 1];

        forward = (l2 - l1).normalized;

        // The style height offset lifts the selector above the track line.
        return Vector3.Lerp(l1, l2, percBetweenPoints) + Vector3.up * deltaHeight;
    }

    /// <summary>
    /// Retourne un segment en fonction d'un pourcentage.
    /// </summary>
    /// <param name="t">Le pourcentage voulu, doit être compris entre 0 et 1.</param>
    int GetSeg(float t)
    {
        // Returns the first index whose cumulative length is at least t × total. Clamping t keeps
        // the index within the list, so track[seg + 1] stays valid; an empty list gives 0.
        if (dummySegLengths != null && dummySegLengths.Count > 0)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            float totalLength2 = dummySegLengths[dummySegLengths.Count - 1];
            float tAsLength = t * totalLength2;

            int seg = 0;
            while (tAsLength > dummySegLengths[seg])
                seg++;

            return seg;
        }
        return 0;
    }
}

/// <summary>
/// Liste des clés de l'objet de style
/// </summary>
public class TrackStyle : InfosEnum
{
    /// <summary>
    /// Each static instance is a style key with its name, value type and description, created with
    /// Template.All. deltaHeight is read by Selector.SetTrack and scaled from real meters.
    /// </summary>
    public static TrackStyle mainColor = new TrackStyle("Track_mainColor", InfosEnum.InfosType.Color, "Couleur de la trace");
    public static TrackStyle lineCount = new TrackStyle("Track_lineCount", InfosEnum.InfosType.Integer, "nombre de lignes à tracer (1 ou 2)");
    public static TrackStyle deltaHeight = new TrackStyle("Track_deltaHeight", InfosEnum.InfosType.Float, "Delta en hauteur appliqué à la trace, en mètre 'réel'");
    public static TrackStyle deltaWidth = new TrackStyle("Track_deltaWidth", InfosEnum.InfosType.Float, "Delta en largeur appliqué à la trace, en mètre 'réel'");
    public static TrackStyle simulationObject = new TrackStyle("Track_simulationObject", InfosEnum.InfosType.String, "Réference sur l'objet de simulation, Arrow par défaut, à voir dans le futur");
    public static TrackStyle startObj = new TrackStyle("Track_startObj", InfosEnum.InfosType.String, "Réference sur le style de l'objet en début de parcours");
    public static TrackStyle endObj = new TrackStyle("Track_endObj", InfosEnum.InfosType.String, "Réference sur le style de l'objet en fin de parcours");
    public static TrackStyle middleObj = new TrackStyle("Track_middleObj", InfosEnum.InfosType.String, "Réference sur le style de l'objet en milieu de parcours");
    public static TrackStyle moveableObj = new TrackStyle("Track_moveableObj", InfosEnum.InfosType.String, "Réference sur le style de l'objet se déplacant de parcours");

    public TrackStyle(string name, InfosType type, string desc)
        : base(name, type, desc, Template.All)
    {
    }

    /// <summary>
    /// These keys are style entries, tied to the class name "Track" and listed under the map object
    /// menu.
    /// </summary>
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "Track";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.MapObject;
    }
}

/// <summary>
/// Liste des clés de l'objet de style
/// </summary>
public class Track_ObjectStyle : Object3DStyle
{
    /// <summary>
    /// Style keys for objects placed along a track, built on Object3DStyle without a template
    /// argument.
    /// </summary>
    public static Track_ObjectStyle nbObjs = new Track_ObjectStyle("TrackObject_nbObjs", InfosEnum.InfosType.Integer, "Nombre d'objets à dupliquer");
    public static Track_ObjectStyle placement = new Track_ObjectStyle("TrackObject_placement", InfosEnum.InfosType.String, "(regular|auto|points) Positionnement appliquer sur l'objet, utilisé lorsqu'il est placé sur une trace");
    public static Track_ObjectStyle typeCircuit = new Track_ObjectStyle("TrackObject_typeCircuit", InfosEnum.InfosType.String, "(aller_retour|aller_simple) Type de parcours effectuer sur la trace, utilisé lorsqu'il est placé sur une trace");
    public static Track_ObjectStyle distance = new Track_ObjectStyle("TrackObject_distance", InfosEnum.InfosType.Float, "distance, utilisé lorsqu'il est placé sur une trace");
    public static Track_ObjectStyle speed = new Track_ObjectStyle("TrackObject_speed", InfosEnum.InfosType.Float, "vitesse de déplacement de l'objet, utilisé lorsqu'il est placé sur une trace");
    public static Track_ObjectStyle deltaHeight = new Track_ObjectStyle("TrackObject_deltaHeight", InfosEnum.InfosType.Float, "décalage en hauteur de la trace pour coller avec l'objet");
    public static Track_ObjectStyle deltaWidth = new Track_ObjectStyle("TrackObject_deltaWidth", InfosEnum.InfosType.Float, "décalage en largeur de la trace pour coller avec l'objet");
    public static Track_ObjectStyle LOD = new Track_ObjectStyle("TrackObject_lodDistance", InfosEnum.InfosType.Float, "distance en mètre à partir de laquelle on cache l'objet pour les performances");

    public Track_ObjectStyle(string name, InfosType type, string desc)
        : base(name, type, desc)
    {
    }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    /// <summary>
    /// Refers these keys to "Track_Object" rather than "Track", while still listing them as map
    /// object style entries.
    /// </summary>
    public override string GetRefClassName()
    {
        return "Track_Object";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.MapObject;
    }
}
