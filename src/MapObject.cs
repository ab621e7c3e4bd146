using SimpleJSON;
using UnityEngine;

/// <summary>
/// Représentation géographique d'une donnée sur la carte (point, trace, zone...).
/// </summary>
public abstract class MapObject
{
    #region Consts
    /// <summary>Clé de la géométrie dans le noeud "world" du behaviour</summary>
    private const string cGeometryTag = "geometry";
    /// <summary>Clé du type de géométrie</summary>
    protected const string cTypeTag = "type";
    /// <summary>Clé des coordonnées de la géométrie</summary>
    protected const string cCoordinatesTag = "coordinates";
    /// <summary>Clé des modules de la donnée : la représentation est sélectionnable (ModulesInfos.selectable)</summary>
    private const string cSelectableTag = "selectable";
    #endregion

    #region Members
    /// <summary>Objet 3D de la représentation</summary>
    protected GameObject mGO;
    #endregion

    #region Properties
    /// <summary>Donnée représentée</summary>
    public DataNode Data { get; set; }

    /// <summary>Module qui gère l'objet</summary>
    public AMapModule RefModule { get; set; }

    public GameObject gameObject
    {
        get { return mGO; }
    }

    /// <summary>Position de l'objet dans le monde 3D (celle de son objet 3D par défaut)</summary>
    public virtual Vector3 WorldCoordinates
    {
        get { return mGO != null ? mGO.transform.position : Vector3.zero; }
    }
    #endregion

    /// <summary>
    /// Crée la représentation adaptée au noeud world d'une donnée ({"geometry": {"type", "coordinates"}}), null si aucune.
    /// </summary>
    public static MapObject CreateMapObject(JSONNode pWorldNode, DataNode pData, Style pWorldStyle)
    {
        if (pWorldNode == null || pWorldNode[cGeometryTag] == null)
        {
            return null;
        }
        JSONNode lGeometry = pWorldNode[cGeometryTag];
        foreach (MapObject lObject in new MapObject[] { new Point(), new Track(), new Zone() })
        {
            if (lObject.JSONNodeIsValidToCreateInstance(lGeometry))
            {
                lObject.Data = pData;
                lObject.LoadObject(lGeometry);
                return lObject;
            }
        }
        return null;
    }

    public virtual void Show()
    {
        if (mGO != null)
        {
            mGO.SetActive(true);
        }
    }

    public virtual void Hide()
    {
        if (mGO != null)
        {
            mGO.SetActive(false);
        }
    }

    /// <summary>
    /// Lie pSelectable à cet objet ; cliquable si pClickable et si les modules de la donnée ne disent pas "selectable": false.
    /// </summary>
    internal void SetSelectable(PritetroSelectable pSelectable, bool pClickable = true)
    {
        JSONNode lSelectable = Data != null && Data.JSONNode != null ? Data.ModulesNode[cSelectableTag] : null;
        pSelectable.mapObj = this;
        pSelectable.isClickable = pClickable && (lSelectable == null || lSelectable.AsBool);
    }

    #region Abstract methods
    public abstract GameObject CreateGameObject(AMapModule pModule, string pLanguage = "fr");
    public abstract bool JSONNodeIsValidToCreateInstance(JSONNode pRoot);
    public abstract void LoadObject(JSONNode pRoot);
    public abstract void SetMode(int pMode);
    public abstract Vector3 GetCamPositionToViewObject(string pUrl);
    public abstract Vector3 GetCamPositionToViewObject();
    #endregion
}
