// Stand-in for Unity: Camera, a perspective camera (looks along its transform's forward) for the screen/world conversions; nothing is rendered
using System;

namespace UnityEngine;

public sealed class Camera : Behaviour
{
    public float fieldOfView { get; set; } = 60f;
    public float nearClipPlane { get; set; } = 0.3f;
    public float farClipPlane { get; set; } = 1000f;
    public bool allowMSAA { get; set; } = true;
    public RenderTexture targetTexture { get; set; }

    /// <summary>The viewport rect, in fractions of the target (screen or targetTexture).</summary>
    public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

    private Vector2 TargetSize => targetTexture != null ? new Vector2(targetTexture.width, targetTexture.height) : new Vector2(Screen.width, Screen.height);

    public Rect pixelRect
    {
        get
        {
            Vector2 lSize = TargetSize;
            float x0 = Mathf.Clamp01(rect.xMin), x1 = Mathf.Clamp01(rect.xMax), y0 = Mathf.Clamp01(rect.yMin), y1 = Mathf.Clamp01(rect.yMax);
            return new Rect(x0 * lSize.x, y0 * lSize.y, (x1 - x0) * lSize.x, (y1 - y0) * lSize.y);
        }
    }

    public int pixelWidth => (int)Math.Round(pixelRect.width);

    public int pixelHeight => (int)Math.Round(pixelRect.height);

    public float aspect => pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f;

    private float TanHalfFov => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);

    public Ray ScreenPointToRay(Vector3 pos)
    {
        Rect r = pixelRect;
        return ViewportPointToRay(new Vector3((pos.x - r.x) / r.width, (pos.y - r.y) / r.height, 0f));
    }

    /// <summary>From the near plane, through the viewport point (0..1 in the camera's rect).</summary>
    public Ray ViewportPointToRay(Vector3 pos)
    {
        float lTan = TanHalfFov;
        Vector3 lLocal = new Vector3((2f * pos.x - 1f) * lTan * aspect, (2f * pos.y - 1f) * lTan, 1f);
        Quaternion lRot = transform.rotation;
        return new Ray(transform.position + lRot * (lLocal * nearClipPlane), lRot * lLocal);
    }

    /// <summary>x, y in the camera's viewport (0..1), z = depth along the camera's forward in world units.</summary>
    public Vector3 WorldToViewportPoint(Vector3 position)
    {
        Vector3 lLocal = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        float lTan = TanHalfFov;
        float lZ = lLocal.z == 0f ? 1e-6f : lLocal.z;
        return new Vector3(lLocal.x / (lZ * lTan * aspect) * 0.5f + 0.5f, lLocal.y / (lZ * lTan) * 0.5f + 0.5f, lLocal.z);
    }

    /// <summary>Pixels from the bottom-left of the screen, z = depth along the camera's forward.</summary>
    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Vector3 v = WorldToViewportPoint(position);
        Rect r = pixelRect;
        return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
    }
}
