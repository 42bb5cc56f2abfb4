/*
 * Charges a coin cost against the balance source given to Initialization and reports success or
 * failure to the payer; calls before Initialization only log an error.
 */
using UnityEngine;

public class SyncManager
{
    private static IBalance balanceController;
    private static bool init = false;

    public static void Initialization(IBalance controller)
    {
        init = true;
        balanceController = controller;
    }

    public static void SyncCoins(int cost, IPay worker)
    {
        if (!init) { Debug.LogError("[SyncManager] Not initialization"); return; }
        // A balance equal to the cost is enough, and it is deducted before SuccessPay runs.
        if (balanceController.GetBalance() >= cost)
        {
            balanceController.AddBalance(-cost);
            worker.SuccessPay();
        }
        else
            worker.FailPay();
    }
}
