/*
 * Coin bank view. It holds the bank items, the hourly bonus progress bar, the prize group and the
 * ad reward tip, and forwards purchase results to the listeners BankController sets. Only one of
 * cheapItem and optionalItem is shown at a time. Prices are fetched from the purchaser using each
 * item's product ID.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class BankWindow : BaseWindow
{
    public Action<Product> purchaseSuccessListener;
    public Action<Product, PurchaseFailureReason> purchaseFailListener;

    public List<BankItem> bankItems;
    public BankItem cheapItem;
    public BankItem optionalItem;
    public Image _bonusProgressFill;
    public Animator collectBonusAnimator;
    public AutospinAnimationEvent animationCompleteEvent;
    public GameObject coinsParticles;
    public GameObject prizeGroup;

    public GameObject adRewardTip;

    [SerializeField]
    private Button btnClose;
    [SerializeField]
    private Button btnCollect;
    [SerializeField]
    private Text timerText;

    public Button buttonClose
    {
        get
        {
            return btnClose;
        }
    }

    public Button buttonCollect
    {
        get
        {
            return btnCollect;
        }
    }

    public Text TimerText
    {
        get
        {
            return timerText;
        }
    }

    public void SetBonusProgress(float value)
    {
        // If no fill image is assigned, the progress update is skipped without any error.
        if (_bonusProgressFill == null)
        {
            return;
        }

        _bonusProgressFill.fillAmount = value;
    }

    /// <summary>
    /// Unlike BankBonusWindow, this window does no tracking; BankController's handler tracks
    /// instead.
    /// </summary>
    public void ProductSuccessBuy(Product p)
    {
        if (purchaseSuccessListener != null)
        {
            purchaseSuccessListener(p);
        }
    }

    public void ProdactBuyFail(Product p, PurchaseFailureReason reason)
    {
        if (purchaseFailListener != null)
        {
            purchaseFailListener(p, reason);
        }
    }

    public void DisableIAPButtons()
    {
        // Every bank item needs an IAPButton component for this to work.
        bankItems.ForEach(item => item.GetComponent<IAPButton>().enabled = false);
    }

    public void SetItemsOnClick(UnityEngine.Events.UnityAction p)
    {
        // Adds listeners rather than replacing them, so each call stacks one more handler on every
        // item.
        bankItems.ForEach(item => item.GetComponent<Button>().onClick.AddListener(p));
    }

    public void ShowPrize()
    {
        prizeGroup.SetActive(true);
    }

    public void HidePrize()
    {
        prizeGroup.SetActive(false);
    }

    public void ShowCheapItem()
    {
        cheapItem.gameObject.SetActive(true);
        optionalItem.gameObject.SetActive(false);
    }

    public void ShowOptionalItem()
    {
        cheapItem.gameObject.SetActive(false);
        optionalItem.gameObject.SetActive(true);
    }

    public void ShowAdRewardTip()
    {
        adRewardTip.gameObject.SetActive(true);
    }

    public void HideAdRewardTip()
    {
        adRewardTip.gameObject.SetActive(false);
    }

    public void SetUpPrices()
    {
        bankItems.ForEach(item => {
            string price = CompleteProject.Purchaser.ProductPriceByID(item.GetProductID());
            // A null price leaves the item's existing cost text unchanged.
            if (price != null)
            {
                item.textCost.text = price;
            }
        });
    }
}
