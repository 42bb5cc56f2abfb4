using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-time timer ticked by a hidden persistent object; callbacks run on the main thread in its
/// Update. A one-shot timer is finished once it has fired; removing a finished timer or null is
/// harmless.
/// </summary>
public class UTimer
{
    static TimerRunner _runner;

    Action _callback;
    float _interval;
    bool _repeat;
    float _fireTime;
    bool _finished;

    /// <summary>
    /// Seconds until the next call; 0 once fired or removed.
    /// </summary>
    public float leftTime
    {
        get { return _finished ? 0f : Math.Max(0f, _fireTime - Time.time); }
    }

    public static UTimer SetTimeout(Action callback, float seconds)
    {
        return Start(callback, seconds, false);
    }

    public static UTimer SetInterval(Action callback, float seconds)
    {
        return Start(callback, seconds, true);
    }

    public static void RemoveTimer(UTimer timer)
    {
        if (timer != null)
            timer._finished = true;
    }

    /// <summary>
    /// Fills "HH", "MM" and "SS" with the time left in whole seconds rounded up, two digits each.
    /// The largest unit in the format holds the whole remainder, so "MM:SS" shows 60:00 for an hour.
    /// </summary>
    public string GetTimeString(string format)
    {
        int total = (int)Math.Ceiling(leftTime);
        int hours = format.Contains("HH") ? total / 3600 : 0;
        total -= hours * 3600;
        int minutes = format.Contains("MM") ? total / 60 : 0;
        int seconds = total - minutes * 60;
        return format.Replace("HH", hours.ToString("00"))
            .Replace("MM", minutes.ToString("00"))
            .Replace("SS", seconds.ToString("00"));
    }

    static UTimer Start(Action callback, float seconds, bool repeat)
    {
        if (_runner == null)
        {
            GameObject go = new GameObject("UTimer");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _runner = go.AddComponent<TimerRunner>();
        }

        UTimer timer = new UTimer();
        timer._callback = callback;
        timer._interval = seconds;
        timer._repeat = repeat;
        timer._fireTime = Time.time + seconds;
        _runner.timers.Add(timer);
        return timer;
    }

    class TimerRunner : MonoBehaviour
    {
        public readonly List<UTimer> timers = new List<UTimer>();

        void Update()
        {
            // Timers added by a callback wait for the next frame.
            foreach (UTimer timer in timers.ToArray())
            {
                if (timer._finished || Time.time < timer._fireTime)
                    continue;

                if (timer._repeat)
                    timer._fireTime += Math.Max(timer._interval, Time.deltaTime);
                else
                    timer._finished = true;

                if (timer._callback != null)
                    timer._callback();
            }
            timers.RemoveAll(t => t._finished);
        }
    }
}
