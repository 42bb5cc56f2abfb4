/*
 * Window that exposes its OK, No and close buttons for other code to wire up.
 */
using UnityEngine.UI;

public class LeaveGameWindow : BaseWindow
{
    public Button buttonOK;
    public Button buttonNo;
    public Button buttonClose;
}
