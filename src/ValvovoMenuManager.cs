using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Vertical menu manager: each URL maps to a State, each State to a fixed layout of the screen
/// zones, and the map flag decides between the map and no-map navigation states.
/// </summary>
public class ValvovoMenuManager : MenuManager
{
    #region RENSEIGNEMENTS
    public const string cStartArbo = "/";
    public const string cStartNavigation = "home";
    public const string cOfficeNav = "home_office";
    /// <summary>
    /// Target of the start button. It becomes MenuChoice only when the office node exists;
    /// otherwise NavigateTo redirects it to "/home".
    /// </summary>
    public const string cStartClickURL = "/menu_choice";
    
    /// <summary> Durée pour les animations de changement de dimension/position du menu </summary>
    public const float cAnimDuration = .3f;

    /// <summary>
    /// Kept across navigations. It is reset to false only on Screensaver (after its animations) and
    /// when a VtkMenuList template is entered.
    /// </summary>
    private bool displayMap = false;  //Indique si la map est affichée ou non dans ce menu

    private RectTransform MenuZone = null; //Zone où sont affichés les menus
    private RectTransform WeatherZone = null; // fond de la zone météo
    private RectTransform TimeAndInfoZone = null; //Fond du bouton infos
    private RectTransform Logo = null; //Zone du logo
    private RectTransform BackButton = null; //Zone du bouton retour
    private RectTransform StartButton = null; //Zone du bouton lancer
    private RectTransform BackgroundImageMask = null; // Zone de l'image de fond
    private RawImage BackgroundImage; //Image de fond

    private Text mDateText;

    /// <summary>
    /// Set before the navigation coroutine starts and cleared at its end. Calls arriving in between
    /// are dropped, not queued.
    /// </summary>
    private bool mIsNavigating;
    /// <summary>Une navigation est en cours (les clics de navigation sont ignorés)</summary>
    public bool IsNavigating { get { return mIsNavigating; } }
    public IMenu<InfosEnum, InfosEnum> currentMenu;
    /// <summary>
    /// Computed once in Setup, so office nodes added to the data tree later are not seen.
    /// </summary>
    private bool mOfficeAndDepartementActive;
    /// <summary>
    /// Starts at the zero vector, so the first Update refits the background whenever the mask
    /// already has a size.
    /// </summary>
    private Vector2 previousSize;

    /// <summary>Vecteur de dimensions lors de l'affichage d'une carte</summary>
    public static Vector2 sizeWithMap = new Vector2(1f, 1f);
    /// <summary>Vecteur de dimensions sans affichage de la carte</summary>
    public static Vector2 sizeWithoutMap = new Vector2(2f, 2f);
    /// <summary>Vecteur de dimension du menu</summary>
    public Vector2 CurrentSize { get { return displayMap ? sizeWithMap : sizeWithoutMap; } }

    /// <summary> État d'affichage actuel du menu</summary>
    public State CurrentState { get; private set; }
    public enum State
    {
        /// <summary>
        /// Initial value of CurrentState before the first navigation; SwitchStateAnimations
        /// produces no movement for it.
        /// </summary>
        None,
        /// <summary> Etat de veille / Ecran de démarrage  </summary>
        Screensaver,
        /// <summary>
        /// Reached only through cStartClickURL while the office node exists.
        /// </summary>
        MenuChoice,
        /// <summary> Etat d'affichage de niveau 1 de navigation  </summary>
        Promote,
        /// <summary> Etat d'affichage de navigation sans carte  </summary>
        Navigation,
        /// <summary>
        /// List or service sheet shown without the map. It uses the same layout as Navigation but
        /// counts as a different state when the map is toggled.
        /// </summary>
        NavigationDataResult,
        /// <summary> Etat d'affichage de navigation avec carte  </summary>
        NavigationWithMap
    }
    #endregion

