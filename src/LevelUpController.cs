/*
 * Shows the level-up reward window whenever the LEVEL_UP game event fires. It credits the new
 * level's coin prize and fills the window, and when the level unlocks a slot it offers a jump to
 * that slot. Each button handler removes the listeners before closing. OnClose may then open the
 * Rate Us window, but only if the player stayed instead of going to the slot.
 */
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class LevelUpController : BaseWindowController {

    LevelUpWindow view;
    LevelInfo info;
    /// <summary>
    /// Set only when the player chooses to go to the slot, which keeps OnClose from offering Rate
    /// Us on that path; every Show resets it to false.
    /// </summary>
    bool _agreeGoToSlot;

    public LevelUpController () {
    }

    public override void Initizalization (Windows type, ILogicViewWindow manager) {
        base.Initizalization(type, manager);
        GameEvents.addListener(GameEvents.LEVEL_UP, UpLevel);
    }

    void UpLevel (object data) {
        Show(data);
    }

    public override void Show (params object[] list) {
        // list[0] must be the previous level boxed as an int, or the cast throws.
        int oldLevel = (int)list[0];
        info = GameCore.Instance.User.LevelInfo;
        // The prize is credited as soon as the window opens, before any button is pressed.
        GameCore.Instance.User.AddBalance(info.Coins);
        logicView.ShowWindow(_type, true);
        view = logicView.GetClass<LevelUpWindow>(_type);
        // The bet shown is the last entry of BetList, and the icon is looked up only when a slot
        // is unlocked.
        view.UpdateWindow(info.Coins.ToString(), info.BetList[info.BetList.Length - 1].ToString(), oldLevel.ToString(), info.GameName != Scenes.None ? ResourcesManager.Instance.GetIcon(info.GameName) : null);
        view.buttonClose.onClick.AddListener(Close);
        view.buttonClosePopup.onClick.AddListener(Close);
        view.buttonGoTo.onClick.AddListener(GoToSlot);
        view.buttonStay.onClick.AddListener(Close);
        // With no unlocked slot only the popup close button remains visible; otherwise the go and
        // stay buttons take its place.
        if (info.GameName == Scenes.None) {
            view.buttonGoTo.gameObject.SetActive(false);
            view.buttonStay.gameObject.SetActive(false);
        } else {
            view.buttonClosePopup.gameObject.SetActive(false);
        }

        var contract = new LevelUpContract {
            userLevel = GameCore.Instance.User.Level,
            slotName = SceneManager.GetActiveScene().name,
            prize = info.Coins
        };

        GameEvents.Dispatch("TrackEvent:LevelUp", contract);
        _agreeGoToSlot = false;
    }

    void GoToSlot () {
        if (info.GameName == Scenes.None) {
            return;
        }
        _agreeGoToSlot = true;
        // Listeners go first, so further taps while the window closes cannot call GoToSlot or
        // Close again.
        ClearListener();
        GameCore.Instance.slotController.CloseGame(false);
        // Copied to a local because OnClose nulls info right after, possibly before the close
        // callback runs.
        Scenes gameName = info.GameName;
        logicView.CloseWindowByType(_type, () => {
            LoaderView.I.ShowIntroLoader(gameName);
        }, false);
        OnClose();
    }

    void Close () {
        ClearListener();
        logicView.CloseWindowByType(_type, null, true);
        OnClose();
    }

    void OnClose () {
        view.DisappearShine();
        // AllowToSHowPopupOnEvent is evaluated last, so its once-per-session flag is used up only
        // when the player stayed and a slot was unlocked.
        if (!_agreeGoToSlot && info.GameName != Scenes.None && RateUsController.AllowToSHowPopupOnEvent()) {
            GameCore.Instance.windowControlManager.GetControl(Windows.RateUs).Show(RateUsOpenPoint.OpenSlotOnLvlvUp);
        }
        info = null;
    }

    void ClearListener () {
        view.buttonClose.onClick.RemoveListener(Close);
        view.buttonClosePopup.onClick.RemoveListener(Close);
        view.buttonGoTo.onClick.RemoveListener(GoToSlot);
        view.buttonStay.onClick.RemoveListener(Close);
    }
}
