using UnityEngine;

/// <summary>
/// Composant persistant et caché qui sert à lancer des coroutines depuis des objets qui ne sont pas des MonoBehaviour.
/// </summary>
public class CoroutineObject : MonoBehaviour
{
    #region Consts
    private const string cObjectName = "CoroutineObject";
    #endregion

    #region Members
    private static CoroutineObject mInstance;
    #endregion

    /// <summary>
    /// Retourne l'instance, créée au premier appel (ou recréée si elle a été détruite).
    /// </summary>
    public static CoroutineObject GetInstance()
    {
        if (mInstance == null)
        {
            GameObject lObject = new GameObject(cObjectName);
            lObject.hideFlags = HideFlags.HideInHierarchy;
            DontDestroyOnLoad(lObject);
            mInstance = lObject.AddComponent<CoroutineObject>();
        }
        return mInstance;
    }
}
