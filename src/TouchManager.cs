using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gestion des interactions tactiles sur la carte : chaque image, les gestes lus dans Input
/// (glisser à un doigt projeté sur le sol, pincement à deux doigts, déplacement du centre des doigts)
/// que CameraManager applique ; un tap ouvre la donnée de l'objet cliquable le plus proche du point touché.
/// </summary>
public class TouchManager : MonoBehaviour
{
    #region Consts
    /// <summary>Durée maximale d'un tap (s)</summary>
    private const float cTapMaxDuration = 0.5f;
    /// <summary>Déplacement maximal du doigt pendant un tap (pixels)</summary>
    private const float cTapMaxMove = 10f;
    /// <summary>Rayon de sélection autour du rayon touché (mètres)</summary>
    private const float cSelectRadius = 100f;
    #endregion

    #region Members
    private bool mActive = true;
    /// <summary>Doigts posés : instant et position du début</summary>
    private readonly Dictionary<int, KeyValuePair<float, Vector2>> mStarts = new Dictionary<int, KeyValuePair<float, Vector2>>();
    /// <summary>Doigts posés hors de la vue de la caméra (sur l'interface) : ni geste ni tap</summary>
    private readonly HashSet<int> mOutside = new HashSet<int>();
    #endregion

    #region Properties
    public static TouchManager Instance { get; private set; }

    /// <summary>Déplacement à l'écran du centre des doigts (pixels)</summary>
    public Vector2 touchesCentroidDeltaPos { get; private set; }
    /// <summary>Déplacement sur le sol du point sous le doigt (unités monde)</summary>
    public Vector3 projectedDeltaPos { get; private set; }
    /// <summary>Variation de l'écartement des doigts (pixels, positif quand ils s'écartent)</summary>
    public float grabDeltaRadius { get; private set; }
    /// <summary>Point du sol sous le centre des doigts pendant un pincement</summary>
    public Vector3 zoomTargetPos { get; private set; }
    #endregion

    private void Awake()
    {
        Instance = this;
    }

    public void Activate()
    {
        mActive = true;
    }

    /// <summary>Plus de gestes ni de taps jusqu'à Activate</summary>
    public void Deactivate()
    {
        mActive = false;
        ResetValues();
    }

    private void Update()
    {
        ResetValues();
        BaseApplication lApp = BaseApplication.GetInstance();
        if (!mActive || Input.touchCount == 0 || lApp == null || lApp.WorldMng == null || lApp.CameraMgr == null || lApp.CameraMgr.GetCamera() == null)
        {
            mStarts.Clear();
            mOutside.Clear();
            return;
        }
        Rect lView = lApp.CameraMgr.GetCamera().pixelRect;
        List<Touch> lTouches = new List<Touch>();
        foreach (Touch lTouch in Input.touches)
        {
            if (lTouch.phase == TouchPhase.Began && !lView.Contains(lTouch.position))
            {
                mOutside.Add(lTouch.fingerId);
            }
            else if (lTouch.phase == TouchPhase.Began)
            {
                mOutside.Remove(lTouch.fingerId);
            }
            if (!mOutside.Contains(lTouch.fingerId))
            {
                lTouches.Add(lTouch);
            }
        }
        int lCount = lTouches.Count;
        if (lCount == 0)
        {
            return;
        }

        // Centre et écartement des doigts, maintenant et à l'image précédente
        Vector2 lCentroid = Vector2.zero, lLastCentroid = Vector2.zero;
        foreach (Touch lTouch in lTouches)
        {
            lCentroid += lTouch.position * (1f / lCount);
            lLastCentroid += (lTouch.position - lTouch.deltaPosition) * (1f / lCount);
        }
        touchesCentroidDeltaPos = lCentroid - lLastCentroid;

        if (lCount == 1 && lTouches[0].deltaPosition != Vector2.zero)
        {
            // Le point du sol saisi reste sous le doigt : plan horizontal à sa hauteur
            Vector3 lGrabbed, lNow;
            if (Ground(lTouches[0].position - lTouches[0].deltaPosition, null, out lGrabbed) && Ground(lTouches[0].position, lGrabbed.y, out lNow))
            {
                projectedDeltaPos = lNow - lGrabbed;
            }
        }
        else if (lCount > 1)
        {
            float lRadius = 0f, lLastRadius = 0f;
            foreach (Touch lTouch in lTouches)
            {
                lRadius += Vector2.Distance(lTouch.position, lCentroid) / lCount;
                lLastRadius += Vector2.Distance(lTouch.position - lTouch.deltaPosition, lLastCentroid) / lCount;
            }
            Vector3 lTarget;
            if (Ground(lCentroid, null, out lTarget))
            {
                grabDeltaRadius = lRadius - lLastRadius;
                zoomTargetPos = lTarget;
            }
        }

        foreach (Touch lTouch in lTouches)
        {
            DetectTap(lTouch);
        }
    }

