/// <summary>
/// Phases of win playback: starting, playing, between wins, or suspended.
/// </summary>
enum PlayingWinsState {
    starting,
    playing,
    between,
    suspended
}
