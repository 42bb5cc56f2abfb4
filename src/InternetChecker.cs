/*
 * Returns true when the device has carrier-data or local-network reachability, and false when it
 * has none.
 */
using UnityEngine;

public static class InternetChecker
{
    public static bool IsInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
