/*
 * Checks the Valvovo menu templates named in data. Each template is created by the menu manager on
 * a feed node inside the menu zone and given a fixed number of engine steps to build. It is then
 * checked through the text and visibility of named children, and closed by running its OnClose
 * coroutine until the component is destroyed. Navigation cases go through NavigateTo and node URLs
 * instead, then inspect what the menu zone holds. Several cases change a node's JSON or the Config
 * root between openings, and the next menu opened shows the changed values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu templates that data names, opened on feed nodes of the Valvovo kiosk (simulation and download modules off):
/// lists (sorting, packs, pages), the hike and circuit fiches and their fallbacks, the popups, the breadcrumbs.
/// </summary>
public class MenusTests : AppTest
{
    /// <summary>
    /// This is the hierarchy path of the zone that receives created menus, under the menu prefab's
    /// clone.
    /// </summary>
    private const string cZone = "ValvovoMenu(Clone)/MenuZone";

    private static ValvovoMenuManager Mgr => (ValvovoMenuManager)BaseApplication.GetInstance().MenuMgr;

    private static DataNode Node(string pId) => DataManager.GetInstance().GetNode(pId);

    /// <summary>Valvovo, sans les modules de simulation et de téléchargement</summary>
    private void StartValvovo()
    {
        // The regex turns every SimulationModule or DownloadModule key set to true in the config
        // text into false, keeping the key name through $1, before Valvovo starts.
        base.StartValvovo(c => Regex.Replace(c, "\"((Simulation|Download)Module\\w*)\": true", "\"$1\": false"));
    }

    private static Component Open(string pId, string pTemplate)
    {
        // CreateMenu takes the node, the parent zone, the template name and "default"; the ten
        // steps let the template fill in its content.
        Component lMenu = (Component)Mgr.CreateMenu(Node(pId), Engine.Find(cZone).transform, pTemplate, "default");
        Engine.Run(10);
        return lMenu;
    }

    private static void Close(Component pMenu)
    {
        // OnClose is a coroutine that two steps finish. Unity's null check then confirms the
        // component was destroyed.
        Play(((IMenu<InfosEnum, InfosEnum>)pMenu).OnClose(), 2);
        Assert.True(pMenu == null);
    }

    private static void Go(string pId)
    {
        Mgr.NavigateTo(Node(pId).Url);
        // 45 steps leave time for the old menu to close and the new one to open.
        Engine.Run(45);
    }

    private static string Text(Component pMenu, string pPath) => pMenu.transform.Find(pPath).GetComponent<Text>().text;

    private static bool Shown(Component pMenu, string pPath) => pMenu.transform.Find(pPath).gameObject.activeSelf;

    /// <summary>
    /// The QR image's sprite name is compared below as "QR " followed by an id.
    /// </summary>
    private static string QR(Component pFiche) => pFiche.transform.Find("QRCodeCompanion/BackQR/QR").GetComponent<Image>().sprite.name;

    [Fact]
    public void EachTemplate_OpensOnFeedNodesAndCloses()
    {
        StartValvovo();
        (string, string, string, string)[] lCases =
        {
            ("hiking", "VtkFicheList", "Scroll View/Viewport/Content/Items/IconBreadcrumb(Clone)/Title", "Tour du lac"),
            ("walks", "SimpleListMenu", "Scroll View/Viewport/Content/PackSeparator(Clone)/Text", "Moins de 2 h"),
            ("lake_tour", "VtkFicheRando", "InfosRandoBloc/Distance", "5,8 km"),
            ("lake_tour", "FicheRando", "InfosRandoBloc/Elevation", "450m"),
            ("chapels", "FicheCircuit", "POIContent/SimpleBreadcrumb(Clone)/Title", "Chapelle Saint-Roch"),
            ("tourist_office", "VtkFicheService", "TitleLine/Title", "Office de tourisme"),
            ("viewpoint", "ImageAndTextPopup", "Background/Description", "Vue sur le lac et la chapelle."),
            ("summit", "NamePopup", "Text", "Le sommet"),
            ("chapel", "SimpleBreadcrumb", "Title", "Chapelle Saint-Roch"),
            ("lake_tour", "IconBreadcrumb", "Title", "Tour du lac"),
        };
        // Each tuple gives the node, the template, the path of a Text child and the expected text,
        // and every template must also close cleanly.
        foreach ((string lId, string lTemplate, string lPath, string lText) in lCases)
        {
            Component lMenu = Open(lId, lTemplate);
            Assert.Equal(lText, Text(lMenu, lPath));
            Close(lMenu);
        }

        // la fiche : balisage, difficulté (2 sur 5), trajet, vélo, labels, images une à une
        Component lFiche = Open("lake_tour", "VtkFicheRando");
        Assert.Equal("Balisage jaune", Text(lFiche, "FirstLine/BalisageBloc/CompleteText"));
        // A difficulty of 2 out of 5 shows as two on sprites followed by three off.
        Assert.Equal(new[] { "notation_on", "notation_on", "notation_off", "notation_off", "notation_off" },
            lFiche.transform.Find("FirstLine/DifficultyBloc/Items").Cast<Transform>().Select(t => t.GetComponent<Image>().sprite.name));
        Assert.Equal("Boucle", Text(lFiche, "FirstLine/TypeTrajet_ImageAndTextEntry/Text"));
        Assert.Equal("VTT", Text(lFiche, "FirstLine/TypeCyclo_ImageAndTextEntry/Text"));
        Assert.Equal(new[] { "En famille", "Point de vue" }, lFiche.transform.Find("ImageAndTextGridBloc").GetComponentsInChildren<ImageAndTextBloc>().Select(b => b.GetComponentInChildren<Text>().text));
        Image lPhoto = lFiche.transform.Find("ImageViewer/Image").GetComponent<Image>();
        Assert.Equal("lake1", lPhoto.sprite.name);
        // Clicking the viewer moves to the next image.
        lFiche.transform.Find("ImageViewer").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("lake2", lPhoto.sprite.name);
    }

    [Fact]
    public void FicheRando_TwoLabelsOfTheSameTextShownOnce()
    {
        StartValvovo();
        // A second LabelFamily entry must not add a third bloc, because labels are shown once per
        // text.
        Node("lake_tour").ContentNode["labels"].Add("LabelFamily");
        Component lFiche = Open("lake_tour", "VtkFicheRando");
        Assert.Equal(new[] { "En famille", "Point de vue" }, lFiche.transform.Find("ImageAndTextGridBloc").GetComponentsInChildren<ImageAndTextBloc>().Select(b => b.GetComponentInChildren<Text>().text));
    }

    [Fact]
    public void BalisageBloc_CreatedAndFilled()
    {
        BalisageBloc lBloc = BalisageBloc.Create();
        // Only the complete text and the short code are given; the checked texts need nothing from
        // the four null arguments.
        lBloc.SetInfos("Balisage jaune", null, null, null, null, "PR");
        Assert.Equal(("Balisage jaune", "PR"), (Text(lBloc, "CompleteText"), Text(lBloc, "Image/BalisageIcon/BalisageText")));
    }

    [Fact]
    public void ListMenus_SortByKeyOrderThenSortByAndPack()
    {
        StartValvovo();
        DataNode lWalks = Node("walks");
        JSONNode lLake = Node("lake_tour").ContentNode;
        JSONNode lChapels = Node("chapels").ContentNode;
        // Each call opens and closes a fresh list, so JSON changed between calls shows up. Each
        // row is either a pack separator's Text or an item's Title.
        List<string> Rows()
        {
            Component lMenu = Open("walks", "SimpleListMenu");
            List<string> lRows = lMenu.transform.Find("Scroll View/Viewport/Content").Cast<Transform>()
                .Select(t => (t.Find("Title") ?? t.Find("Text")).GetComponent<Text>().text).ToList();
            Close(lMenu);
            return lRows;
        }

        // durées : une pile par tranche, libellée
        Assert.Equal(new[] { "Moins de 2 h", "Circuit des chapelles", "De 2 h à 4 h", "Tour du lac" }, Rows());

        // des nombres qui ne sont pas des durées : triés en nombres
        lWalks.JSONNode["pack_mode"]["pack_type"] = "none";
        lWalks.JSONNode["key_order"] = "distance";
        lLake["distance"] = "4.2";
        lChapels["distance"] = "3.9";
        // With packing off and distance as the key, "3.9" and "4.2" are compared as numbers,
        // smaller first.
        Assert.Equal(new[] { "Circuit des chapelles", "Tour du lac" }, Rows());

        // sortBy passe après key_order
        lWalks.JSONNode["key_order"] = "durationStr";
        lWalks.JSONNode["sortBy"]["key_order"] = "rank";
        lLake["rank"] = "1";
        lChapels["rank"] = "2";
        // Rank 1 comes before rank 2 even though key_order is durationStr.
        Assert.Equal(new[] { "Tour du lac", "Circuit des chapelles" }, Rows());
        // Restoring sortBy leaves durationStr as the sort key for the cases below.
        lWalks.JSONNode["sortBy"]["key_order"] = "durationStr";

        // énumération : la valeur "other" prend le reste
        lWalks.JSONNode["pack_mode"] = JSON.Parse("{\"pack_type\": \"enum\", \"key\": \"type_trajet\", \"type_desc\": {\"Allers\": \"Aller\", \"Boucles\": \"Boucle\", \"Autres\": \"other\"}}");
        // type_desc maps labels to values. Aller matches no walk, so no Allers separator appears;
        // the loop lands under Boucles and the chapels circuit under Autres.
        Assert.Equal(new[] { "Boucles", "Tour du lac", "Autres", "Circuit des chapelles" }, Rows());

        // texte : une pile par valeur
        lWalks.JSONNode["pack_mode"] = JSON.Parse("{\"pack_type\": \"string\", \"key\": \"bike_type\"}");
        // Each distinct bike_type value becomes its own pack, with Cyclo before VTT.
        Assert.Equal(new[] { "Cyclo", "Circuit des chapelles", "VTT", "Tour du lac" }, Rows());

        // la position de défilement est gardée par noeud
        Component lList = Open("walks", "SimpleListMenu");
        lList.GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0, 0.3f);
        Close(lList);
        // The position is restored on the next opening of the same node.
        Assert.Equal(0.3f, Open("walks", "SimpleListMenu").GetComponentInChildren<ScrollRect>().normalizedPosition.y);
    }

    [Fact]
    public void PagedList_PagesOfTwoRowsAndTheSavedPage()
    {
        StartValvovo();
        Go("hiking");
        string lList = cZone + "/VtkFicheList(Clone)/Scroll View";
        // Three rows are split into pages of two: one page holds two rows and the next holds one,
        // with one page button each.
        Assert.Equal(new[] { 2, 1 }, Engine.Find(lList + "/Viewport/Content").transform.Cast<Transform>().Select(p => p.childCount));
        Assert.Equal(2, Engine.Find(cZone + "/Paging").transform.childCount);

        // Index [1] picks the second page button, after which the horizontal scroll sits at its
        // end, 1.
        Assert.True(Engine.Click(cZone + "/Paging/Page(Clone)[1]"));
        Engine.Run(20);
        Assert.Equal(1f, Engine.Find(lList).GetComponent<ScrollRect>().normalizedPosition.x);

        // gardée en revenant d'un enfant, oubliée en remontant plus haut
        Go("walks");
        Go("hiking");
        // Coming back from the child walks keeps page 2. Activities sits higher, and coming back
        // from it resets the scroll to 0.
        Assert.Equal(1f, Engine.Find(lList).GetComponent<ScrollRect>().normalizedPosition.x);
        Go("activities");
        Go("hiking");
        Assert.Equal(0f, Engine.Find(lList).GetComponent<ScrollRect>().normalizedPosition.x);
    }

    [Fact]
    public void FicheRando_FallbacksHiddenBlocsColumnsAndQRCode()
    {
        StartValvovo();
        // tout renseigné : balisage et 3 autres blocs sur 2 colonnes, pas de QR code sans le module Companion
        Component lFiche = Open("lake_tour", "VtkFicheRando");
        // The balisage plus three blocs lay out on 2 columns.
        Assert.Equal(2, lFiche.GetComponentInChildren<CustomGridLayout>().constraintCount);
        Assert.False(Shown(lFiche, "QRCodeCompanion"));
        Close(lFiche);

        // sans donnée : chaque bloc est masqué
        lFiche = Open("castle", "VtkFicheRando");
        foreach (string lPath in new[] { "FirstLine/BalisageBloc", "FirstLine/DifficultyBloc", "FirstLine/TypeTrajet_ImageAndTextEntry", "FirstLine/TypeCyclo_ImageAndTextEntry",
            "InfosRandoBloc", "DescriptionBloc", "Infos/TitleAndTextBloc_Departure", "Infos/TitleAndTextBloc_City", "Infos/TitleAndTextBloc_Topo",
            "TitleAndTextBloc_PrecisionBalisage", "ImageViewer", "Photo", "QRCodeCompanion" })
        {
            // The path is passed as the failure message, naming the bloc left visible.
            Assert.False(Shown(lFiche, lPath), lPath);
        }
        Close(lFiche);

        // distance nulle et dénivelé vide : ceux de la trace ; sans balisage, 3 colonnes
        JSONNode lContent = Node("lake_tour").ContentNode;
        Track lTrack = (Track)Node("lake_tour").MapObject;
        // A distance of "0" and an empty denivele count as missing, and the empty markup object
        // removes the balisage.
        lContent["distance"] = "0";
        lContent["denivele"] = "";
        lContent["markup"] = new JSONObject();
        lFiche = Open("lake_tour", "VtkFicheRando");
        // The distance falls back to the track's kilometres with one decimal, and the elevation to
        // the rounded max - min altitude.
        Assert.Equal(lTrack.Distance.ToString("0.0") + " km", Text(lFiche, "InfosRandoBloc/Distance"));
        string lHeight = Mathf.RoundToInt(lTrack.maxAltitude - lTrack.minAltitude) + "m";
        Assert.Equal(lHeight, Text(lFiche, "InfosRandoBloc/Elevation"));
        Assert.Equal(3, lFiche.GetComponentInChildren<CustomGridLayout>().constraintCount);
        Close(lFiche);
        // With use_cumulative_height, the elevation shows the positive climb instead, which
        // differs here.
        Config.Root["other"]["use_cumulative_height"] = "true";
        lFiche = Open("lake_tour", "VtkFicheRando");
        Assert.Equal(Mathf.RoundToInt(lTrack.CumulatedHeight_Positive) + "m", Text(lFiche, "InfosRandoBloc/Elevation"));
        Assert.NotEqual(lHeight, Text(lFiche, "InfosRandoBloc/Elevation"));
        Close(lFiche);

        // module Companion : le QR code de l'id d'origine, sinon de l'id du contenu, sinon rien
        Config.Root["modules"]["Companion"] = "true";
        lFiche = Open("lake_tour", "VtkFicheRando");
        // Without an origin id, the QR code uses the content id; once the origin id is set, it
        // takes over. The chapels fiche gets no QR bloc even with the module on.
        Assert.Equal("QR rando-12", QR(lFiche));
        Close(lFiche);
        Node("lake_tour").JSONNode["origin"]["id"] = "origin-7";
        lFiche = Open("lake_tour", "VtkFicheRando");
        Assert.Equal("QR origin-7", QR(lFiche));
        Close(lFiche);
        Assert.False(Shown(Open("chapels", "VtkFicheRando"), "QRCodeCompanion"));
    }

    [Fact]
    public void FicheCircuit_PointsAsItemsAndOnTheMap()
    {
        StartValvovo();
        GameObject lChapel = Node("chapel").MapObject.gameObject;
        // The point is deactivated beforehand, so opening the circuit must show it again.
        lChapel.SetActive(false);
        Go("chapels");
        Assert.True(lChapel.activeSelf);
        // Clicking the point's breadcrumb navigates to the chapel node and removes the circuit
        // fiche.
        Assert.True(Engine.Click(cZone + "/FicheCircuit(Clone)/POIContent/SimpleBreadcrumb(Clone)"));
        Engine.Run(60);
        Assert.Equal(Node("chapel").Url, Mgr.CurrentUrl);
        Assert.Null(Engine.Find(cZone + "/FicheCircuit(Clone)"));
        // le point, caché par la fermeture du circuit, montré par sa fiche ouverte ensuite
        Assert.True(lChapel.activeSelf);
        // The chapel opens in a VtkFicheRando.
        Assert.Equal("Chapelle du XVIIe siècle.", Engine.Find(cZone + "/VtkFicheRando(Clone)/DescriptionBloc/DescriptionText").GetComponent<Text>().text);
    }

    [Fact]
    public void ImageAndTextPopup_ZonesNavigateAndCloseWhenAsked()
    {
        StartValvovo();
        const string cPopup = "ValvovoMenu(Clone)/ImageAndTextPopup(Clone)";
        Play(((IMenu<InfosEnum, InfosEnum>)Open("viewpoint", "ImageAndTextPopup")).OnOpen(), 1);
        // After OnOpen, the background measures 900 by 600.
        Assert.Equal(new Vector2(900, 600), ((RectTransform)Engine.Find(cPopup + "/Background").transform).rect.size);

        // The chapel zone navigates but leaves the popup open, while the lake_tour zone navigates
        // and closes it.
        Assert.True(Engine.Click(cPopup + "/ClickableZone/Fake_chapel"));
        Engine.Run(45);
        Assert.Equal(Node("chapel").Url, Mgr.CurrentUrl);
        Assert.NotNull(Engine.Find(cPopup));
        Assert.True(Engine.Click(cPopup + "/ClickableZone/Fake_lake_tour"));
        Engine.Run(45);
        Assert.Equal(Node("lake_tour").Url, Mgr.CurrentUrl);
        Assert.Null(Engine.Find(cPopup));

        Play(((IMenu<InfosEnum, InfosEnum>)Open("viewpoint", "ImageAndTextPopup")).OnOpen(), 1);
        // The hidden close button closes the popup within one step.
        Assert.True(Engine.Click(cPopup + "/HiddenCloseButton"));
        Engine.Run(1);
        Assert.Null(Engine.Find(cPopup));
    }

    [Fact]
    public void NamePopup_OnePerNodeClosedWhenItsObjectHides()
    {
        StartValvovo();
        Open("summit", "NamePopup");
        // A second Open on the same node adds no popup.
        Open("summit", "NamePopup");
        Assert.Single(Object.FindObjectsByType<NamePopup>(FindObjectsSortMode.None));
        // Hiding the map object closes the popup and empties the static currentOpen list.
        Node("summit").MapObject.Hide();
        Engine.Run(10);
        Assert.Empty(Object.FindObjectsByType<NamePopup>(FindObjectsSortMode.None));
        Assert.Empty(NamePopup.currentOpen);
    }
}
