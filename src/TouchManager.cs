using System;
using UnityEngine;

/// <summary>
/// Gestion des interactions tactiles sur la carte.
/// </summary>
public class TouchManager : MonoBehaviour
{
    public static TouchManager Instance { get; private set; }

    public Vector2 touchesCentroidDeltaPos { get; private set; }
    public Vector3 projectedDeltaPos { get; private set; }
    public float grabDeltaRadius { get; private set; }
    public Vector3 zoomTargetPos { get; private set; }

    public void Activate()
    {
        throw new NotImplementedException();
    }

    public void Deactivate()
    {
        throw new NotImplementedException();
    }
}
