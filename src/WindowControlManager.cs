/*
 * Maps each Windows value to a single controller. The constructor first initializes the shared
 * view, then registers a controller for every window type and finally initializes each one with
 * its key and that view. Because everything is built up front, GetControl never creates anything
 * and only looks controllers up.
 */
using System.Collections.Generic;

/// <summary>
/// Holds one controller per window. Every controller is created and initialized at start, so the
/// ones that listen for game events (level up, offer timers) work before their window is shown.
/// </summary>
public class WindowControlManager
{
    private readonly Dictionary<Windows, BaseWindowController> _controls = new Dictionary<Windows, BaseWindowController>();

    public WindowControlManager(ILogicViewWindow logicView)
    {
        // The view is initialized before any controller, so controller initialization can already
        // use it.
        logicView.Initizalization();
        // Dictionary.Add throws on a repeated key, so each Windows value can have only one
        // controller here.
        _controls.Add(Windows.BANK, new BankController());
        _controls.Add(Windows.NoInternet, new NoInternetController());
        _controls.Add(Windows.BonusTable, new BonusTableController());
        _controls.Add(Windows.BonusBank, new BonusBankController());
        _controls.Add(Windows.SafeTable, new SafeTableController());
        _controls.Add(Windows.SafeInfo, new SafeInfoController());
        _controls.Add(Windows.Settings, new SettingsController());
        _controls.Add(Windows.RateUs, new RateUsController());
        _controls.Add(Windows.FreeSpin, new FreeSpinController());
        _controls.Add(Windows.Offer, new OfferController());
        _controls.Add(Windows.LeaveGame, new LeaveGameController());
        _controls.Add(Windows.GoToLobby, new GoToLobbyController());
        _controls.Add(Windows.BigWin, new BigWinController());
        _controls.Add(Windows.PurchaseSuccess, new PurchaseSuccessController());
        _controls.Add(Windows.PurchaseFail, new PurchaseFailContriller());
        _controls.Add(Windows.AdsNotAvailable, new AdsNotAvailableController());
        _controls.Add(Windows.ShakeAndWin, new ShakeAndWinController());
        _controls.Add(Windows.RewardVideoPurpose, new RewardVideoPurposeController());
        _controls.Add(Windows.TutorialSlotShake, new TutorialSlotShakeController());
        _controls.Add(Windows.RewardVideoBonus, new RewardVideoBonusController());
        _controls.Add(Windows.LevelUp, new LevelUpController());
        _controls.Add(Windows.Transfuse, new TransfuseController());
        // Runs only after every controller is registered, so no controller is initialized while
        // the table is incomplete.
        foreach (var pair in _controls)
        {
            pair.Value.Initizalization(pair.Key, logicView);
        }
    }

    public BaseWindowController GetControl(Windows type)
    {
        // A window type without a controller throws KeyNotFoundException rather than returning
        // null.
        return _controls[type];
    }
}
