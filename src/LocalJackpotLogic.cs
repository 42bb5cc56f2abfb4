/*
 * Simulates a jackpot total locally and keeps it in PlayerPrefs. Initialization must run first: it
 * loads the stored total, resets it to startValue on a new Monday or else adds growth for the time
 * spent offline, then starts a repeating UTimer. Each tick raises the total, pushes it to the
 * callback registered by GetTotalBetAsync, and saves both the total and the time.
 */
using System;
using UnityEngine;
using Object = System.Object;

public class LocalJackpotLogic : JackpotCommunication
{
    private int startValue = 100000;

    private string OLD_VALUE_STORAGE = "OLD_VALUE_STORAGE";
    private string UNIXTIME_DATE_WIN = "UNIXTIME_DATE_WIN";
    private string UNIXTIME_LAST_LOGIN = "UNIXTIME_LAST_LOGIN";

    private Action<int> onUpdateTotalBet;
    private int currentValue;

    private int unixDateWin;
    private int unixLastLogin;

    public int CurrentTotalBet => currentValue;


    private UTimer _timer;

    public void Initialization()
    {
        currentValue = PlayerPrefs.GetInt(OLD_VALUE_STORAGE, startValue);
        unixDateWin = PlayerPrefs.GetInt(UNIXTIME_DATE_WIN, Globals.GetUnixTime());
        // Kept from the first launch, so the first Monday after it resets the jackpot.
        PlayerPrefs.SetInt(UNIXTIME_DATE_WIN, unixDateWin);
        unixLastLogin = PlayerPrefs.GetInt(UNIXTIME_LAST_LOGIN, Globals.GetUnixTime());

        DateTime dateWin = UnixTimeStampToDateTime(unixDateWin);
        DateTime now = DateTime.Now;

        // The reset happens on a Monday only when the last reset fell on a different day of the
        // year, so repeated launches on the same Monday reset once.
        if (now.DayOfWeek == DayOfWeek.Monday && DateTime.Now.DayOfYear != dateWin.DayOfYear)
        {
            unixDateWin = Globals.GetUnixTime();
            PlayerPrefs.SetInt(UNIXTIME_DATE_WIN, unixDateWin);

            currentValue = startValue;
            PlayerPrefs.SetInt(OLD_VALUE_STORAGE, currentValue);
        }
        else
        {
            // This adds one for every two seconds away. For example, 600 seconds
            // adds 300.
            int offlineGrowth = (Globals.GetUnixTime() - unixLastLogin) / 2;
            currentValue += offlineGrowth;
        }

        PlayerPrefs.SetInt(UNIXTIME_LAST_LOGIN, Globals.GetUnixTime());
        _timer = UTimer.SetInterval(UpdateCallBack, 15);
    }

    public void Spend(int count)
    {
    }

    public void GetTotalBetAsync(Action<int> totalBetCallback)
    {
        // Only one listener is kept; a later call replaces the earlier one.
        onUpdateTotalBet = totalBetCallback;
    }


    private void UpdateCallBack()
    {
        // The int overload of Random.Range excludes its maximum, so each tick adds between 60 and
        // 119.
        currentValue += UnityEngine.Random.Range(60, 120);

        if (onUpdateTotalBet != null)
            onUpdateTotalBet.Invoke(currentValue);

        PlayerPrefs.SetInt(OLD_VALUE_STORAGE, currentValue);
        // Time credited here is not credited again as offline time at the next launch.
        PlayerPrefs.SetInt(UNIXTIME_LAST_LOGIN, Globals.GetUnixTime());
    }

    public static DateTime UnixTimeStampToDateTime(int unixTimeStamp)
    {
        DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);

        // Converts from UTC seconds to local time, so the Monday and day checks use the local
        // calendar.
        dtDateTime = dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();
        return dtDateTime;
    }
}
