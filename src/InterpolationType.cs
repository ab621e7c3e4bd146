/// <summary>
/// Type d'interpolation des animations d'interface.
/// </summary>
public enum InterpolationType
{
    /// <summary>Interpolation linéaire</summary>
    Lerp,
    /// <summary>Interpolation avec rebond (Mathfx.Berp)</summary>
    Berp
}
