/*
 * View that exposes only the bonus table's close button.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusTableWindow : BaseWindow
{
    [SerializeField]
    private Button btnClose;

    public Button buttonClose
    {
        get
        {
            return btnClose;
        }
    }
}
