/*
 * Reward video bonus view; SetBonus shows the coin count as a plain integer.
 */
using UnityEngine.UI;

public class RewardVideoBonusWindow : BaseWindow
{
    public Button buttonOK;
    public Button buttonClose;
    public Text textBonus;

    public void SetBonus(int coins)
    {
        textBonus.text = coins.ToString();
    }
}
