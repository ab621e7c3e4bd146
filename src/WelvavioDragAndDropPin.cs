using System;
using UnityEngine;

/// <summary>
/// Epingle à déplacer sur la carte pour choisir un point : un objet du monde (du nom de ce composant), posé au départ sur
/// la borne ; un doigt posé dans la vue de la carte à moins de cPickRadius pixels de l'épingle la déplace sur le sol (la carte
/// ne bouge pas) et, levé, la pose (OnPositionSet).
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
        Pin().transform.position = pPosition;
    }

    public void SetVisibilityOnMap(bool pVisible)
    {
        Pin().SetActive(pVisible);
    }

    #region Private methods
    private GameObject Pin()
    {
        if (mPin == null)
        {
            BaseApplication lApp = BaseApplication.GetInstance();
            Vector3 lKiosk = lApp.CoordSystem.GPSToWorld(Config.Other.TabCoord);
            lKiosk.y = lApp.WorldMng.GetTerrainAltitudeUnder(lKiosk);
            mPin = new GameObject(name);
            mPin.transform.position = lKiosk;
        }
        return mPin;
    }

    private void Update()
    {
        CameraManager lCamera = BaseApplication.GetInstance().CameraMgr;
        GameObject lPin = Pin();
        foreach (Touch lTouch in Input.touches)
        {
            if (lTouch.phase == TouchPhase.Began && mFinger < 0 && Activate && lPin.activeSelf && lCamera.GetCamera().pixelRect.Contains(lTouch.position)
                && Vector2.Distance(lTouch.position, lCamera.GetCamera().WorldToScreenPoint(lPin.transform.position)) < cPickRadius)
            {
                mFinger = lTouch.fingerId;
                TouchManager.Instance.Deactivate();
            }
            else if (lTouch.fingerId != mFinger)
            {
                continue;
            }
            Vector3 lGround;
            if (BaseApplication.GetInstance().WorldMng.RaycastOnTerrain(lCamera.ScreenPointToRay(lTouch.position), out lGround))
            {
                lPin.transform.position = lGround;
            }
            if (lTouch.phase == TouchPhase.Ended)
            {
                mFinger = -1;
                TouchManager.Instance.Activate();
                OnPositionSet?.Invoke(lPin.transform.position);
            }
        }
    }

    private void OnDestroy()
    {
        if (mPin != null)
        {
            Destroy(mPin);
        }
    }
    #endregion
}
