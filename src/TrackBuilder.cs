using UnityEngine;

/// <summary>
/// Construction de l'objet 3D d'une trace : la trace (MeshRenderer à la couleur Track_mainColor),
/// un enfant sélectionnable (PritetroSelectable) et un enfant "Line" (LineRenderer dont la largeur suit la caméra).
/// </summary>
public static class TrackBuilder
{
    public static GameObject CreateTrack(Track pTrack, Style pStyle)
    {
        Color lColor = pStyle.GetColor(TrackStyle.mainColor);
        pTrack.normalColor = lColor;
        pTrack.selectedColor = new Color(lColor.r, lColor.g, lColor.b, pTrack.selectedColor.a);

        GameObject lGO = new GameObject(pTrack.Data.Id);
        lGO.transform.position = pTrack.Points[0];
        lGO.AddComponent<MeshRenderer>().material.color = lColor;

        GameObject lSelectable = new GameObject("Selectable");
        lSelectable.transform.SetParent(lGO.transform, false);
        pTrack.SetSelectable(lSelectable.AddComponent<PritetroSelectable>(), pTrack.Clickable);

        GameObject lLine = new GameObject("Line");
        lLine.transform.SetParent(lGO.transform, false);
        lLine.AddComponent<LineRenderer>().material.color = lColor;
        ChairliftLineSize lSize = lLine.AddComponent<ChairliftLineSize>();
        lSize.Points = pTrack.Points;
        lSize.cam = BaseApplication.GetInstance().CameraMgr.transform;
        return lGO;
    }
}
