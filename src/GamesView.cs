/*
 * Horizontal carousel of GameView entries paged by buttons and swipes, with 1-based page numbers.
 * Each page change slides the content by stepMove with a DOTween animation, deselects the old
 * entry and selects the new one through SetStateGame, and blocks further moves until the tween
 * ends. The page is mirrored into Globals.CurrentGame, which Start and LoadGame read back.
 */
using DG.Tweening;
using UnityEngine;

public class GamesView : MonoBehaviour
{
    private Transform mainTransform;

    public GameView[] items;

    [SerializeField] protected int allPage = 2;

    [SerializeField] protected float durationAnimation = 0.25f;
    [SerializeField] protected SlotCore.SlotButton leftButton;
    [SerializeField] protected SlotCore.SlotButton rightButton;
    [SerializeField] protected PageIndicatorView pageIndicator;

    /// <summary>
    /// Static, so it is shared by all carousels and read by GameView to ignore clicks mid-slide.
    /// </summary>
    public static bool moving = false;

    public float stepMove = 535.7685f;

    protected RectTransform _rectTransform;

    protected int currentPage = 1;

    public System.Action<int> OnPageChage = (obj) => { };

    public int CurrentPage
    {
        get { return currentPage; }
        // The setter keeps Globals.CurrentGame and the page indicator in step with the page.
        protected set
        {
            currentPage = value;
            Globals.CurrentGame = value;
            UpdatePagesIndicator();
        }
    }

    private void UpdatePagesIndicator()
    {
        // With 3 items, page 2 gives (2 − 1) / 3 ≈ 0.33 and page 1 gives 0.
        pageIndicator.SetValue((currentPage - 1f) / items.Length);
    }

    protected void Awake()
    {
        this.mainTransform = transform;
        SwipeManager.OnSwipeDetected += this.Swipe;

        leftButton.OnClick += ClickLeft;
        rightButton.OnClick += ClickRight;

        UpdatePagesIndicator();
        _rectTransform = GetComponent<RectTransform>();
    }

    protected virtual void Start()
    {
        GameView[] games = GetComponentsInChildren<GameView>();
        foreach (GameView item in games)
        {
            if (GameCore.Instance.User.OpenGamesIds.Contains(item.id))
                item.Unlock();
        }

        // Back from a slot the carousel opens on that slot's page.
        CurrentPage = Globals.CurrentGame;
        LoadGame();
    }

    protected void LoadGame()
    {
        items[Globals.CurrentGame - 1].SetStateGame(true);

        // Page 3 with the default step puts the content at x = −1071.537.
        _rectTransform.localPosition = new Vector2(-stepMove * (CurrentPage - 1), 0);
    }

    protected void OnDestroy()
    {
        SwipeManager.OnSwipeDetected -= this.Swipe;

        leftButton.OnClick -= ClickLeft;
        rightButton.OnClick -= ClickRight;

        _moveTween?.Kill();
    }

    public void Swipe(Swipe swipeDirection, Vector2 swipeVelocity)
    {
        // A left swipe moves to the next page, like the right button.
        if (swipeDirection == global::Swipe.Left)
        {
            ClickRight();
        }
        else if (swipeDirection == global::Swipe.Right)
        {
            ClickLeft();
        }
    }

    protected void OnDisable()
    {
        // Disabling mid-slide would leave moving set and swipes detached, so the move is ended
        // here.
        if (moving)
        {
            CompliteMove();
        }
    }

    protected void ClickLeft()
    {
        // Both directions are bounded by pages 1 and allPage and refused while a slide runs.
        if (CurrentPage > 1 && !moving)
        {
            // MoveGames runs before the page changes, so the old and new pages are passed
            // explicitly.
            MoveGames(stepMove, CurrentPage, CurrentPage - 1);
            CurrentPage -= 1;
            OnPageChage(-1);
        }
    }

    private Tween _moveTween;

    protected void ClickRight()
    {
        if (CurrentPage < allPage && !moving)
        {
            MoveGames(-stepMove, CurrentPage, CurrentPage + 1);
            CurrentPage += 1;
            OnPageChage(1);
        }
    }

    protected void MoveGames(float direction, int oldIndex, int newIndex)
    {
        // SetRelative makes the tween shift from the current position, so a positive step slides
        // the content right to show the previous page.
        _moveTween = _rectTransform.DOLocalMoveX(direction, durationAnimation).SetRelative(true).SetEase(Ease.InBack).OnComplete(CompliteMove);

        items[oldIndex - 1].SetStateGame(false);
        items[newIndex - 1].SetStateGame(true);

        // Swipes stay detached for the length of the slide and are reattached by CompliteMove.
        SwipeManager.OnSwipeDetected -= this.Swipe;
        moving = true;
    }

    protected void CompliteMove()
    {
        // OnDisable may have ended the move already; the swipe handler is attached only once.
        SwipeManager.OnSwipeDetected -= this.Swipe;
        SwipeManager.OnSwipeDetected += this.Swipe;
        moving = false;
    }
}
