/*
 * Builds a track detail page from a DataNode and animates it in and out. Init stores the node and
 * style and parks the panel 500 units to the left. It then fills each sub-block from the node's
 * content JSON and registers the node with the simulation, download and 3D display services. Most
 * Set* helpers read one content key and either fill their block or deactivate it when the value is
 * missing. OnOpen slides the panel to zero over 0.2 seconds; OnClose slides it back, unregisters
 * the node from those services and destroys the GameObject.
 */
using SimpleJSON;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class FicheRando : MonoBehaviour, IMenu<FicheRandoStyle, FicheRandoData>
{
    #region Interface implementation

    /// <summary>
    /// Kept from Init so that helpers without a style parameter (the QR code, the media viewer and
    /// SetBalisage's default sprite) can fetch sprites.
    /// </summary>
    private Style currentStyle;
    public DataNode CurrentData { get; set; }
    public RectTransform RectTr { get; set; }
    public bool IsPopup { get { return false; } }
    public bool IsSelected { get; set; }

    /// <summary>
    /// Calling Init again with the node already shown returns at once, so the page is not rebuilt
    /// and the node is not registered with the modules a second time.
    /// </summary>
    public virtual void Init(DataNode pData, Transform pParent, Style pStyle)
    {
        if (CurrentData == pData)
            return;

        CurrentData = pData;
        currentStyle = pStyle;

        RectTr = GetComponent<RectTransform>();
        RectTr.SetParent(pParent);
        // Matches the start point of OnOpen's slide, so the page begins 500 units to the left on
        // both corners and moves in without a jump.
        RectTr.offsetMin = new Vector2(-500, 0);
        RectTr.offsetMax = new Vector2(-500, 0);
        RectTr.localScale = Vector3.one;

        // GetComponentInChildren also checks this object itself, so the colour goes to the first
        // Image found on this object or below it.
        Color lBackgroundColor = pStyle.GetColor(FicheBaseStyle.FicheBackgroundColor);
        transform.GetComponentInChildren<Image>().color = lBackgroundColor;

        // Photo and Videos
        StartCoroutine(SetPhotoAndVideo());

        // Set simulation
        if (CurrentData.ModulesNode[ModulesInfos.simulation.Value] == null || CurrentData.ModulesNode[ModulesInfos.simulation.Value].AsBool)
        {
            // Reached when the node's simulation flag is absent or true; an explicit false skips
            // the simulation module entirely.
            SimulationModule module;
            if (BaseApplication.GetModule<SimulationModule>(out module))
            {
                module.SetTrack(CurrentData);
            }
        }

        // Download
        DownloadModule lDownload;
        // Download registration has no per-node flag, unlike simulation; OnClose unsets it when
        // the module exists.
        if (BaseApplication.GetModule<DownloadModule>(out lDownload))
        {
            lDownload.SetData(CurrentData);
        }

        ////////////////////////////////
        RectTransform lFirstLine = transform.Find("FirstLine").GetComponent<RectTransform>();

        // Balisage
        SetBalisage(lFirstLine, pStyle);

        // Titre/description
        SetTitleAndDescription(pStyle);

        // Difficulty
        SetDifficulty(lFirstLine, pStyle);

        // Type de vélo
        SetTypeCyclo(lFirstLine, pStyle);

        // Bloc infos rando
        SetInfoBloc(pStyle, pStyle.GetColor(FicheRandoStyle.FicheBlocColor));

        // Type de trajet
        SetTrajet(lFirstLine, pStyle);

        // Départ
        SetTitleAndTextBloc("Infos/TitleAndTextBloc_Departure", FicheRandoData.Departure.Value, LanguageManager.GetValue("FicheRando_StartPoint"), "FicheTitleCateg", "FicheTextBase");

        // Commune
        SetTitleAndTextBloc("Infos/TitleAndTextBloc_City", FicheRandoData.City.Value, LanguageManager.GetValue("FicheRando_City"), "FicheTitleCateg", "FicheTextBase");

        // OT
        SetTitleAndTextBloc("Infos/TitleAndTextBloc_Topo", FicheRandoData.Topo.Value, LanguageManager.GetValue("FicheRando_Topo"), "FicheTitleCateg", "FicheTextBase");

        // Précision Balisage
        SetTitleAndTextBloc("TitleAndTextBloc_PrecisionBalisage", FicheRandoData.MarkupPrecision.Value, LanguageManager.GetValue("FicheRando_PrecisionBalisage"), "FicheTitleCateg", "FicheTextBase");

        // Labels
        SetLabels(pStyle);

        SetQRCompanion();

        // Disp3D
        BaseApplication.GetInstance().Disp3D.AddGroup(CurrentData.Name, CurrentData.Children);
        // The node's children are grouped under the node name and then shown; OnClose hides and
        // removes that same group in the opposite order.
        BaseApplication.GetInstance().Disp3D.ShowData(CurrentData.Children, CurrentData.Name);
    }

    /// <summary>
    /// With the Companion module on, the code to encode is picked in order: the origin id when the
    /// node has an origin and the parent's qrcode flag is absent or true, else a non-empty content
    /// id. If neither applies, or the module is off, the QR block is hidden.
    /// </summary>
    void SetQRCompanion()
    {
        if (Config.GetModuleActivation("Companion", false))
        {
            // The parent node is found by cutting the URL at its last slash, e.g. "a/b/c" gives
            // "a/b".
            var parentData = DataManager.GetInstance().GetNode(CurrentData.Url.Substring(0, CurrentData.Url.LastIndexOf('/')));
            // A missing qrcode flag counts as active, the same rule Init applies to the simulation
            // flag.
            bool isModuleQrCodeActive = (parentData.ModulesNode[ModulesInfos.qrcode.Value] != null && parentData.ModulesNode[ModulesInfos.qrcode.Value].AsBool) || (parentData.ModulesNode[ModulesInfos.qrcode.Value] == null);
            if (CurrentData.JSONNode["origin"] != null && isModuleQrCodeActive)
            {
                var qrTransform = transform.Find("QRCodeCompanion");
                qrTransform.Find("BackQR").GetComponent<Image>().sprite = currentStyle.GetSprite(FicheBaseStyle.qr_back);
                qrTransform.Find("Arrow").GetComponent<Image>().sprite = currentStyle.GetSprite(FicheBaseStyle.qr_arrow);
                qrTransform.Find("BackQR/QR").GetComponent<Image>().sprite = Utils.StringToQRCode((string)CurrentData.JSONNode["origin"]["id"], Color.white, Color.black, 512);
            }
            else if (CurrentData.ContentNode["id"] != null && !String.IsNullOrEmpty((string)CurrentData.ContentNode["id"]))
            {
                var qrTransform = transform.Find("QRCodeCompanion");
                qrTransform.Find("BackQR").GetComponent<Image>().sprite = currentStyle.GetSprite(FicheBaseStyle.qr_back);
                qrTransform.Find("Arrow").GetComponent<Image>().sprite = currentStyle.GetSprite(FicheBaseStyle.qr_arrow);
                qrTransform.Find("BackQR/QR").GetComponent<Image>().sprite = Utils.StringToQRCode((string)CurrentData.ContentNode["id"], Color.white, Color.black, 512);
            }
            else
            {
                // Hides the QR block when it exists; the empty catch swallows the exception raised
                // when Find returns null.
                try
                {
                    transform.Find("QRCodeCompanion").gameObject.SetActive(false);
                }
                catch { }
            }
        }
        else
        {
            try
            {
                transform.Find("QRCodeCompanion").gameObject.SetActive(false);
            }
            catch { }
        }
    }

    /// <summary>
    /// An absent markup node, or one with no entries, hides the block; otherwise the block gets the
    /// markup title, a colour and a sprite.
    /// </summary>
    void SetBalisage(Transform pFirstLine, Style pStyle)
    {
        BalisageBloc lBalisage = pFirstLine.GetComponentInChildren<BalisageBloc>();

        JSONNode lNode = CurrentData.ContentNode[FicheRandoData.Markup.Value];
        if (lNode != null && lNode.Count != 0)
        {
            string lTitle = (string)lNode[FicheRandoData.MarkupTitle.Value];

            Sprite iconSpite = null;

            Color blocColor = Color.white;
            // Defaults are white and the page style's Balisage_Type sprite. When the markup's
            // colour value names an existing style, that style's colour and sprite replace both.
            Sprite markupSprite = currentStyle.GetSprite(MarkupStyle.Balisage_Type);
            if (lNode[FicheRandoData.MarkupColor.Value] != null)
            {
                Style markupStyle = Style.GetStyle((string)lNode[FicheRandoData.MarkupColor.Value]);
                if (markupStyle != null)
                {
                    blocColor = markupStyle.GetColor(MarkupStyle.Balisage_Color);
                    markupSprite = markupStyle.GetSprite(MarkupStyle.Balisage_Type);
                }
            }

            lBalisage.SetInfos(lTitle, markupSprite, pStyle, iconSpite, blocColor, "");
        }
        else
        {
            lBalisage.gameObject.SetActive(false);
        }

        CustomGridLayout lMainLayout = pFirstLine.GetComponent<CustomGridLayout>();
        // Counted after the markup block is shown or hidden: exactly three active children give a
        // three-column grid, any other count gives two, e.g. four active children still give two
        // columns.
        int lNbChildren = 0;
        for (int i = 0; i < pFirstLine.childCount; i++)
        {
            if (pFirstLine.GetChild(i).gameObject.activeSelf)
                lNbChildren++;
        }
        if (lNbChildren == 3)
            lMainLayout.constraintCount = 3;
        else
            lMainLayout.constraintCount = 2;
    }

    void SetTitleAndDescription(Style pStyle)
    {
        Text txtTitle = transform.Find("TitleLine/Title").GetComponent<Text>();
        txtTitle.text = CurrentData.Name;
        Style.ApplyOnText("FicheTitle", txtTitle);
       
        // SetDescription runs even for an empty value; the block is then hidden, so it shows only
        // for a non-empty description.
        string description = CurrentData.ContentNode[FicheRandoData.DescriptionTrack.Value].Value;
        DescriptionBloc lDesc = GetComponentInChildren<DescriptionBloc>();
        lDesc.SetDescription(description, pStyle, "FicheTextBase");
        lDesc.gameObject.SetActive(!string.IsNullOrEmpty(description));
    }

    /// <summary>
    /// Without a max key the maximum defaults to 4, e.g. value 2 and no max passes 2 of 4 to the
    /// block.
    /// </summary>
    void SetDifficulty(Transform pFirstLine, Style pStyle)
    {
        DifficultyBloc lDifficults = pFirstLine.GetComponentInChildren<DifficultyBloc>();

        JSONNode lNode = CurrentData.ContentNode[FicheRandoData.Difficulty.Value];
        if (lNode != null)
        {
            // Any exception while reading the sprites or values, or inside SetInfos, hides the
            // block instead of aborting the rest of Init.
            try
            {
                Sprite lSpriteOn = pStyle.GetSprite(FicheRandoStyle.Notation);
                Sprite lSpriteOff = pStyle.GetSprite(FicheRandoStyle.Notation_off);
                string lTitle = (string)lNode[FicheRandoData.DifficultyTitle.Value];
                int lVal = lNode[FicheRandoData.DifficultyValue.Value].AsInt;
                int lMaxValue = 4;
                if (lNode[FicheRandoData.DifficultyMaxValue.Value] != null)
                {
                    lMaxValue = lNode[FicheRandoData.DifficultyMaxValue.Value].AsInt;
                }
                lDifficults.SetInfos(lTitle, lSpriteOn, lSpriteOff, lVal, pStyle.GetColor(FicheBaseStyle.FicheBackgroundColor), "FicheTextBase", lMaxValue);
            }
            catch
            {
                lDifficults.gameObject.SetActive(false);
            }
        }
        else
        {
            lDifficults.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The trip type must match one of three exact strings. Any other non-empty value keeps the
    /// loop label and passes a null sprite.
    /// </summary>
    void SetTrajet(Transform pFirstLine, Style pStyle)
    {
        ImageAndTextBloc lTrajet = pFirstLine.Find("TypeTrajet_ImageAndTextEntry").GetComponent<ImageAndTextBloc>();

        // Trip sprites come from the style named BikeType, not from the page style passed in.
        Style lBikeTypeStyle = Style.GetStyle("BikeType");

        if (string.IsNullOrEmpty((string)CurrentData.ContentNode[FicheRandoData.TripType.Value]))
        {
            lTrajet.gameObject.SetActive(false);
        }
        else
        {
            Sprite lSprite = null;
            string lValue = LanguageManager.GetValue("TypeTrajet_Boucle");
            switch (CurrentData.ContentNode[FicheRandoData.TripType.Value].Value)
            {
                case "Aller":
                    lValue = LanguageManager.GetValue("TypeTrajet_Simple");
                    lSprite = lBikeTypeStyle.GetSprite(JourneyStyle.AllerSimple);
                    break;
                case "Aller-retour":
                    lValue = LanguageManager.GetValue("TypeTrajet_AR");
                    lSprite = lBikeTypeStyle.GetSprite(JourneyStyle.AllerRetour);
                    break;
                case "Boucle":
                    lValue = LanguageManager.GetValue("TypeTrajet_Boucle");
                    lSprite = lBikeTypeStyle.GetSprite(JourneyStyle.Boucle);
                    break;
            }

            lTrajet.SetInfos(lSprite, lValue, Color.white, "FicheTextBase");
        }
    }

    /// <summary>
    /// Each label string names a style. Only existing styles with both an icon and a text are used,
    /// keyed by that text, so two labels with the same text keep the later icon.
    /// </summary>
    void SetLabels(Style pStyle)
    {
        ImageAndTextGridBloc lGrid = transform.GetComponentInChildren<ImageAndTextGridBloc>();

        Dictionary<string, Sprite> lListDico = new Dictionary<string, Sprite>();
        JSONNode lNode = CurrentData.ContentNode[FicheRandoData.Labels.Value];
        for (int i = 0; i < lNode.Count; i++)
        {
            Style lStyle = Style.GetStyle((string)lNode[i]);
            if (lStyle != null && lStyle.InfoExist(LabelStyle.Icon.Value) && lStyle.InfoExist(LabelStyle.Text.Value))
            {
                string lValue = lStyle.GetString(LabelStyle.Text);
                lListDico[lValue] = lStyle.GetSprite(LabelStyle.Icon);
            }
        }

        lGrid.SetInfos(lListDico, Color.white, "FicheTextBase");
    }

    /// <summary>
    /// Used for departure, city, topo and markup precision: the block at transformPath gets the
    /// title and content value, or is hidden when that value is null or empty.
    /// </summary>
    void SetTitleAndTextBloc(string transformPath, string contentNodeName, string title, string titleStyle, string textStyle)
    {
        TitleAndTextBloc lBloc = transform.Find(transformPath).GetComponent<TitleAndTextBloc>();
        if (!string.IsNullOrEmpty((string)CurrentData.ContentNode[contentNodeName]))
        {
            lBloc.SetInfos(title, (string)CurrentData.ContentNode[contentNodeName], titleStyle, textStyle);
        }
        else
        {
            lBloc.gameObject.SetActive(false);
        }
    }

    void SetInfoBloc(Style pStyle, Color blocBackground)
    {
        InfosRandoBloc lInfosBloc = GetComponentInChildren<InfosRandoBloc>();

        // The decimal point becomes a comma, e.g. "12.5" becomes "12,5". A value of exactly "0" is
        // treated as missing.
        string lDistStr = CurrentData.ContentNode[FicheRandoData.Distance.Value].Value.Replace('.', ',');
        if (lDistStr.Equals("0"))
            lDistStr = "";

        // A missing distance falls back to the Track's own non-zero distance with one decimal,
        // e.g. 12.46 gives "12.5".
        if (string.IsNullOrEmpty(lDistStr) && CurrentData.MapObject is Track && ((Track)CurrentData.MapObject).Distance != 0)
            lDistStr = ((Track)CurrentData.MapObject).Distance.ToString("0.0");

        // The unit is always km, whichever source gave the distance.
        string lDistUnity = "km";
        string lDurStr = CurrentData.ContentNode[FicheRandoData.DurationStr.Value].Value;
        string lElevStr = CurrentData.ContentNode[FicheRandoData.Elevation.Value].Value + "m";
        // A blank elevation on a Track is computed instead: max minus min altitude, e.g. 850 − 320
        // = 530 gives "530m", or the positive cumulated height when the config enables it.
        if(string.IsNullOrEmpty(CurrentData.ContentNode[FicheRandoData.Elevation.Value].Value.Trim()) && CurrentData.MapObject != null && CurrentData.MapObject is Track)
        {
            float elev = (CurrentData.MapObject as Track).maxAltitude - (CurrentData.MapObject as Track).minAltitude;
            if (Config.Other.UseCumulativeHeight)
                elev = (CurrentData.MapObject as Track).CumulatedHeight_Positive;

            lElevStr = Mathf.RoundToInt(elev).ToString() + "m";
        }

        // An empty or zero elevation reaches the bloc as an empty string.
        if (lElevStr == "m" || lElevStr == "0m")
            lElevStr = "";

        lInfosBloc.SetInfos(lDistStr, lDistUnity, lDurStr, lElevStr);
        lInfosBloc.SetColor(blocBackground, "FicheTextBase");
    }

    /// <summary>
    /// Any bike type other than exactly "VTT" shows as Cyclo. These sprites come from pStyle,
    /// unlike SetTrajet.
    /// </summary>
    void SetTypeCyclo(Transform pFirstLine, Style pStyle)
    {
        ImageAndTextBloc lTypeCyclo = pFirstLine.Find("TypeCyclo_ImageAndTextEntry").GetComponent<ImageAndTextBloc>();

        if (CurrentData.ContentNode[FicheRandoData.BikeType.Value] != null)
        {
            Sprite lSprite = null;
            string lValue = LanguageManager.GetValue("TypeVelo_Cyclo");
            if (CurrentData.ContentNode[FicheRandoData.BikeType.Value].Value == "VTT")
            {
                lValue = LanguageManager.GetValue("TypeVelo_VTT");
                lSprite = pStyle.GetSprite(BikeTypeStyle.VTT);
            }
            else
            {
                lValue = LanguageManager.GetValue("TypeVelo_Cyclo");
                lSprite = pStyle.GetSprite(BikeTypeStyle.Cyclo);
            }
            
            lTypeCyclo.SetInfos(lSprite, lValue, Color.white, "FicheTextBase");
        }
        else
        {
            lTypeCyclo.gameObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Runs as a coroutine from Init. One MediaInfo is built per medias element with a frame yield
    /// after each, so a long list spreads over frames.
    /// </summary>
    IEnumerator SetPhotoAndVideo()
    {
        ImageViewer lViewer = GetComponentInChildren<ImageViewer>();
        RawImage lPhoto = transform.Find("Photo").GetComponent<RawImage>();

        // construct list
        List<MediaInfo> lMedias = new List<MediaInfo>();

        if (CurrentData.ContentNode[FicheServiceBaseData.Medias.Value] != null)
        {
            for (int i = 0; i < CurrentData.ContentNode[FicheServiceBaseData.Medias.Value].Count; i++)
            {
                var url = CurrentData.ContentNode[FicheServiceBaseData.Medias.Value][i];
                lMedias.Add(new MediaInfo(url));
                yield return null;
            }
        }

        // With at least one media, the viewer is shown at height 281 and filled; with none, both
        // viewer and photo stay hidden.
        if (lMedias.Count > 0)
        {
            lPhoto.gameObject.SetActive(false);
            lViewer.gameObject.SetActive(true);
            lViewer.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 281);
            lViewer.SetItems(lMedias, currentStyle);
        }
        else
        {
            lViewer.gameObject.SetActive(false);
            lPhoto.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A no-op; selection has no effect on this page.
    /// </summary>
    public void Select(DataNode pNode)
    {
    }

    /// <summary>
    /// Both offsets move linearly from −500 to zero over 0.2 s of Time.time, e.g. after 0.1 s lTime
    /// is 0.5 and offsets are −250. Lerp clamps past 1, and the final assignment lands exactly on
    /// zero.
    /// </summary>
    public IEnumerator OnOpen()
    {
        // params init
        float lStartTime = Time.time;
        float lTime = 0;

        // open the page
        while (lTime < 1)
        {
            lTime = (Time.time - lStartTime) / 0.2f;
            RectTr.offsetMin = Vector2.Lerp(new Vector2(-500, 0), Vector2.zero, lTime);
            RectTr.offsetMax = Vector2.Lerp(new Vector2(-500, 0), Vector2.zero, lTime);

            yield return null;
        }

        RectTr.offsetMin = Vector2.zero;
        RectTr.offsetMax = Vector2.zero;
        
    }

    /// <summary>
    /// Mirrors OnOpen's slide, then unsets simulation and download without checking the simulation
    /// flag. It hides and removes the 3D group and destroys the page; Destroy takes effect at the
    /// end of the frame.
    /// </summary>
    public virtual IEnumerator OnClose()
    {
        // params init
        float lStartTime = Time.time;
        float lTime = 0;

        // close the page
        while (lTime < 1)
        {
            lTime = (Time.time - lStartTime) / 0.2f;
            RectTr.offsetMin = Vector2.Lerp(Vector2.zero, new Vector2(-500, 0), lTime);
            RectTr.offsetMax = Vector2.Lerp(Vector2.zero, new Vector2(-500, 0), lTime);

            yield return null;
        }
        RectTr.offsetMin = new Vector2(-500, 0);
        RectTr.offsetMax = new Vector2(-500, 0);

        // unset simulation
        SimulationModule module;
        if (BaseApplication.GetModule<SimulationModule>(out module))
        {
            module.UnsetTrack(CurrentData);
        }

        // unset download
        DownloadModule lDownload;
        if (BaseApplication.GetModule<DownloadModule>(out lDownload))
        {
            lDownload.UnsetData(CurrentData);
        }

        BaseApplication.GetInstance().Disp3D.HideData(CurrentData.Children, CurrentData.Name);
        BaseApplication.GetInstance().Disp3D.RemoveGroup(CurrentData.Name, CurrentData.Children);
        Destroy(gameObject);


        yield return null;
    }

    /// <summary>
    /// A no-op, like Select.
    /// </summary>
    public void Deselect(DataNode pNode)
    {
    }
}
