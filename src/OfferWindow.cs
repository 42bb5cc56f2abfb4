/*
 * Offer window view. It forwards purchase results to listeners its controller sets, hides bank
 * items already bought, fills prices from the store, and switches between the item list and a
 * coming-soon panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class OfferWindow : BaseWindow
{
    /// <summary>
    /// Null until a controller assigns them; the forwarding methods then do nothing.
    /// </summary>
    public Action<Product> purchaseSuccessListener;
    public Action<Product, PurchaseFailureReason> purchaseFailListener;

    public List<BankItem> bankItems;
    public Button buttonClose;
    public Text textLeftTime;
    public GameObject items;
    public GameObject commingSoon;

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

    public void HidePurchased(Dictionary<string, int> purchased)
    {
        // Only key presence counts, and the int values are ignored; items not in the dictionary
        // are set active again, so earlier hiding is undone.
        bankItems.ForEach(item => item.gameObject.SetActive(!purchased.ContainsKey(item.GetProductID())));
    }

    public void ShowCommingSoon()
    {
        items.SetActive(false);
        // The two panels are exclusive; ShowItems swaps them back.
        commingSoon.SetActive(true);
    }

    public void ShowItems()
    {
        items.SetActive(true);
        commingSoon.SetActive(false);
    }

    public void SetLeftTime(string time)
    {
        textLeftTime.text = time;
    }

    public void SetUpPrices()
    {
        bankItems.ForEach(item => {
            string price = CompleteProject.Purchaser.ProductPriceByID(item.GetProductID());
            // A null price leaves the item's current cost text as it is.
            if (price != null)
            {
                item.textCost.text = price;
            }
        });
    }
}
