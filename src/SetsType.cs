/// <summary>
/// Symbol set categories, either normal or scatter.
/// </summary>
public enum SetsType
{
    normal,
    scatter
}
