// Stand-in for Unity: UnityEngine.UI layout and misc components as state holders (no layout engine, no rendering)
using System;
using UnityEngine.Events;

namespace UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class LayoutElement : MonoBehaviour
{
    public bool ignoreLayout { get; set; }
}

[DisallowMultipleComponent]
[RequireComponent(typeof(RectTransform))]
public abstract class LayoutGroup : MonoBehaviour
{
}

public class HorizontalLayoutGroup : LayoutGroup
{
}

public class VerticalLayoutGroup : LayoutGroup
{
}

public class GridLayoutGroup : LayoutGroup
{
    public int constraintCount { get; set; } = 2;
}

public static class LayoutRebuilder
{
    // No layout engine: nothing to rebuild
    public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
    {
    }
}

[RequireComponent(typeof(RectTransform))]
public class ScrollRect : MonoBehaviour
{
    [Serializable]
    public class ScrollRectEvent : UnityEvent<Vector2> { }

    private Vector2 mNormalizedPosition = new Vector2(0f, 1f);

    public RectTransform content;

    public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

    // (0, 0) = left-bottom, (1, 1) = right-top; kept inside [0, 1] as a clamped scroll view settles.
    // A change raises onValueChanged at once (Unity raises it in the frame's LateUpdate).
    public Vector2 normalizedPosition
    {
        get => mNormalizedPosition;
        set
        {
            Vector2 lNew = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
            if (lNew.x == mNormalizedPosition.x && lNew.y == mNormalizedPosition.y)
            {
                return;
            }
            mNormalizedPosition = lNew;
            onValueChanged.Invoke(mNormalizedPosition);
        }
    }
}

public class GraphicRaycaster : MonoBehaviour
{
}

public class Outline : MonoBehaviour
{
    public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
}
