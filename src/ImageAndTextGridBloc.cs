/*
 * Fills a grid with one ImageAndTextBloc per dictionary entry, using the key as the label and the
 * sprite as the image, all with the same tint and text style; an empty dictionary adds nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImageAndTextGridBloc : MonoBehaviour
{
    // Constants
    private const string cImageAndTextGridBlocPrefab = "ImageAndTextGridBloc";

    public static ImageAndTextGridBloc Create()
    {
        return Utils.CreateObjectWithComponent<ImageAndTextGridBloc>(cImageAndTextGridBlocPrefab);
    }

    // Methods
    public void SetInfos(Dictionary<string, Sprite> pInfos, Color pBgColor, string textStyle)
    {
        foreach (KeyValuePair<string, Sprite> kvPair in pInfos)
        {
            ImageAndTextBloc lImgTxtBlock = ImageAndTextBloc.Create();
            lImgTxtBlock.transform.SetParent(transform);

            lImgTxtBlock.SetInfos(kvPair.Value, kvPair.Key, pBgColor, textStyle);
        }
    }
}
