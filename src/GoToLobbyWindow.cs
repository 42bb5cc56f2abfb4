/*
 * Window that exposes OK, No and Close buttons as public fields.
 */
using UnityEngine.UI;

public class GoToLobbyWindow : BaseWindow
{
    public Button buttonOK;
    public Button buttonNo;
    public Button buttonClose;
}
