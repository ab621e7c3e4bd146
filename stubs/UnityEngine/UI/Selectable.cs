// Stand-in for Unity: UnityEngine.UI selectables (Selectable, ColorBlock, Button, Toggle, InputField): state and events, no input handling
using System;
using UnityEngine.Events;

namespace UnityEngine.UI;

[Serializable]
public struct ColorBlock
{
    public Color normalColor;
    public Color highlightedColor;
    public Color pressedColor;
    public Color selectedColor;
    public Color disabledColor;
    public float colorMultiplier;
    public float fadeDuration;

    // Unity's defaults
    public static ColorBlock defaultColorBlock => new ColorBlock
    {
        normalColor = new Color(1f, 1f, 1f, 1f),
        highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
        pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),
        selectedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
        disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f),
        colorMultiplier = 1f,
        fadeDuration = 0.1f,
    };
}

[DisallowMultipleComponent]
public class Selectable : MonoBehaviour
{
    public bool interactable { get; set; } = true;

    // Tints are not drawn: the block is only kept
    public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
    public Graphic targetGraphic { get; set; }

    public Image image => targetGraphic as Image;

    // As Unity: without a target graphic, take the Graphic on the same GameObject
    protected virtual void Awake()
    {
        if (targetGraphic == null)
        {
            targetGraphic = GetComponent<Graphic>();
        }
    }
}

public class Button : Selectable
{
    [Serializable]
    public class ButtonClickedEvent : UnityEvent { }
    public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
}

public class Toggle : Selectable
{
    [Serializable]
    public class ToggleEvent : UnityEvent<bool> { }
    private bool mIsOn;

    public ToggleEvent onValueChanged = new ToggleEvent();

    // Setting a different value raises onValueChanged, as Unity
    public bool isOn
    {
        get => mIsOn;
        set
        {
            if (mIsOn == value)
            {
                return;
            }
            mIsOn = value;
            onValueChanged.Invoke(mIsOn);
        }
    }
}

public class InputField : Selectable
{
    private string mText = "";
    private int mAnchor;
    private int mFocus;

    public string text
    {
        get => mText;
        set
        {
            mText = value ?? "";
            mAnchor = Math.Min(mAnchor, mText.Length);
            mFocus = Math.Min(mFocus, mText.Length);
        }
    }

    // True after ActivateInputField (Unity: when the field has the keyboard focus)
    public bool isFocused { get; private set; }

    // Setting the caret collapses the selection onto it, as Unity
    public int caretPosition
    {
        get => mFocus;
        set { mFocus = mAnchor = Clamp(value); }
    }

    public int selectionAnchorPosition
    {
        get => mAnchor;
        set => mAnchor = Clamp(value);
    }

    public int selectionFocusPosition
    {
        get => mFocus;
        set => mFocus = Clamp(value);
    }

    // Unity activates on the next frame; here at once, caret at the end of the text
    public void ActivateInputField()
    {
        isFocused = true;
        caretPosition = mText.Length;
    }

    private int Clamp(int pPos) => Math.Max(0, Math.Min(pPos, mText.Length));
}
