using UnityEngine;
using UnityEngine.UI;

public class LevelUpWindow : BaseWindow
{
    public Button buttonClose;
    public Button buttonClosePopup;
    public Button buttonGoTo;
    public Button buttonStay;
    public Text textCoins;
    public Text textMaxBet;
    public Text textLevel;
    public Image imageGame;
    public GameObject shine;

    /// <summary>
    /// Shows the reward, the new max bet, the level reached and the icon of the unlocked slot (null
    /// when the level unlocks none).
    /// </summary>
    public void UpdateWindow(string coins, string maxBet, string level, Sprite icon)
    {
        textCoins.text = coins;
        textMaxBet.text = maxBet;
        textLevel.text = level;
        imageGame.sprite = icon;
        imageGame.gameObject.SetActive(icon != null);
    }

    public void DisappearShine()
    {
        shine.SetActive(false);
    }
}
