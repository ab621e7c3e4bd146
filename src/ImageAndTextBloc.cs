/*
 * Creates an image-plus-label block from its prefab. SetInfos links the "Image" and "Text"
 * children, then sets the sprite, the text with its named style, and the image tint.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAndTextBloc : MonoBehaviour
{
    // Constants
    private const string cImageAndTextBlocPrefab = "ImageAndTextBloc";

    // Members
    private Image mImg;
    private Text mTxt;

    public static ImageAndTextBloc Create()
    {
        return Utils.CreateObjectWithComponent<ImageAndTextBloc>(cImageAndTextBlocPrefab);
    }

    private void FindAndLinkObjects()
    {
        mImg = transform.Find("Image").GetComponent<Image>();
        mTxt = transform.Find("Text").GetComponent<Text>();
    }

    // Methods
    public void SetInfos(Sprite pSprite, string pText, Color pImgColor, string textStyle)
    {
        FindAndLinkObjects();

        mImg.sprite = pSprite;
        mTxt.text = pText;
        Style.ApplyOnText(textStyle, mTxt);
        // The tint multiplies the sprite's colors, so white leaves the sprite unchanged.
        mImg.color = pImgColor;
    }
}
