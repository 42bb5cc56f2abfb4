/*
 * Safe info window view holding only its close button.
 */
using UnityEngine.UI;

public class SafeInfoWindow : BaseWindow
{
    public Button buttonClose;
}
