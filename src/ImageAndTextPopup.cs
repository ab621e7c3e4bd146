/*
 * Declares the style and data keys of an image-and-text popup and the behaviour that reads them.
 * Init fills the title, the description and the first non-video image from the node's content. It
 * sizes and pads each part from the style, then collapses the background to zero and builds
 * invisible clickable zones over it. OnOpen grows the background back to the styled size and only
 * then wires the hidden close button, so Init must run before OnOpen. Clickable zones navigate to
 * another node's url and can destroy the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Style keys read by ImageAndTextPopup.Init; each static field registers one key with its name,
/// value type and description under the Jalrobex template.
/// </summary>
public class ImageAndTextPopupStyle: InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "ImageAndTextPopup";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Popup;
    }

    public ImageAndTextPopupStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Jalrobex)
    {
    }

    public static ImageAndTextPopupStyle width = new ImageAndTextPopupStyle("ImageAndTextPopup_width", InfosType.Integer, "Largeur de la popup");
    public static ImageAndTextPopupStyle height = new ImageAndTextPopupStyle("ImageAndTextPopup_height", InfosType.Integer, "Hauteur de la popup");
    public static ImageAndTextPopupStyle position = new ImageAndTextPopupStyle("ImageAndTextPopup_position", InfosType.Vector3, "Position du centre de la popup");

    public static ImageAndTextPopupStyle background = new ImageAndTextPopupStyle("ImageAndTextPopup_background", InfosType.Image, "Image de fond de la popup, la taille dépend de celle de laa popup et du padding de l'image");
    /// <summary>
    /// Padding vectors hold (left, up, right, bottom) in x, y, z, w; Init turns each into
    /// RectTransform offsets.
    /// </summary>
    public static ImageAndTextPopupStyle padding_title = new ImageAndTextPopupStyle("ImageAndTextPopup_titlePadding", InfosType.Vector4, "Padding pour le titre (left,up,right,bottom)");
    public static ImageAndTextPopupStyle padding_description = new ImageAndTextPopupStyle("ImageAndTextPopup_descriptionPadding", InfosType.Vector4, "Padding pour le texte de description(left,up,right,bottom)");
    public static ImageAndTextPopupStyle padding_image = new ImageAndTextPopupStyle("ImageAndTextPopup_imagePadding", InfosType.Vector4, "Padding pour l'image (left,up,right,bottom)");

    public static ImageAndTextPopupStyle titleTextStyle = new ImageAndTextPopupStyle("ImageAndTextPopup_titleTextStyle", InfosType.String, "Référence du style de texte à appliquer sur le titre");
    public static ImageAndTextPopupStyle descriptionTextStyle = new ImageAndTextPopupStyle("ImageAndTextPopup_descriptionTextStyle", InfosType.String, "Référence du style de texte à appliquer sur la description");
}

/// <summary>
/// Data keys looked up in the node's content; the three clicZones_ keys pass clicZones as parent,
/// making them fields of each entry in that node array.
/// </summary>
public class ImageAndTextPopupData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "ImageAndTextPopup";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Popup;
    }

    public ImageAndTextPopupData(string name, InfosType type, string desc, InfosEnum parent = null) : base(name, type, desc, Template.Jalrobex, parent)
    {
    }

    public static ImageAndTextPopupData DescriptionCard = new ImageAndTextPopupData("description", InfosType.String, "Description", null);

    public static ImageAndTextPopupData Medias = new ImageAndTextPopupData("medias", InfosType.ImageArray, "Urls des images à afficher (pour le moment on affiche seulement la première)");
    public static ImageAndTextPopupData Medias_Url = new ImageAndTextPopupData("url", InfosType.String, "Url du media");

    public static ImageAndTextPopupData clicZones = new ImageAndTextPopupData("clickableZones", InfosType.NodeArray, "Liste des zones clicable sur la popup");
    public static ImageAndTextPopupData clicZones_offset = new ImageAndTextPopupData("offset", InfosType.Vector4, "(left, top, right, bottom) offset en pixel de la zone clicable par rapport à la taille de la popup", clicZones);
    public static ImageAndTextPopupData clicZones_targetID = new ImageAndTextPopupData("targetId", InfosType.String, "Identifiant du noeud vers lequel on navigue au clic", clicZones);
    public static ImageAndTextPopupData clicZones_closePopup = new ImageAndTextPopupData("closePopup", InfosType.Boolean, "si vrai on ferme la popup dès qu'on clic sur la zone", clicZones);
}

public class ImageAndTextPopup : MonoBehaviour, IMenu<ImageAndTextPopupStyle, ImageAndTextPopupData>
{
    #region Fields
    /// <summary>
    /// The initial value is overwritten in Init by the styled width and height; OnOpen and the
    /// clickable zones then use that styled size.
    /// </summary>
    Vector2 size = new Vector2(900, 600);
    /// <summary>
    /// Length in seconds of the grow animation in OnOpen.
    /// </summary>
    const float openDuration = .3f;
    /// <summary>
    /// The Background child: it is the part that is resized and animated, while the root is
    /// stretched over the canvas.
    /// </summary>
    RectTransform mPopup;
    #endregion

    public RectTransform RectTr
    {
        get;
        set;
    }
    /// <summary>
    /// Description contained in the popup menu.
    /// </summary>
    public DataNode CurrentData
    {
        get;
        set;
    }
    public bool IsPopup
    {
        get
        {
            return true;
        }
    }
    public bool IsSelected { get; set; }

    public void Deselect(DataNode pNode)
    {
    }

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        // Reparented to the main canvas and given zero offsets so the root fills its anchors
        // there.
        RectTr.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        RectTr.offsetMax = RectTr.offsetMin = Vector3.zero;

        CurrentData = pDesc;
        mPopup = transform.Find("Background").GetComponent<RectTransform>();
        mPopup.GetComponent<Image>().sprite = pStyle.GetSprite(ImageAndTextPopupStyle.background);

        Text title = mPopup.Find("Title").GetComponent<Text>();
        title.text = CurrentData.Name;
        // If the style reference finds no text style, the title keeps the prefab's formatting; the
        // description below follows the same rule.
        Style textStyle = Style.GetStyle(pStyle.GetString(ImageAndTextPopupStyle.titleTextStyle));
        if (textStyle != null)
        {
            textStyle.ApplyOnText(title);
        }

        Text description = mPopup.Find("Description").GetComponent<Text>();
        description.text = CurrentData.ContentNode[ImageAndTextPopupData.DescriptionCard.Value].Value;
        textStyle = Style.GetStyle(pStyle.GetString(ImageAndTextPopupStyle.descriptionTextStyle));
        if (textStyle != null)
        {
            textStyle.ApplyOnText(description);
        }

        Image image = transform.Find("Background/Image").GetComponent<Image>();
        if (CurrentData.ContentNode[ImageAndTextPopupData.Medias.Value].Count > 0 && CurrentData.ContentNode[ImageAndTextPopupData.Medias.Value] != null )
        {
            // Only the first media whose url is not a video is shown; if every entry is a video,
            // the image keeps the prefab's sprite.
            for (int i = 0; i < CurrentData.ContentNode[ImageAndTextPopupData.Medias.Value].Count; i++)
            {
                var url = CurrentData.ContentNode[ImageAndTextPopupData.Medias.Value][i][ImageAndTextPopupData.Medias_Url.Value];
                if (!MediaManager.GetInstance().IsVideo(url))
                {
                    image.sprite = MediaManager.GetInstance().GetSprite(url.Value, FilterMode.Trilinear, TextureWrapMode.Clamp);
                    break;
                }
            }
        }
        // Stored in size so that OnOpen can animate back to it and CreateFakeButtons can size the
        // zone container.
        this.size.x = pStyle.GetFloat(ImageAndTextPopupStyle.width);
        this.size.y = pStyle.GetFloat(ImageAndTextPopupStyle.height);
        mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.size.x);
        mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this.size.y);
        mPopup.anchoredPosition3D = pStyle.GetVec3(ImageAndTextPopupStyle.position);

        // Example: padding (10, 20, 30, 40) gives offsetMin (10, 40) and offsetMax (-30, -20),
        // insetting the image 10 from the left, 20 from the top, 30 from the right and 40 from the
        // bottom of its anchors.
        Vector4 padding = pStyle.GetVec4(ImageAndTextPopupStyle.padding_image);
        image.rectTransform.offsetMin = new Vector2(padding.x, padding.w);
        image.rectTransform.offsetMax = new Vector2(-padding.z, -padding.y);

        padding = pStyle.GetVec4(ImageAndTextPopupStyle.padding_title);
        title.rectTransform.offsetMin = new Vector2(padding.x, padding.w);
        title.rectTransform.offsetMax = new Vector2(-padding.z, -padding.y);

        padding = pStyle.GetVec4(ImageAndTextPopupStyle.padding_description);
        description.rectTransform.offsetMin = new Vector2(padding.x, padding.w);
        description.rectTransform.offsetMax = new Vector2(-padding.z, -padding.y);

        // Collapsed to zero so that the popup starts invisible and OnOpen grows it from nothing;
        // size keeps the target.
        mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
        mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);

        CreateFakeButtons();
    }

    /// <summary>
    /// Builds one transparent button per entry of the clickableZones array. All of them sit under a
    /// container matching the popup's styled size and position, so zone offsets are measured from
    /// the popup's edges.
    /// </summary>
    void CreateFakeButtons()
    {
        if(CurrentData.ContentNode == null)
        {
            return;
        }

        var zoneController = new GameObject("ClickableZone").AddComponent<RectTransform>();
        zoneController.SetParent(transform);
        zoneController.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.size.x);
        zoneController.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this.size.y);
        zoneController.anchoredPosition3D = mPopup.anchoredPosition3D;

        var clicables = CurrentData.ContentNode[ImageAndTextPopupData.clicZones.Value];
        for (int i = 0; i < clicables.Count; i++)
        {
            var offset = Utils.Str2Vec4(clicables[i][ImageAndTextPopupData.clicZones_offset.Value]);
            string target = clicables[i][ImageAndTextPopupData.clicZones_targetID.Value];
            // Only a value equal to "true" ignoring case closes the popup; any other value keeps
            // it open.
            var close = clicables[i][ImageAndTextPopupData.clicZones_closePopup.Value].Value.ToLower() == "true";
                
            CreateFakeButton(offset, target, close, zoneController);    
        }
    }

    /// <summary>
    /// Stretches a new object over pParent, insets it by offset in the same (left, top, right,
    /// bottom) order as the paddings, and makes it a button.
    /// </summary>
    Button CreateFakeButton(Vector4 offset, string target, bool close, RectTransform pParent)
    {
        var lObj = new GameObject("Fake_" + target);
        var lRectTr = lObj.AddComponent<RectTransform>();
        lRectTr.SetParent(pParent);
        lRectTr.anchorMin = Vector2.zero;
        lRectTr.anchorMax = Vector2.one;
        lRectTr.pivot = Vector2.one * .5f;
        lRectTr.offsetMin = new Vector2(offset.x, offset.w);
        lRectTr.offsetMax = new Vector2(-offset.z, -offset.y);
        // A fully transparent Image gives the button a raycast target without drawing anything.
        lObj.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        Button lButton = lObj.AddComponent<Button>();
        // The target url is resolved here, at creation; if no node matches, the listener navigates
        // with an empty string.
        var node = DataManager.GetInstance().GetNode(target);
        string url = "";
        if (node != null)
        {
            url = node.Url;
        }

        lButton.onClick.AddListener(() =>
        {
            BaseApplication.GetInstance().MenuMgr.NavigateTo(url);
            // close is captured per zone, so only zones flagged closePopup destroy the popup after
            // navigating.
            if(close)
            {
                Destroy(this.gameObject);
            }
        });

        return lButton;
    }
    #region Coroutines
    /// <summary>
    /// Grows the background from zero to size over openDuration; time is the fraction elapsed, so
    /// 0.15 s after the start it is 0.5.
    /// </summary>
    public IEnumerator OnOpen()
    {
        float startTime = Time.time;
        float time = 0;

        while(time < 1)
        {
            time = (Time.time - startTime) / openDuration;
            mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathfx.Hermite(0, size.x, time));
            mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathfx.Hermite(0, size.y, time));

            yield return null;
        }
        // The last frame can overshoot 1, so the exact size is set again after the loop.
        mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
        mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);

        // The close listener is only added after the animation, so clicks during opening do
        // nothing.
        transform.Find("HiddenCloseButton").GetComponent<Button>().onClick.AddListener(()=> 
        {
            Destroy(gameObject);
        });
    }
    
    /// <summary>
    /// Closing has no animation; the object is destroyed at once.
    /// </summary>
    public IEnumerator OnClose()
    {
        Destroy(gameObject);
        yield return null;
    }

    public void Select(DataNode pNode)
    {
    }
    #endregion
}
