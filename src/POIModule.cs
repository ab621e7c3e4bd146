/// <summary>
/// Module des points d'intérêt sur la carte (objets Point).
/// </summary>
public class POIModule : MapObjectModule
{
    protected override bool Holds(MapObject pObject)
    {
        return pObject is Point;
    }
}
