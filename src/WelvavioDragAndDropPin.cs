using System;
using UnityEngine;

/// <summary>
/// Epingle à déplacer sur la carte pour choisir un point.
/// </summary>
public class WelvavioDragAndDropPin : MonoBehaviour
{
    /// <summary>Appelé quand l'épingle est posée</summary>
    public Action<Vector3> OnPositionSet;

    /// <summary>Autorise le déplacement de l'épingle</summary>
    public bool Activate { get; set; }

    public void SetWorldPosition(Vector3 pPosition)
    {
        throw new NotImplementedException();
    }

    public void SetVisibilityOnMap(bool pVisible)
    {
        throw new NotImplementedException();
    }
}
