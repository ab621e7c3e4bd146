using System;
using UnityEngine;

/// <summary>
/// Gestion du terrain 3D et de ses limites.
/// </summary>
public class WorldManager : MonoBehaviour, IWorldManager
{
    /// <summary>Application ou non des limites du terrain</summary>
    public enum LimitsMode
    {
        None,
        Limits
    }

    public void SetMode(LimitsMode pMode)
    {
        throw new NotImplementedException();
    }

    public void SetLimits(TerrainBoundaries? pLimits)
    {
        throw new NotImplementedException();
    }

    #region IWorldManager
    public bool RaycastOnTerrain(Ray pRay, out Vector3 pHit)
    {
        throw new NotImplementedException();
    }

    public float GetTerrainAltitudeUnder(Vector3 pPosition)
    {
        throw new NotImplementedException();
    }

    public Vector3[] VerticalProjectPositionsOnTerrain(Vector3[] pPositions)
    {
        throw new NotImplementedException();
    }
    #endregion
}