    #region MENU
    /// <summary>Initialisation</summary>
    public override void Setup()
    {
        // Child names must match the hierarchy. Find returns null for a missing child, and the
        // listener and style setup below then throw.
        MenuZone = transform.Find("MenuZone") as RectTransform;
        WeatherZone = transform.Find("WeatherZone") as RectTransform;
        TimeAndInfoZone = transform.Find("TimeAndInfoZone") as RectTransform;
        Logo = transform.Find("Logo") as RectTransform;

        BackButton = transform.Find("BackButton") as RectTransform;

        StartButton = transform.Find("StartButton") as RectTransform;
        BackgroundImageMask = transform.Find("BackgroundImageMask") as RectTransform;
        // BackgroundImageMask is dereferenced at once, so it must exist.
        BackgroundImage = BackgroundImageMask.GetComponentInChildren<RawImage>();

        mDateText = transform.Find("TimeAndInfoZone/Text").GetComponent<Text>();
        Style.ApplyOnText("OfficeTxt", mDateText);

        InitClicks();
        SetStyles();

        mOfficeAndDepartementActive = DataManager.GetInstance().GetNode(cOfficeNav) != null;
    }

    /// <summary>Initialisation des évenements d'appui sur les objets du menu</summary>
    void InitClicks()
    {
        WeatherZone.GetComponent<Button>().onClick.AddListener(OnWeatherClick);

        TimeAndInfoZone.GetComponent<Button>().onClick.AddListener(OnTimeAndInfoZoneClick);

        // GetComponentInChildren also searches Logo itself, so the button may sit on Logo or on a
        // descendant.
        Logo.GetComponentInChildren<Button>().onClick.AddListener(OnLogoClick);

        BackButton.GetComponent<Button>().onClick.AddListener(OnBackButtonClick);

        StartButton.GetComponent<Button>().onClick.AddListener(OnStartClick);
    }

    /// <summary>
    /// Navigate to the URL()
    /// </summary>
    /// <param name="url">Cible de navigation</param>
    public override void NavigateTo(string url)
    {
        // While the camera is flying, aligning with a track or not yet aligned, the request is
        // discarded, not deferred.
        if (BaseApplication.GetInstance().CameraMgr.Mode == CamMode.GoTo || BaseApplication.GetInstance().CameraMgr.Mode == CamMode.AlignWithTrack || !BaseApplication.GetInstance().CameraMgr.alignmentCompleted)
        {
            // alignment with track or goto
            return;
        }

        Debug.Log("Navigate to : " + url);

        // The same URL is normally ignored, except from a home root. That exception lets the back
        // button re-enter "/home" to switch into Promote.
        if (url != CurrentUrl || CurrentUrl == "/home_office" || CurrentUrl == "/home")
        {
            if (!mIsNavigating)
            {
                // The recursive call cannot loop, because "/home" differs from cStartClickURL.
                if (url == cStartClickURL && !mOfficeAndDepartementActive)
                {
                    // navigate to the main, departement
                    NavigateTo("/home");
                    return;
                }

                // Checked after the cStartClickURL test; a null or empty URL means the root.
                if (string.IsNullOrEmpty(url))
                {
                    url = cStartArbo;
                }

                // StartCoroutine runs the body synchronously up to the first yield. Setting the
                // flag first rejects calls re-entering during that part.
                mIsNavigating = true;
                StartCoroutine(Navigating(url));
            }
        }
    }

    /// <summary>Une fois le nouvel état attribué, génère les animations relatives au changement d'affichage</summary>
    IEnumerator Navigating(string url)
    {
        // Every accepted request is counted once before the state changes; a redirected start
        // click counts as "/home".
        StatisticModule lStatModule;
        if (BaseApplication.GetModule(out lStatModule))
        {
            lStatModule.RegisterConsultation(url);
        }

        //Récupération de l'état avant changement
        State previousState = CurrentState;

        //Application du changement d'état
        SetCurrentState(url);

        // center camera on POI
        if (CurrentState == State.Screensaver || CurrentState == State.MenuChoice)
        {
            YouAreHerePOI lYouArHere;
            if (BaseApplication.GetModule(out lYouArHere))
            {
                CameraManager lCamera = BaseApplication.GetInstance().CameraMgr;
                // Midpoint between the lowest and highest camera altitude, e.g. min 100 and max
                // 900 give 100 + 800 / 2 = 500.
                float lAltitude = lCamera.minAltitudeAboveTerrain + (lCamera.maxAltitude - lCamera.minAltitudeAboveTerrain) / 2.0f;
                Vector3 lCenteredCoord = lCamera.CenteringCoordsOn(lYouArHere.WorldCoordinates, lAltitude);
                lCamera.GoTo(lCenteredCoord, true, CamMode.Basic, true);
            }
        }

        //Modifications simultanées de taille/position + Changements de menus
        UIAnim_Group anims = new UIAnim_Group();
        // Layout movement and the menu close/open sequence run in parallel as one group.
        anims.AddAnimation(SwitchStateAnimations(previousState));
        anims.AddAnimation(ManageMenu(url));

        // CurrentUrl still holds the previous URL until here. SetCurrentState relies on that for
        // its Promote check.
        yield return anims.DoAnimation();

        CurrentUrl = url;

        // Saved list pages are reset for the URL just reached.
        VtkMenuList.ResetSavePage(CurrentUrl);
        VtkFicheList.ResetSavePage(CurrentUrl);

        if (CurrentState == State.Screensaver)
        {
            displayMap = false;
        }

        mIsNavigating = false;

        // Frees assets of the closed menu. The returned operation is not awaited.
        Resources.UnloadUnusedAssets();
    } 

