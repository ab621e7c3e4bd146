/// <summary>
/// Saisons gérées par l'application.
/// </summary>
public enum SeasonEnum
{
    SUMMER
}
