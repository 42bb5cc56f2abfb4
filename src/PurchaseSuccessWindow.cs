/*
 * Purchase success window view holding only its OK button.
 */
using UnityEngine.UI;

public class PurchaseSuccessWindow : BaseWindow
{
    public Button buttonOK;
}