    #endregion

    /// <summary>
    /// A null node is ignored.
    /// </summary>
    public static void CenteringCamera(DataNode lNode)
    {
        if (lNode != null)
        {
            CameraManager lCamera = BaseApplication.GetInstance().CameraMgr;
            Vector3 lCenteredPoi = lCamera.CenteringCoordsOn(GetPointsCamera(lNode));
            lCamera.GoTo(lCenteredPoi, true, CamMode.Basic);
        }
    }

    /// <summary>Sans point de vue dans la configuration, la caméra centre les points de la donnée et de ses enfants (un point seul : à la distance de point de vue)</summary>
    protected override void CenterCameraOn(DataNode pNode)
    {
        POVModule lPOV;
        // Short-circuit: the point list is built only when no point of view is configured for the
        // URL. A single point uses the base behaviour, several points are all framed.
        if ((BaseApplication.GetModule(out lPOV) && lPOV.GetPosForURL(pNode.Url, out _)) || GetPointsCamera(pNode).Count == 1)
        {
            base.CenterCameraOn(pNode);
        }
        else
        {
            CenteringCamera(pNode);
        }
    }

    /// <summary>
    /// Depth-first collection: the node's own points come first, then each child's in order. A
    /// track adds all its points. Duplicates are kept, and a node without map object or children
    /// adds nothing.
    /// </summary>
    public static List<Vector3> GetPointsCamera(DataNode node)
    {
        List<Vector3> lList = new List<Vector3>();
        if (node.MapObject != null)
        {
            if (node.MapObject is Track)
            {
                lList.AddRange((node.MapObject as Track).Points);
            }
            else
            {
                lList.Add(node.MapObject.WorldCoordinates);
            }
        }

        for (int i = 0; i < node.Children.Count; i++)
        {
            lList.AddRange(GetPointsCamera(node.Children[i]));
        }
        return lList;
    }

    #region UI_ACTION

    /// <summary>
    /// The new menu is created immediately but becomes currentMenu only after the old one has
    /// finished closing.
    /// </summary>
    UIAnimation ManageMenu(string url)
    {
        //Group d'anims
        UIAnim_Sequence mSeqAnims = new UIAnim_Sequence();
        //close menu
        if (currentMenu != null)
        {
            // Runs immediately, not as part of the sequence, so the old data leaves the map before
            // its menu closes.
            ShowOnMap(currentMenu.CurrentData, false);
            mSeqAnims.AddAnimation(new UIAnim_CallCoroutine(currentMenu.OnClose()));
            mSeqAnims.AddAnimation(new UIAnim_CallAction(() => { currentMenu = null; }));
        }

        DataNode lCurrentNode = DataManager.GetInstance().GetNode(url);

        if (lCurrentNode != null)
        {
            string lTemplate = lCurrentNode.Behaviour.MainTemplate;
            // In Promote the node's own template is replaced.
            if(CurrentState == State.Promote)
            {
                lTemplate = "VtkPromoteMenu";
            }

            IMenu<InfosEnum, InfosEnum> lNewMenu = CreateMenu(lCurrentNode, MenuZone, lTemplate, "default");
            if (lNewMenu != null)
            {
                // Called at creation time. ShowOnMap for the new node is deferred until the old
                // menu is gone.
                KeepOnMap(lCurrentNode);
                mSeqAnims.AddAnimation(new UIAnim_CallAction(() => { currentMenu = lNewMenu; ShowOnMap(lCurrentNode, true); }));
                mSeqAnims.AddAnimation(new UIAnim_CallCoroutine(lNewMenu.OnOpen()));
            }
            else
            {
                Debug.LogError("Can't instantiate : " + lCurrentNode.Name + " : " + lCurrentNode.Behaviour.MainTemplate);
            }
        }

        //Menu de 1er choix
        if (CurrentState == State.MenuChoice)
        {
            // lCurrentNode may be null here. If it exists, a menu was already queued above, and
            // this choice menu then ends up as currentMenu.
            IMenu<InfosEnum, InfosEnum> lMenuChoice = CreateMenu(lCurrentNode, MenuZone, "VtkMenuChoice", "default");
            if (lMenuChoice != null)
            {
                mSeqAnims.AddAnimation(new UIAnim_CallAction(() => { currentMenu = lMenuChoice; }));
                mSeqAnims.AddAnimation(new UIAnim_CallCoroutine(lMenuChoice.OnOpen()));
            }
            else
            {
                Debug.LogError("Can't instantiate : " + url + " : VtkMenuChoice");
            }
        }

        return mSeqAnims;
    }

