/*
 * Shows a name label beside a node's map object and moves it each frame to stay over that object
 * on screen. A static list of open nodes prevents a second label for the same node: Init destroys
 * the duplicate, and OnClose removes the entry. The label opens by widening from zero. It closes
 * when clicked, when its map object is deactivated, or when it drifts too far from where it
 * settled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NamePopupStyle : InfosEnum
{
	public override EnumerationType GetEnumType()
	{
		return InfosEnum.EnumerationType.Style;
	}

	public override string GetRefClassName()
	{
		return "NamePopup";
	}

	public override MenuType GetMenuType()
	{
		return MenuType.Popup;
	}

	public NamePopupStyle(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.All)
	{
	}
	public static NamePopupStyle Size = new NamePopupStyle("NamePopup_Size", InfosType.Vector2, "Taille de la popup");
	public static NamePopupStyle Delta = new NamePopupStyle("NamePopup_Delta", InfosType.Vector2, "Delta appliquer à la position du menu");
	public static NamePopupStyle Color = new NamePopupStyle("NamePopup_Color", InfosType.Color, "Couleur du fond de popup");
	public static NamePopupStyle TxtColor = new NamePopupStyle("NamePopup_TxtColor", InfosType.Color, "Couleur du text de popup");

}

public class NamePopupData : InfosEnum
{
	public override EnumerationType GetEnumType()
	{
		return InfosEnum.EnumerationType.Data;
	}

	public override string GetRefClassName()
	{
		return "NamePopup";
	}

	public override MenuType GetMenuType()
	{
		return MenuType.Popup;
	}

	public NamePopupData(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.All)
	{
	}
}
public class NamePopup : MonoBehaviour, IMenu<NamePopupStyle, NamePopupData>
{
	#region Fields
	Style currentStyle;
	protected Vector2 size;
	Vector2 delta;
	Vector3 worldPos;
	Camera cam;
	Vector2 startPos;
	/// <summary>
	/// Set on the first Close call, so the close coroutine starts once even if Update and the
	/// button both trigger it.
	/// </summary>
	bool close;
	#endregion

	#region Properties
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
	#endregion
	#region Methods
	public virtual void Init(DataNode pDesc, Transform pParent, Style pStyle)
	{
        if (currentOpen.Contains(pDesc))
        {
			Destroy(gameObject);
			return;
        }
        else
        {
			currentOpen.Add(pDesc);
        }
        RectTr = GetComponent<RectTransform>();
		RectTr.transform.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
		// As first sibling, the label is drawn under the canvas's other children.
		RectTr.SetAsFirstSibling();
		
		
		CurrentData = pDesc;
		openTime = Time.time;
		currentStyle = pStyle;

		cam = BaseApplication.GetInstance().CameraMgr.GetCamera();

		GetComponent<Image>().color = currentStyle.GetColor(NamePopupStyle.Color);
		var lText = transform.GetComponentInChildren<Text>();
		lText.color = currentStyle.GetColor(NamePopupStyle.TxtColor);
		
		lText.text = pDesc.Name;
		size = currentStyle.GetVec2(NamePopupStyle.Size);
		delta = currentStyle.GetVec2(NamePopupStyle.Delta);
		
		// Width starts at zero and height at full, so OnOpen only widens the label.
		RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
		RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
		
		// The text is 20 pixels narrower than the final label width.
		lText.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x - 20);
		lText.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
		
		worldPos = pDesc.MapObject.gameObject.transform.position;
		// startPos records where the label was placed and is the reference for the drift check in
		// Update.
		RectTr.anchoredPosition = startPos = RectTransformUtility.WorldToScreenPoint(cam, worldPos) + delta ;

		GetComponent<Button>().onClick.AddListener(Close);
	}

	#region Coroutines
	public IEnumerator OnOpen()
	{

		UIAnim_ChangeSize lAnim = new UIAnim_ChangeSize(0.3f, RectTr, size, InterpolationType.Berp, 0, true, true);
		yield return lAnim.DoAnimation();
	}

    public IEnumerator OnClose()
	{
		// Removed before the animation, so the same node can open a new label while this one
		// shrinks.
		currentOpen.Remove(CurrentData);
		UIAnim_ChangeSize lAnim = new UIAnim_ChangeSize(.1f, RectTr, new Vector2(0, size.y), InterpolationType.Lerp, 0, true, true);
		yield return lAnim.DoAnimation();
		try
		{
			Destroy(this.gameObject);
		}
		catch
		{
		}
	}

	void Close()
	{
		if (close)
		{
			return;
		}
		close = true;
		StartCoroutine(OnClose());
	}

	private void Update()
	{
		// cam is only set in Init, so Update does nothing before it.
		if (cam != null)
		{
			RectTr.anchoredPosition = RectTransformUtility.WorldToScreenPoint(cam, worldPos) + delta;
			// During the first two seconds the reference follows the label, so early camera
			// movement does not close it.
			if (Time.time - openTime < 2)
			{
				startPos = RectTr.anchoredPosition;//A little margin to open the popup
			}
			// Closes once the label is more than a tenth of the screen width from the reference.
			// On a 1920-pixel-wide screen that is 192 pixels, compared squared as 36864.
			if ((startPos - RectTr.anchoredPosition).sqrMagnitude > Screen.width * 0.1f * (Screen.width * 0.1f) || !CurrentData.MapObject.gameObject.activeSelf)
			{
				Close();
			}
		}
	}

	public void Select(DataNode pNode)
	{
	}

	public void Deselect(DataNode pNode)
	{
	}
	#endregion

	/// <summary>
	/// Stays at -1 until Init sets it.
	/// </summary>
	float openTime = -1;

    /// <summary>
    /// Nodes whose label is currently shown; the list is static, so every NamePopup shares it.
    /// </summary>
    public static List<DataNode> currentOpen = new List<DataNode>();
	#endregion
}
