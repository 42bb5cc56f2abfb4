/*
 * Holds the user's sound, music and notification switches, all on by default. Sound and Music
 * raise their events on every assignment, even when the value is unchanged; Notification raises
 * none.
 */
using System;

public class UsersSettings : ISettins
{
    private bool _soundState = true;
    private bool _musicState = true;
    private bool _notificatonState = true;

    public UsersSettings() { }

    public bool Sound
    {
        get { return _soundState; }
        set
        {
            _soundState = value;

            eChangeStateSound(value);
        }
    }

    public bool Music
    {
        get { return _musicState; }
        set
        {
            _musicState = value;

            eChangeStateMusic(value);
        }
    }

    public bool Notification
    {
        get { return _notificatonState; }
        set
        {
            _notificatonState = value;
        }
    }

    /// <summary>
    /// Starting with an empty handler means raising the event never meets a null delegate.
    /// </summary>
    public event Action<bool> eChangeStateSound = (a) => { };
    public event Action<bool> eChangeStateMusic = (a) => { };
}
