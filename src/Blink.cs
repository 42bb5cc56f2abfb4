using UnityEngine;

/// <summary>
/// Blinks the sprite beside it, shown and hidden in turn every interval, until stopped.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class Blink : MonoBehaviour
{
    [SerializeField] float interval = 0.5f;

    private bool _blinking;
    private float _nextTime;

    public void PlayBlink()
    {
        _blinking = true;
        _nextTime = Time.time + interval;
        GetComponent<SpriteRenderer>().enabled = true;
    }

    /// <summary>
    /// Stops blinking and leaves the sprite shown or hidden.
    /// </summary>
    public void StopBlink(bool visible)
    {
        _blinking = false;
        GetComponent<SpriteRenderer>().enabled = visible;
    }

    void Update()
    {
        if (!_blinking || Time.time < _nextTime)
            return;
        _nextTime += interval;
        var sprite = GetComponent<SpriteRenderer>();
        sprite.enabled = !sprite.enabled;
    }
}
