using System;
using UnityEngine;

/// <summary>
/// Epingle (objet du monde de ce nom, d'abord sur la borne) : un doigt posé dans la vue de la carte près d'elle la déplace
/// sur le sol, la carte immobile, et levé la pose (OnPositionSet). Un doigt tenu par une autre épingle ne la prend pas.
/// </summary>
public class WelvavioDragAndDropPin : MonoBehaviour
{
    #region Consts
    private const float cPickRadius = 40f;
    #endregion

    #region Members
    private GameObject mPin;
    private int mFinger = -1;
    #endregion

    /// <summary>Appelé quand l'épingle est posée</summary>
    public Action<Vector3> OnPositionSet;

    /// <summary>Autorise le déplacement de l'épingle</summary>
    public bool Activate { get; set; } = true;

    public void SetWorldPosition(Vector3 pPosition)
    {
        mPin.transform.position = pPosition;
    }

    public void SetVisibilityOnMap(bool pVisible)
    {
        mPin.SetActive(pVisible);
    }

    #region Private methods
    private void Awake()
    {
        Vector3 lKiosk = BaseApplication.GetInstance().CoordSystem.GPSToWorld(Config.Other.TabCoord);
        mPin = new GameObject(name);
        // The pin starts on the ground under the kiosk: only x and z come from the GPS conversion,
        // and the height comes from the terrain.
        mPin.transform.position = new Vector3(lKiosk.x, BaseApplication.GetInstance().WorldMng.GetTerrainAltitudeUnder(lKiosk), lKiosk.z);
    }

    private void Update()
    {
        CameraManager lCamera = BaseApplication.GetInstance().CameraMgr;
        foreach (Touch lTouch in Input.touches)
        {
            // A touch is taken only as it begins, while no finger is held, dragging is allowed and
            // the pin is shown. It must also fall inside the map camera, within cPickRadius pixels
            // of the pin, on a finger no other pin holds.
            if (lTouch.phase == TouchPhase.Began && mFinger < 0 && Activate && mPin.activeSelf && lCamera.GetCamera().pixelRect.Contains(lTouch.position)
                && Vector2.Distance(lTouch.position, lCamera.GetCamera().WorldToScreenPoint(mPin.transform.position)) < cPickRadius
                && !Array.Exists(FindObjectsByType<WelvavioDragAndDropPin>(FindObjectsSortMode.None), p => p.mFinger == lTouch.fingerId))
            {
                mFinger = lTouch.fingerId;
                // Map gestures are switched off during the drag so the map stays still; they are
                // switched back on when the finger lifts.
                TouchManager.Instance.Deactivate();
            }
            else if (lTouch.fingerId != mFinger)
            {
                // This skips other fingers and touches that could not be taken; the held finger
                // goes on, and so does a freshly taken one.
                continue;
            }
            Vector3 lGround;
            // When the ray misses the terrain, the pin stays at its last point.
            if (BaseApplication.GetInstance().WorldMng.RaycastOnTerrain(lCamera.ScreenPointToRay(lTouch.position), out lGround))
            {
                mPin.transform.position = lGround;
            }
            if (lTouch.phase == TouchPhase.Ended || lTouch.phase == TouchPhase.Canceled)
            {
                mFinger = -1;
                TouchManager.Instance.Activate();
                // The final position is reported once, after the finger is released.
                OnPositionSet?.Invoke(mPin.transform.position);
            }
        }
    }

    private void OnDestroy()
    {
        // mPin is a separate root object rather than a child, so it would outlive this component
        // if it were not destroyed here.
        Destroy(mPin);
    }
    #endregion
}
