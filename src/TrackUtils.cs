using UnityEngine;

/// <summary>
/// Calculs sur les points d'une trace (profil d'élévation).
/// </summary>
public class TrackUtils
{
    /// <summary>Points du profil : x = distance cumulée depuis le départ, y = altitude, en mètres réels</summary>
    public Vector3[] track { get; private set; }

    /// <param name="pPoints">Points de la trace dans le monde (Track.Points)</param>
    public TrackUtils(Vector3[] pPoints)
    {
        float lScale = BaseApplication.GetInstance().CoordSystem.Scale;
        track = new Vector3[pPoints.Length];
        float lDistance = 0f;
        for (int i = 0; i < pPoints.Length; i++)
        {
            if (i > 0)
            {
                lDistance += Vector3.Distance(pPoints[i - 1], pPoints[i]) / lScale;
            }
            track[i] = new Vector3(lDistance, pPoints[i].y / lScale, 0f);
        }
    }

    /// <summary>
    /// Segment [i, i + 1] du profil pTrack où se trouve la fraction pFrac (bornée à 0..1) de sa longueur,
    /// pT la fraction de ce segment.
    /// </summary>
    public static int GetSegment(Vector3[] pTrack, float pFrac, out float pT)
    {
        float lDistance = Mathf.Clamp01(pFrac) * pTrack[pTrack.Length - 1].x;
        int i = 0;
        while (i < pTrack.Length - 2 && pTrack[i + 1].x < lDistance)
        {
            i++;
        }
        pT = (lDistance - pTrack[i].x) / (pTrack[i + 1].x - pTrack[i].x);
        return i;
    }
}
