/*
 * Purchase failure window view holding only its OK button.
 */
using UnityEngine.UI;

public class PurchaseFailWindow : BaseWindow
{
    public Button buttonOK;
}
