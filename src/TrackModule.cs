/// <summary>
/// Module des traces sur la carte (objets Track).
/// </summary>
public class TrackModule : MapObjectModule
{
    protected override bool Holds(MapObject pObject)
    {
        return pObject is Track;
    }
}
