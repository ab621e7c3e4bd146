/*
 * Invisible bottom-left hit area on the main canvas that takes the user back to the root page. On
 * a domain page it goes straight to "/". From a child page it steps back to the parent URL with
 * input blocked, waits for the domain page to reopen and settle, then goes to "/". In both cases
 * the button destroys itself at the end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FakeHomeButton : MonoBehaviour
{
    private FicheDomaine _ficheDomaine;

    void Start()
    {
        // A button created while another already exists removes itself here, so the earlier one
        // stays on the canvas.
        if (FindObjectsByType<FakeHomeButton>(FindObjectsSortMode.None).Length > 1)
            Destroy(gameObject);
    }

    public void Init(FicheDomaine ficheDomaine)
    {
        gameObject.name = name;
        _ficheDomaine = ficheDomaine;
        var rt = GetComponent<RectTransform>();

        Image CloseIcon = gameObject.AddComponent<Image>();
        // Alpha 0 keeps the area invisible while the Image still serves as the graphic the Button
        // receives clicks on.
        CloseIcon.color = new Color(0, 0, 0, 0);
        gameObject.AddComponent<Button>().onClick.AddListener(() => { StartCoroutine(ReturnHomeFromDomaine()); });
        RectTransform CloseButtonTransform = CloseIcon.rectTransform;
        CloseButtonTransform.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        // As last sibling it is drawn above the other canvas children and gets the touch first.
        CloseButtonTransform.SetAsLastSibling();
        Vector2 bottomLeft = new Vector2(0f, 0f);
        CloseButtonTransform.pivot = bottomLeft;
        CloseButtonTransform.anchorMax = bottomLeft;
        CloseButtonTransform.anchorMin = bottomLeft;
        CloseButtonTransform.anchoredPosition = new Vector2(0, 0);
        CloseButtonTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 250);
        CloseButtonTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100);
    }

    private IEnumerator ReturnHomeFromDomaine()
    {
        
        if (FindFirstObjectByType<FicheDomaine>()) // If we are currently on a fiche domaine page
        {
            BaseApplication.GetInstance().MenuMgr.NavigateTo("/");
            Destroy(gameObject);
        }
        else
        {
            BaseApplication.GetInstance().TouchMng.Deactivate();
            MenuManager MenuMgr = BaseApplication.GetInstance().MenuMgr;
            MenuMgr.GetComponent<GraphicRaycaster>().enabled = false;
            // Drops the last path segment, e.g. "/a/b" becomes "/a"; the URL must contain a '/'.
            string NewURL = MenuMgr.CurrentUrl.Substring(0, MenuMgr.CurrentUrl.LastIndexOf('/'));
            MenuMgr.NavigateTo(NewURL);
            // Polls every 0.1 s of real time, unaffected by time scale, until the manager reports
            // the parent URL.
            while (BaseApplication.GetInstance().MenuMgr.CurrentUrl != NewURL)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }
            // A destroyed fiche compares equal to null in Unity, so this picks up the fiche opened
            // by the navigation above and resets its filter.
            if (_ficheDomaine == null)
            {
                _ficheDomaine = FindFirstObjectByType<FicheDomaine>();
                _ficheDomaine.ResetFilters(); // Used to keep filters on ficheDomaine on return
            }
            yield return new WaitForSecondsRealtime(1.1f); // Wait for bottom sheet animation
            MenuMgr.NavigateTo("/");
            BaseApplication.GetInstance().TouchMng.Activate();
            MenuMgr.GetComponent<GraphicRaycaster>().enabled = true;
            yield return new WaitForSecondsRealtime(1.1f);
            Destroy(gameObject);
        }
    }

    void Update()
    {
        
    }
}
