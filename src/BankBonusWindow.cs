/*
 * View for buying bonus spins or bonus games. Its controller fills the item slots with product
 * IDs, prices and names, then gets purchase results back through the two listener delegates this
 * window forwards to.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.Purchasing;

public class BankBonusWindow : BaseWindow
{
    public System.Action<Product> purchaseSuccessListener;
    public System.Action<Product, PurchaseFailureReason> purchaseFailListener;

    public List<BankBonusItem> bankBonusItems;
    public List<Text> bankBonusTexts;

    [SerializeField]
    private Button btnClose;

    public Button buttonClose
    {
        get
        {
            return btnClose;
        }
    }

    public void ProductSuccessBuy(Product p)
    {
        // Success is tracked below even when no listener is attached, but the fail path does no
        // tracking, so the controller reports failures itself.
        if (purchaseSuccessListener != null)
        {
            purchaseSuccessListener(p);
        }
        TrackService.TrackIAPSuccess(p);
    }

    public void ProdactBuyFail(Product p, PurchaseFailureReason reason)
    {
        if (purchaseFailListener == null)
        {
            return;
        }
        purchaseFailListener(p, reason);
    }

    public void SetProducts(Dictionary<string, int> products,
        Dictionary<string, string> productNames)
    {
        // Keys are copied in the dictionary's enumeration order, so slot j gets the j-th key.
        // products must have at least as many entries as bankBonusItems, and productNames and
        // bankBonusTexts must cover every key and slot used.
        string[] productsArray = new string[products.Count];
        int i = 0;
        foreach(var pair in products)
        {
            productsArray[i] = pair.Key;
            ++i;
        }

        for(int j = 0; j < bankBonusItems.Count; ++j)
        {
            BankBonusItem bankBonusItem = bankBonusItems[j];
            bankBonusItem.iapButton.productId = productsArray[j];
            bankBonusItem.SetPrice(CompleteProject.Purchaser.ProductPriceByID(productsArray[j]));
            bankBonusTexts[j].text = productNames[productsArray[j]];
        }
    }
}
