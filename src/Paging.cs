/*
 * Builds and drives a row of page buttons along the bottom of a horizontal ScrollRect. SetPages
 * must run first. It creates one button per page from the "Page" resource and, beyond eleven
 * pages, two "Dots" markers, then draws the row once. Update polls the scroll's horizontal
 * normalized position and redraws whenever it changes, so both dragging and animated moves resize
 * and recolor the buttons. Clicking a button calls GoToPage, which fires BeforeGoto, animates the
 * scroll to that page's position and then fires AfterGoto.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Paging : MonoBehaviour
{
    /// <summary>
    /// Above this count only some of the buttons are shown, with dot markers between them, and
    /// sizing switches from smooth blending to a single selected button.
    /// </summary>
    const int MAX_PAGES_VISIBLE = 11;

    int mButtonsZoneHeight = 80;
    Vector2 mButtonsSize = new Vector2(20, 40);
    Vector2 mButtonsSize_selected = new Vector2(30, 60);
    bool displayText = true;

    public RectTransform View;
    public ScrollRect Scroll;
    bool isInit;
    public Action<int> BeforeGoto;
    public Action AfterGoto;
    Color selectedColor = Color.white;
    Color baseColor = Color.white;

    public void SetPages(RectTransform pView, ScrollRect pScroll, int pagesCount,
        Sprite pChip, Color pChipColor, bool pDisplayText = true, bool pChangeSize = true, bool pAddBorder = false, Color? pSelectedColor = null,
        int buttonZoneHeight = 80)
    {
        View = pView;
        Scroll = pScroll;
        transform.SetParent(pView);
        displayText = pDisplayText;
        mButtonsZoneHeight = buttonZoneHeight;
        // With fixed sizing the selected size equals the base size. Without text the base height
        // is halved first, from 40 to 20.
        if (!pChangeSize)
        {
            if (!displayText)
                mButtonsSize.y /= 2;
            mButtonsSize_selected = mButtonsSize;
        }

        RectTransform rect = (RectTransform)transform;
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = new Vector2(1, 0);
        rect.pivot = new Vector2(0.5f, 0.0f);
        rect.anchoredPosition3D = Vector3.zero;
        rect.offsetMax = Vector2.zero;
        rect.offsetMin = Vector2.zero;

        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mButtonsZoneHeight);

        baseColor = pChipColor;
        selectedColor = pChipColor;
        if(pSelectedColor.HasValue)
        {
            selectedColor = pSelectedColor.Value;
        }

        nbPages = pagesCount;
        // With fewer than two pages there is nothing to page through. Destroy is deferred to the
        // end of the frame, so the rest of the method still runs, over an empty button list.
        if (nbPages < 2)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(true);

            for (int i = 0; i < nbPages; i++)
            {
                GameObject pageObj = Instantiate(Resources.Load<GameObject>("Page"));
                Image image = pageObj.transform.Find("Deco").GetComponent<Image>();
                image.sprite = pChip;
                image.color = pChipColor;
                if (pAddBorder)
                {
                    Outline btnOutline = pageObj.transform.Find("Deco").gameObject.AddComponent<Outline>();
                    btnOutline.effectColor = selectedColor;
                }

                Text textPage = pageObj.GetComponentInChildren<Text>();
                textPage.text = (i + 1).ToString();
                textPage.gameObject.SetActive(displayText);

                pageObj.transform.SetParent(transform);
                Button button = pageObj.GetComponent<Button>();
                mButtons.Add(button);
                // Copied on each iteration so each listener captures its own one-based page number
                // rather than the shared loop variable.
                int page = i + 1;
                button.onClick.AddListener(() =>
                {
                    GoToPage(page);
                });

                // When the dot layout applies, buttons start hidden and UpdateDotWhenTooMuchPages
                // decides which ones appear.
                pageObj.SetActive(nbPages <= MAX_PAGES_VISIBLE);
            }
            isInit = true;
        }
        if (mButtons.Count > MAX_PAGES_VISIBLE)
        {
            dot1 = Instantiate(Resources.Load<GameObject>("Dots")).transform;
            dot1.gameObject.SetActive(false);
            dot1.SetParent(transform);

            dot2 = Instantiate(Resources.Load<GameObject>("Dots")).transform;
            dot2.gameObject.SetActive(false);
            dot2.SetParent(transform);
        }
        UpdatePageView();
    }

    Transform dot1, dot2;

    int nbPages;
    List<Button> mButtons = new List<Button>();
    float savePosition;

    /// <summary>
    /// Polling stands in for a scroll event: any change in horizontal position, whether from
    /// dragging or from GotoAnimation, triggers a redraw.
    /// </summary>
    void Update()
    {
        if (isInit && savePosition != Scroll.normalizedPosition.x)
        {
            savePosition = Scroll.normalizedPosition.x;
            UpdatePageView();
        }
    }

    /// <summary>
    /// Sizes and colors every button from the current scroll position, then refreshes which buttons
    /// and dots are visible.
    /// </summary>
    void UpdatePageView()
    {
        // Inverted so that the first page sits at key 1 and the last at key 0. Button i has key 1
        // - i/(nbPages-1), and its neighbours sit one step above and one step below.
        float xScrollPos = 1 - Scroll.normalizedPosition.x;
        int selectedIndex = Mathf.RoundToInt(Scroll.normalizedPosition.x * (nbPages - 1));
        for (int i = 0; i < mButtons.Count; i++)
        {
            Vector2 currentSize = mButtonsSize;
            float currentKey = i + 1f;
            float beforeKey = 1 - ((currentKey - 1f - 1f) / (float)(nbPages - 1));
            float myKey = 1 - ((currentKey - 1f) / (float)(nbPages - 1));
            float nextKey = 1 - ((currentKey - 1f + 1) / (float)(nbPages - 1));

            Color chipColor = mButtons[i].transform.Find("Deco").GetComponent<Image>().color;

            if (mButtons.Count <= MAX_PAGES_VISIBLE)
            {
                // A button blends toward selected as the position nears its key from either side.
                // It is fully selected at its key and back to base one step away, and Lerp clamps,
                // so farther buttons stay at base. With 5 pages and x = 0.125, xScrollPos is
                // 0.875, and buttons 0 and 1 each get value 0.5, so both are half-way in size and
                // color.
                if (xScrollPos < myKey)
                {
                    float value = (xScrollPos - nextKey) / (myKey - nextKey);

                    currentSize = Vector2.Lerp(mButtonsSize, mButtonsSize_selected, value);
                    chipColor = Color.Lerp(baseColor, selectedColor, value);
                }
                else
                {
                    float value = (xScrollPos - myKey) / (beforeKey - myKey);

                    currentSize = Vector2.Lerp(mButtonsSize_selected, mButtonsSize, value);
                    chipColor = Color.Lerp(selectedColor, baseColor, value);
                }
            }
            else
            {
                // With many pages only the button nearest the rounded position is enlarged. For
                // example, 11 intervals at x = 0.3 give 3.3, which rounds to index 3.
                if ((currentKey - 1f) == selectedIndex)
                {
                    currentSize = mButtonsSize_selected;
                    chipColor = selectedColor;
                }
                else
                {
                    currentSize = mButtonsSize;
                    chipColor = baseColor;
                }
            }

            mButtons[i].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, currentSize.x);
            mButtons[i].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, currentSize.y);
            mButtons[i].transform.Find("Deco").GetComponent<Image>().color = chipColor;
        }
        UpdateDotWhenTooMuchPages();
    }

    /// <summary>
    /// Chooses which of more than eleven buttons are visible, based on the rounded selected index,
    /// and places the dot markers among them.
    /// </summary>
    void UpdateDotWhenTooMuchPages()
    {
        if (mButtons.Count > MAX_PAGES_VISIBLE)
        {
            int selectedIndex = Mathf.RoundToInt(Scroll.normalizedPosition.x * (nbPages - 1));
            // Near either end the same layout applies: the first five and last five buttons, with
            // one dot between the groups. Sibling index 6 falls among the hidden middle buttons.
            if (selectedIndex < 4)
            {
                // Affiche les premiers index + dot1
                for (int i = 0; i < mButtons.Count; i++)
                {
                    mButtons[i].gameObject.SetActive(i < 5 || i > nbPages - 6);
                }
                dot1.gameObject.SetActive(true);
                dot2.gameObject.SetActive(false);
                dot1.SetSiblingIndex(6);
                return;
            }
            if(selectedIndex > nbPages - 5)
            {
                // Affiche les derniers index + dot1
                for (int i = 0; i < mButtons.Count; i++)
                {
                    mButtons[i].gameObject.SetActive(i < 5 || i > nbPages - 6);
                }
                dot1.gameObject.SetActive(true);
                dot2.gameObject.SetActive(false);
                dot1.SetSiblingIndex(6);
                return;
            }

            // In the middle it shows the first button, the last button and two buttons either side
            // of the selected one, seven in all. dot2 goes right after the first two children and
            // dot1 just before the last button, so each one marks a hidden gap.
            for (int i = 0; i < mButtons.Count; i++)
            {
                mButtons[i].gameObject.SetActive(
                    i == 0 ||
                    i == nbPages - 1 ||
                    (i >= (selectedIndex - 2) && i <= (selectedIndex + 2)));
            }
            dot1.gameObject.SetActive(true);
            dot1.SetSiblingIndex(transform.childCount - 3);
            dot2.gameObject.SetActive(true);
            dot2.SetSiblingIndex(2);
        }
    }

    /// <summary>
    /// Set while GotoAnimation runs. Further GoToPage calls are ignored until it finishes.
    /// </summary>
    bool isAnimated;
    public void GoToPage(float pPage, bool goInstant = false)
    {
        if (isAnimated)
            return;

        // Callers receive a zero-based index. pPage is truncated, so 3.7 reports 2.
        BeforeGoto?.Invoke((int)pPage-1);

        isAnimated = true;
        // Page p maps to normalized x (p-1)/(nbPages-1), so page 3 of 5 goes to 0.5, and y is
        // forced to 0. The redraw right after still sees the unmoved position, and Update follows
        // the animation from there.
        StartCoroutine(GotoAnimation(new Vector2((pPage - 1f) / (nbPages - 1), 0), goInstant));
        UpdatePageView();
    }

    IEnumerator GotoAnimation(Vector2 target, bool instant = false)
    {
        // Waits one frame before reading the start position.
        yield return null;

        Vector2 start = Scroll.normalizedPosition;
        if (!instant)
        {
            float startTime = Time.time;
            float time = 0;
            while (time < 1f)
            {
                // The move takes a fixed 0.2 seconds. time passes 1 on the last frame, so the
                // position is snapped to the exact target after the loop.
                time = (Time.time - startTime) / 0.2f;
                Scroll.normalizedPosition = Vector2.Lerp(start, target, time);
                yield return null;
            }
        }
        Scroll.normalizedPosition = target;
        isAnimated = false;
        AfterGoto?.Invoke();
    }
}
