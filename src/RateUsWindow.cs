/*
 * Rate us window view with close and rate buttons.
 */
using UnityEngine.UI;

public class RateUsWindow : BaseWindow
{
    public Button buttonClose;
    public Button buttonRate;
}
