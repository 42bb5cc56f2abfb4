/*
 * Animates a climber sprite. While the climbing flag is set, Update swaps the face between the
 * idle and climb sprites. The other methods set a fixed sprite or flip the face vertically.
 */
using UnityEngine;

public class ClimberPersonage : ThimblesGamePersonage
{
    private float _climbAnimDelay = 0.3f;

    [SerializeField]
    private SpriteRenderer _face;

    [SerializeField]
    private Sprite _idleSprite;

    [SerializeField]
    private Sprite _climbSprite;

    [SerializeField]
    private Sprite _looseSprite;

    [SerializeField]
    private Sprite _winSprite;

    private float _lastTimeAnim;
    private bool _climbing;

    public void ShowClimbing()
    {
        _climbing = true;
    }

    public void StopClimbing()
    {
        _climbing = false;
    }

    private void Update()
    {
        if (_climbing)
        {
            if (Time.time > _lastTimeAnim + _climbAnimDelay)
            {
                _lastTimeAnim = Time.time;
                // Any sprite other than idle, including climb, loose or win, switches to idle, so
                // with the 0.3 s delay the face alternates idle and climb every 0.3 s.
                _face.sprite = (_face.sprite != _idleSprite ? _idleSprite : _climbSprite);
            }
        }
    }

    public void ShowClimb()
    {
        _face.sprite = _climbSprite;
    }

    public void ShowIdle()
    {
        _face.sprite = _idleSprite;
    }

    public override void ShowLoose()
    {
        _face.sprite = _looseSprite;
    }

    public void Flip()
    {
        _face.flipY = true;
    }

    public void UnFlip()
    {
        _face.flipY = false;
    }
}
