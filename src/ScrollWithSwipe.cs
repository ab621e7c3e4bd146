using UnityEngine;

/// <summary>
/// Défilement par pages au glissé.
/// </summary>
public class ScrollWithSwipe : MonoBehaviour
{
    /// <summary>Nombre de pages</summary>
    public int PagesCount { get; set; }
}
