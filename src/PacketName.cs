/// <summary>
/// Analytics event names; the part after ':' is the name sent.
/// </summary>
public static class PacketName
{
    public const string RateUsPopupOpen = "TrackEvent:RateUsPopupOpen";
    public const string RateUsPopupClose = "TrackEvent:RateUsPopupClose";
    public const string RateUs = "TrackEvent:RateUs";
    public const string RewardVideoPopupShow = "TrackEvent:RewardVideoPopupShow";
    public const string RewardVideoPopupAgree = "TrackEvent:RewardVideoPopupAgree";
    public const string RewardVideoPopupDeny = "TrackEvent:RewardVideoPopupDeny";
    public const string ButtonClick = "TrackEvent:ButtonClick";
}
