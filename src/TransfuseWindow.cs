/*
 * A window that exposes its close and transfuse buttons as public fields.
 */
using UnityEngine.UI;

public class TransfuseWindow : BaseWindow
{
    public Button buttonClose;
    public Button buttonTransfuse;
}
