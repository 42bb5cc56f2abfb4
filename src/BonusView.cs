/*
 * Switches the bonus button between a ready icon and a waiting icon with a countdown, based on the
 * shared EventsManager.BonusTimer. RESPAWN_BONUS and BONUS_SET_TIMER events change the state, and
 * Update writes the remaining time while a timer exists.
 */
using SlotCore;
using UnityEngine;

public class BonusView : MonoBehaviour
{
    public GameObject goTimer;
    public SlotButton btnBonus;
    public TMPro.TextMeshPro txtTimer;
    public Sprite[] stateBonusIcons;

    void Start()
    {
        btnBonus.OnClick += ClickButton;

        GameEvents.addListener(GameEvents.RESPAWN_BONUS, RespawnBonus);
        GameEvents.addListener(GameEvents.BONUS_SET_TIMER, SetTimer);

        // Without a timer the button keeps whatever state the scene starts with.
        if (EventsManager.BonusTimer != null)
            SetTimer(null);

    }

    void OnDestroy()
    {
        btnBonus.OnClick -= ClickButton;

        GameEvents.removeListener(GameEvents.RESPAWN_BONUS, RespawnBonus);
        GameEvents.removeListener(GameEvents.BONUS_SET_TIMER, SetTimer);
    }

    public void SetTimer(object data)
    {
        goTimer.SetActive(true);
        // stateBonusIcons needs at least two entries: index 0 for ready, index 1 for waiting.
        btnBonus.ChangeMainIcon(stateBonusIcons[1]);
    }

    private void ClickButton()
    {
        if (EventsManager.BonusTimer == null)
            GameEvents.Dispatch(GameEvents.CLICK_BONUS, null, true);
    }

    void RespawnBonus(object data)
    {
        goTimer.SetActive(false);
        btnBonus.ChangeMainIcon(stateBonusIcons[0]);
        // Clearing the shared timer stops the countdown text and lets ClickButton request the
        // bonus again.
        EventsManager.BonusTimer = null;
    }

    void Update()
    {
        if (EventsManager.BonusTimer != null)
            txtTimer.text = EventsManager.BonusTimer.GetTimeString("MM:SS");
    }
}
