/*
 * A lobby entry gated by player level rather than coins: cost holds the required level, and a
 * click either opens an external link or loads the slot scene. The base mouse-up handler is
 * replaced by the empty override, so a click acts only when MouseUp is called.
 */
using UnityEngine;

public class GameLevelView : GameView
{
    public bool moveToUrl = false;
    public string redirectURL = string.Empty;

    protected override void Awake()
    {
        image = GetComponent<UnityEngine.UI.Image>();
        mainTransform = this.transform;
        rectTransform = GetComponent<RectTransform>();
        _collider = GetComponent<BoxCollider2D>();
        // A cost of 5 shows as "Level 5".
        txtCost.text = "Level " + cost.ToString();
        GameEvents.addListener(GameEvents.UNLOCK_GAME, Unlock);
    }

    protected override void OnMouseUp()
    {
    }

    public void MouseUp()
    {
        if (!_state) return;

        // With a link set, the click opens it and dispatches a tracking event instead of loading
        // the scene.
        if (moveToUrl && redirectURL != string.Empty)
        {
            Application.OpenURL(redirectURL);
            TrackTransfuse();
            return;
        }
        
        StartCoroutine(
            WaitFrame(() =>
            {
                // No purchase happens here; a locked entry simply ignores the click.
                if (Open && focus && !GamesView.moving)
                {
                    GameCore.Instance.gSound.PlaySound(SoundEnums.LOBBY_ICON);
                    LoaderView.I.ShowIntroLoader(scene);
                }
            }));
    }

    private void TrackTransfuse()
    {
        var action = "TrackEvent:Transfuse";
        var data = new TransfuseContract();
        data.url = redirectURL;

        GameEvents.Dispatch(action, data, true);
    }
}