    /// <summary>Méthode appelée au chargement d'un nouveau menu, définit l'état du menu</summary>
    void SetCurrentState(string url)
    {
        DataNode lNextDest = DataManager.GetInstance().GetNode(url);
        // An unknown URL leaves the template empty and falls through to the map-flag rule.
        string template = "";
        if (lNextDest != null)
        {
            template = lNextDest.Behaviour.MainTemplate;
        }

        // display first level with branch "highlight" only if we are at the route or office node.
        if (url == "/home" || url == "/home_office")
        {
            // CurrentUrl is still the page being left. "/home" splits into ["", "home"] (length
            // 2), while "/home/a" gives 3, so Promote is entered only from a top-level page.
            // Entering home while already in Promote skips this and shows normal navigation.
            if (CurrentState != State.Promote && CurrentUrl.Split('/').Length <= 2)
            {
                List<DataNode> childNodes = DataManager.GetInstance().GetNodeAndChildren(url);
                for (int i = 0; i < childNodes.Count; i++)
                {
                    // The highlight module is checked for null before its "menu" entry is read.
                    // One flagged node is enough.
                    if (childNodes[i].Behaviour.ModulesNode["highlight"] != null && childNodes[i].Behaviour.ModulesNode["highlight"]["menu"].AsBool)
                    {
                        CurrentState = State.Promote;
                        return;
                    }
                }
            }
        }

        if(url == StartArbo)
        {
            CurrentState = State.Screensaver;
            return;
        }
        else if (url == cStartClickURL && mOfficeAndDepartementActive)
        {
            CurrentState = State.MenuChoice;
            return;
        }

        // Always shown with the map, whatever displayMap holds; the flag itself is left unchanged.
        if (template == "VtkFicheRando")
        {
            CurrentState = State.NavigationWithMap;
            return;
        }
        else if (template == "VtkFicheList" || template == "VtkFicheService")
        {
            // List and service sheets follow the current map flag.
            if(!displayMap)
            {
                CurrentState = State.NavigationDataResult;
                return;
            }
            else
            {
                CurrentState = State.NavigationWithMap;
                return;
            }
        }
        // Entering a menu list turns the map off for later pages too.
        if (template == "VtkMenuList")
        {
            displayMap = false;
        }

        if (displayMap)
        {
            CurrentState = State.NavigationWithMap;
        }
        else
        {
            CurrentState = State.Navigation;
        }
    }

    /// <summary>Génération des animations de mouvement relatives à l'état d'affichage</summary>
    UIAnimation SwitchStateAnimations(State previous)
    {
        // All zones move together over cAnimDuration. The background mask height goes 1920
        // (Screensaver), 980 (MenuChoice), 880 (Promote), 360 (Navigation), 0 (with map) as the
        // menu zone grows.
        UIAnim_Group anims = new UIAnim_Group();
        switch (CurrentState)
        {
            case State.Screensaver:
                //changement zone menu
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, MenuZone, new Vector2(0, 0), InterpolationType.Lerp, 0f, false, true));

