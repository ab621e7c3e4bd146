using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Module de la boussole dynamique : image placée par SetGeometry, tournée du cap de la caméra.
/// </summary>
public class DynamicCompassModule : BaseModule
{
    #region Members
    private RectTransform mCompass;
    #endregion

    /// <summary>Zone d'écran de la boussole (taille de référence de la vue, origine en bas à gauche)</summary>
    public void SetGeometry(Rect pRect)
    {
        float lScale = DepartementalMenuManager.ScreenScale;
        mCompass.anchorMin = mCompass.anchorMax = Vector2.zero;
        mCompass.anchoredPosition = pRect.center * lScale;
        mCompass.sizeDelta = pRect.size * lScale;
    }

    private void Update()
    {
        CameraManager lCamera = BaseApplication.GetInstance().CameraMgr;
        if (lCamera != null)
        {
            mCompass.localEulerAngles = new Vector3(0, 0, lCamera.transform.eulerAngles.y);
        }
    }

    #region IModule
    public override IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        GameObject lView = Instantiate(Resources.Load<GameObject>("DynamicCompass"), transform);
        mCompass = (RectTransform)lView.transform.Find("Compass");
        yield break;
    }
    #endregion
}
