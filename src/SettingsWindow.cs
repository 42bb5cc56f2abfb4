/*
 * Settings window view: its buttons plus the on and off sprites for showing toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsWindow : BaseWindow
{
    public Button buttonClose;
    public Button buttonMusic;
    public Button buttonSound;
    public Button buttonNotification;
    public Button buttonRateUs;
    public Sprite ToggleOnSprite;
    public Sprite ToggleOffSprite;
}
