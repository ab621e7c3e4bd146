using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Module de téléchargement des données d'une fiche (vers le téléphone du visiteur) : tant qu'une fiche est ouverte, les
/// boutons "DownloadButtons" sur le canvas principal. Le bouton de téléchargement (si la fiche a un "gpx", à défaut un "pdf")
/// affiche le QR code de son url ; le bouton "y aller" (si la fiche est sur la carte et le module de mobilité actif) ouvre
/// la recherche d'itinéraire de la borne à la fiche.
/// </summary>
public class DownloadModule : MonoBehaviour, IModule
{
    #region Members
    private DataNode mNode;
    private GameObject mButtons;
    #endregion

    public void SetData(DataNode pNode)
    {
        UnsetData(mNode);
        string lUrl = pNode.ContentNode["gpx"] != null ? pNode.ContentNode["gpx"] : pNode.ContentNode["pdf"];
        bool lGoThere = (pNode.MapObject is Point || pNode.MapObject is Track) && BaseApplication.GetModule(out MobilityModule lMobility);
        if (lUrl == null && !lGoThere)
        {
            return;
        }
        mNode = pNode;
        mButtons = Instantiate(Resources.Load<GameObject>("DownloadButtons"), BaseApplication.GetInstance().MainCanvas.transform);

        Transform lDownload = mButtons.transform.Find("Download");
        lDownload.gameObject.SetActive(lUrl != null);
        GameObject lQR = lDownload.Find("QR").gameObject;
        if (lUrl != null)
        {
            lQR.GetComponent<Image>().sprite = Utils.StringToQRCode(lUrl, Color.white, Color.black, 256);
        }
        lDownload.GetComponent<Button>().onClick.AddListener(() => lQR.SetActive(!lQR.activeSelf));

        Transform lGo = mButtons.transform.Find("GoThere");
        lGo.gameObject.SetActive(lGoThere);
        lGo.GetComponent<Button>().onClick.AddListener(GoThere);
    }

    public void UnsetData(DataNode pNode)
    {
        if (pNode != null && pNode == mNode)
        {
            Destroy(mButtons);
            mNode = null;
        }
    }

    /// <summary>La recherche d'itinéraire, de la borne à la fiche</summary>
    private void GoThere()
    {
        MobilityModule lMobility;
        BaseApplication.GetModule(out lMobility);
        lMobility.Activate();
        lMobility.Search.SetDestinationFromNode(mNode);
        lMobility.Search.SetDepartureFromTable();
    }

    #region IModule
    public IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        yield break;
    }

    public void Activate()
    {
    }

    public void Deactivate()
    {
    }

    public bool SetMode(int pMode)
    {
        return false;
    }

    public void UpdateLanguage()
    {
    }

    public void UpdateModule()
    {
    }
    #endregion
}
