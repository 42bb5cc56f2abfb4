/*
 * Sells extra bonus rounds for the IGame passed to Show. The active scene decides whether spin
 * products or bonus-game products fill the BankBonusWindow. A successful purchase adds the bought
 * count to that game, and a failure is tracked and reported here. Success tracking is left to the
 * window.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

public class BonusBankController : BaseWindowController
{
    BankBonusWindow view;
    IGame game;

    private bool _isAutomate;

    Dictionary<string, string> spinProductNames = new Dictionary<string, string>
    {
        {"bonus_spin_1", "1 Вращение" },
        {"bonus_spin_3", "3 Вращения" },
        {"bonus_spin_9", "9 Вращений" }
    };

    Dictionary<string, string> safeProductNames = new Dictionary<string, string>
    {
        {"bonus_game_1", "1 Бонус Игра" },
        {"bonus_game_3", "3 Бонус Игры" },
        {"bonus_game_9", "9 Бонус Игр" }
    };

    public override void Show(params object[] list)
    {
        // This is null when the argument isn't an IGame, and SuccessBuy then has no game to add
        // to.
        game = list[0] as IGame;
        logicView.ShowWindow(_type, true);
        view = logicView.GetClass<BankBonusWindow>(_type);
        view.purchaseSuccessListener += SuccessBuy;
        view.purchaseFailListener += FailBuy;

        view.buttonClose.onClick.AddListener(CloseWindow);

        // Spin products are used only when the active scene's name equals
        // Globals.CurrentBonusAutomate as text; every other scene gets bonus-game products.
        _isAutomate = SceneManager.GetActiveScene().name == Globals.CurrentBonusAutomate.ToString();
        var products = !_isAutomate ? Globals.gameInfo : Globals.spinInfo;
        // Each name table must cover every key of its product map, because SetProducts looks names
        // up by key.
        var productsNames = !_isAutomate ? safeProductNames : spinProductNames;
        view.SetProducts(products, productsNames);
    }

    void FailBuy(Product product, PurchaseFailureReason reason)
    {
        TrackService.TrackIAPFail(product, reason);
        GameCore.Instance.windowControlManager.GetControl(Windows.PurchaseFail).Show();
    }

    void SuccessBuy(Product product)
    {
        // An ID found in neither map adds nothing, but success is still reported.
        if (Globals.gameInfo.ContainsKey(product.definition.id))
        {
            game.AddGameCount(Globals.gameInfo[product.definition.id]);
        }
        else if (Globals.spinInfo.ContainsKey(product.definition.id))
        {
            game.AddGameCount(Globals.spinInfo[product.definition.id]);
        }

        GameEvents.Dispatch(GameEvents.ON_PAYMENT_SUCCESS, null, true);
        GameCore.Instance.windowControlManager.GetControl(Windows.PurchaseSuccess).Show();
    }

    private void CloseWindow()
    {
        ClearListener();
        logicView.CloseWindowByType(_type, null, true);
    }

    private void ClearListener()
    {
        view.purchaseSuccessListener -= SuccessBuy;
        view.purchaseFailListener -= FailBuy;
        view.buttonClose.onClick.RemoveListener(CloseWindow);
    }
}
