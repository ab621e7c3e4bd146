// Stand-in for Unity: UnityEngine.UI graphics (Graphic, Image, RawImage, Text) as state holders: nothing is drawn
namespace UnityEngine.UI;

[DisallowMultipleComponent]
[RequireComponent(typeof(RectTransform))]
public abstract class Graphic : MonoBehaviour
{
    public virtual Color color { get; set; } = Color.white;

    public RectTransform rectTransform => transform as RectTransform;
}

public class Image : Graphic
{
    public Sprite sprite { get; set; }
    public bool preserveAspect { get; set; }
}

public class RawImage : Graphic
{
    public Texture texture { get; set; }
}

public class Text : Graphic
{
    private string mText = "";

    // Unity keeps an empty string rather than null
    public virtual string text
    {
        get => mText;
        set => mText = value ?? "";
    }
}
