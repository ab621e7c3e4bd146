/*
 * Adapts the base application to the departmental tree. InitApp loads the DepartementalMenu
 * prefab, takes its Canvas and DepartementalMenuManager from that same object, and narrows the
 * camera view. StartApp resizes the compass module when one exists, then opens the menu index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dérivé de l'application pour l'arbo departementale.
/// Init le canvas DepartementalMenu + DepartementalMenuManager
/// </summary>
public class DepartementalApp : BaseApplication
{
	protected override void InitApp()
	{
		var go = Instantiate(Resources.Load<GameObject>("DepartementalMenu"));
		MainCanvas = go.GetComponent<Canvas>();
		MenuMgr = go.GetComponent<DepartementalMenuManager>();
		CameraMgr.SetRectView(new Rect(0.6f, 0.1f, 0.4f, 0.8f));
	}

	protected override IEnumerator StartApp()
	{
        DynamicCompassModule cmpModule;
        if (BaseApplication.GetModule<DynamicCompassModule>(out cmpModule))
        {
			cmpModule.SetGeometry(new Rect(1000, 0, 920, 75));
        }

		MenuMgr.NavigateTo("/");
		yield return null;
	}
}
