/// <summary>
/// Orientation d'une animation de glissement.
/// </summary>
public enum AnimOrientation
{
    /// <summary>
    /// This is the first member, so it is the value of an unset AnimOrientation.
    /// </summary>
    Horizontal,
    Vertical
}
