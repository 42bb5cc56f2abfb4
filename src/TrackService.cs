/*
 * Builds analytics contracts from the active scene, the user or a store Product. It dispatches
 * them at once through GameEvents, so only listeners already registered for these exact event
 * names receive them; otherwise the events are dropped.
 */
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

/// <summary>
/// Sends the scene-entry and purchase analytics events ("TrackEvent:" + contract name). The first
/// successful purchase also marks the player as a payer and switches the math to payer patterns.
/// </summary>
public static class TrackService
{
    public static void TrackEnterScene()
    {
        // Requires GameCore.Instance and its user to exist when a scene is entered.
        UserInfo user = GameCore.Instance.User;
        GameEvents.Dispatch("TrackEvent:EnterScene", new EnterSceneContract
        {
            sceneName = SceneManager.GetActiveScene().name,
            userLevel = user.Level,
            userExp = user.CurrentExp
        }, true);
    }

    public static void TrackIAPAttempt(Product product)
    {
        GameEvents.Dispatch("TrackEvent:IAPAttempt", new IAPAttemptContract
        {
            productID = product.definition.id,
            productType = product.definition.type.ToString(),
            price = product.metadata.localizedPrice.ToString(),
            transactionId = product.transactionID,
            isoCurrencyCode = product.metadata.isoCurrencyCode
        }, true);
    }

    public static void TrackIAPFail(Product product, PurchaseFailureReason reason)
    {
        GameEvents.Dispatch("TrackEvent:IAPFail", new IAPFailContract
        {
            productID = product.definition.id,
            productType = product.definition.type.ToString(),
            price = product.metadata.localizedPrice.ToString(),
            transactionId = product.transactionID,
            isoCurrencyCode = product.metadata.isoCurrencyCode,
            reason = reason.ToString()
        }, true);
    }

    public static void TrackIAPSuccess(Product product)
    {
        // The check keeps the payer switch to the first success only; later successes just send
        // the event.
        if (!StorageManager.IsUserPayer())
        {
            StorageManager.SetUserAsPayer();
            MathLogicController.TurnOnPayer();
        }

        // Listeners must subscribe with exactly this string, "TrackEvent:IAPSucces".
        GameEvents.Dispatch("TrackEvent:IAPSucces", new IAPSuccesContract
        {
            productID = product.definition.id,
            productType = product.definition.type.ToString(),
            price = product.metadata.localizedPrice.ToString(),
            transactionId = product.transactionID,
            isoCurrencyCode = product.metadata.isoCurrencyCode
        }, true);
    }
}
