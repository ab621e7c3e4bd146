using System;

/// <summary>
/// Limites du terrain.
/// </summary>
public struct TerrainBoundaries
{
    public TerrainBoundaries(int pX, int pY, int pZ, int pW, int pMin, int pMax)
    {
        throw new NotImplementedException();
    }
}
