/// <summary>
/// A pair of eyes in the dark of the second round; Index is the place the flashlight lights.
/// </summary>
public class FairyLandEyesItem : SecondRoundRiskItem
{
    public int Index;
}
