/// <summary>
/// Module des objets 3D posés sur la carte. Aucune donnée n'a de géométrie d'objet 3D (seuls Point, LineString et Polygon existent ;
/// les clés Track_ObjectStyle n'ont pas de lecteur) : le module ne gère aucun objet.
/// </summary>
public class Object3DModule : MapObjectModule
{
    protected override bool Holds(MapObject pObject)
    {
        return false;
    }
}
