/// <summary>
/// Direction of a horizontal swipe; InValid while the current touch is no swipe.
/// </summary>
public enum Swipe
{
    InValid,
    Left,
    Right
}
