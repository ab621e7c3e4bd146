using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Module de simulation du parcours d'une trace : sur la fiche d'une trace, ouvre la vue de simulation
/// (profil d'élévation, lecture par SimulationModuleV2) ; retour ou fermeture de la fiche la ferment.
/// </summary>
public class SimulationModule : BaseModule
{
    #region Consts
    /// <summary>Style de la vue (WelvavioFicheRandoStyle)</summary>
    private const string cStyleName = "WelvavioFicheRando";
    #endregion

    #region Members
    private DataNode mNode;
    private WelvavioSimulationView mView;
    #endregion

    /// <summary>Ouvre la vue de simulation sur la fiche (FicheRando) de pNode si c'est une trace</summary>
    public void SetTrack(DataNode pNode)
    {
        FicheRando lFiche = Array.Find(FindObjectsByType<FicheRando>(FindObjectsSortMode.None), f => f.CurrentData == pNode);
        if (!(pNode.MapObject is Track) || lFiche == null)
        {
            return;
        }
        CloseView();
        mNode = pNode;
        mView = WelvavioSimulationView.CreateSimulationView(pNode, lFiche.transform, Style.GetStyle(cStyleName));
        mView.OnBack = CloseView;
    }

    /// <summary>Ferme la vue ouverte pour pNode</summary>
    public void UnsetTrack(DataNode pNode)
    {
        if (pNode == mNode)
        {
            CloseView();
        }
    }

    /// <summary>Arrête la simulation et détruit la vue</summary>
    private void CloseView()
    {
        if (mView != null)
        {
            if (BaseApplication.GetModule(out SimulationModuleV2 lSimulation))
            {
                lSimulation.Stop();
            }
            Destroy(mView.gameObject);
        }
        mView = null;
        mNode = null;
    }

    #region IModule
    public override IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        yield break;
    }
    #endregion
}
