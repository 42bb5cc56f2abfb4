/// <summary>
/// Device screen families used to choose a layout, either phone or tablet.
/// </summary>
public enum ScreenMode
{
    IPHONE,
    IPAD
}