    private void ResetValues()
    {
        touchesCentroidDeltaPos = Vector2.zero;
        projectedDeltaPos = Vector3.zero;
        grabDeltaRadius = 0f;
        zoomTargetPos = Vector3.zero;
    }

    /// <summary>Point du sol sous le point de l'écran : le terrain, ou le plan horizontal de hauteur pHeight s'il est donné</summary>
    private bool Ground(Vector2 pScreenPos, float? pHeight, out Vector3 pPoint)
    {
        BaseApplication lApp = BaseApplication.GetInstance();
        Ray lRay = lApp.CameraMgr.ScreenPointToRay(pScreenPos);
        if (!pHeight.HasValue)
        {
            return lApp.WorldMng.RaycastOnTerrain(lRay, out pPoint);
        }
        float lDist;
        bool lHit = new Plane(Vector3.up, new Vector3(0f, pHeight.Value, 0f)).Raycast(lRay, out lDist);
        pPoint = lRay.GetPoint(lDist);
        return lHit;
    }

    #region Tap
    private void DetectTap(Touch pTouch)
    {
        if (pTouch.phase == TouchPhase.Began)
        {
            mStarts[pTouch.fingerId] = new KeyValuePair<float, Vector2>(Time.time, pTouch.position);
        }
        KeyValuePair<float, Vector2> lStart;
        if (!mStarts.TryGetValue(pTouch.fingerId, out lStart))
        {
            return;
        }
        if (Vector2.Distance(pTouch.position, lStart.Value) > cTapMaxMove || Time.time - lStart.Key > cTapMaxDuration)
        {
            mStarts.Remove(pTouch.fingerId);
        }
        else if (pTouch.phase == TouchPhase.Ended)
        {
            mStarts.Remove(pTouch.fingerId);
            Tap(pTouch.position);
        }
    }

    /// <summary>
    /// Ouvre la donnée de l'objet cliquable le plus proche du rayon touché jusqu'au terrain
    /// (le point du terrain touché, ou le sommet que le rayon frôle)
    /// </summary>
    private void Tap(Vector2 pScreenPos)
    {
        BaseApplication lApp = BaseApplication.GetInstance();
        Ray lRay = lApp.CameraMgr.ScreenPointToRay(pScreenPos);
        Vector3 lHit;
        if (!Ground(pScreenPos, null, out lHit))
        {
            return;
        }
        float lLength = Vector3.Distance(lRay.origin, lHit);
        PritetroSelectable lNearest = null;
        float lRadius = cSelectRadius * lApp.CoordSystem.Scale;
        float lNearestRank = 2 * lRadius;
        foreach (PritetroSelectable lSelectable in FindObjectsByType<PritetroSelectable>(FindObjectsSortMode.None))
        {
            // une trace : son point le plus proche du point touché ; sous le rayon, elle passe après les points (posés dessus)
            Vector3 lPos = lSelectable.mapObj is Track lTrack ? Mathfx.GetNearestPoint(lHit, lTrack.Points, out _) : lSelectable.transform.position;
            float lDist = Vector3.Distance(lPos, lRay.GetPoint(Mathf.Clamp(Vector3.Dot(lPos - lRay.origin, lRay.direction), 0f, lLength)));
            float lRank = lSelectable.mapObj is Track ? lDist + lRadius : lDist;
            if (lSelectable.isClickable && lSelectable.mapObj != null && lSelectable.mapObj.Data != null && lDist <= lRadius && lRank <= lNearestRank)
            {
                lNearest = lSelectable;
                lNearestRank = lRank;
            }
        }
        if (lNearest != null && lApp.MenuMgr != null)
        {
            lApp.MenuMgr.NavigateTo(lNearest.mapObj.Data.Url);
        }
    }
    #endregion
}
