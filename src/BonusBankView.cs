/*
 * Shows the bonus button with a countdown text and progress bar, both driven by the shared
 * EventsManager.BonusTimer, which RespawnBonus clears. Start matches the view to whether a timer
 * exists, GameEvents messages keep it current, and Update redraws the countdown each frame while a
 * timer runs.
 */
using SlotCore;
using UnityEngine;

public class BonusBankView : MonoBehaviour
{
    public SlotButton btnBonus;
    public TMPro.TextMeshPro txtTimer;
    public ProgressBar progress;

    void Start()
    {
        btnBonus.OnClick += ClickButton;

        GameEvents.addListener(GameEvents.RESPAWN_BONUS, RespawnBonus);
        GameEvents.addListener(GameEvents.BONUS_SET_TIMER, SetTimer);

        // A running timer means the bonus was already taken, so the view starts in its waiting
        // state; otherwise it is reset to ready.
        if (EventsManager.BonusTimer != null)
            SetTimer(null);
        else
            RespawnBonus(null);

    }

    void OnDestroy()
    {
        btnBonus.OnClick -= ClickButton;

        GameEvents.removeListener(GameEvents.RESPAWN_BONUS, RespawnBonus);
        GameEvents.removeListener(GameEvents.BONUS_SET_TIMER, SetTimer);
    }

    public void SetTimer(object data)
    {

    }

    private void ClickButton()
    {
        // Clicks only request the bonus while no timer runs.
        if (EventsManager.BonusTimer == null)
            GameEvents.Dispatch(GameEvents.CLICK_BONUS, null, true);
    }

    void RespawnBonus(object data)
    {
        // Clearing the shared timer also stops the countdown in Update and lets ClickButton
        // dispatch again.
        EventsManager.BonusTimer = null;
        txtTimer.text = "Bonus";
        progress.SetProcent(1);
    }

    void Update()
    {
        if (EventsManager.BonusTimer != null)
        {
            txtTimer.text = "Bonus " + EventsManager.BonusTimer.GetTimeString("MM:SS");
            // The bar shows the share of HOURLY_BONUS_TIMER_DELAY already elapsed, computed as
            // (delay − leftTime) / delay.
            progress.SetProcent((EventsManager.HOURLY_BONUS_TIMER_DELAY - EventsManager.BonusTimer.leftTime) / EventsManager.HOURLY_BONUS_TIMER_DELAY);
        }
    }
}
