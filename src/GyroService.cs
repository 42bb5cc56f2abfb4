using System;
using UnityEngine;

/// <summary>
/// Measures how hard the device is shaken: every interval it reports the largest change of the
/// acceleration, times ten, as the activity power.
/// </summary>
public class GyroService : MonoBehaviour
{
    private const float INTERVAL = 0.2f;

    public event Action<int> OnActivityChange;

    private Vector3 _lastAcceleration;
    private float _maxChange;
    private float _time;

    void Update()
    {
        if (!Input.isGyroAvailable)
        {
            return;
        }
        _maxChange = Mathf.Max(_maxChange, (Input.acceleration - _lastAcceleration).magnitude);
        _lastAcceleration = Input.acceleration;
        _time += Time.deltaTime;
        if (_time < INTERVAL)
        {
            return;
        }
        int power = (int)Mathf.Round(_maxChange * 10f);
        _time = 0f;
        _maxChange = 0f;
        if (OnActivityChange != null)
        {
            OnActivityChange(power);
        }
    }
}
