using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using Xunit;

/// <summary>Local notifications, posted when the host pauses the game and cleared when it comes back.</summary>
public class NotificationTests
{
    /// <summary>Seconds until the notification of that title, or -1 if none is posted.</summary>
    static int Delay(string title)
    {
        var entry = NotificationManager.Scheduled.SingleOrDefault(e => e.Title == title);
        return entry == null ? -1 : (int)entry.Delay.TotalSeconds;
    }

    static void Click(string path) { GameObject.Find(path).GetComponent<UnityEngine.UI.Button>().onClick.Invoke(); }

    [Fact]
    public void A_pause_posts_one_notification_per_running_timer_resume_clears_them_and_the_setting_stops_them()
    {
        if (Isolated.Redirect()) return;
        Input.isGyroAvailable = true;
        Isolated.Boot();
        var user = GameCore.Instance.User;
        // The promo's close opens Shake & Win, which may show again in a day.
        Object.FindObjectOfType<TransfuseWindow>().buttonClose.onClick.Invoke();
        Assert.NotNull(Object.FindObjectOfType<ShakeAndWinWindow>());
        GameEvents.Dispatch(GameEvents.CLICK_BONUS);
        // The last free bonus spin, in the daily bonus slot, then back to the lobby.
        Click("LobbyView/dailyGameBtn/btnBonus");
        Engine.Run(1.5f);
        Click("SimpleSlotController/_buttonSpin");
        Engine.Run(30f);
        Click("LoadBonusGame/_buttonLobby");
        Engine.Run(30f);
        Assert.Equal("lobby", Engine.ActiveScene);

        Engine.Pause(true);
        Assert.InRange(Delay("БЕСПЛАТНЫЙ БОНУС готов!"), 3535, 3545);
        Assert.InRange(Delay("ТОЛЬКО ЛУЧШИМ ИГРОКАМ!"), 14335, 14345);
        Assert.Equal(-1, Delay("ЕЖЕДНЕВНЫЙ БОНУС ГОТОВ!"));
        // A new player's offer ends 72 h after the install.
        Assert.InRange(Delay("До конца РАСПРОДАЖИ 48ч!"), 86300, 86400);
        Assert.InRange(Delay("Последний день АКЦИИ!"), 172700, 172800);
        Assert.InRange(Delay("Остался ВСЕГО 1 ЧАС!"), 255500, 255600);
        Assert.InRange(Delay("ТРЯСИ И ВЫИГРАЙ"), 86300, 86400);
        Assert.Equal(6, NotificationManager.Scheduled.Count);
        Engine.Pause(false);
        Assert.Empty(NotificationManager.Scheduled);

        // Notification off in Settings: a pause posts nothing.
        Click("LobbyView/btnSound");
        Object.FindObjectOfType<SettingsWindow>().buttonNotification.onClick.Invoke();
        Assert.False(user.Settings.Notification);
        Engine.Pause(true);
        Assert.Empty(NotificationManager.Scheduled);
        Assert.Same(GameCore.Instance.notificacionSheduller, Object.FindObjectOfType<NotificacionSheduller>());
        Isolated.NoErrors();
    }
}
