/*
 * Receives the outcome of a purchase attempt, with separate success and failure callbacks.
 */
using UnityEngine.Purchasing;

public interface IPay {
    void SuccessPay();
    void FailPay();
}
