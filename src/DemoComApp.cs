/*
 * Adapts the base application to the Demo.Com tree. InitApp selects summer, loads the
 * DemoComCanvas prefab and its MenuManager, and sets two camera view rectangles. StartApp calls
 * ShowAll then HideAll on the 3D display and opens the menu index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dérivation de l'application pour synchronisation avec Demo.Com
/// </summary>
public class DemoComApp : BaseApplication
{
    protected override void InitApp()
    {
        Season.selectedSeason = SeasonEnum.SUMMER;

        MainCanvas = Instantiate(Resources.Load<GameObject>("DemoComCanvas")).GetComponent<Canvas>();
        MenuMgr = MainCanvas.GetComponentInChildren<MenuManager>();
        CameraMgr.SetRectView(new Rect(0.35f, 0.3f, 0.5f, 0.5f), new Rect(0.26f, 0f, 0.74f, 1f));
    }

    protected override IEnumerator StartApp()
    {
        Disp3D.ShowAll();
        Disp3D.HideAll();

        MenuMgr.NavigateTo("/");
        yield return null;
    }
}
