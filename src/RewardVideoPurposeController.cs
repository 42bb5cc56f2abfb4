/*
 * Asks the player for consent before a rewarded video for a given show point. Agreeing plays the
 * video when online; offline it shows the No Internet window and cancels instead. Declining,
 * closing, or the view being destroyed without agreement cancels the reward video. The show, agree
 * and deny outcomes are each reported with the show point.
 */
using UnityEngine.Events;
using UnityEngine;

public class RewardVideoPurposeController : BaseWindowController {

    RewardVideoPurposeWindow _view;
    /// <summary>
    /// Static, so the show point set by the last Show(list) is still available to the button
    /// handlers and tracking calls.
    /// </summary>
    public static AdvertismentManager.Showpoint CurrentShowpoint { get; set; }
    bool _agree;

    public RewardVideoPurposeController () {
    }

    public override void Show () {
        logicView.ShowWindow(_type, true);
        _view = logicView.GetClass<RewardVideoPurposeWindow>(_type);
        _view.buttonOK.onClick.AddListener(OnButtonOkClick);
        _view.buttonClose.onClick.AddListener(OnButtonCloseClick);
        _view.buttonNo.onClick.AddListener(OnButtonCloseClick);
        _view.OnDestroyView += OnDestroyView;
        // Reset on every Show, so destroying an unanswered window counts as a decline.
        _agree = false;
    }

    public override void Show (params object[] list) {
        Show();
        CurrentShowpoint = (AdvertismentManager.Showpoint)list[0];
        _view.ShowDescryption(CurrentShowpoint);
        TrackShow();
    }

    /// <summary>
    /// A destroy after agreement is the normal close path and must not cancel the video.
    /// </summary>
    void OnDestroyView () {
        if (_agree) {
            return;
        }
        OnButtonCloseClick();
    }

    void OnButtonCloseClick () {
        // Unsubscribed first, so a destroy that follows this close does not cancel and report a
        // second time.
        _view.OnDestroyView -= OnDestroyView;
        logicView.CloseWindowByType(_type, null, true);
        AdvertismentManager.Instance.CancelRewardVideo();
        TrackDeny();
    }

    void OnButtonOkClick () {
        if (InternetChecker.IsInternet()) {
            AdvertismentManager.PlayRewardedVideo(CurrentShowpoint);
        } else {
            GameCore.Instance.windowControlManager.GetControl(Windows.NoInternet).Show();
            AdvertismentManager.Instance.CancelRewardVideo();
        }
        logicView.CloseWindowByType(_type, null, true);
        TrackAgree();
        _agree = true;

    }

    void TrackShow () {
        GameEvents.Dispatch(PacketName.RewardVideoPopupShow, new RewardVideoPopupShowContract {
            showpoint = CurrentShowpoint.ToString()
        });
    }

    void TrackAgree () {
        GameEvents.Dispatch(PacketName.RewardVideoPopupAgree, new RewardVideoPopupAgreeContract {
            showpoint = CurrentShowpoint.ToString()
        });
    }

    void TrackDeny () {
        GameEvents.Dispatch(PacketName.RewardVideoPopupDeny, new RewardVideoPopupDenyContract {
            showpoint = CurrentShowpoint.ToString()
        });
    }
}
