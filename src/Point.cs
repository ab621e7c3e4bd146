using SimpleJSON;
using UnityEngine;

/// <summary>
/// Point d'intérêt sur la carte (géométrie "Point", coordonnées [x, y] en Lambert-93).
/// Son objet 3D est la vue "POI", tournée vers la caméra (LookAt) et sélectionnable (PritetroSelectable).
/// </summary>
public class Point : MapObject
{
    #region Consts
    private const string cPointType = "Point";
    private const string cViewName = "POI";
    #endregion

    #region Members
    private Vector3 mWorldCoordinates;
    #endregion

    /// <summary>Position du point dans le monde 3D, au niveau du terrain</summary>
    public override Vector3 WorldCoordinates
    {
        get { return mWorldCoordinates; }
    }

    public override GameObject CreateGameObject(AMapModule pModule, string pLanguage = "fr")
    {
        if (mGO == null)
        {
            RefModule = pModule;
            mGO = Object.Instantiate(Resources.Load<GameObject>(cViewName));
            mGO.name = Data.Id;
            mGO.transform.position = mWorldCoordinates;
            SetSelectable(mGO.GetComponent<PritetroSelectable>());
        }
        return mGO;
    }

    public override bool JSONNodeIsValidToCreateInstance(JSONNode pRoot)
    {
        return pRoot[cTypeTag].Value == cPointType;
    }

    public override void LoadObject(JSONNode pRoot)
    {
        JSONNode lCoords = pRoot[cCoordinatesTag];
        mWorldCoordinates = BaseApplication.GetInstance().CoordSystem.GPSToWorld(new GPSCoords(lCoords[0].AsFloat, lCoords[1].AsFloat));
    }

    /// <summary>Un point a un seul aspect, quel que soit le mode</summary>
    public override void SetMode(int pMode)
    {
    }

    public override Vector3 GetCamPositionToViewObject(string pUrl)
    {
        return GetCamPositionToViewObject();
    }

    /// <summary>Position de caméra qui centre le point à la distance de point de vue</summary>
    public override Vector3 GetCamPositionToViewObject()
    {
        CameraManager lCamera = BaseApplication.GetInstance().CameraMgr;
        return lCamera.CenteringCoordsOn(mWorldCoordinates, lCamera.povDistance);
    }
}
