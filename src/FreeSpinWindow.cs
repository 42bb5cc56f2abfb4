/*
 * Free spin window view that holds its close button and its win text.
 */
using UnityEngine.UI;

public class FreeSpinWindow : BaseWindow
{
    public Button buttonClose;
    public Text textWin;
}
