/*
 * Facebook-backed ISocial whose SocialType is always "fb" and whose SocialID stays empty; IsInit
 * and IsLogin always return false.
 */
using System;
using UnityEngine;

public class FacebookController : ISocial
{
    private string _socialId = string.Empty;
    private const string _activate = "Activate_Facebook";
    private const string _socialType = "fb";

    public string SocialID
    {
        get { return _socialId; }
    }

    public string SocialType
    {
        get { return _socialType; }
    }

    public bool IsInit
    {
        get 
        {
            return false;
        }
    }

    public bool IsLogin
    {
        get
        {
            return false;
        }
    }

    public event Action eLogin;
    public event Action eLogout;

    public void Initialization()
    {
        // IsInit is always false, so this guard never returns early.
        if (IsInit)
        {
            return;
        }
    }

    public void Login()
    {

    }

    public void Logout()
    {
  
    }

    private void OnInitComplete()
    {
        // Writes the Activate_Facebook flag only the first time, leaving any stored value in place
        // afterwards.
        if (!PlayerPrefs.HasKey(_activate))
        {
            PlayerPrefs.SetInt(_activate, 1);
        }
        CheckAccessToken();
    }

    private void OnHideUnity(bool isGameShown)
    {
    }

    private void CheckAccessToken()
    {

    }
}
