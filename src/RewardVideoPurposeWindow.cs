/*
 * Reward video prompt view. ShowDescryption puts the fixed Russian text for the showpoint that led
 * to the ad offer into the description field. Its buttons are exposed for a controller to wire.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class RewardVideoPurposeWindow : BaseWindow
{
    public Button buttonOK;
    public Button buttonNo;
    public Button buttonClose;
    public Text textDescryption;

    /// <summary>
    /// Shared by all instances and built once; each showpoint maps to one prompt, and showpoints
    /// not listed here have no text.
    /// </summary>
    static readonly Dictionary<AdvertismentManager.Showpoint, string> descryptions = new Dictionary<AdvertismentManager.Showpoint, string>
    {
        { AdvertismentManager.Showpoint.MainGameCoinsOver, "Закончились монеты? Посмотри видео и получи БЕСПЛАТНЫЕ МОНЕТЫ!" },
        { AdvertismentManager.Showpoint.LobbyFreeCoins, "Посмотри видео и получи БЕСПЛАТНЫЕ МОНЕТЫ!" },
        { AdvertismentManager.Showpoint.HourlyBonus, "Посмотри видео и забирай ЧАСОВОЙ БОНУС прямо сейчас!" },
        { AdvertismentManager.Showpoint.BigWinExtraBonus, "Посмотри видео и получи +10% к КРУПНОМУ ВЫИГРЫШУ!" },
        { AdvertismentManager.Showpoint.BonusGame4h, "Посмотри видео и получи БЕСПЛАТНОЕ ВРАЩЕНИЕ бонусного слота!" },
        { AdvertismentManager.Showpoint.BonusGame24h, "Посмотри видео и получи БЕСПЛАТНУЮ БОНУС ИГРУ!" },
        { AdvertismentManager.Showpoint.RiskGameAttempt, "Посмотри видео и получи ЕЩЁ ОДНУ ПОПЫТКУ!" },
    };

    public void ShowDescryption(AdvertismentManager.Showpoint showpoint)
    {
        string text;
        // TryGetValue makes a showpoint with no entry clear the text instead of throwing.
        textDescryption.text = descryptions.TryGetValue(showpoint, out text) ? text : string.Empty;
    }
}
