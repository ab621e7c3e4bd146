/*
 * Answers terrain altitude and ray-hit queries against a height grid read from configuration in
 * Awake. A world position is converted to Lambert-93 through the coordinate system. HeightAt
 * interpolates the grid there in metres, and the result is multiplied by Scale to give world
 * units. RaycastOnTerrain steps along the ray watching the sign of height above that surface, then
 * bisects the first sign change. The mode and limits affect only HeightAt, and without a grid
 * every altitude is 0.
 */
using System;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Terrain et limites. Terrain : grille de config "map"."terrain" (heights[j][i] en mètres au point Lambert-93
/// origin + (i, j) * cell_size), bilinéaire, prolongée par son bord ; plat à 0 sans grille. Unités monde.
/// En mode Limits, le terrain est coupé au rectangle Lambert-93 des limites : plat à 0 au-dehors.
/// </summary>
public class WorldManager : MonoBehaviour, IWorldManager
{
    /// <summary>Application ou non des limites du terrain</summary>
    public enum LimitsMode
    {
        None,
        Limits
    }

    #region Members
    private float[,] mHeights;
    private double mGridX, mGridY, mCellSize;
    private ICoordinatesSystem mOwnCoordSystem;
    private LimitsMode mMode;
    private TerrainBoundaries? mLimits;
    #endregion

    /// <summary>Système de coordonnées de l'application (le sien tant qu'il n'y en a pas)</summary>
    private ICoordinatesSystem CoordSystem
    {
        get
        {
            BaseApplication lApp = BaseApplication.GetInstance();
            // The application's system is checked on every access, so it replaces the fallback as
            // soon as it exists; the fallback is created once and then reused.
            return lApp != null && lApp.CoordSystem != null ? lApp.CoordSystem : (mOwnCoordSystem ??= new CoordinatesSystem());
        }
    }

    private void Awake()
    {
        JSONNode lTerrain = Config.Root["map"]["terrain"];
        JSONNode lRows = lTerrain["heights"];
        mCellSize = lTerrain["cell_size"].AsFloat;
        // Any of these cases leaves mHeights null, so every altitude is 0; the cell-size check
        // also keeps HeightAt from dividing by a zero or negative size.
        if (lRows.Count == 0 || lRows[0].Count == 0 || mCellSize <= 0)
        {
            return;
        }
        mGridX = lTerrain["origin"][0].AsFloat;
        mGridY = lTerrain["origin"][1].AsFloat;
        mHeights = new float[lRows.Count, lRows[0].Count];
        for (int j = 0; j < lRows.Count; j++)
        {
            for (int i = 0; i < lRows[0].Count; i++)
            {
                mHeights[j, i] = lRows[j][i].AsFloat;
            }
        }
    }

    #region Limits
    public void SetMode(LimitsMode pMode)
    {
        mMode = pMode;
    }

    public void SetLimits(TerrainBoundaries? pLimits)
    {
        mLimits = pLimits;
    }
    #endregion

    #region IWorldManager
    /// <summary>Traversée du terrain : pas d'un quart de maille jusqu'à la distance de rendu, puis dichotomie</summary>
    public bool RaycastOnTerrain(Ray pRay, out Vector3 pHit)
    {
        pHit = Vector3.zero;
        float lFar = Config.Camera.FarPlane > 0f ? Config.Camera.FarPlane : 1000f;
        // The step is a quarter cell in world units, but at least a 4096th of the range, so there
        // are at most 4096 samples: 25 m cells at Scale 0.01 give 0.0625, which is raised to
        // 1000/4096 ≈ 0.244.
        float lStep = Mathf.Max(mHeights != null ? (float)mCellSize * CoordSystem.Scale / 4f : lFar, lFar / 4096f);
        // Mathf.Sign gives 1 for 0, so an origin lying exactly on the surface counts as above it.
        float lSide = Mathf.Sign(HeightAboveTerrain(pRay.origin));
        // The last step is clamped to lFar so the far point is still tested; [lPrev, lDist] always
        // brackets the segment where the sign changes.
        for (float lPrev = 0f, lDist = lStep; lPrev < lFar; lPrev = lDist, lDist = Mathf.Min(lDist + lStep, lFar))
        {
            if (Mathf.Sign(HeightAboveTerrain(pRay.GetPoint(lDist))) != lSide)
            {
                // 40 halvings shrink the bracket by 2^40, and lDist stays on the side past the
                // crossing.
                for (int i = 0; i < 40; i++)
                {
                    float lMid = (lPrev + lDist) / 2f;
                    if (Mathf.Sign(HeightAboveTerrain(pRay.GetPoint(lMid))) == lSide)
                    {
                        lPrev = lMid;
                    }
                    else
                    {
                        lDist = lMid;
                    }
                }
                pHit = pRay.GetPoint(lDist);
                // This puts the hit exactly on the surface, whatever bisection error remains.
                pHit.y = GetTerrainAltitudeUnder(pHit);
                return true;
            }
        }
        return false;
    }

    public float GetTerrainAltitudeUnder(Vector3 pPosition)
    {
        if (mHeights == null)
        {
            return 0f;
        }
        ICoordinatesSystem lCoordSystem = CoordSystem;
        GPSCoords lCoords = lCoordSystem.WorldToGPS(pPosition);
        return HeightAt(lCoords.longitude, lCoords.latitude) * lCoordSystem.Scale;
    }

    public Vector3[] VerticalProjectPositionsOnTerrain(Vector3[] pPositions)
    {
        return Array.ConvertAll(pPositions, lPos => new Vector3(lPos.x, GetTerrainAltitudeUnder(lPos), lPos.z));
    }
    #endregion

    #region Private
    private float HeightAboveTerrain(Vector3 pPosition)
    {
        return pPosition.y - GetTerrainAltitudeUnder(pPosition);
    }

    /// <summary>Altitude en mètres au point Lambert-93 (x, y)</summary>
    private float HeightAt(double pX, double pY)
    {
        // Outside the limits rectangle the terrain is flat at 0; a point on its edge still counts
        // as inside.
        if (mMode == LimitsMode.Limits && mLimits is TerrainBoundaries lLimits && (pX < lLimits.MinX || pX > lLimits.MaxX || pY < lLimits.MinY || pY > lLimits.MaxY))
        {
            return 0f;
        }
        int lRows = mHeights.GetLength(0);
        int lCols = mHeights.GetLength(1);
        // Clamping extends the border values beyond the grid. Example: with origin x 700000 and
        // cell 25, x 700060 gives u = 2.4, so i0 = 2, i1 = 3 and the weight is 0.4.
        double lU = Math.Clamp((pX - mGridX) / mCellSize, 0, lCols - 1);
        double lV = Math.Clamp((pY - mGridY) / mCellSize, 0, lRows - 1);
        // i0 is capped at the second-to-last index so that i1 exists; u on the last column then
        // gives weight 1, and a single column gives i0 = i1 = 0.
        int i0 = Math.Min((int)lU, Math.Max(lCols - 2, 0));
        int j0 = Math.Min((int)lV, Math.Max(lRows - 2, 0));
        int i1 = Math.Min(i0 + 1, lCols - 1);
        int j1 = Math.Min(j0 + 1, lRows - 1);
        float lTu = (float)(lU - i0);
        return Mathf.Lerp(Mathf.Lerp(mHeights[j0, i0], mHeights[j0, i1], lTu), Mathf.Lerp(mHeights[j1, i0], mHeights[j1, i1], lTu), (float)(lV - j0));
    }
    #endregion
}
