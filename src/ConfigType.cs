/// <summary>
/// Player configuration categories, with NONE as the default zero value.
/// </summary>
public enum ConfigType
{
    NONE,
    BEGINNER,
    LOOSER,
    PAYER,
}
