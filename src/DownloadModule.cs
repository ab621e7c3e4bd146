/*
 * Shows action buttons over the main canvas for one node at a time. SetData first removes the
 * previous node's buttons, then offers a QR code of the node's "gpx" link, or its "pdf" when there
 * is no gpx, and a route button for Point or Track nodes when a MobilityModule exists. UnsetData
 * removes the buttons only when given the node now shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Module de téléchargement : pour la fiche ouverte, "Download" montre le QR code de son "gpx" (sinon "pdf"), "GoThere" (fiche
/// sur la carte) ouvre la recherche d'itinéraire de la borne à elle.
/// </summary>
public class DownloadModule : BaseModule
{
    #region Members
    private DataNode mNode;
    private GameObject mButtons;
    #endregion

    public void SetData(DataNode pNode)
    {
        UnsetData(mNode);
        string lUrl = pNode.ContentNode["gpx"] != null ? pNode.ContentNode["gpx"] : pNode.ContentNode["pdf"];
        MobilityModule lMobility;
        bool lGoThere = (pNode.MapObject is Point || pNode.MapObject is Track) && BaseApplication.GetModule(out lMobility);
        // With neither a link nor a route there is nothing to build, and mNode stays null after
        // the unset above.
        if (lUrl == null && !lGoThere)
        {
            return;
        }
        mNode = pNode;
        mButtons = Instantiate(Resources.Load<GameObject>("DownloadButtons"), BaseApplication.GetInstance().MainCanvas.transform);
        Transform lDownload = mButtons.transform.Find("Download");
        GameObject lQR = lDownload.Find("QR").gameObject;
        lDownload.gameObject.SetActive(lUrl != null);
        // The download button toggles the QR code's visibility.
        lDownload.GetComponent<Button>().onClick.AddListener(() => lQR.SetActive(!lQR.activeSelf));
        lQR.GetComponent<Image>().sprite = lUrl != null ? Utils.StringToQRCode(lUrl, Color.white, Color.black, 256) : null;

        Transform lGo = mButtons.transform.Find("GoThere");
        lGo.gameObject.SetActive(lGoThere);
        lGo.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The module is looked up again when clicked instead of reusing the one found in
            // SetData.
            BaseApplication.GetModule(out lMobility);
            lMobility.Activate();
            lMobility.Search.SetDestinationFromNode(pNode);
            lMobility.Search.SetDepartureFromTable();
        });
    }

    public void UnsetData(DataNode pNode)
    {
        if (pNode != null && pNode == mNode)
        {
            Destroy(mButtons);
            mNode = null;
        }
    }

    #region IModule
    public override IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        // Nothing to prepare here; buttons are built per node in SetData.
        yield break;
    }
    #endregion
}
