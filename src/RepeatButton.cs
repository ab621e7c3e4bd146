using System;
using UnityEngine;

/// <summary>
/// Bouton qui répète son clic tant qu'il est appuyé.
/// </summary>
public class RepeatButton : MonoBehaviour
{
    /// <summary>Levé à chaque clic (répété)</summary>
    public event EventHandler Clicked;

    /// <summary>Levé quand l'appui se termine</summary>
    public event EventHandler EndClick;
}
