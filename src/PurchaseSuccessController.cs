/*
 * Shows the purchase-success window. Inside a slot, OK stays disabled until the slot's math
 * compute completes; a one-shot listener then enables it and unsubscribes itself.
 */
using UnityEngine.Events;
using UnityEngine;

public class PurchaseSuccessController : BaseWindowController {

    PurchaseSuccessWindow _view;


    public PurchaseSuccessController() {}

    public override void Show() {
        logicView.ShowWindow(_type, true);
        _view = logicView.GetClass<PurchaseSuccessWindow>(_type);
        // Outside a slot no compute is awaited, so OK is active immediately and no event listener
        // is added.
        bool wasCompute = GameCore.Instance.IsInSlot();
        _view.buttonOK.interactable = !wasCompute;
        _view.buttonOK.onClick.AddListener(OnButtonOkClick);
        if (wasCompute) {
            GameEvents.addListener(GameEvents.MATH_LOGIC_COMPUTE_COMPLETE, SetButtonInteractible);
        }
    }

    void SetButtonInteractible (object data) {
        _view.buttonOK.interactable = true;
        GameEvents.removeListener(GameEvents.MATH_LOGIC_COMPUTE_COMPLETE, SetButtonInteractible);
    }

    void OnButtonOkClick() {
        logicView.CloseWindowByType(_type, null, true);
    }
}
