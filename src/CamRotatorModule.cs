using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Module de rotation automatique de la caméra : quand personne ne touche la table et que la caméra
/// ne bouge plus depuis cIdleDelay secondes, elle tourne lentement autour du centre de la vue.
/// Pas de rotation pendant le suivi d'une cible (CameraManager appelle UpdateModule à chaque changement de mode).
/// </summary>
public class CamRotatorModule : BaseModule
{
    #region Consts
    /// <summary>Inactivité avant la rotation (s)</summary>
    private const float cIdleDelay = 60f;
    /// <summary>Vitesse de rotation (degrés par seconde)</summary>
    private const float cSpeed = 3f;
    /// <summary>Déplacement de la caméra (unités monde, degrés) en dessous duquel elle est immobile</summary>
    private const float cStill = 0.01f;
    #endregion

    #region Members
    private bool mRotationEnabled = true;
    private float mIdleTime;
    private Vector3 mLastPos;
    private Quaternion mLastRot;
    #endregion

    private void Update()
    {
        CameraManager lCamera = BaseApplication.GetInstance().CameraMgr;
        if (lCamera == null)
        {
            return;
        }
        Transform lTr = lCamera.transform;
        // The pose is compared with the previous frame, so creeping below 0.01 per frame counts as
        // still.
        bool lMoved = Vector3.Distance(lTr.position, mLastPos) > cStill || Quaternion.Angle(lTr.rotation, mLastRot) > cStill;
        // Any touch, or a disabled rotation, restarts the 60 s wait.
        if (!mRotationEnabled || lMoved || Input.touchCount > 0)
        {
            mIdleTime = 0f;
        }
        else
        {
            mIdleTime += Time.deltaTime;
        }
        if (mIdleTime >= cIdleDelay)
        {
            lCamera.RotateCamAround(cSpeed * Time.deltaTime);
        }
        // The pose is stored every frame, whether or not the camera rotated.
        mLastPos = lTr.position;
        mLastRot = lTr.rotation;
    }

    #region IModule
    public override IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        // Modules are set up after CameraMgr exists, so the current mode is read.
        UpdateModule();
        yield break;
    }

    /// <summary>Rotation permise sauf en suivi de cible</summary>
    public override void UpdateModule()
    {
        CameraManager lCamera = BaseApplication.GetInstance().CameraMgr;
        // With no camera yet, rotation stays allowed.
        mRotationEnabled = lCamera == null || lCamera.Mode != CamMode.FollowTarget;
        // Each mode change restarts the 60 s wait.
        mIdleTime = 0f;
    }
    #endregion
}
