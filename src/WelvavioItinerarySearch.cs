/*
 * Drives an itinerary search panel: departure and destination address autocompletes with matching
 * map pins, hour and minute scroll pickers, a calendar date button and a departure/arrival toggle.
 * Picking an address moves its pin, and dropping a pin rewrites its address, through conversions
 * between WGS84, Lambert93 and world coordinates. Init must run first, as it wires every callback
 * and builds the picker lists. CalculateItinerary locks the form and passes the inputs to the
 * MobilityModule. OnResult hides the loader and pins and refreshes both addresses from the
 * module's last search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class WelvavioItinerarySearch : MonoBehaviour
{
	public GameObject Tuto;

	[Space(10)]
	public AutoCompleteAdress Departure;
	public AutoCompleteAdress Destination;

	public WelvavioDragAndDropPin DeparturePin;
	public WelvavioDragAndDropPin DestinationPin;

	[Space(10)]
	public Button Calculate;

	public Button Date, DepartureTime, ArrivalTime;
	public VerticalScrollSnap Hour, Minutes;
	public GameObject LoadingSearch;
	public Button[] hourAdnMinutesButton;

	public Image[] imageToColor;
	public RectTransform dateHourGui;

	private Style currentStyle;

	//Date
	private bool isArrivalTime = true;
	/// <summary>
	/// Date sent with the search; it starts as the moment the component is created and changes only
	/// when the calendar is validated.
	/// </summary>
	private DateTime currentDate = DateTime.Now;
	/// <summary>
	/// Non-null while a calendar is open, which stops DateClicked from opening a second one.
	/// </summary>
	private Calendar currentCalendar = null;

	private bool tutoIsActivated = false;

	public RectTransform RectTr { get; set; }
	public DataNode CurrentData { get; set; }

	public bool IsSelected { get; set; }
	public bool IsPopup { get { return false; } }

	/// <summary>
	/// Nothing is wired in Awake or Start, so this must be called before use. activateTuto shows
	/// the tutorial now and lets SetEditable show it again later.
	/// </summary>
	public void Init(DataNode desc, Style style, bool activateTuto = false)
	{
		RectTr = GetComponent<RectTransform>();
		CurrentData = desc;
		currentStyle = style;

		Tuto.gameObject.SetActive(activateTuto);
		tutoIsActivated = activateTuto;

		InitDepartureAndDestination();
		InitDateAndHour();

		Calculate.onClick.AddListener(CalculateItinerary);
		LoadingSearch.SetActive(false);
		DepartureTime.onClick.AddListener(() => { DepartureOrArrivalClicked(false); });
		ArrivalTime.onClick.AddListener(() => { DepartureOrArrivalClicked(true); });

		SetStyle();

		// With the tutorial shown, the departure result list is moved down twice by 80, 160 units
		// in total.
		if (tutoIsActivated)
        {
			var rect = Departure.ListResult as RectTransform;
			if (rect)
            {
				var tmp = rect.anchoredPosition;
				tmp.y -= 80f;
				rect.anchoredPosition = tmp;

				tmp = rect.anchoredPosition;
				tmp.y -= 80f;
				rect.anchoredPosition = tmp;
			}
		}


	}

	private void InitDepartureAndDestination()
	{
		Departure.Init();
		Destination.Init();

		// Cross-links each field with its pin: choosing an address moves the pin, and dropping the
		// pin rewrites the address.
		Departure.InfoSelected = DepartureSetFromResearch;
		Destination.InfoSelected = DestinationSetFromResearch;

		DeparturePin.OnPositionSet = DepartureSetFromPin;
		DestinationPin.OnPositionSet = DestinationSetFromPin;
	}

	public void SetDepartureFromTable()
	{
		// The table coordinate is converted from Lambert93 to WGS84 for the text field; the pin is
		// placed only when a YouAreHerePOI module exists.
		Departure.SetGPSInfo(Conversion.Lambert93ToWGS84(Config.Other.TabCoord));

		YouAreHerePOI yahp;
		if (BaseApplication.GetModule(out yahp))
        {
			DeparturePin.SetWorldPosition(yahp.WorldCoordinates);
		}
			
	}

	public void SetDestinationFromNode(DataNode node)
    {
		// A point uses its own world position and a track its first point; other map objects, or
		// none, leave the destination unchanged.
		if (node.MapObject != null)
        {
			Vector3 posOnMesh;
			switch (node.MapObject)
            {
				case Point p:
					posOnMesh = p.WorldCoordinates;
					break;
				case Track t:
					posOnMesh = t.Points[0];
					break;
				default:
					return;
			}

			Destination.SetGPSInfo(Conversion.Lambert93ToWGS84(BaseApplication.GetInstance().CoordSystem.WorldToGPS(posOnMesh)));
			DestinationPin.SetWorldPosition(posOnMesh);
		}
	}

	private void DepartureSetFromResearch(SearchAdressInfo info)
	{
		// GpsCoord.y goes in as the first GPSCoords argument and x as the second; after
		// conversion, the height is snapped to the terrain under the point.
		GPSCoords c = Conversion.WGS84ToLambert93(new GPSCoords(info.GpsCoord.y, info.GpsCoord.x));
		BaseApplication app = BaseApplication.GetInstance();
		Vector3 pos = app.CoordSystem.GPSToWorld(c);
		pos.y = app.WorldMng.GetTerrainAltitudeUnder(pos);
		DeparturePin.SetWorldPosition(pos);
	}

	private void DestinationSetFromResearch(SearchAdressInfo info)
    {
		GPSCoords c = Conversion.WGS84ToLambert93(new GPSCoords(info.GpsCoord.y, info.GpsCoord.x));
		BaseApplication app = BaseApplication.GetInstance();
		Vector3 pos = app.CoordSystem.GPSToWorld(c);
		pos.y = app.WorldMng.GetTerrainAltitudeUnder(pos);
		DestinationPin.SetWorldPosition(pos);
	}

	private void DepartureSetFromPin(Vector3 worldPos)
    {
		Departure.SetGPSInfo(Conversion.Lambert93ToWGS84(BaseApplication.GetInstance().CoordSystem.WorldToGPS(worldPos)));
	}

	private void DestinationSetFromPin(Vector3 worldPos)
    {
		Destination.SetGPSInfo(Conversion.Lambert93ToWGS84(BaseApplication.GetInstance().CoordSystem.WorldToGPS(worldPos)));
	}

	private void InitDateAndHour()
	{
		//Init hour & minutes
		var content = Hour.GetComponentInChildren<VerticalLayoutGroup>().transform;
		// The first child is the template entry; InitDateContent clones it for the other values,
		// giving 24 hour and 60 minute entries.
		GameObject baseObj = content.GetChild(0).gameObject;
		InitDateContent(content, baseObj, 24);

		content = Minutes.GetComponentInChildren<VerticalLayoutGroup>().transform;
		baseObj = content.GetChild(0).gameObject;
		InitDateContent(content, baseObj, 60);

		//Init date
		Date.onClick.AddListener(DateClicked);
		// Culture-formatted weekday, day and month with the first letter upper-cased, e.g. "Monday
		// 05 March" under an English culture.
		Date.GetComponentInChildren<Text>().text = Utils.UpperFirstLetter(currentDate.ToString("dddd dd MMMM"));
		SetTimeToNow();
	}

    public void SetTimeToNow()
	{
		int hourCount = 24;
		DateTime dt = DateTime.Now;
		dt = dt.AddMinutes(5);
		// Pages run in reverse, page = count - 1 - value. E.g. at 14:57, plus 5 minutes gives
		// 15:02, so the hour page is 24-15-1 = 8 and the minute page is 60-2-1 = 57.
		int h = hourCount - dt.Hour - 1;
		int minuteCount = 60;
		dt = DateTime.Now;
		dt = dt.AddMinutes(5);
		int m = minuteCount - dt.Minute - 1;

		Hour.CurrentPage = h;
		Minutes.CurrentPage = m;

		// The same targets are applied again one frame later with GoToScreen and no animation,
		// through a coroutine on the shared CoroutineObject.
		CoroutineObject.GetInstance().StartCoroutine(Hack());
	}

	private IEnumerator Hack()
    {
		// Recomputes from the clock after the wait, so the result can be one minute later than in
		// SetTimeToNow if the clock ticks over.
		yield return null;
		int hourCount = 24;
		DateTime dt = DateTime.Now;
		dt = dt.AddMinutes(5);
		int h = hourCount - dt.Hour - 1;
		int minuteCount = 60;
		dt = DateTime.Now;
		dt = dt.AddMinutes(5);
		int m = minuteCount - dt.Minute - 1;

		Hour.GoToScreen(h, false);
		Minutes.GoToScreen(m, false);
	}

	private void InitDateContent(Transform parent, GameObject baseObj, int max)
	{
		// Starts at 1 because the template entry is index 0; the clones read 01 to max-1 in two
		// digits.
		for (int i = 1; i < max; i++)
		{
			Instantiate(baseObj, parent).GetComponent<Text>().text = i.ToString("00");
		}
	}

	private void DateClicked()
	{
		// Uses Unity's object truth test, so a destroyed calendar also counts as absent.
		if (!currentCalendar)
		{
			currentCalendar = Calendar.Create(currentDate);
			currentCalendar.Validated = CalendarValidated;
			currentCalendar.Canceled = CalendarCanceled;

			// Parented to this panel at a fixed anchored offset of (68, -285).
			currentCalendar.transform.SetParent(transform);
			(currentCalendar.transform as RectTransform).anchoredPosition3D = new Vector3(68f, -285f, 0f);
		}
	}

	private void DepartureOrArrivalClicked(bool setToArrival)
    {
		// The selected button gets the AlbatreMenu mobility colour with white text; the other gets
		// light gray with dark gray text.
		var color = Style.GetStyle("AlbatreMenu").GetColor(AlbatreMenuStyle.MobiliteColor);
		var lightGray = new Color(0.9254902f, 0.9254902f, 0.9254902f);
		var whiteColor = Color.white;
		var gray = new Color(0.2352941f, 0.2352941f, 0.2352941f);

		if (setToArrival)
        {
			DepartureTime.image.color = lightGray;
			DepartureTime.GetComponentInChildren<Text>().color = gray;
			ArrivalTime.image.color = color;
			ArrivalTime.GetComponentInChildren<Text>().color = whiteColor;
		}
        else
        {
			DepartureTime.image.color = color;
			DepartureTime.GetComponentInChildren<Text>().color = whiteColor;
			ArrivalTime.image.color = lightGray;
			ArrivalTime.GetComponentInChildren<Text>().color = gray;
		}

		// Passed to the itinerary request to say whether the chosen time is an arrival time; it
		// starts true.
		isArrivalTime = setToArrival;
	}

	private void CalendarValidated(DateTime time)
	{
		currentDate = time;
		Date.GetComponentInChildren<Text>().text = Utils.UpperFirstLetter(currentDate.ToString("dddd dd MMMM"));
		// Validation destroys the calendar here, while a cancel only clears the reference.
		Destroy(currentCalendar.gameObject);
		currentCalendar = null;
	}

	private void CalendarCanceled()
	{
		currentCalendar = null;
	}
	

	public void CalculateItinerary()
    {
		// With no MobilityModule, or an empty departure or destination, the method returns before
		// anything on screen changes.
		if (!BaseApplication.GetModule(out MobilityModule mobiModule))
		{
			return;
		}

		Debug.Log("calculate itinerary");
		if (Departure.CurrentInfo == null)
		{
			Debug.Log("le départ oh !");
			return;
		}

		if (Destination.CurrentInfo == null)
		{
			Debug.Log("la destination oh !");
			return;
		}

		FakeKeyboard.Instance.Hide();

		// Locks the inputs and pins and hides the tutorial and date/hour panel before the loader
		// is shown.
		SetEditable(false);

		Calculate.gameObject.SetActive(false);
		LoadingSearch.gameObject.SetActive(true);
		Tuto.SetActive(false);

		// Pages turn back into clock values, 23 - page for hours and 59 - page for minutes; e.g.
		// pages 8 and 57 give 15:02.
		mobiModule.CalculateItinerary(Departure.CurrentInfo, Destination.CurrentInfo, currentDate, 23 - Hour.CurrentPage, 59 - Minutes.CurrentPage, isArrivalTime);
	}

	public void SetEditable(bool edit)
	{
		Calculate.gameObject.SetActive(edit);

		Hour.GetComponent<ScrollRect>().enabled = edit;
		Minutes.GetComponent<ScrollRect>().enabled = edit;

		Departure.GetComponent<CanvasGroup>().interactable = edit;
		Destination.GetComponent<CanvasGroup>().interactable = edit;
		foreach (var c in hourAdnMinutesButton)
        {
			c.interactable = edit;
        }

		Date.interactable = edit;

		DeparturePin.Activate = edit;
		DestinationPin.Activate = edit;

		// On unlock, the tutorial reappears only if Init enabled it.
		Tuto.SetActive(edit && tutoIsActivated);

        if (dateHourGui)
        {
			dateHourGui.gameObject.SetActive(edit);
		}
	}

	public void OnResult()
    {
		LoadingSearch.SetActive(false);
		DeparturePin.SetVisibilityOnMap(false);
		DestinationPin.SetVisibilityOnMap(false);

        // The pins are hidden even with no result; the address fields are refreshed only when the
        // module and its last search both exist.
        if (!BaseApplication.GetModule(out MobilityModule mobiModule) || mobiModule.LastResearchInfo == null)
        {
			return;
        }
		Departure.SetInfoFromResult(mobiModule.LastResearchInfo.From);
		Destination.SetInfoFromResult(mobiModule.LastResearchInfo.To);
	}

	private void SetStyle()
    {
		var color = Style.GetStyle("AlbatreMenu").GetColor(AlbatreMenuStyle.MobiliteColor);

		for (int i = 0; i < imageToColor.Length; i++)
        {
			imageToColor[i].color = color;
        }

    }

	public void Reset()
	{
		// Shows the pins again after OnResult hid them.
		DeparturePin.SetVisibilityOnMap(true);
		DestinationPin.SetVisibilityOnMap(true);
	}

	public IEnumerator OnOpen()
	{
		yield break;
	}

	public IEnumerator OnClose()
	{
		// Any exception from Destroy is swallowed, so the coroutine still ends normally.
		try
		{
			Destroy(gameObject);
		}
        catch { }

		yield break;
	}
}
