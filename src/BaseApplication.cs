using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base des applications : séquence de démarrage, accès aux managers et aux modules.
/// </summary>
public abstract class BaseApplication : MonoBehaviour
{
    #region Properties
    public MenuManager MenuMgr { get; set; }
    public Canvas MainCanvas { get; set; }
    public CameraManager CameraMgr { get; protected set; }
    public Displayer3D Disp3D { get; protected set; }
    public ICoordinatesSystem CoordSystem { get; protected set; }
    public WorldManager WorldMng { get; protected set; }
    public TouchManager TouchMng { get; protected set; }
    public RenderTexture renderTexture3D { get; protected set; }
    #endregion

    #region Static access
    public static BaseApplication GetInstance()
    {
        throw new NotImplementedException();
    }

    /// <summary>Module de type T s'il est actif</summary>
    public static bool GetModule<T>(out T pModule)
    {
        throw new NotImplementedException();
    }
    #endregion

    #region Start sequence
    /// <summary>Crée le canvas et le manager des menus</summary>
    protected virtual void InitApp()
    {
        throw new NotImplementedException();
    }

    /// <summary>Démarre la navigation</summary>
    protected virtual IEnumerator StartApp()
    {
        throw new NotImplementedException();
    }
    #endregion

    #region Switch
    /// <summary>Revient à l'application démarrée en premier</summary>
    public void SwitchApplication()
    {
        throw new NotImplementedException();
    }

    /// <summary>Redémarre l'application avec une autre configuration et un autre style</summary>
    public void SwitchApplication(string pConfigPath, string pStyleFile)
    {
        throw new NotImplementedException();
    }
    #endregion
}
