using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Base des applications : séquence de démarrage, accès aux managers et aux modules.
/// Le programme hôte crée ce composant (ou un dérivé) dans une scène vide.
/// </summary>
public class BaseApplication : MonoBehaviour
{
    #region Static members
    /// <summary>
    /// Each Awake overwrites this, so it points to the latest application.
    /// </summary>
    private static BaseApplication mInstance;
    /// <summary>
    /// These statics outlive Restart. They are set once, by the first application, so
    /// SwitchApplication() always returns to it.
    /// </summary>
    private static Type mFirstAppType;
    private static string mFirstConfigPath;
    /// <summary>
    /// This is read by the next Start, after Restart has set it.
    /// </summary>
    private static string mStyleFile;
    #endregion

    #region Members
    private readonly List<IModule> mModules = new List<IModule>();
    /// <summary>
    /// Everything listed here is destroyed by Restart.
    /// </summary>
    private readonly List<GameObject> mCreatedObjects = new List<GameObject>();
    #endregion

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
        return mInstance;
    }

    /// <summary>Module de type T s'il a été créé par la configuration</summary>
    public static bool GetModule<T>(out T pModule)
    {
        pModule = default(T);
        if (mInstance == null)
        {
            return false;
        }
        // The first module of type T, in creation order, is returned.
        foreach (IModule lModule in mInstance.mModules)
        {
            if (lModule is T lFound)
            {
                pModule = lFound;
                return true;
            }
        }
        return false;
    }
    #endregion

    #region Start sequence
    private void Awake()
    {
        mInstance = this;
        if (mFirstAppType == null)
        {
            mFirstAppType = GetType();
            // Reading Config.Root loads the default configuration if none is loaded, so a path is
            // normally recorded.
            mFirstConfigPath = Config.Root != null ? Config.CurrentPath : null;
        }
    }

    private IEnumerator Start()
    {
        CoroutineObject lCoroutine = CoroutineObject.GetInstance();

        // Monde (les objets de la carte s'y placent au chargement des données)
        CoordSystem = new CoordinatesSystem();
        WorldMng = CreateObject("World").AddComponent<WorldManager>();

        // Données et styles
        yield return lCoroutine.StartCoroutine(DataDownloader.Setup());
        string lStylesPath = Path.Combine(Application.streamingAssetsPath, "project_styles");
        // The folder is created first so that GetFiles does not throw when it is missing.
        Directory.CreateDirectory(lStylesPath);
        foreach (string lFile in Directory.GetFiles(lStylesPath))
        {
            Style.LoadStyleFromModule(lFile);
        }
        // The style file given at a switch is loaded after the project styles.
        if (!string.IsNullOrEmpty(mStyleFile))
        {
            Style.LoadStyleFromModule(Path.Combine(Application.dataPath, mStyleFile));
        }
        // Restart does not destroy the DataManager instance, so it is reset before each setup.
        DataManager.GetInstance().Reset();
        yield return lCoroutine.StartCoroutine(DataManager.GetInstance().Setup());

        // Caméra, interactions
        TouchMng = CreateObject("TouchManager").AddComponent<TouchManager>();
        Disp3D = new Displayer3D();
        // The texture takes the screen size at start.
        renderTexture3D = new RenderTexture(Screen.width, Screen.height, 24);
        CameraMgr = CreateObject("Camera").AddComponent<CameraManager>();
        CameraMgr.Setup(WorldMng);
        // Vue active : tout l'écran de la caméra (les applications dérivées la changent dans InitApp)
        CameraMgr.SetRectView(new Rect(0f, 0f, 1f, 1f));

        // Modules activés par la configuration
        JSONNode lModulesNode = Config.Root["modules"];
        for (int i = 0; i < lModulesNode.Count; i++)
        {
            // The key goes to Type.GetType, so it needs a full type name. Unknown names,
            // non-IModule types and false values are skipped silently.
            Type lType = Type.GetType(lModulesNode[i].Key);
            if (lType != null && typeof(IModule).IsAssignableFrom(lType) && lModulesNode[i].AsBool)
            {
                IModule lModule = (IModule)CreateObject(lType.Name).AddComponent(lType);
                mModules.Add(lModule);
                // Modules are set up one after another in configuration order, each waiting for
                // the previous one.
                yield return lCoroutine.StartCoroutine(lModule.Setup(Style.GetStyle(lType.Name), DataManager.GetInstance().GetAllNode(LanguageManager.CurrentLanguage), LanguageManager.CurrentLanguage));
            }
        }

        // InitApp runs after the modules and before the camera is placed, so a view it sets is
        // used for the centring.
        InitApp();
        // départ centré sur la borne dans la vue de l'application, à mi-hauteur permise (Setup pose la caméra à l'origine, au ras du terrain)
        CameraMgr.SetPos(CameraMgr.CenteringCoordsOn(CoordSystem.GPSToWorld(Config.Other.TabCoord), (CameraMgr.minAltitudeAboveTerrain + CameraMgr.maxAltitude) / 2f));
        // The canvas comes from InitApp, not from CreateObject, so it is added here so that
        // Restart destroys it.
        mCreatedObjects.Add(MainCanvas.gameObject);
        MenuMgr.Setup();
        yield return StartCoroutine(StartApp());
    }

    /// <summary>Crée le canvas et le manager des menus du template de la configuration</summary>
    protected virtual void InitApp()
    {
        // The prefab name is the template followed by "Menu". A missing prefab makes Instantiate
        // throw.
        GameObject lMenu = Instantiate(Resources.Load<GameObject>(Config.Other.Template + "Menu"));
        MainCanvas = lMenu.GetComponent<Canvas>();
        MenuMgr = lMenu.GetComponentInChildren<MenuManager>();
    }

    /// <summary>Démarre la navigation</summary>
    protected virtual IEnumerator StartApp()
    {
        MenuMgr.NavigateTo(MenuMgr.StartArbo);
        yield return null;
    }

    private GameObject CreateObject(string pName)
    {
        GameObject lGO = new GameObject(pName);
        mCreatedObjects.Add(lGO);
        return lGO;
    }
    #endregion

    #region Switch
    /// <summary>Revient à l'application démarrée en premier</summary>
    public void SwitchApplication()
    {
        Restart(mFirstAppType, mFirstConfigPath, null);
    }

    /// <summary>Redémarre en application principale avec une autre configuration et un autre style</summary>
    public void SwitchApplication(string pConfigPath, string pStyleFile)
    {
        Restart(typeof(BaseApplication), pConfigPath, pStyleFile);
    }

    private void Restart(Type pAppType, string pConfigPath, string pStyleFile)
    {
        // The configuration is changed before the new component is created, so the new component
        // reads it.
        Config.ChangeConfiguration(pConfigPath);
        mStyleFile = pStyleFile;
        foreach (GameObject lGO in mCreatedObjects)
        {
            Destroy(lGO);
        }
        // The render texture is not a GameObject, so it is destroyed separately.
        Destroy(renderTexture3D);
        Destroy(gameObject);
        // The old objects are only destroyed at the end of the frame. The new component's Awake
        // leaves the first application type unchanged.
        mInstance = (BaseApplication)new GameObject(pAppType.Name).AddComponent(pAppType);
    }
    #endregion
}
