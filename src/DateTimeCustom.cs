/*
 * Serializable date and time fields that convert to Unix seconds.
 */
using UnityEngine;
using System;

[Serializable]
public class DateTimeCustom {
    public int DD;
    public int MM;
    public int YYYY;

    public int Hours;
    public int Minutes;
    public int Seconds;

    public int GetUnixTime(){
        // Invalid fields, such as MM 0, make the constructor throw. Time zones are ignored, so
        // 1/1/1970 00:01:00 gives 60.
        DateTime time = new DateTime(YYYY, MM, DD, Hours, Minutes, Seconds);
        TimeSpan span = (time - new DateTime(1970, 1, 1));
        return (int)span.TotalSeconds;
    }
}
