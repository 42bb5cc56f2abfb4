/*
 * One entry of the lobby carousel, holding the scene to load, its coin cost, its id and its locked
 * or open state. GamesView marks the centred entry through SetStateGame, which enables its
 * collider so mouse events reach it; a mouse-up then either buys the entry with coins or loads its
 * scene after a short delay. Unlocks are broadcast through UNLOCK_GAME, so every entry listens and
 * only the one whose id matches opens.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class GameView : MonoBehaviour
{
    public Scenes scene;
    public int cost;
    public int id;

    /// <summary>
    /// Open becomes true through Unlock; focus is set while the pointer rests over the entry
    /// without a swipe.
    /// </summary>
    [HideInInspector] public bool Open = false;

    [HideInInspector] public bool focus = false;

    [SerializeField] protected GameObject goLock;
    [SerializeField] protected TextMeshProUGUI txtCost;

    [Header("Colors")] public Color _hideColor;
    public Color _showColor;

    protected SpriteRenderer mainRender;
    protected UnityEngine.UI.Image image;
    protected Transform mainTransform;
    protected RectTransform rectTransform;

    /// <summary>
    /// True only for the entry GamesView has selected; other entries ignore mouse-up.
    /// </summary>
    protected bool _state;
    protected BoxCollider2D _collider;

    private Tween _scaleTween;

    protected virtual void Awake()
    {
        mainRender = GetComponent<SpriteRenderer>();
        image = GetComponent<UnityEngine.UI.Image>();
        mainTransform = this.transform;
        rectTransform = GetComponent<RectTransform>();
        _collider = GetComponent<BoxCollider2D>();
        txtCost.text = cost.ToString();
        GameEvents.addListener(GameEvents.UNLOCK_GAME, Unlock);
    }

    protected void OnDestroy()
    {
        GameEvents.removeListener(GameEvents.UNLOCK_GAME, Unlock);
        _scaleTween?.Kill();
    }

    protected virtual void OnMouseUp()
    {
        if (!_state) return;


        // The check runs 0.1 seconds later, so it sees focus and GamesView.moving as they stand
        // after that delay, not at the moment of release.
        StartCoroutine(
            WaitFrame(() =>
            {
                //Unlock the game
                if (!Open && focus)
                {
                    // With 500 coins and a cost of 300 the balance drops to 200, the id is saved
                    // and the broadcast opens this entry; with fewer coins nothing changes.
                    if (GameCore.Instance.User.Coins >= cost)
                    {
                        GameCore.Instance.User.Coins -= cost;
                        GameCore.Instance.User.OpenGamesIds.Add(id);
                        GameEvents.Dispatch(GameEvents.UNLOCK_GAME, id, true);
                    }
                    // A click on a locked entry never loads the scene, even after a successful
                    // purchase; a later click does.
                    return;
                }
                //Open scene
                if (focus && !GamesView.moving)
                {
                    GameCore.Instance.gSound.PlaySound(SoundEnums.LOBBY_ICON);
                    LoaderView.I.ShowIntroLoader(scene);
                }
            }));
    }

    protected void OnMouseEnter()
    {
        StartCoroutine(
            WaitFrame(() =>
            {
                // Focus is granted only when the last swipe was invalid, so a pointer passing over
                // during a swipe does not focus the entry.
                if (SwipeManager.LastSwipe == Swipe.InValid)
                {
                    focus = true;
                }
            }));
    }

    protected void OnMouseExit()
    {
        focus = false;
    }

    protected IEnumerator WaitFrame(System.Action callback)
    {
        // Despite the name, this waits 0.1 seconds of scaled time rather than one frame.
        yield return new WaitForSeconds(0.1f);
        callback();
    }

    public void SetStateGame(bool state)
    {
        _state = state;
        image.color = state == false ? _hideColor : _showColor;

        // Selected entries grow to 1.6 and others shrink to 0.8 over 0.3 seconds; disabling the
        // collider stops mouse events on unselected entries.
        _scaleTween = rectTransform.DOScale(state == false ? new Vector3(0.8f, 0.8f, 1) : new Vector3(1.6f, 1.6f, 1), 0.3f).SetEase(Ease.InBack);

        _collider.enabled = state;
    }

    public virtual void Unlock(object data = null)
    {
        // Null opens any entry unconditionally; an int opens only the entry with that id.
        if (data == null || (int)data == id)
        {
            goLock.SetActive(false);
            Open = true;
        }
    }
}
