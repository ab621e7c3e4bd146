/// <summary>
/// Limites du terrain : rectangle horizontal (coins min et max) et bornes verticales.
/// </summary>
public struct TerrainBoundaries
{
    public readonly int MinX, MinY, MaxX, MaxY, MinAltitude, MaxAltitude;

    public TerrainBoundaries(int pMinX, int pMinY, int pMaxX, int pMaxY, int pMinAltitude, int pMaxAltitude)
    {
        MinX = pMinX;
        MinY = pMinY;
        MaxX = pMaxX;
        MaxY = pMaxY;
        MinAltitude = pMinAltitude;
        MaxAltitude = pMaxAltitude;
    }
}
