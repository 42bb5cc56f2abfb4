/*
 * One bonus product entry: it returns its IAP button's product ID and shows a price string in its
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class BankBonusItem : MonoBehaviour
{
    public Text priceText;
    public IAPButton iapButton;

    public string GetProductID()
    {
        return iapButton.productId;
    }

    public void SetPrice(string price)
    {
        priceText.text = price;
    }
}
