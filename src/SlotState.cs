/// <summary>
/// Slot machine states from ready through spinning and snapping to playing wins, plus dirty.
/// </summary>
public enum SlotState {
    ready,
    spinning,
    snapping,
    playingwins,
    dirty
}
