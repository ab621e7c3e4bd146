/// <summary>
/// Saison sélectionnée pour l'application.
/// </summary>
public static class Season
{
    public static SeasonEnum selectedSeason;
}
