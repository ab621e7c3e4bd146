// Stand-in for Unity: UnityEngine.UI.Extensions.VerticalScrollSnap of the Unity UI Extensions package (pages = the children of the scroll content; page 0 at the top)
namespace UnityEngine.UI.Extensions;

public class VerticalScrollSnap : MonoBehaviour
{
    private int mCurrentPage;

    // The package's optional paging buttons, bound on Awake: a click goes to the next or previous page
    public GameObject NextButton;
    public GameObject PrevButton;

    private void Awake()
    {
        if (NextButton)
        {
            NextButton.GetComponent<Button>().onClick.AddListener(() => GoToScreen(mCurrentPage + 1));
        }
        if (PrevButton)
        {
            PrevButton.GetComponent<Button>().onClick.AddListener(() => GoToScreen(mCurrentPage - 1));
        }
    }

    // The scripts set it; setting it does not move the content, as in the package
    public int CurrentPage
    {
        get => mCurrentPage;
        set => mCurrentPage = ClampPage(value);
    }

    // Goes to the page at once (the package lerps there): CurrentPage and the ScrollRect's vertical position
    public void GoToScreen(int screenIndex, bool pagination = false)
    {
        mCurrentPage = ClampPage(screenIndex);
        ScrollRect lScroll = GetComponent<ScrollRect>();
        int lPages = PageCount();
        if (lScroll != null && lPages > 1)
        {
            lScroll.normalizedPosition = new Vector2(lScroll.normalizedPosition.x, 1f - mCurrentPage / (float)(lPages - 1));
        }
    }

    private int ClampPage(int pPage) => Mathf.Clamp(pPage, 0, Mathf.Max(0, PageCount() - 1));

    // The ScrollRect's content, else the layout group below, else the first child
    private int PageCount()
    {
        ScrollRect lScroll = GetComponent<ScrollRect>();
        Transform lContainer = lScroll != null && lScroll.content != null ? lScroll.content : null;
        if (lContainer == null)
        {
            LayoutGroup lGroup = GetComponentInChildren<LayoutGroup>(true);
            lContainer = lGroup != null ? lGroup.transform : (transform.childCount > 0 ? transform.GetChild(0) : null);
        }
        return lContainer != null ? lContainer.childCount : 0;
    }
}
