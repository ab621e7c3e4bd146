using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Point d'intérêt sur la carte (géométrie "Point", coordonnées [x, y] en Lambert-93).
/// Son objet 3D est la vue "POI", tournée vers la caméra (LookAt) et sélectionnable (PritetroSelectable),
/// avec l'image Point_poi de son style, s'il en a une, à la taille Point_size (Point_poi_selected quand il est sélectionné).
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
            Style lStyle = Data.Behaviour.WorldStyle;
            if (lStyle.InfoExist(PointStyle.poi))
            {
                Image lImage = mGO.AddComponent<Image>();
                lImage.sprite = lStyle.GetSprite(PointStyle.poi);
                if (lStyle.InfoExist(PointStyle.size))
                {
                    lImage.rectTransform.sizeDelta = lStyle.GetVec2(PointStyle.size);
                }
            }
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

    /// <summary>L'image du point sélectionné (mode Active) est Point_poi_selected, sinon Point_poi</summary>
    public override void SetMode(int pMode)
    {
        Image lImage = mGO.GetComponent<Image>();
        if (lImage != null)
        {
            lImage.sprite = Data.Behaviour.WorldStyle.GetSprite(pMode == (int)eGameMode.Active ? PointStyle.poiSelected : PointStyle.poi);
        }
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

/// <summary>
/// Liste des clés de style d'un point
/// </summary>
public class PointStyle : InfosEnum
{
    public static PointStyle size = new PointStyle("Point_size", InfosType.Vector2, "Taille de l'image du point");
    public static PointStyle poi = new PointStyle("Point_poi", InfosType.Image, "Image du point");
    public static PointStyle poiSelected = new PointStyle("Point_poi_selected", InfosType.Image, "Image du point sélectionné");

    public PointStyle(string pName, InfosType pType, string pDesc)
        : base(pName, pType, pDesc)
    {
    }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "Point";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.MapObject;
    }
}
