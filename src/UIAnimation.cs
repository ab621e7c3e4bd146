using System.Collections;
using UnityEngine;

/// <summary>
/// Base des animations d'interface : une durée, un délai avant démarrage et une cible.
/// </summary>
public abstract class UIAnimation
{
    #region Members
    private readonly bool mLoop;
    #endregion

    #region Properties
    /// <summary>Durée de l'animation, en secondes</summary>
    public float Duration { get; set; }

    /// <summary>Délai avant le démarrage de l'animation, en secondes</summary>
    public float Delay { get; private set; }

    /// <summary>Objet animé (peut être null)</summary>
    public RectTransform Target { get; private set; }
    #endregion

    #region Constructor
    protected UIAnimation(bool pLoop, float pDuration, RectTransform pTarget, float pDelay)
    {
        mLoop = pLoop;
        Duration = pDuration;
        Target = pTarget;
        Delay = pDelay;
    }
    #endregion

    /// <summary>
    /// Joue l'animation (à lancer en coroutine).
    /// </summary>
    public abstract IEnumerator DoAnimation();
}
