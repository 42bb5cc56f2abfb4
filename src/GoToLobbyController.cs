/*
 * Confirms leaving for the lobby. No and Close only dismiss the window, while OK closes it and
 * then sends every loaded game loader to the lobby.
 */
using UnityEngine;
using UnityEngine.Events;
using SlotCore;

public class GoToLobbyController : BaseWindowController
{
    GoToLobbyWindow _view;

    public override void Show()
    {
        logicView.ShowWindow(_type, true);

        _view = logicView.GetClass<GoToLobbyWindow>(_type);
        _view.buttonOK.onClick.AddListener(OnButtonClick);
        _view.buttonNo.onClick.AddListener(OnButtonCloseClick);
        _view.buttonClose.onClick.AddListener(OnButtonCloseClick);
    }

    private void OnButtonCloseClick()
    {
        logicView.CloseWindowByType(_type, null, true);
    }

    private void OnButtonClick()
    {
        // The lobby switch is passed as the close callback, so it runs after the window closes.
        logicView.CloseWindowByType(_type, OnWindowClose, true);
    }

    private void OnWindowClose()
    {
        // Each loader type found in the scene is told to go to the lobby; if none is found,
        // nothing happens.
        var loadGame = Object.FindObjectOfType<LoadGame>();

        if (loadGame != null)
        {
            loadGame.GoToLobby();
        }

        var bonusGameLoader = Object.FindObjectOfType<LoadBonusGame>();

        if (bonusGameLoader != null)
        {
            bonusGameLoader.GoToLobby();
        }

        var safeGameLoader = Object.FindObjectOfType<LoadSafeGame>();

        if (safeGameLoader != null)
        {
            safeGameLoader.GoToLobby();
        }
    }
}
