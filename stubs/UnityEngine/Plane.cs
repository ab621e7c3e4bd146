// Stand-in for Unity: UnityEngine.Plane (normal and distance; Raycast with Unity's semantics)
namespace UnityEngine;

public struct Plane
{
    private Vector3 mNormal;
    private float mDistance;

    public Plane(Vector3 inNormal, Vector3 inPoint)
    {
        mNormal = inNormal.normalized;
        mDistance = -Vector3.Dot(mNormal, inPoint);
    }

    // False with enter = 0 when the ray is parallel; false with a negative enter when the plane is behind
    public bool Raycast(Ray ray, out float enter)
    {
        float vdot = Vector3.Dot(ray.direction, mNormal);
        float ndot = -Vector3.Dot(ray.origin, mNormal) - mDistance;
        if (Mathf.Approximately(vdot, 0f))
        {
            enter = 0f;
            return false;
        }
        enter = ndot / vdot;
        return enter > 0f;
    }
}
