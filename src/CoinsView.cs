/*
 * Shows the user's coin balance in whichever of three text components are assigned, and animates
 * changes. Awake seeds the shown value from GameCore, then each CHANGE_COINS event tweens the
 * public tweenMoney field toward the new total, rewriting the text on every tween update.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CoinsView : MonoBehaviour
{
    public TextMeshPro txtCoins;
    public TextMeshProUGUI txtCoinsUGUI;
    public Text txtCoinsUI;

    public int tweenMoney;

    public string prefix = "$";
    public string pattern = "#,##0";
    /// <summary>
    /// -1 marks that no balance has been recorded yet, which suppresses the win sound.
    /// </summary>
    private int _currentMoney = -1;

    public void Awake()
    {
        tweenMoney = GameCore.Instance.User.Coins;
        _currentMoney = tweenMoney;
        TweenMoneyUpdate();
        GameEvents.addListener(GameEvents.CHANGE_COINS, ChangeCoins);
    }

    void OnDestroy()
    {
        GameEvents.removeListener(GameEvents.CHANGE_COINS, ChangeCoins);
    }

    void ChangeCoins(object data)
    {
        int coins = (int)data;
        // The credit sound plays only when the balance rises; decreases update silently.
        if (_currentMoney < coins && _currentMoney != -1)
        {
            GameCore.Instance.gSound.PlaySound(SoundEnums.WIN_CREDIT);
        }
        _currentMoney = coins;
        TweenMoney(_currentMoney, EaseType.EaseOutQuad);
    }

    void TweenMoneyUpdate()
    {
        // With the defaults, 1234567 is shown as "$1,234,567" under a culture that groups
        // thousands with commas.
        string strValue = prefix + tweenMoney.ToString(pattern);
        if (txtCoins != null)
        {
            txtCoins.text = strValue;
        }

        if (txtCoinsUGUI != null)
        {
            txtCoinsUGUI.text = strValue;
        }

        if (txtCoinsUI != null)
        {
            txtCoinsUI.text = strValue;
        }
    }

    private void TweenMoney(int val, EaseType easeType)
    {
        // HOTween finds the field by the name "tweenMoney", so renaming the field breaks the
        // animation; each tween lasts 0.5 seconds.
        TweenParms parms = new TweenParms().Prop("tweenMoney", val)
            .Ease(easeType)
            .OnUpdate(new TweenDelegate.TweenCallback(TweenMoneyUpdate));
            
        HOTween.To(this, 0.5f, parms);
    }
}
