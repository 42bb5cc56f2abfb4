/*
 * Switches a mini-game lobby button between two looks. The available look has the animator on, a
 * full-brightness tint and the timer hidden. The cooling-down look shows the timer, turns the
 * animator off and applies a 0.6 grey tint. Activate has to be called with the game, its respawn
 * event and its scene. It subscribes RespawnBonus to that event and picks the starting look. While
 * a timer is held, Update rewrites the countdown text every frame, and a click loads the game's
 * scene directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using TMPro;

public class MiniGameButtonView : MonoBehaviour
{
    public GameObject goTimer;
    public SpriteRenderer mainRender;
    public List<Image> images;
    public Animator mainAnimator;
    public Button btnBonus;
    public TextMeshProUGUI txtTimer;
    private UTimer timer;

    private string _eRespawnName;
    private DailyGame _dailyGame;
    private Scenes _gameScene;

    public Sprite[] stateBonusIcons;

    public void Activate(DailyGame game, string nameEvent, Scenes gameScene)
    {
        _gameScene = gameScene;
        _eRespawnName = nameEvent;
        _dailyGame = game;

        btnBonus.onClick.AddListener(ClickButton);
        GameEvents.addListener(_eRespawnName, RespawnBonus);

        // The button is available when the game has no timer or still has a positive balance.
        // Otherwise it keeps the game's timer and shows the cooldown look.
        if (_dailyGame.BonusTimer == null || _dailyGame.GetBalance() > 0)
        {
            RespawnBonus(null);
        }
        else
        {
            timer = _dailyGame.BonusTimer;
            SetTimer(null);
        }
    }

    void OnDestroy()
    {
        btnBonus.onClick.RemoveListener(ClickButton);
        GameEvents.removeListener(_eRespawnName, RespawnBonus);
    }

    public void SetTimer(object data)
    {
        goTimer.SetActive(true);
        mainAnimator.enabled = false;
        // A SpriteRenderer, when one is assigned, takes the tint; otherwise every listed UI image
        // is tinted instead.
        if (mainRender != null)
        {
            mainRender.color = new Color(0.6f, 0.6f, 0.6f);
        }
        else
        {
            images.ForEach(image => image.color = new Color(0.6f, 0.6f, 0.6f));
        }
    }

    void ClickButton()
    {
        SceneManager.LoadScene(_gameScene.ToString());
    }

    void RespawnBonus(object data)
    {
        goTimer.SetActive(false);
        mainAnimator.enabled = true;
        if (mainRender != null)
        {
            mainRender.color = new Color(1, 1, 1);
        }
        else
        {
            images.ForEach(image => image.color = new Color(1, 1, 1));
        }
    }

    void Update()
    {
        if (timer != null)
        {
            // The text is refreshed each frame from the shared UTimer in the "HH:MM" format.
            txtTimer.text = timer.GetTimeString("HH:MM");
        }
    }
}
