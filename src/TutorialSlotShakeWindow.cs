/*
 * A tutorial window that exposes its OK and close buttons as public fields.
 */
using UnityEngine.UI;

public class TutorialSlotShakeWindow : BaseWindow
{
    public Button buttonOK;
    public Button buttonClose;
}
