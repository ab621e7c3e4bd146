using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Visionneuse des images d'une fiche : une image à la fois, un appui passe à la suivante (les vidéos sont ignorées).
/// </summary>
public class ImageViewer : MonoBehaviour
{
    #region Members
    private List<MediaInfo> mMedias = new List<MediaInfo>();
    private int mIndex;
    #endregion

    public void SetItems(List<MediaInfo> pMedias, Style pStyle)
    {
        mMedias = pMedias.FindAll(m => !MediaManager.GetInstance().IsVideo(m.Url));
        gameObject.SetActive(mMedias.Count > 0);
        GetComponent<Button>().onClick.AddListener(() => Show(mIndex + 1));
        Show(0);
    }

    private void Show(int pIndex)
    {
        if (mMedias.Count > 0)
        {
            mIndex = pIndex % mMedias.Count;
            transform.Find("Image").GetComponent<Image>().sprite = MediaManager.GetInstance().GetSprite(mMedias[mIndex].Url, FilterMode.Trilinear, TextureWrapMode.Clamp);
        }
    }
}
