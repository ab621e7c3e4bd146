using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Permet de revenir sur l'application principale ( avec le calque) depuis une arbo demo com
/// </summary>
public class BackOnOtherApp : MonoBehaviour
{
    public void Init()
    {
        // Kept across scene loads so the back button survives switching applications.
        DontDestroyOnLoad(gameObject);

        GetComponentInChildren<Button>().onClick.AddListener(() => { BackOnMainApp(); });
    }

    private void BackOnMainApp()
    {
        DataDownloader.ignoreDownload = false;
        BaseApplication.GetInstance().SwitchApplication();
    }


}
