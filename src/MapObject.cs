using System;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Représentation géographique d'une donnée sur la carte (point, trace, zone...).
/// </summary>
public abstract class MapObject
{
    #region Consts
    /// <summary>Clé du type de géométrie</summary>
    protected const string cTypeTag = "type";
    /// <summary>Clé des coordonnées de la géométrie</summary>
    protected const string cCoordinatesTag = "coordinates";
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

    /// <summary>Position de l'objet dans le monde 3D</summary>
    public virtual Vector3 WorldCoordinates
    {
        get { throw new NotImplementedException(); }
    }
    #endregion

    /// <summary>
    /// Crée la représentation adaptée au noeud world d'une donnée, null si aucune.
    /// </summary>
    public static MapObject CreateMapObject(JSONNode pWorldNode, DataNode pData, Style pWorldStyle)
    {
        if (pWorldNode == null)
        {
            return null;
        }
        throw new NotImplementedException();
    }

    public virtual void Show()
    {
        throw new NotImplementedException();
    }

    public virtual void Hide()
    {
        throw new NotImplementedException();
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
