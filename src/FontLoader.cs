/*
 * At Awake, replaces the TextMeshPro font with the asset of the same name loaded from
 * Resources/Fonts.
 */
using UnityEngine;

public class FontLoader : MonoBehaviour
{
    private void Awake()
    {
        var _text = GetComponent<TMPro.TextMeshPro>();
        _text.font = Resources.Load<TMPro.TMP_FontAsset>("Fonts/" + _text.font.name);
    }
}
