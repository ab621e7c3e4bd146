// Stand-in for Unity: RectTransform (anchors, pivot, anchoredPosition, sizeDelta, offsets, rect; a root Canvas is the screen) and RectTransformUtility
namespace UnityEngine;

/// <summary>
/// Unity's GetWorldCorners, GetLocalCorners and SetInsetAndSizeFromParentEdge are not here.
/// </summary>
public sealed class RectTransform : Transform
{
    public enum Axis
    {
        Horizontal = 0,
        Vertical = 1,
    }

    internal Vector2 mAnchorMin = new Vector2(0.5f, 0.5f);
    internal Vector2 mAnchorMax = new Vector2(0.5f, 0.5f);
    internal Vector2 mPivot = new Vector2(0.5f, 0.5f);
    internal Vector2 mAnchoredPosition;
    internal Vector2 mSizeDelta = new Vector2(100f, 100f);

    internal RectTransform()
    {
    }

    /// <summary>A Canvas without a RectTransform parent: driven to the screen's size, as Unity's root canvas.</summary>
    private bool IsScreenRoot => mParent is not RectTransform && mGameObject is not null && mGameObject.GetComponent<Canvas>() != null;

    /// <summary>
    /// Unity sizes a screen-space root canvas to the screen divided by the canvas scale factor and
    /// leaves world-space canvases alone. This stub gives every root Canvas the raw screen size in
    /// pixels, whatever its render mode or scaler.
    /// </summary>
    private static Vector2 ScreenSize => new Vector2(EngineState.ScreenWidth, EngineState.ScreenHeight);

    private Vector2 ParentSize => mParent is RectTransform p ? p.rect.size : Vector2.zero;

    public Vector2 anchorMin
    {
        get => IsScreenRoot ? Vector2.zero : mAnchorMin;
        set => mAnchorMin = value;
    }

    public Vector2 anchorMax
    {
        get => IsScreenRoot ? Vector2.zero : mAnchorMax;
        set => mAnchorMax = value;
    }

    public Vector2 pivot
    {
        get => IsScreenRoot ? new Vector2(0.5f, 0.5f) : mPivot;
        set => mPivot = value;
    }

    public Vector2 sizeDelta
    {
        get => IsScreenRoot ? ScreenSize : mSizeDelta;
        set => mSizeDelta = value;
    }

    public Vector2 anchoredPosition
    {
        get => IsScreenRoot ? ScreenSize * 0.5f : mAnchoredPosition;
        set => mAnchoredPosition = value;
    }

    public Vector3 anchoredPosition3D
    {
        get
        {
            Vector2 p = anchoredPosition;
            return new Vector3(p.x, p.y, mLocalPosition.z);
        }
        set
        {
            mAnchoredPosition = new Vector2(value.x, value.y);
            mLocalPosition.z = value.z;
        }
    }

    /// <summary>In the parent's space: the anchor reference point (anchors lerped by the pivot) plus anchoredPosition.</summary>
    public override Vector3 localPosition
    {
        get
        {
            Vector2 p = AnchorReference() + anchoredPosition;
            return new Vector3(p.x, p.y, mLocalPosition.z);
        }
        set
        {
            mAnchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
            mLocalPosition = new Vector3(0f, 0f, value.z);
        }
    }

    private Vector2 AnchorReference()
    {
        if (mParent is not RectTransform lParent)
        {
            return Vector2.zero;
        }
        Rect lParentRect = lParent.rect;
        Vector2 lMin = anchorMin, lMax = anchorMax, lPivot = pivot;
        return new Vector2(
            lParentRect.x + lParentRect.width * (lMin.x + (lMax.x - lMin.x) * lPivot.x),
            lParentRect.y + lParentRect.height * (lMin.y + (lMax.y - lMin.y) * lPivot.y));
    }

    /// <summary>Size = parent size * (anchorMax - anchorMin) + sizeDelta; position = -pivot * size.</summary>
    public Rect rect
    {
        get
        {
            Vector2 lSize;
            if (IsScreenRoot)
            {
                lSize = ScreenSize;
            }
            else
            {
                Vector2 lParent = ParentSize;
                lSize = new Vector2(lParent.x * (mAnchorMax.x - mAnchorMin.x) + mSizeDelta.x, lParent.y * (mAnchorMax.y - mAnchorMin.y) + mSizeDelta.y);
            }
            Vector2 lPivot = pivot;
            return new Rect(-lPivot.x * lSize.x, -lPivot.y * lSize.y, lSize.x, lSize.y);
        }
    }

    public Vector2 offsetMin
    {
        get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
        set
        {
            Vector2 lOffset = value - offsetMin;
            mSizeDelta -= lOffset;
            mAnchoredPosition += Vector2.Scale(lOffset, Vector2.one - mPivot);
        }
    }

    public Vector2 offsetMax
    {
        get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
        set
        {
            Vector2 lOffset = value - offsetMax;
            mSizeDelta += lOffset;
            mAnchoredPosition += Vector2.Scale(lOffset, mPivot);
        }
    }

    public void SetSizeWithCurrentAnchors(Axis axis, float size)
    {
        Vector2 lParent = ParentSize;
        if (axis == Axis.Horizontal)
        {
            mSizeDelta.x = size - lParent.x * (mAnchorMax.x - mAnchorMin.x);
        }
        else
        {
            mSizeDelta.y = size - lParent.y * (mAnchorMax.y - mAnchorMin.y);
        }
    }
}

/// <summary>
/// Only WorldToScreenPoint of Unity's RectTransformUtility is here. Conversions such as
/// ScreenPointToLocalPointInRectangle and RectangleContainsScreenPoint are not.
/// </summary>
public static class RectTransformUtility
{
    public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
    {
        if (cam == null)
        {
            return new Vector2(worldPoint.x, worldPoint.y);
        }
        Vector3 p = cam.WorldToScreenPoint(worldPoint);
        return new Vector2(p.x, p.y);
    }
}
