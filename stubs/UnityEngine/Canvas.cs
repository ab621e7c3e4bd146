// Stand-in for Unity: Canvas (a root Canvas' RectTransform is the screen) and CanvasGroup (alpha, interactable, blocksRaycasts: Engine.Click honours the last two)
namespace UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(RectTransform))]
public sealed class Canvas : Behaviour
{
}

public sealed class CanvasGroup : Behaviour
{
    public float alpha { get; set; } = 1f;
    public bool interactable { get; set; } = true;
    public bool blocksRaycasts { get; set; } = true;
}
