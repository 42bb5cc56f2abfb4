using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

/// <summary>
/// A shop item: a button that buys its IAPButton's product, with the price text.
/// </summary>
[RequireComponent(typeof(Button), typeof(IAPButton))]
public class BankItem : MonoBehaviour
{
    public Text textCost;

    public string GetProductID()
    {
        return GetComponent<IAPButton>().productId;
    }
}
