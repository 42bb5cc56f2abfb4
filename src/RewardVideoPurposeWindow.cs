using System.Collections.Generic;
using UnityEngine.UI;

public class RewardVideoPurposeWindow : BaseWindow
{
    public Button buttonOK;
    public Button buttonNo;
    public Button buttonClose;
    public Text textDescryption;

    static readonly Dictionary<AdvertismentManager.Showpoint, string> descryptions = new Dictionary<AdvertismentManager.Showpoint, string>
    {
        { AdvertismentManager.Showpoint.MainGameCoinsOver, "Out of coins? Watch a video and get free coins!" },
        { AdvertismentManager.Showpoint.LobbyFreeCoins, "Watch a video and get free coins!" },
        { AdvertismentManager.Showpoint.HourlyBonus, "Watch a video and get the hourly bonus right now!" },
        { AdvertismentManager.Showpoint.BigWinExtraBonus, "Watch a video and get +10% to your big win!" },
        { AdvertismentManager.Showpoint.BonusGame4h, "Watch a video and get a free bonus spin!" },
        { AdvertismentManager.Showpoint.BonusGame24h, "Watch a video and get a free bonus game!" },
        { AdvertismentManager.Showpoint.RiskGameAttempt, "Watch a video and get one more attempt!" },
    };

    public void ShowDescryption(AdvertismentManager.Showpoint showpoint)
    {
        string text;
        textDescryption.text = descryptions.TryGetValue(showpoint, out text) ? text : string.Empty;
    }
}
