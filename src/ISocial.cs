/*
 * Social login contract exposing the identity, initialization and login state, and raising events
 * on login and logout.
 */
using System;

public interface ISocial {

    event Action eLogin;
    event Action eLogout;
    
    string SocialID { get; }
    string SocialType { get; }
    bool IsInit { get; }
    bool IsLogin { get; }

    /// <summary>
    /// Initialization is exposed alongside IsInit so callers can check it before calling Login.
    /// </summary>
    void Initialization();
    void Login();
    void Logout();
}
