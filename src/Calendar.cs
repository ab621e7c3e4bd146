using System;
using UnityEngine;

/// <summary>
/// Calendrier de choix d'une date.
/// </summary>
public class Calendar : MonoBehaviour
{
    /// <summary>Appelé avec la date validée</summary>
    public Action<DateTime> Validated;

    /// <summary>Appelé à l'annulation</summary>
    public Action Canceled;

    /// <summary>Crée un calendrier positionné sur pDate</summary>
    public static Calendar Create(DateTime pDate)
    {
        throw new NotImplementedException();
    }
}
