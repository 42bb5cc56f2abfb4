// Stand-in for the TextMeshPro text plug-in (namespace TMPro): text components that hold their
// text, colour and font, and the input field's text. Nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : Object { }

    public abstract class TMP_Text : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public TMP_FontAsset font { get; set; } = new TMP_FontAsset { name = "Default SDF" };
    }

    /// <summary>Text drawn in the world (mesh renderer).</summary>
    public class TextMeshPro : TMP_Text { }

    /// <summary>Text drawn on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Behaviour
    {
        public string text { get; set; } = "";
    }
}
