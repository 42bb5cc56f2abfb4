/// <summary>
/// Three random number generator choices, numbered 0 to 2; RngNativeDotNet is the default.
/// </summary>
public enum pRNGs
{
    RngNativeDotNet,
    RngMersenneTwister,
    RngCryptoServiceProvider
}