                //déplacement du logo
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, Logo, new Vector3(0, -810, 0), InterpolationType.Lerp));

                //déplacement de la zone info
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, TimeAndInfoZone, new Vector3(0, -390, 0), InterpolationType.Lerp));
                //redimensionner de la zone gps
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, TimeAndInfoZone, new Vector2(600, 240), InterpolationType.Lerp, 0f, true, true));

                //déplacement de la zone météo
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, WeatherZone, new Vector3(0, 0, 0), InterpolationType.Lerp));
                //redimension zone météo
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, WeatherZone, new Vector2(360, 160), InterpolationType.Lerp, 0f, true, true));

                //Fade boutton départ
                anims.AddAnimation(new UIAnim_ChangeAlphaGroup(cAnimDuration, StartButton, 1));

                //déplacement de l'image de fond
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, BackgroundImageMask, new Vector2(1080, 1920), InterpolationType.Lerp, 0f, true, true));

                //Déplacement de la leiste du bouton retour
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, BackButton, new Vector3(0, -100, 0), InterpolationType.Lerp));

                break;
            case State.MenuChoice:
                //changement zone menu
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, MenuZone, new Vector2(0, 980), InterpolationType.Lerp, 0f, false, true));

                //déplacement du logo
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, Logo, new Vector3(0, -810, 0), InterpolationType.Lerp));

                //déplacement de la zone info
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, TimeAndInfoZone, new Vector3(0, 0, 0), InterpolationType.Lerp));
                //redimensionner de la zone gps
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, TimeAndInfoZone, new Vector2(600, 240), InterpolationType.Lerp, 0f, true, true));

                //déplacement de la zone météo
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, WeatherZone, new Vector3(0, 0, 0), InterpolationType.Lerp));
                //redimension zone météo
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, WeatherZone, new Vector2(360, 160), InterpolationType.Lerp, 0f, true, true));
                
                //Fade boutton départ
                anims.AddAnimation(new UIAnim_ChangeAlphaGroup(cAnimDuration, StartButton, 0));

                //déplacement de l'image de fond
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, BackgroundImageMask, new Vector2(1080, 980), InterpolationType.Lerp, 0f, true, true));

                //Déplacement de la leiste du bouton retour
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, BackButton, new Vector3(0, -100, 0), InterpolationType.Lerp));
                break;
            case State.Promote:
                //changement zone menu
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, MenuZone, new Vector2(0, 1080), InterpolationType.Lerp, 0f, false, true));

                //déplacement du logo
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, Logo, new Vector3(0, -710, 0), InterpolationType.Lerp));

                //déplacement de la zone info
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, TimeAndInfoZone, new Vector3(0, 0, 0), InterpolationType.Lerp));
                //redimensionner de la zone gps
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, TimeAndInfoZone, new Vector2(600, 240), InterpolationType.Lerp, 0f, true, true));

                //déplacement de la zone météo
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, WeatherZone, new Vector3(0, 0, 0), InterpolationType.Lerp));
                //redimension zone météo
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, WeatherZone, new Vector2(360, 160), InterpolationType.Lerp, 0f, true, true));

                //Fade boutton départ
                anims.AddAnimation(new UIAnim_ChangeAlphaGroup(cAnimDuration, StartButton, 0));

                //déplacement de l'image de fond
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, BackgroundImageMask, new Vector2(1080, 880), InterpolationType.Lerp, 0f, true, true));

                //Déplacement de la leiste du bouton retour
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, BackButton, new Vector3(0, 30, 0), InterpolationType.Lerp));
                break;
            case State.NavigationWithMap:
                //changement zone menu
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, MenuZone, new Vector2(0, 980), InterpolationType.Lerp, 0f, false, true));

                //déplacement du logo
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, Logo, new Vector3(0, -810, 0), InterpolationType.Lerp));

                //deplacement de la zone info
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, TimeAndInfoZone, new Vector3(0, 0, 0), InterpolationType.Lerp));
                //redimensionner de la zone gps
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, TimeAndInfoZone, new Vector2(200, 80), InterpolationType.Lerp, 0f, true, true));

                //déplacement de la zone météo
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, WeatherZone, new Vector3(0, 0, 0), InterpolationType.Lerp));
                //redimension zone météo
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, WeatherZone, new Vector2(180, 80), InterpolationType.Lerp, 0f, true, true));

                //Fade boutton départ
                anims.AddAnimation(new UIAnim_ChangeAlphaGroup(cAnimDuration, StartButton, 0));

                //déplacement de l'image de fond
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, BackgroundImageMask, new Vector2(1080, 0), InterpolationType.Lerp, 0f, true, true));

                //Déplacement de la leiste du bouton retour
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, BackButton, new Vector3(0, 30, 0), InterpolationType.Lerp));

                break;
            case State.Navigation:
            case State.NavigationDataResult:
                //changement zone menu
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, MenuZone, new Vector2(0, 1560), InterpolationType.Lerp, 0f, false, true));

                //déplacement du logo
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, Logo, new Vector3(0, -230, 0), InterpolationType.Lerp));

                //déplacement de la zone info
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, TimeAndInfoZone, new Vector3(0, 0, 0), InterpolationType.Lerp));
                //redimensionner de la zone gps
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, TimeAndInfoZone, new Vector2(600, 240), InterpolationType.Lerp, 0f, true, true));

                //déplacement de la zone météo
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, WeatherZone, new Vector3(0, 0, 0), InterpolationType.Lerp));
                //redimension zone météo
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, WeatherZone, new Vector2(360, 160), InterpolationType.Lerp, 0f, true, true));

                //Fade boutton départ
                anims.AddAnimation(new UIAnim_ChangeAlphaGroup(cAnimDuration, StartButton, 0));

                //déplacement de l'image de fond
                anims.AddAnimation(new UIAnim_ChangeSize(cAnimDuration, BackgroundImageMask, new Vector2(1080, 360), InterpolationType.Lerp, 0f, true, true));

                //Déplacement de la leiste du bouton retour
                anims.AddAnimation(new UIAnim_GoToPosition(cAnimDuration, BackButton, new Vector3(0, 30, 0), InterpolationType.Lerp));
                break;
            // None leaves every zone where it is.
            default:
                break;
        }
        return anims;
    }
    #endregion

    #region BUTTONS
    private void OnStartClick()
    {
        NavigateTo(cStartClickURL);
    }

    private void OnLogoClick()
    {
        NavigateTo(StartArbo);
    }

    /// <summary>
    /// Order matters: Promote entry from a home root first, then the office choice menu, then the
    /// parent URL.
    /// </summary>
    private void OnBackButtonClick()
    {
        if (CurrentUrl == "/home" || CurrentUrl == "/home_office")
        {
            if (CurrentState != State.Promote)
            {
                List<DataNode> childNodes = DataManager.GetInstance().GetNodeAndChildren(CurrentUrl);
                for (int i = 0; i < childNodes.Count; i++)
                {
                    if (childNodes[i].Behaviour.ModulesNode["highlight"] != null && childNodes[i].Behaviour.ModulesNode["highlight"]["menu"].AsBool)
                    {
                        // Accepted despite being the same URL because of the home-root exception
                        // in NavigateTo.
                        NavigateTo(CurrentUrl);
                        return;
                    }
                }
            }
        }

        if (mOfficeAndDepartementActive)
        {
            if(CurrentUrl == "/home_office" || CurrentUrl == "/home")
            {
                // go to departementMenu
                NavigateTo(cStartClickURL);
                return;
            }
        }

        if (CurrentUrl.Contains("/"))
        {
            // "/home/a/b" gives "/home/a". "/home" gives "", which NavigateTo turns into the root.
            NavigateTo(CurrentUrl.Substring(0, CurrentUrl.LastIndexOf('/')));
        }
        else
        {
            NavigateTo(StartArbo);
        }
    }

    private void OnWeatherClick()
    {
        IMenu<InfosEnum, InfosEnum> lMenu = CreateMenu(null, this.transform, "VtkWeatherPopup", "VtkWeatherPopup");
        if (lMenu != null)
        {
            StartCoroutine(lMenu.OnOpen());
        }
    }

    private void OnTimeAndInfoZoneClick()
    {
    }
    #endregion

    public override void UpdateLanguage()
    {
    }

    #region VERTICAL MENU SPECIFIC

    /// <summary> Méthode de mise à jour du menu temporelle pour dynamiser la date affichée</summary>
    private void Update()
    {
        UpdateDate();

        // Vector2 comparison in Unity is approximate. The refit runs only while the mask size
        // changes, i.e. during its size animations.
        if (BackgroundImageMask.sizeDelta != previousSize)
        {
            Utils.FitRectTr(BackgroundImage, BackgroundImageMask);
            previousSize = BackgroundImageMask.sizeDelta;
        }
    }

    /// <summary> Met à jour l'afffichage de la date</summary>
    void UpdateDate()
    {
        // Two lines: 24-hour time, then day, full month name and year in the current language's
        // culture. GetCultureInfo throws for an unknown culture name.
        mDateText.text = DateTime.Now.ToString("HH:mm\nd MMMM yyyy", CultureInfo.GetCultureInfo(LanguageManager.CurrentLanguage));
        // ToTitleCase leaves all-uppercase words untouched, hence the lowering first. Every word,
        // month included, ends up capitalised.
        mDateText.text = CultureInfo.GetCultureInfo(LanguageManager.CurrentLanguage).TextInfo.ToTitleCase(mDateText.text.ToLower());
        
        // if Weather is activate display current city for weather
        if( WeatherInfos.CurrentWeather != null )
        {
            // The weather city is added as a third line only when weather data exists.
            mDateText.text += "\n" + WeatherInfos.CurrentWeather.cityName;
        }
    }
    #endregion

    #region STYLES

        /// <summary> Active les styles</summary>
    private void SetStyles()
    {
        Style lStyle = Style.GetStyle("ValvovoMenu");
        BackgroundImage.texture = lStyle.GetTexture2D(ValvovoMenuStyle.backgroundImage, FilterMode.Trilinear, TextureWrapMode.Clamp);
        // Fitted once here. Update refits after later mask size changes.
        Utils.FitRectTr(BackgroundImage, BackgroundImageMask);

        transform.Find("BackButton").GetComponent<Image>().sprite = lStyle.GetSprite(ValvovoMenuStyle.BackButton);
        transform.Find("BackButton").GetComponent<Image>().color = lStyle.GetColor(ValvovoMenuStyle.mainColor);
        transform.Find("BackButton").GetComponentInChildren<Text>().text = LanguageManager.GetValue("Main_Back");

        transform.Find("MenuZone/BackgroundImage").GetComponent<Image>().sprite =  lStyle.GetSprite(ValvovoMenuStyle.backgroundMenu);
        transform.Find("Logo").GetComponent<Image>().sprite =  lStyle.GetSprite(ValvovoMenuStyle.logo);

        Image lPartners = transform.Find("BackgroundImageMask/Partners").GetComponent<Image>();
        lPartners.sprite = lStyle.GetSprite(ValvovoMenuStyle.partners);
        // The partners image is hidden when the style provides no sprite.
        if(lPartners.sprite == null)
        {
            lPartners.gameObject.SetActive(false);
        }

    }
    #endregion

    #region SWITCH
    public void SwitchMapNavigation()
    {
        SetMapNavigation(!displayMap);
    }

    /// <summary> Indique s'il y a un changement en cours pour éviter le double appui</summary>
    bool isSwitching = false;

    /// <summary>
    /// Only resizable menus animate the switch. For the others the flag is just stored for the next
    /// navigation.
    /// </summary>
    public void SetMapNavigation(bool isActive)
    {
        if (currentMenu is IResizable)
        {
            // A request during a switch is dropped, and displayMap is left unchanged too.
            if (isSwitching) return;

            isSwitching = true;
            displayMap = isActive;
            State previous = CurrentState;
            // The state is recomputed with the new flag. It may not change: VtkFicheRando stays
            // with the map, and VtkMenuList forces the flag back to false. In that case nothing
            // animates.
            SetCurrentState(CurrentUrl);
            // display map
            if (previous != CurrentState)
            {
                UIAnim_Sequence lMapAnimation = new UIAnim_Sequence();

                UIAnim_Group lMapAnimationGroup = new UIAnim_Group();
                //Redimensionne le menu de navigation
                lMapAnimationGroup.AddAnimation(new UIAnim_CallCoroutine((currentMenu as IResizable).Resize(CurrentSize, cAnimDuration)));
                lMapAnimationGroup.AddAnimation(SwitchStateAnimations(previous));
                lMapAnimation.AddAnimation(lMapAnimationGroup);
                // Queued after the group, so the guard lifts only once resize and layout movement
                // have both finished.
                lMapAnimation.AddAnimation(new UIAnim_CallAction(() => { isSwitching = false; }));

                StartCoroutine(lMapAnimation.DoAnimation());
            }
            else
            {
                // No state change means nothing to wait for, so the guard is released at once.
                isSwitching = false;
            }
        }
        else
        {
            displayMap = isActive;
        }
    } 
    #endregion
}
