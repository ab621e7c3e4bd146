/*
 * Shows a titled rating as a row of icons. SetInfos links the children, styles the title, hides
 * the Items background and appends one Image object per step under Items.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyBloc : MonoBehaviour
{
    // Constants
    private const string cDifficultyPrefab = "DifficultyBloc";

    // Members
    private RectTransform mItemsParent;
    private Text mText;

    public static DifficultyBloc Create()
    {
        return Utils.CreateObjectWithComponent<DifficultyBloc>(cDifficultyPrefab);
    }

    private void FindAndLinkObjects()
    {
        mItemsParent = transform.Find("Items").GetComponent<RectTransform>();
        mText = transform.Find("Text").GetComponent<Text>();
    }

    // Methods
    public void SetInfos(string pTitle, Sprite pOne, Sprite pZero, int pValue, Color BackgroundColor,string textStyle, int pMaxValue = 4)
    {
        FindAndLinkObjects();

        mText.text = pTitle;
        Style.ApplyOnText(textStyle, mText);
        // Alpha 0 makes the Items background fully transparent; the color is a copy, so the
        // caller's value is unchanged.
        BackgroundColor.a = 0;
        mItemsParent.GetComponent<Image>().color = BackgroundColor;

        // For pValue 2 and max 4 this yields one, one, zero, zero. Icons already under Items are
        // kept, and the new ones are added after them.
        for (int i = 0; i < pMaxValue; i++)
        {
            CreateNoteItem(i < pValue ? pOne : pZero);
        }
    }

    private void CreateNoteItem(Sprite pSprite)
    {
        GameObject lItem = new GameObject("Notation");
        lItem.AddComponent<Image>().sprite = pSprite;
        lItem.transform.SetParent(mItemsParent);
    }
}
