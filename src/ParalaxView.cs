/*
 * Scrolls a parallax layer sideways by stepMove for each page, following the OnPageChage event of
 * GamesView.
 */
using UnityEngine;
using DG.Tweening;

public class ParalaxView : MonoBehaviour
{
    private Transform mainTransform;
    [SerializeField] GamesView _gamesView;

    [SerializeField] float stepMove;
    [SerializeField] float durationAnimation;

    [SerializeField] Ease ease = Ease.InBack;

    private Tween _motionTween;

    // Use this for initialization
    void Start()
    {
        mainTransform = transform;
        // Globals.CurrentGame is treated as 1-based: game 1 leaves the layer in place, and game 3
        // shifts it 2 * stepMove to the left.
        mainTransform.localPosition += new Vector3(-stepMove * (Globals.CurrentGame - 1), 0, 0);
        _gamesView.OnPageChage += ChangePage;
    }

    void OnDestroy()
    {
        _gamesView.OnPageChage -= ChangePage;
        if (_motionTween != null)
            _motionTween.Kill();
    }


    void ChangePage(int page)
    {
        // SetRelative makes -stepMove * page an offset from the current world x. For example,
        // stepMove 5 and page 1 move the layer 5 units left over durationAnimation.
        _motionTween = mainTransform.DOMoveX(-stepMove * page, durationAnimation).SetRelative().SetEase(ease);
    }
}
