/*
 * Player settings contract for sound, music and notification toggles, raising events when sound or
 * music changes.
 */
using System;

public interface ISettins {
    event Action<bool> eChangeStateSound;
    event Action<bool> eChangeStateMusic;
    bool Sound { get; set; }
    bool Music { get; set; }
    bool Notification { get; set; }
}
