/// <summary>
/// Lobby buttons, including sections, sound, music and notification toggles, and promotional
/// actions.
/// </summary>
public enum LobbyButtons
{
    None,
    Shop,
    Sale,
    Settings,
    Music_toggle,
    Sound_toggle,
    Notiffications_toggle,
    RateUs,
    FreeCoins,
    MoreGames,
}
