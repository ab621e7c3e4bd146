using SimpleJSON;
using UnityEngine;

/// <summary>
/// Zone sur la carte (géométrie GeoJSON "Polygon" : coordonnées [[[x, y], ...]] en Lambert-93, premier anneau = contour).
/// Son objet 3D est placé au centroïde du contour, coloré par Zone_mainColor.
/// </summary>
public class Zone : MapObject
{
    #region Consts
    private const string cPolygonType = "Polygon";
    #endregion

    #region Members
    private Vector3 mWorldCoordinates;
    #endregion

    #region Properties
    /// <summary>Contour de la zone dans le monde 3D</summary>
    public Vector3[] Points { get; private set; }

    /// <summary>Centroïde du contour dans le monde 3D, au niveau du terrain</summary>
    public override Vector3 WorldCoordinates
    {
        get { return mWorldCoordinates; }
    }
    #endregion

    public override GameObject CreateGameObject(AMapModule pModule, string pLanguage = "fr")
    {
        if (mGO == null)
        {
            RefModule = pModule;
            mGO = new GameObject(Data.Id);
            mGO.transform.position = mWorldCoordinates;
            mGO.AddComponent<MeshRenderer>().material.color = Data.Behaviour.WorldStyle.GetColor(ZoneStyle.mainColor);
        }
        return mGO;
    }

    public override bool JSONNodeIsValidToCreateInstance(JSONNode pRoot)
    {
        return pRoot[cTypeTag].Value == cPolygonType;
    }

    public override void LoadObject(JSONNode pRoot)
    {
        JSONNode lRing = pRoot[cCoordinatesTag][0];
        GPSCoords[] lCoords = new GPSCoords[lRing.Count];
        double lArea = 0, lX = 0, lY = 0;
        for (int i = 0; i < lRing.Count; i++)
        {
            lCoords[i] = new GPSCoords(lRing[i][0].AsFloat, lRing[i][1].AsFloat);
        }
        // centroïde de l'aire (formule du lacet), relatif au premier point pour la précision ; le premier point si l'aire est nulle
        for (int i = 0; i < lCoords.Length; i++)
        {
            GPSCoords lA = lCoords[i];
            GPSCoords lB = lCoords[(i + 1) % lCoords.Length];
            double lAx = lA.longitude - lCoords[0].longitude, lAy = lA.latitude - lCoords[0].latitude;
            double lBx = lB.longitude - lCoords[0].longitude, lBy = lB.latitude - lCoords[0].latitude;
            double lCross = lAx * lBy - lBx * lAy;
            lArea += lCross / 2;
            lX += (lAx + lBx) * lCross / 6;
            lY += (lAy + lBy) * lCross / 6;
        }
        GPSCoords lCentroid = lArea != 0
            ? new GPSCoords(lCoords[0].longitude + lX / lArea, lCoords[0].latitude + lY / lArea)
            : lCoords[0];
        ICoordinatesSystem lCoordSys = BaseApplication.GetInstance().CoordSystem;
        Points = lCoordSys.GPSToWorld(lCoords);
        mWorldCoordinates = lCoordSys.GPSToWorld(lCentroid);
    }

    /// <summary>Une zone a un seul aspect, quel que soit le mode</summary>
    public override void SetMode(int pMode)
    {
    }

    public override Vector3 GetCamPositionToViewObject(string pUrl)
    {
        return GetCamPositionToViewObject();
    }

    /// <summary>Position de caméra qui montre tout le contour</summary>
    public override Vector3 GetCamPositionToViewObject()
    {
        return BaseApplication.GetInstance().CameraMgr.CenteringCoordsOn(Points);
    }
}

/// <summary>
/// Liste des clés de style d'une zone
/// </summary>
public class ZoneStyle : InfosEnum
{
    public static ZoneStyle mainColor = new ZoneStyle("Zone_mainColor", InfosType.Color, "Couleur de la zone");

    public ZoneStyle(string pName, InfosType pType, string pDesc)
        : base(pName, pType, pDesc)
    {
    }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "Zone";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.MapObject;
    }
}
