/*
 * Safe table window view holding only its close button.
 */
using UnityEngine.UI;

public class SafeTableWindow : BaseWindow
{
    public Button buttonClose;
}
