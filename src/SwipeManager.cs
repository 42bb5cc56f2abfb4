using System;
using UnityEngine;

/// <summary>
/// Watches the first touch for horizontal swipes. LastSwipe goes back to InValid when a touch
/// begins and takes the direction as soon as the drag is long enough, so a tap can be told from a
/// drag while the finger is still down; OnSwipeDetected fires when the finger lifts, with the
/// swipe's speed in pixels per second.
/// </summary>
public class SwipeManager : MonoBehaviour
{
    /// <summary>
    /// Shortest horizontal drag that counts as a swipe, as a part of the screen width.
    /// </summary>
    public float minSwipeLength = 0.1f;

    public static Swipe LastSwipe { get; private set; }

    public static event Action<Swipe, Vector2> OnSwipeDetected;

    private Vector2 _startPosition;
    private float _startTime;

    void Update()
    {
        if (Input.touchCount == 0) return;

        Touch touch = Input.touches[0];
        if (touch.phase == TouchPhase.Began)
        {
            _startPosition = touch.position;
            _startTime = Time.time;
            LastSwipe = Swipe.InValid;
            return;
        }

        float dx = touch.position.x - _startPosition.x;
        float dy = touch.position.y - _startPosition.y;
        if (Mathf.Abs(dx) >= minSwipeLength * Screen.width && Mathf.Abs(dx) > Mathf.Abs(dy))
        {
            LastSwipe = dx < 0 ? Swipe.Left : Swipe.Right;
        }

        if (touch.phase == TouchPhase.Ended && LastSwipe != Swipe.InValid && OnSwipeDetected != null)
        {
            float duration = Mathf.Max(Time.time - _startTime, Time.deltaTime);
            OnSwipeDetected(LastSwipe, new Vector2(dx / duration, dy / duration));
        }
    }
}
