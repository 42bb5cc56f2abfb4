using System.Collections;
using SlotCore;
using UnityEngine;

/// <summary>
/// Shows a reel symbol: index 0 of the sprite array is the idle image and index 1 the spinning
/// image, so the array needs at least two entries. The slot scene's own SlotView also holds the
/// screen parts the slot and risk code reach through it.
/// </summary>
public class SlotView : MonoBehaviour
{
    /// <summary>Where a risk game's view is placed while it is shown.</summary>
    public Transform parentRiskView;
    public BotView BotView;

    [SerializeField] private Sprite[] _sprites;
    [SerializeField] private SpriteRenderer _render;
    [SerializeField] private Sprite[] _winAnim;

    [SerializeField] private int countReas = 3;
    [SerializeField] private float animSlideDuration = .5f;
    private float stepAnim;
    public Sprite[] animations
    {
        get
        {
            return _sprites;
        }
    }
    public Sprite[] WinAnim
    {
        get
        {
            return _winAnim;
        }
    }

    /// <summary>
    /// Spreads one pass of the win frames over the slide duration, e.g. 0.5 s over 5 frames gives
    /// 0.1 s per frame.
    /// </summary>
    private void Awake()
    {
        stepAnim = animSlideDuration / _winAnim.Length;
    }

    public void StartMove()
    {
        _render.sprite = _sprites[1];
    }
    public void EndMove()
    {
        _render.sprite = _sprites[0];
    }
    public void ShowAnim()
    {
        StartCoroutine(iStarAnim());
    }

    /// <summary>
    /// Plays the full frame sequence countReas times, e.g. 3 passes of 0.5 s take 1.5 s, then
    /// returns to the idle image.
    /// </summary>
    private IEnumerator iStarAnim()
    {
        for (int rep = 0; rep < countReas; rep++)
        {
            for (int i = 0; i < _winAnim.Length; i++)
            {
                _render.sprite = _winAnim[i];
                yield return new WaitForSeconds(stepAnim);
            }
        }
        _render.sprite = _sprites[0];
    }
    public void HideAnim()
    {
        StopAllCoroutines();
        _render.sprite = _sprites[0];
    }
    public Sprite GetMainIcon()
    {
        return _sprites[0];
    }
}
