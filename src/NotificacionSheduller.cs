/*
 * Schedules local Android notifications for bonus and offer events, using a fixed title and
 * message for each type. The first instance survives scene loads and owns the config list, and any
 * later instance destroys its GameObject. Posting does nothing until Initizalization enables it
 * from the settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using NotificationManager=Assets.SimpleAndroidNotifications.NotificationManager;

public class NotificacionSheduller : MonoBehaviour
{
    /// <summary>
    /// Static, so it stays set across scene loads and marks that a live instance already exists.
    /// </summary>
    public static bool isInited;
    public class NotificationConfig
    {
        public global::Notification type;
        public string title;
        public string message;
    }

    private List<NotificationConfig> notificationConfigs;
    private bool _alowNotify;

    private void Awake()
    {
        // Only the surviving instance builds notificationConfigs; a duplicate skips this and is
        // destroyed.
        if(!isInited)
        {
            isInited = true;
            DontDestroyOnLoad(this);
            notificationConfigs = new List<NotificationConfig>
            {
                new NotificationConfig
                {
                    type = global::Notification.HourBonus,
                    title = "БЕСПЛАТНЫЙ БОНУС готов!",
                    message = "Забирай каждый час и играй в СЛОТЫ!"
                },
                new NotificationConfig
                {
                    type = global::Notification.BonusSafeGame,
                    title = "ЕЖЕДНЕВНЫЙ БОНУС ГОТОВ!",
                    message = "Открывый СЕЙФЫ и выигрывай ПРИЗЫ!"
                },
                new NotificationConfig
                {
                    type = global::Notification.BonusSlotGame,
                    title = "ТОЛЬКО ЛУЧШИМ ИГРОКАМ!",
                    message = "БЕСПЛАТНОЕ ВРАЩЕНИЕ каждые 4 часа!"
                },
                new NotificationConfig
                {
                    type = global::Notification.Offer48,
                    title = "До конца РАСПРОДАЖИ 48ч!",
                    message = "Используй шанс ПОДНЯТЬ БАБЛА!"
                },
                new NotificationConfig
                {
                    type = global::Notification.Offer24,
                    title = "Последний день АКЦИИ!",
                    message = "Не упусти шанс ВЫГОДНО ВЛОЖИТЬСЯ!"
                },
                new NotificationConfig
                {
                    type = global::Notification.Offer1,
                    title = "Остался ВСЕГО 1 ЧАС!",
                    message = "Поспеши стать VIP игроком!"
                },
                new NotificationConfig
                {
                    type = global::Notification.ShakeAndWin,
                    title = "ТРЯСИ И ВЫИГРАЙ",
                    message = "Можно выиграть до 500 монет!"
                },
            };
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private NotificationConfig GetNotificationConfig(global::Notification type)
    {
        // Returns the first config with that type, or null if none matches.
        return notificationConfigs.FirstOrDefault(config => config.type == type);
    }

    private int NowTime
    {
        get
        {
            // Gives seconds since the Unix epoch in UTC, truncated to int.
            var unixEpoch = new DateTime(1970, 1, 1);
            var ticksSinceEpoch = DateTime.UtcNow.Ticks - unixEpoch.Ticks;
            var timeSinceEpoch = new TimeSpan(ticksSinceEpoch);
            return (int) timeSinceEpoch.TotalSeconds;
        }
    }

    public void Initizalization(ISettins settings)
    {
        // Copied once, so later changes to the settings are not seen until this is called again.
        _alowNotify = settings.Notification;
    }

    public void ClearAll()
    {
        NotificationManager.CancelAll();
    }

    /// <summary>
    /// leftTime is the delay from now, in seconds.
    /// </summary>
    public void PostNotification(global::Notification type, int leftTime)
    {
        if(!_alowNotify)
        {
            return;
        }
        Debug.Log("PostNotification:: " + type + "  delay: " + leftTime);
        var settings = GetNotificationConfig(type);
        // A type that has no config is skipped without any message.
        if(settings == null)
        {
            return;
        }
        // Sent with the app icon, a fixed tint colour and the Message icon.
        NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(leftTime), settings.title,
            settings.message, new Color(0,0.6f,1), NotificationIcon.Message);
    }
}
