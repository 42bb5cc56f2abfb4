/// <summary>
/// Screen orientation, either portrait or landscape.
/// </summary>
public enum ScreenState
{
    Portrait,
    Landscape
}
