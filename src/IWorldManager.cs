using UnityEngine;

/// <summary>
/// Accès au terrain 3D.
/// </summary>
public interface IWorldManager
{
    bool RaycastOnTerrain(Ray pRay, out Vector3 pHit);
    float GetTerrainAltitudeUnder(Vector3 pPosition);
    Vector3[] VerticalProjectPositionsOnTerrain(Vector3[] pPositions);
}
