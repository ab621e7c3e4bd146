/*
 * Builds a marking block from its prefab through Create. SetInfos then links the child Images and
 * Texts by path and fills in the background, the icon, the icon caption and the title.
 */
using UnityEngine;
using UnityEngine.UI;

public class BalisageBloc : MonoBehaviour
{
    private const string cBalisagePrefab = "BalisageBloc";

    private Image mBackgroundImg;
    private Image mIconBalisage;
    private Text mBalisageText;
    private Text mComplete;

    public static BalisageBloc Create()
    {
        return Utils.CreateObjectWithComponent<BalisageBloc>(cBalisagePrefab);
    }

    /// <summary>
    /// These paths must match the prefab hierarchy; a missing child makes Find return null, and the
    /// GetComponent call on it throws.
    /// </summary>
    private void FindAndLinkObjects()
    {
        mBackgroundImg = transform.Find("Image").GetComponent<Image>();
        mIconBalisage = transform.Find("Image/BalisageIcon").GetComponent<Image>();
        mBalisageText = transform.Find("Image/BalisageIcon/BalisageText").GetComponent<Text>();
        mComplete = transform.Find("CompleteText").GetComponent<Text>();
    }

    // Methods
    public void SetInfos(string pTitle, Sprite pBackgroundBalisage, Style pStyle, Sprite pBalisage = null, Color? pColor = null, string TextBalisage = "")
    {
        // Links are resolved on every call, so SetInfos works right after Create without relying
        // on Awake.
        FindAndLinkObjects();

        mBackgroundImg.sprite = pBackgroundBalisage;
        mIconBalisage.sprite = pBalisage;

        if (pColor.HasValue)
        {
            mIconBalisage.color = pColor.Value;
        }
        else
        {
            // With no color given, the icon is reset to white, which leaves the sprite untinted.
            mIconBalisage.color = Color.white;
        }

        mBalisageText.text = TextBalisage;
        mComplete.text = pTitle;
    }
}
