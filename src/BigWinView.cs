/*
 * Shows a big-win popup whose coin counter counts up through a HOTween tween while the base
 * material fades in. Show tweens the public tweenMoney field by name over one second, and each
 * tween update copies that field into txtCoins. The coin text's colour alpha fades in its own
 * coroutines at the same timeAnim rate, both on show and on close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using TMPro;

public class BigWinView : BaseSuperAnimation
{
    [SerializeField] protected TextMeshPro txtCoins;

    // Для Tween
    public int tweenMoney;
  
	public void Show(int count)
	{
        TweenCoins(count, EaseType.EaseOutQuad);
        StartAnimation();
    }

    // Для Tween
    private void TweenMoneyUpdate()
    {
        txtCoins.text = tweenMoney.ToString();
    }

    // Твин анимации счетчика монеток
    private void TweenCoins(int val, EaseType easeType)
    {
        // HOTween finds the field by the string "tweenMoney", so the string must match the public
        // field's name. The tween runs from the field's current value to val; for example from 0
        // to 5000, with EaseOutQuad slowing near the end.
        TweenParms easeParam = new TweenParms().Prop("tweenMoney", val)
                                               .Ease(easeType)
                                               .OnUpdate(TweenMoneyUpdate);
        HOTween.To(this, 1.0f, easeParam);
    }

    protected override void Close()
    {
        base.Close();
        // The text fade runs beside the base material fade at the same rate, so both reach zero at
        // about the same time, just before FullClose destroys the object.
        StartCoroutine(iFontAnimClose());
    }

    protected override void StartAnimation()
    {
        // base.StartAnimation starts the material fade, and the text fade is started next to it so
        // the counter appears together with the popup.
        base.StartAnimation();
        StartCoroutine(iFontAnimShow());
    }

    protected IEnumerator iFontAnimShow()
    {
        float alpha = 0f;
        Color color = txtCoins.color;
        while (alpha < 1f)
        {
            color.a = alpha;
            txtCoins.color = color;
            alpha += Time.deltaTime * timeAnim;
            yield return null;
        }
        color.a = 1f;
        txtCoins.color = color;
    }

    protected IEnumerator iFontAnimClose()
    {
        float alpha = 1f;
        Color color = txtCoins.color;
        while (alpha > 0f)
        {
            color.a = alpha;
            txtCoins.color = color;
            alpha -= Time.deltaTime * timeAnim;
            yield return null;
        }
        color.a = 0f;
        txtCoins.color = color;
    }
}
