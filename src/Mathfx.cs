using System;
using UnityEngine;

/// <summary>
/// Fonctions d'interpolation et de géométrie complémentaires de Mathf.
/// </summary>
public static class Mathfx
{
    #region Hermite
    /// <summary>
    /// Interpolation douce (ease in / ease out) entre start et end.
    /// </summary>
    public static float Hermite(float pStart, float pEnd, float pValue)
    {
        return Mathf.Lerp(pStart, pEnd, pValue * pValue * (3.0f - 2.0f * pValue));
    }

    /// <summary>
    /// Interpolation douce composante par composante.
    /// </summary>
    public static Vector3 Hermite(Vector3 pStart, Vector3 pEnd, float pValue)
    {
        return new Vector3(Hermite(pStart.x, pEnd.x, pValue), Hermite(pStart.y, pEnd.y, pValue), Hermite(pStart.z, pEnd.z, pValue));
    }
    #endregion

    #region Berp
    /// <summary>
    /// Interpolation avec rebond : dépasse la cible puis revient se stabiliser dessus.
    /// </summary>
    public static float Berp(float pStart, float pEnd, float pValue)
    {
        float lValue = Mathf.Clamp(pValue, 0f, 1f);
        lValue = ((float)Math.Sin(lValue * Math.PI * (0.2f + 2.5f * lValue * lValue * lValue)) * Mathf.Pow(1f - lValue, 2.2f) + lValue) * (1f + (1.2f * (1f - lValue)));
        return pStart + (pEnd - pStart) * lValue;
    }

    /// <summary>
    /// Interpolation avec rebond composante par composante.
    /// </summary>
    public static Vector2 Berp(Vector2 pStart, Vector2 pEnd, float pValue)
    {
        return new Vector2(Berp(pStart.x, pEnd.x, pValue), Berp(pStart.y, pEnd.y, pValue));
    }

    /// <summary>
    /// Interpolation avec rebond composante par composante.
    /// </summary>
    public static Vector3 Berp(Vector3 pStart, Vector3 pEnd, float pValue)
    {
        return new Vector3(Berp(pStart.x, pEnd.x, pValue), Berp(pStart.y, pEnd.y, pValue), Berp(pStart.z, pEnd.z, pValue));
    }
    #endregion

    #region Geometry
    /// <summary>
    /// Point de la polyligne pLine le plus proche de pPoint.
    /// </summary>
    /// <param name="pPoint">Point de référence</param>
    /// <param name="pLine">Sommets de la polyligne</param>
    /// <param name="pFrac">Position du point trouvé le long de la polyligne, en fraction de sa longueur totale (0 au début, 1 à la fin)</param>
    public static Vector3 GetNearestPoint(Vector3 pPoint, Vector3[] pLine, out float pFrac)
    {
        if (pLine == null || pLine.Length == 0)
        {
            throw new ArgumentException("The line must contain at least one point", nameof(pLine));
        }

        Vector3 lNearest = pLine[0];
        float lNearestSqrDist = (pPoint - lNearest).sqrMagnitude;
        float lNearestLength = 0f;
        float lTotalLength = 0f;

        for (int i = 1; i < pLine.Length; i++)
        {
            Vector3 lSegment = pLine[i] - pLine[i - 1];
            float lSegmentSqrLength = lSegment.sqrMagnitude;
            float lSegmentLength = Mathf.Sqrt(lSegmentSqrLength);

            // Projection du point sur le segment, bornée aux extrémités
            float lT = 0f;
            if (lSegmentSqrLength > 0f)
            {
                lT = Mathf.Clamp(Vector3.Dot(pPoint - pLine[i - 1], lSegment) / lSegmentSqrLength, 0f, 1f);
            }
            Vector3 lProjected = pLine[i - 1] + lSegment * lT;

            float lSqrDist = (pPoint - lProjected).sqrMagnitude;
            if (lSqrDist < lNearestSqrDist)
            {
                lNearest = lProjected;
                lNearestSqrDist = lSqrDist;
                lNearestLength = lTotalLength + lSegmentLength * lT;
            }
            lTotalLength += lSegmentLength;
        }

        pFrac = lTotalLength > 0f ? lNearestLength / lTotalLength : 0f;
        return lNearest;
    }
    #endregion
}
