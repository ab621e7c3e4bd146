using System.Collections;
using UnityEngine;

/// <summary>
/// Interface commune des menus, fiches, popups et items de menu.
/// Covariante : un composant IMenu&lt;FicheRandoStyle, FicheRandoData&gt; est un IMenu&lt;InfosEnum, InfosEnum&gt;.
/// </summary>
public interface IMenu<out TStyle, out TData>
{
    /// <summary>
    /// TStyle and TData appear in no member, which is what lets them stay covariant (out); using
    /// either one as a parameter type would not compile.
    /// </summary>
    DataNode CurrentData { get; set; }
    RectTransform RectTr { get; }
    bool IsPopup { get; }
    bool IsSelected { get; set; }

    void Init(DataNode pData, Transform pParent, Style pStyle);
    IEnumerator OnOpen();
    IEnumerator OnClose();
    void Select(DataNode pNode);
    void Deselect(DataNode pNode);
}
