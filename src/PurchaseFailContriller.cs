/*
 * Shows the purchase-failed window and wires its OK button to close it through the shared window
 * manager.
 */
using UnityEngine.Events;
using UnityEngine;

public class PurchaseFailContriller : BaseWindowController {

    PurchaseFailWindow _view;


    public PurchaseFailContriller () {
    }

    public override void Show () {
        logicView.ShowWindow(_type, true);
        _view = logicView.GetClass<PurchaseFailWindow>(_type);
        _view.buttonOK.onClick.AddListener(OnButtonOkClick);
    }



    void OnButtonOkClick () {
        logicView.CloseWindowByType(_type, null, true);
    }
}
