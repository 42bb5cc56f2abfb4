/*
 * Views are built on demand as child GameObjects of this object and tracked in _opened. They slide
 * up from one screen height below when shown and back down when closed, and are destroyed once the
 * slide ends. Close callbacks run after the view is gone, or at once when no matching view is
 * open.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Creates, moves in, moves out and destroys the window views. One view per window type is open at
/// a time; the last opened is the current one.
/// </summary>
public class WindowLogicView : MonoBehaviour, ILogicViewWindow
{
    private const float MOTION_DURATION = 0.3f;

    /// <summary>
    /// Window type to view component type; ShowWindow throws KeyNotFoundException for a type
    /// missing here.
    /// </summary>
    private static readonly Dictionary<Windows, Type> _viewTypes = new Dictionary<Windows, Type>
    {
        { Windows.BANK, typeof(BankWindow) },
        { Windows.NoInternet, typeof(NoInternetWindow) },
        { Windows.BonusTable, typeof(BonusTableWindow) },
        { Windows.BonusBank, typeof(BankBonusWindow) },
        { Windows.SafeTable, typeof(SafeTableWindow) },
        { Windows.SafeInfo, typeof(SafeInfoWindow) },
        { Windows.Settings, typeof(SettingsWindow) },
        { Windows.RateUs, typeof(RateUsWindow) },
        { Windows.FreeSpin, typeof(FreeSpinWindow) },
        { Windows.Offer, typeof(OfferWindow) },
        { Windows.GoToLobby, typeof(GoToLobbyWindow) },
        { Windows.LeaveGame, typeof(LeaveGameWindow) },
        { Windows.BigWin, typeof(BigWinWindow) },
        { Windows.PurchaseSuccess, typeof(PurchaseSuccessWindow) },
        { Windows.PurchaseFail, typeof(PurchaseFailWindow) },
        { Windows.AdsNotAvailable, typeof(AdsNotAvailableWindow) },
        { Windows.ShakeAndWin, typeof(ShakeAndWinWindow) },
        { Windows.RewardVideoPurpose, typeof(RewardVideoPurposeWindow) },
        { Windows.TutorialSlotShake, typeof(TutorialSlotShakeWindow) },
        { Windows.RewardVideoBonus, typeof(RewardVideoBonusWindow) },
        { Windows.LevelUp, typeof(LevelUpWindow) },
        { Windows.Transfuse, typeof(TransfuseWindow) },
    };

    /// <summary>
    /// Views in opening order; views destroyed by Unity compare null and are purged before each
    /// lookup.
    /// </summary>
    private readonly List<BaseWindow> _opened = new List<BaseWindow>();

    public void Initizalization()
    {
        // The manager survives scene loads, and its child views go with it.
        DontDestroyOnLoad(gameObject);
    }

    BaseWindow Find(Windows type)
    {
        _opened.RemoveAll(window => window == null);
        // Returns the first open view of that type, or null.
        return _opened.Find(window => window.Type == type);
    }

    public void ShowWindow(Windows type, bool animate = true)
    {
        BaseWindow window = Find(type);
        if (window == null)
        {
            // Named after the window type and parented with worldPositionStays false, so it takes
            // this object's local space.
            GameObject view = new GameObject(type.ToString());
            view.transform.SetParent(transform, false);
            window = (BaseWindow)view.AddComponent(_viewTypes[type]);
            _opened.Add(window);
        }
        // A view that is already open gets Open again but keeps its place in _opened, so showing
        // it again does not make it the current window.
        window.Open();
        if (animate)
        {
            // Starts one screen height below; on a 1920-pixel-high screen it slides from y -1920
            // to 0 in 0.3 s.
            window.RectTransform.localPosition = new Vector3(0, -Screen.height, 0);
            window.MotionTween = window.RectTransform.DOLocalMoveY(0, MOTION_DURATION);
        }
    }

    public T GetClass<T>(Windows type)
    {
        // Returns null when that window is not open; a T that does not match the view's type
        // throws InvalidCastException.
        return (T)(object)Find(type);
    }

    public void CloseWindowByType(Windows type, Action callback = null, bool animate = true)
    {
        BaseWindow window = Find(type);
        if (window == null)
        {
            // With nothing to close, the callback runs at once.
            if (callback != null) callback();
            return;
        }
        // Taken out of _opened before sliding away, so a ShowWindow call during the slide builds a
        // new view instead of reusing the closing one.
        _opened.Remove(window);
        window.Close();
        if (!animate)
        {
            Remove(window, callback);
            return;
        }
        // The slide-in is killed first, so two tweens never move the same view.
        if (window.MotionTween != null) window.MotionTween.Kill();
        window.MotionTween = window.RectTransform.DOLocalMoveY(-Screen.height, MOTION_DURATION).OnComplete(() => Remove(window, callback));
    }

    public void CloseCurrentWindow(Action callback = null)
    {
        _opened.RemoveAll(window => window == null);
        if (_opened.Count == 0)
        {
            if (callback != null) callback();
            return;
        }
        // The current window is the last one in _opened, and it is always closed with the slide
        // animation.
        CloseWindowByType(_opened[_opened.Count - 1].Type, callback);
    }

    void Remove(BaseWindow window, Action callback)
    {
        window.MotionTween = null;
        // Destroyed at once rather than at the end of the frame, so the view no longer exists when
        // the callback runs.
        DestroyImmediate(window.gameObject);
        if (callback != null) callback();
    }
}
