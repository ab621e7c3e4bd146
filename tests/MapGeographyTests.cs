/*
 * Checks the geographic conversions the map relies on. It converts WGS84 to Lambert-93 and back
 * against fixed expected coordinates, turns Lambert-93 into world positions through
 * CoordinatesSystem with and without an offset, and samples and raycasts the terrain through
 * WorldManager on the configured height grid. Every case reads the scale, origin and grid from
 * config.json, which the constructor loads, so the expected numbers below only hold with that
 * configuration.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Geography of the map: Lambert-93, encoded polylines, Lambert-93 to world, and the config's height grid
/// (scale 0.1, origin and grid origin (910000, 6450000), cells of 1000 m, hill of 800 m at (912000, 6452000)).
/// </summary>
public class MapGeographyTests : EngineTest
{
    public MapGeographyTests()
    {
        // xUnit builds a fresh instance for each test, so the configuration is reloaded before
        // every case and changes made in one case do not reach the next.
        Config.ChangeConfiguration(Path.Combine(Application.streamingAssetsPath, "config.json"));
    }

    [Fact]
    public void Lambert93_MatchesProjAndRoundTrips()
    {
        // références : PROJ (cs2cs EPSG:4326 -> EPSG:2154)
        GPSCoords lToulouse = Conversion.WGS84ToLambert93(new GPSCoords(1.4442, 43.6047));
        // The forward projection is allowed one metre of error on each axis.
        Assert.InRange(lToulouse.longitude, 574357.82 - 1, 574357.82 + 1);
        Assert.InRange(lToulouse.latitude, 6279642.97 - 1, 6279642.97 + 1);
        GPSCoords lParis = Conversion.WGS84ToLambert93(new GPSCoords(2.3464, 48.8462));
        Assert.InRange(lParis.longitude, 652033.90 - 1, 652033.90 + 1);
        Assert.InRange(lParis.latitude, 6860882.38 - 1, 6860882.38 + 1);
        // The inverse is checked on the grid point (911500, 6451000), the same point used for
        // world conversions below, to six decimal places of a degree.
        GPSCoords lTab = Conversion.Lambert93ToWGS84(new GPSCoords(911500, 6451000));
        Assert.Equal(5.690594958, lTab.longitude, 6);
        Assert.Equal(45.125850200, lTab.latitude, 6);
        // A round trip through both conversions must land within a centimetre of the starting
        // Lambert-93 point.
        GPSCoords lBack = Conversion.WGS84ToLambert93(Conversion.Lambert93ToWGS84(lParis));
        Assert.InRange(lBack.longitude - lParis.longitude, -0.01, 0.01);
        Assert.InRange(lBack.latitude - lParis.latitude, -0.01, 0.01);
    }

    [Fact]
    public void GPSToWorld_SubtractsOriginAndOffsetAndScales()
    {
        CoordinatesSystem lCoords = new CoordinatesSystem();
        // (911500 - 910000) * 0.1 = 150 on x and (6451000 - 6450000) * 0.1 = 100 on z, so the
        // Lambert-93 northing goes to world z.
        Vector3 lPos = lCoords.GPSToWorld(new GPSCoords(911500, 6451000));
        Assert.Equal(150f, lPos.x, 3);
        Assert.Equal(100f, lPos.z, 3);
        // The offset is subtracted in metres before scaling: (1500 - 100) * 0.1 = 140 and (1000 +
        // 200) * 0.1 = 120.
        lCoords.Offset = new Vector2(100, -200);
        Vector3[] lPositions = lCoords.GPSToWorld(new[] { new GPSCoords(911500, 6451000) });
        Assert.Equal(140f, lPositions[0].x, 3);
        Assert.Equal(120f, lPositions[0].z, 3);
        // The inverse ignores y (999 here) and gives back the metres that produced (140, 120).
        GPSCoords lBack = lCoords.WorldToGPS(new Vector3(140, 999, 120));
        Assert.Equal(911500, lBack.longitude, 2);
        Assert.Equal(6451000, lBack.latitude, 2);
    }

    [Fact]
    public void TerrainAltitude_IsBilinearAndClampedToTheGrid()
    {
        // Altitudes come back in world units, metres times 0.1, and world (200, 200) maps back to
        // the grid node (912000, 6452000).
        WorldManager lWorld = new GameObject("World").AddComponent<WorldManager>();
        Assert.Equal(80f, lWorld.GetTerrainAltitudeUnder(new Vector3(200, 0, 200)), 3); // sommet : 800 m
        Assert.Equal(47.5f, lWorld.GetTerrainAltitudeUnder(new Vector3(150, 0, 150)), 3); // centre de maille (300+400+400+800)/4
        Assert.Equal(35f, lWorld.GetTerrainAltitudeUnder(new Vector3(150, 0, 100)), 3); // entre 300 et 400
        // x = -3000 is 30 km west of the grid origin, so the sample is clamped to the west edge,
        // 200 m high at that row.
        Assert.Equal(20f, lWorld.GetTerrainAltitudeUnder(new Vector3(-3000, 0, 200)), 3); // hors grille : le bord
        // The projection keeps x and z and replaces y, whatever its value, with the terrain
        // altitude, here the 35 of the edge point above.
        Vector3[] lProjected = lWorld.VerticalProjectPositionsOnTerrain(new[] { new Vector3(150, 500, 100) });
        Assert.Equal(new Vector3(150, 35, 100), lProjected[0]);
    }

    [Fact]
    public void RaycastOnTerrain_HitsTheHillAndMissesUpwards()
    {
        WorldManager lWorld = new GameObject("World").AddComponent<WorldManager>();
        // A vertical ray dropped over the summit reports its hit point, whose y equals the 80
        // sampled above.
        Assert.True(lWorld.RaycastOnTerrain(new Ray(new Vector3(200, 500, 200), new Vector3(0, -1, 0)), out Vector3 lHit));
        Assert.Equal(80f, lHit.y, 2);
        // en biais depuis l'ouest : touche le flanc avant le sommet
        // rayon y = 100 - 0.2 x, flanc y = 0.4 x (40 à 80 entre x = 100 et 200) : x = 166.67
        Assert.True(lWorld.RaycastOnTerrain(new Ray(new Vector3(-100, 120, 200), new Vector3(1, -0.2f, 0)), out lHit));
        Assert.Equal(166.667f, lHit.x, 1);
        Assert.Equal(66.667f, lHit.y, 1);
        // Starting at y = 100 above the 80 summit and pointing up, the ray never meets terrain,
        // and RaycastOnTerrain returns false.
        Assert.False(lWorld.RaycastOnTerrain(new Ray(new Vector3(200, 100, 200), Vector3.up), out lHit));
    }
}
