/// <summary>
/// Module des zones sur la carte (objets Zone).
/// </summary>
public class ZoneModule : MapObjectModule
{
    protected override bool Holds(MapObject pObject)
    {
        return pObject is Zone;
    }
}
