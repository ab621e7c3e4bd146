using UnityEngine.UI;

/// <summary>
/// Grille de mise en page de l'application.
/// </summary>
public class CustomGridLayout : GridLayoutGroup
{
}
