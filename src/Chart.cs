using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Graphe du profil d'élévation d'une trace : des points dans le rectangle du graphe,
/// en x la distance parcourue, en y l'altitude entre son minimum et son maximum.
/// </summary>
public class Chart : MonoBehaviour
{
    #region Consts
    /// <summary>Nombre d'intervalles entre les points dessinés</summary>
    private const int cPointCount = 20;
    private const float cPointSize = 6f;
    #endregion

    #region Members
    /// <summary>Profil (TrackUtils.track)</summary>
    private Vector3[] mProfile;
    private float mMinAltitude, mMaxAltitude;
    #endregion

    /// <summary>Dessine le profil pTrack (TrackUtils.track) à la couleur principale du style</summary>
    public void SetProfile(Style pStyle, Vector3[] pTrack)
    {
        mProfile = pTrack;
        // Starting from the extremes lets the first point set both bounds.
        mMinAltitude = float.MaxValue;
        mMaxAltitude = float.MinValue;
        foreach (Vector3 lPoint in pTrack)
        {
            mMinAltitude = Mathf.Min(mMinAltitude, lPoint.y);
            mMaxAltitude = Mathf.Max(mMaxAltitude, lPoint.y);
        }
        // profil plat : au bas du graphe
        mMaxAltitude = Mathf.Max(mMaxAltitude, mMinAltitude + 1f);

        Color lColor = pStyle.GetColor(WelvavioFicheRandoStyle.mainColor);
        // The <= draws cPointCount + 1 points (21), both ends included.
        for (int i = 0; i <= cPointCount; i++)
        {
            RectTransform lPoint = new GameObject("Point" + i).AddComponent<RectTransform>();
            lPoint.SetParent(transform, false);
            lPoint.sizeDelta = new Vector2(cPointSize, cPointSize);
            // Positions use the rect size at the time of the call.
            lPoint.anchoredPosition = GetPointPositionOnCurve((float)i / cPointCount);
            lPoint.gameObject.AddComponent<Image>().color = lColor;
        }
    }

    /// <summary>Position du point de la courbe à la fraction pFrac du parcours, Vector2.zero si aucun</summary>
    /// <remarks>Par rapport au centre du graphe, comme la position d'un objet ancré en son centre</remarks>
    public Vector2 GetPointPositionOnCurve(float pFrac)
    {
        if (mProfile == null || pFrac < 0f || pFrac > 1f)
        {
            return Vector2.zero;
        }
        int lSegment = TrackUtils.GetSegment(mProfile, pFrac, out float lT);
        float lAltitude = Mathf.Lerp(mProfile[lSegment].y, mProfile[lSegment + 1].y, lT);
        Rect lRect = ((RectTransform)transform).rect;
        // With a 200-wide rect, xMin is -100 and pFrac 0.5 gives x 0. The minimum altitude sits at
        // yMin and the maximum at yMax.
        return new Vector2(lRect.xMin + lRect.width * pFrac, lRect.yMin + lRect.height * (lAltitude - mMinAltitude) / (mMaxAltitude - mMinAltitude));
    }
}
