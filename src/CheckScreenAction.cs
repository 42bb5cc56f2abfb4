/*
 * Counts touches that begin during the first startCheckDuration seconds of play. When that window
 * closes, it reports the count once through GameEvents as a StartingTouches tracking event.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckScreenAction : MonoBehaviour {

	public float startCheckDuration = 20f;
    List<Touch> startCheckTouches = new List<Touch>();
    private float _currentInActive;
    private int _startCheckTouches;
    private bool _startCheckComplete;
	
	void Awake(){
        _startCheckTouches = 0;
	}

    void Update()
    {
        // Time.time counts from app start, so with the default of 20 only touches in the first 20
        // seconds are collected.
        if (Time.time < startCheckDuration)
        {
            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touches.Length; i++)
                {
                    Touch touch = Input.touches[i];
                    // A held finger is one touch: it is counted in the frame it began.
                    if (touch.phase == TouchPhase.Began)
                    {
                        startCheckTouches.Add(touch);
                    }
                }
            }
        }
        else
        {
            // The flag makes the report go out once, so the list nulled below is never used again.
            if (!_startCheckComplete)
            {
                GameEvents.Dispatch("TrackEvent:StartingTouches", new StartingTouchesContract
                {
                    touchesCount = startCheckTouches.Count
                }, true);
                startCheckTouches = null;
            }
            _startCheckComplete = true;
        }
    }
}
