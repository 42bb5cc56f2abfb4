/*
 * Plays a cannon shot: the flash shows briefly on a timer while the cannon tweens back to a recoil
 * marker and then eases forward to its start.
 */
using UnityEngine;
using Holoville.HOTween;

public class PirateCannon : MonoBehaviour
{
    [SerializeField]
    private float _shotShowTime = 0.2f;

    [SerializeField]
    private float _recoilBackTime = 0.5f;

    [SerializeField]
    private float _recoilForwardTime = 0.5f;

    [SerializeField]
    private SpriteRenderer _face;

    [SerializeField]
    private SpriteRenderer _shot;

    [SerializeField]
    private Transform _recoilPosition;

    private RectTransform _cannonTransform;

    private Vector3 _startPosition;

    private UTimer _animationTimer;

    private Tweener _animationTweener;

    private void Awake()
    {
        _shot.gameObject.SetActive(false);
        // A RectTransform on the same object is required, and its position at Awake is where the
        // recoil returns.
        _cannonTransform = GetComponent<RectTransform>();
        _startPosition = _cannonTransform.localPosition;
    }

    public void Shoot()
    {
        _shot.gameObject.SetActive(true);
        _animationTimer = UTimer.SetTimeout(() =>
        {
            _shot.gameObject.SetActive(false);
        }, _shotShowTime);
        // With defaults the flash lasts 0.2 s and the recoil 0.5 s back plus 0.5 s forward, 1 s in
        // all.
        _animationTweener = HOTween.To(
            _cannonTransform, 
            _recoilBackTime, 
            new TweenParms().Prop("localPosition", _recoilPosition.localPosition)
            .Ease(EaseType.Linear)
            .OnComplete(RecoilForward)
        );
    }

    private void RecoilForward()
    {
        _animationTweener = HOTween.To(
            _cannonTransform, 
            _recoilForwardTime, 
            new TweenParms().Prop("localPosition", _startPosition).Ease(EaseType.EaseOutBack)
        );
    }

    /// <summary>
    /// Only the latest timer and tween are held, so those are what is stopped on destroy.
    /// </summary>
    private void OnDestroy()
    {
        UTimer.RemoveTimer(_animationTimer);
        if(_animationTweener != null)
        {
            _animationTweener.Kill();
        }
    }
}
