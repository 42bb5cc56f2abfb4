/*
 * Window that exposes only a close button for other code to hook up.
 */
using UnityEngine.UI;

public class NoInternetWindow : BaseWindow
{
    public Button buttonClose;
}
