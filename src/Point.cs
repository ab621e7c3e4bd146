using System;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Point d'intérêt sur la carte.
/// </summary>
public class Point : MapObject
{
    public override GameObject CreateGameObject(AMapModule pModule, string pLanguage = "fr")
    {
        throw new NotImplementedException();
    }

    public override bool JSONNodeIsValidToCreateInstance(JSONNode pRoot)
    {
        throw new NotImplementedException();
    }

    public override void LoadObject(JSONNode pRoot)
    {
        throw new NotImplementedException();
    }

    public override void SetMode(int pMode)
    {
        throw new NotImplementedException();
    }

    public override Vector3 GetCamPositionToViewObject(string pUrl)
    {
        throw new NotImplementedException();
    }

    public override Vector3 GetCamPositionToViewObject()
    {
        throw new NotImplementedException();
    }
}
