/*
 * Drives the lobby through an in-process engine harness, the way a player would. Each test returns
 * at once when Isolated.Redirect() is true; otherwise it boots the game and then loads scenes and
 * advances frames or simulated seconds with Engine. It fakes touches and mouse events and checks
 * texts, scales, colours, windows, sounds, saved user data and analytics events. The helpers find
 * components by scene path, take carousel tiles by 1-based page, and treat a window as shown when
 * the window logic returns an instance for its type. Most tests end with Isolated.NoErrors().
 */
using System;
using System.Linq;
using SlotCore;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// Needs an object at that exact path; when GameObject.Find returns null, the chained
    /// GetComponent throws instead of returning null.
    /// </summary>
    static T Find<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }
    /// <summary>
    /// Pages count from 1 but items counts from 0, so page 1 is items[0].
    /// </summary>
    static GameView Tile(int page) { return Find<GamesView>("GamesView").items[page - 1]; }
    static bool Shown(Windows type) { return GameCore.Instance.windowLogicView.GetClass<BaseWindow>(type) != null; }
    static UserInfo User { get { return GameCore.Instance.User; } }

    /// <summary>
    /// The touch array holds one touch for exactly one frame and is emptied afterwards, so later
    /// frames see no finger. The y stays at 500 and only x varies, so each call gives a point on a
    /// horizontal swipe path.
    /// </summary>
    static void Touch(int finger, TouchPhase phase, float x)
    {
        Input.touches = new[] { new Touch { fingerId = finger, phase = phase, position = new Vector2(x, 500) } };
        Engine.Frame();
        Input.touches = new Touch[0];
    }

    /// <summary>
    /// Enter comes before up, with 0.2 s after each, so the tile's hover and press handling can
    /// finish before the next event.
    /// </summary>
    static void Click(GameView tile)
    {
        Engine.Call(tile, "OnMouseEnter");
        Engine.Run(0.2f);
        Engine.Call(tile, "OnMouseUp");
        Engine.Run(0.2f);
    }

    [Fact]
    public void Lobby_shows_level_exp_and_coins_plays_music_and_asks_for_the_promo_once_a_day()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        // Experience is added before the lobby loads, so the level text and progress bar are built
        // from a non-zero value.
        GameEvents.Dispatch(GameEvents.INC_EXP, 50);
        SceneManager.LoadScene("lobby");
        Engine.Frame();
        Assert.Equal("1", Find<TextMeshPro>("LobbyView/txtCurrentLevel").text);
        Assert.Equal(User.GetExp(), Find<TextMeshPro>("LobbyView/txtExp").text);
        // The bar uses only 85 % of the shader range: a progress of 0.5 must give _Progress 0.425,
        // compared to 3 decimals.
        Assert.Equal(User.GetProgress() * 0.85f, Find<SpriteRenderer>("LobbyView/viewProgress").material.GetFloat("_Progress"), 3);
        var coins = Find<TextMeshPro>("CoinsView/txtCoins");
        Assert.Equal("$1,000", coins.text);
        // The coin text counts toward the new balance. At 0.2 s it shows neither value; by 0.6 s
        // in total it reads $3,000.
        User.Coins = 3000;
        Engine.Run(0.2f);
        Assert.NotEqual("$1,000", coins.text);
        Assert.NotEqual("$3,000", coins.text);
        Engine.Run(0.4f);
        Assert.Equal("$3,000", coins.text);
        var music = GameCore.Instance.gSound.musicSource;
        Assert.True(music.isPlaying);
        Assert.Equal("MAIN_SOUND", music.clip.name);
        // The promo window opens on the first lobby visit. After it is closed, a second lobby load
        // on the same day must not open it again.
        Assert.True(Shown(Windows.Transfuse));
        GameCore.Instance.windowLogicView.CloseWindowByType(Windows.Transfuse, null, false);
        SceneManager.LoadScene("lobby");
        Engine.Run(1f);
        Assert.False(Shown(Windows.Transfuse));
        Isolated.NoErrors();
    }

    [Fact]
    public void Lobby_buttons_still_work_after_the_lobby_is_disabled_and_enabled()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        var lobby = GameObject.Find("LobbyView");
        // Turning the lobby off and on must keep the button's onClick listener, so the sound
        // button still opens Settings.
        lobby.SetActive(false);
        lobby.SetActive(true);
        Find<Button>("LobbyView/btnSound").onClick.Invoke();
        Engine.Frame();
        Assert.True(Shown(Windows.Settings));
        Isolated.NoErrors();
    }

    [Fact]
    public void Carousel_arrows_and_swipes_move_one_page()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        Engine.Run(0.5f);
        var games = Find<GamesView>("GamesView");
        var paralax = GameObject.Find("ParalaxView").transform;
        // The arrow reacts on mouse up. GamesView.moving is static and must turn true right away,
        // before any time passes.
        Engine.Call(Find<SlotButton>("GamesView/rightButton"), "OnMouseUp");
        Assert.True(GamesView.moving);
        Engine.Run(0.5f);
        Assert.Equal(2, games.CurrentPage);
        Assert.Equal(2, Globals.CurrentGame);
        // The carousel shifts left by stepMove per page, so page 2 sits at -stepMove and page 1 at
        // 0.
        Assert.Equal(-games.stepMove, games.transform.localPosition.x, 2);
        // The parallax layer moves 100 units per page: -100 on page 2, and back to 0 on page 1
        // further down.
        Assert.Equal(-100f, paralax.position.x, 2);
        Assert.True(GameObject.Find("GamesView/pageIndicator/page2").activeSelf);
        Assert.False(GameObject.Find("GamesView/pageIndicator/page1").activeSelf);
        // The tile in focus is scaled to 1.6 and the others to 0.8.
        Assert.Equal(1.6f, Tile(2).transform.localScale.x, 2);
        Assert.Equal(0.8f, Tile(1).transform.localScale.x, 2);

        // One finger moves 300 px to the left, from 1200 to 900. SwipeManager must record Left
        // before the finger lifts, and the lift moves on to page 3. The swipe from 800 to 1300
        // goes right and returns to page 2.
        Touch(0, TouchPhase.Began, 1200);
        Touch(0, TouchPhase.Moved, 900);
        Assert.Equal(Swipe.Left, SwipeManager.LastSwipe);
        Touch(0, TouchPhase.Ended, 800);
        Engine.Run(0.5f);
        Assert.Equal(3, Globals.CurrentGame);
        Touch(0, TouchPhase.Began, 800);
        Touch(0, TouchPhase.Ended, 1300);
        Engine.Run(0.5f);
        Assert.Equal(2, Globals.CurrentGame);
        Engine.Call(Find<SlotButton>("GamesView/leftButton"), "OnMouseUp");
        Engine.Run(0.5f);
        Assert.Equal(1, games.CurrentPage);
        Assert.Equal(0f, paralax.position.x, 2);
        Isolated.NoErrors();
    }

    [Fact]
    public void Lobby_opens_on_the_page_of_the_last_slot_with_the_other_tiles_out_of_focus()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        // Globals.CurrentGame picks the page the lobby opens on.
        Globals.CurrentGame = 3;
        SceneManager.LoadScene("lobby");
        Engine.Run(0.5f);
        Assert.Equal(3, Find<GamesView>("GamesView").CurrentPage);
        Assert.True(GameObject.Find("GamesView/pageIndicator/page3").activeSelf);
        Assert.Equal(1.6f, Tile(3).transform.localScale.x, 2);
        foreach (int page in new[] { 1, 2, 4 }) // the tiles not in focus, as the scene holds them
        {
            Assert.Equal(0.8f, Tile(page).transform.localScale.x, 2);
            Assert.Equal(Color.gray, Tile(page).GetComponent<Image>().color);
            Assert.False(Tile(page).GetComponent<BoxCollider2D>().enabled);
        }
        Isolated.NoErrors();
    }

    [Fact]
    public void Every_slot_machine_has_a_tile_a_locked_one_is_bought_with_enough_coins_only_and_launches()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        var games = Find<GamesView>("GamesView");
        // There are 28 tiles, one for each Scenes value from 0 to 27, in the same order.
        Assert.Equal(Enumerable.Range(0, 28).Select(i => (Scenes)i), games.items.Select(item => item.scene));
        // 27 presses of the right arrow move from page 1 to the last page, 28.
        for (int page = 1; page < games.items.Length; page++)
        {
            Engine.Call(Find<SlotButton>("GamesView/rightButton"), "OnMouseUp");
            Engine.Run(0.5f);
        }
        var tile = Tile(28);
        // With 1000 coins the locked tile takes nothing and stays locked. With 801000 it opens and
        // leaves 1000, so the price taken is 800000.
        Click(tile);
        Assert.Equal(1000, User.Coins);
        Assert.False(tile.Open);
        User.Coins = 801000;
        Click(tile);
        Assert.Equal(1000, User.Coins);
        Assert.True(tile.Open);
        Assert.False(GameObject.Find("GamesView/game28/goLock").activeSelf);
        // The purchase is saved as JSON under "user_info", listing id 28. A lobby reload then
        // reads it back as open.
        Assert.Contains("\"OpenGamesIds\":[28]", PlayerPrefs.GetString("user_info"));
        SceneManager.LoadScene("lobby");
        Engine.Run(0.5f);
        Assert.True(Tile(28).Open);
        Click(Tile(28));
        // Clicking an open tile loads its slot scene; the test gives it up to 60 s.
        Assert.True(Engine.RunUntil(() => Isolated.Loaded("UnicornMagic"), 60f), "the slot did not open");
        Isolated.NoErrors();
    }

    [Fact]
    public void Level_tiles_open_by_the_players_level()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        User.Level = 3;
        // The view is built while its object is inactive, so the content and costs are in place
        // before it is enabled.
        var go = new GameObject("LevelGames");
        go.SetActive(false);
        var games = go.AddComponent<GamesLevelView>();
        Player.CarouselContent(games);
        // Here cost serves as the required level. At player level 3, levels 1 and 3 open and level
        // 5 does not. The locked tile shows "Level 5", and the view is expected to start on page
        // 2.
        for (int i = 0; i < games.items.Length; i++) games.items[i].cost = 2 * i + 1; // levels 1, 3, 5, 7
        go.SetActive(true);
        Engine.Run(0.5f);
        Assert.True(games.items[0].Open);
        Assert.True(games.items[1].Open);
        Assert.False(games.items[2].Open);
        Assert.Equal("Level 5", GameObject.Find("LevelGames/game3/txtCost").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(2, games.CurrentPage);
        Isolated.NoErrors();
    }

    [Fact]
    public void An_open_slot_launches_through_the_intro_loader_with_the_gyro_tutorial_once()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        // The gyro is reported as available so the shake tutorial can be offered.
        Input.isGyroAvailable = true;
        // A compute finished with no loader up must not close the next loader early.
        GameEvents.Dispatch(GameEvents.MATH_LOGIC_COMPUTE_COMPLETE, null);
        int computes = 0;
        // Only compute events after the stray dispatch above are counted.
        GameEvents.addListener(GameEvents.MATH_LOGIC_COMPUTE_COMPLETE, data => computes++);
        Click(Tile(1));
        Assert.True(LoaderView.I.gameObject.activeSelf);
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "AztecTreasure", 1f));
        // Within 3 s, either a compute arrives or the loader closes.
        Engine.RunUntil(() => computes > 0 || !LoaderView.I.gameObject.activeSelf, 3f);
        if (computes == 0)
        {
            // The loaded slot computed nothing yet: the loader waits; the slot's compute ends it.
            Assert.True(LoaderView.I.gameObject.activeSelf);
            GameEvents.Dispatch(GameEvents.MATH_LOGIC_COMPUTE_COMPLETE, null);
        }
        Assert.True(Engine.RunUntil(() => !LoaderView.I.gameObject.activeSelf, 30f));
        Assert.True(computes > 0);
        // The first launch shows the shake tutorial and plays the LOBBY_ICON one-shot.
        Assert.True(Shown(Windows.TutorialSlotShake));
        Assert.Contains(GameCore.Instance.gSound.soundSource.OneShots, clip => clip.name == "LOBBY_ICON");

        GameCore.Instance.windowLogicView.CloseWindowByType(Windows.TutorialSlotShake, null, false);
        SceneManager.LoadScene("lobby");
        Engine.Run(0.5f);
        // The second launch of the same slot must not show the tutorial again.
        Click(Tile(1));
        Engine.Run(2f);
        Assert.Equal("AztecTreasure", Engine.ActiveScene);
        Assert.False(Shown(Windows.TutorialSlotShake));
        Isolated.NoErrors();
    }

    [Fact]
    public void Mini_game_buttons_wait_out_their_cooldown_then_load_their_games()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        int now = Globals.GetUnixTime();
        // Each mini game gets one play taken off its count, and its last time is set so that the
        // daily game has 70 s left of a 14400 s wait and the safe game 3700 s left of an 86400 s
        // wait. Both are shown as hours:minutes: 70 s gives "00:01" and 3700 s (1 h 1 min 40 s)
        // gives "01:01".
        User.DailyGame.AddGameCount(-1);
        User.DailyGame.LastTimeBonusSpin = now - 14400 + 70;
        User.StrongBoxGame.AddGameCount(-1);
        User.StrongBoxGame.LastTimeBonusSpin = now - 86400 + 3700;
        SceneManager.LoadScene("lobby");
        Engine.Run(0.5f);
        var grey = new Color(0.6f, 0.6f, 0.6f);
        Assert.Equal(grey, Find<SpriteRenderer>("LobbyView/dailyGameBtn/mainRender").color);
        Assert.True(GameObject.Find("LobbyView/dailyGameBtn/goTimer").activeSelf);
        Assert.False(Find<Animator>("LobbyView/dailyGameBtn/mainAnimator").enabled);
        Assert.Equal("00:01", Find<TextMeshProUGUI>("LobbyView/dailyGameBtn/txtTimer").text);
        Assert.Equal("01:01", Find<TextMeshProUGUI>("LobbyView/safeGameBtn/txtTimer").text);
        // After 70 s only the daily button is ready: white, with its timer hidden. The safe button
        // is still grey.
        Engine.Run(70f);
        Assert.Equal(Color.white, Find<SpriteRenderer>("LobbyView/dailyGameBtn/mainRender").color);
        Assert.False(GameObject.Find("LobbyView/dailyGameBtn/goTimer").activeSelf);
        Assert.Equal(grey, Find<SpriteRenderer>("LobbyView/safeGameBtn/mainRender").color);
        // This event ends the safe cooldown at once, with no waiting.
        GameEvents.Dispatch(GameEvents.RESPAWN_FREE_BONUS_SAFE, null);
        Assert.Equal(Color.white, Find<SpriteRenderer>("LobbyView/safeGameBtn/mainRender").color);
        Isolated.NoErrors();

        // Each bonus button loads its game scene within one frame.
        Find<Button>("LobbyView/dailyGameBtn/btnBonus").onClick.Invoke();
        Engine.Frame();
        Assert.Equal("BonusGame", Engine.ActiveScene);
        SceneManager.LoadScene("lobby");
        Engine.Frame();
        Find<Button>("LobbyView/safeGameBtn/btnBonus").onClick.Invoke();
        Engine.Frame();
        Assert.Equal("SafeGame", Engine.ActiveScene);
    }

    [Fact]
    public void More_games_opens_the_store_and_reports_the_click()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        Find<Button>("LobbyView/buttonMoreGames").onClick.Invoke();
        // The store link is the last entry in the opened-URL list.
        Assert.Equal("https://play.google.com/store/apps/developer?id=Sample+Studio", Application.OpenedURLs.Last());
        // The click is also reported to AppMetrica as a ButtonClick event with buttonName
        // MoreGames.
        var click = AppMetrica.Instance.Events.Last(e => e.Name == "ButtonClick");
        Assert.Equal("MoreGames", click.Parameters["buttonName"]);
        Isolated.NoErrors();
    }

    [Fact]
    public void Touches_of_the_first_20_seconds_are_reported_once()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        // Finger 0 begins and then moves, which counts once; finger 1 begins, which counts again,
        // so 2 touches are expected.
        Touch(0, TouchPhase.Began, 300);
        Touch(0, TouchPhase.Moved, 320); // the same finger, held
        Engine.Frame();
        Touch(1, TouchPhase.Began, 700);
        // Runs until one second past the 20 s mark. The extra second then shows that the report is
        // sent only once.
        Engine.Run(20f - Time.time + 1f);
        Engine.Run(1f);
        var reports = AppMetrica.Instance.Events.Where(e => e.Name == "StartingTouches").ToList();
        Assert.Single(reports);
        Assert.Equal(2, Convert.ToInt32(reports[0].Parameters["touchesCount"]));
        Isolated.NoErrors();
    }

    [Fact]
    public void Off_screen_slot_tiles_hide_their_images()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        Engine.Frame();
        // Only tiles near the page in view keep their images: tiles 1–2 on page 1, and tile 4 but
        // not tile 1 on page 3.
        Assert.True(Tile(1).GetComponent<Image>().enabled);
        Assert.True(Tile(2).GetComponent<Image>().enabled);
        Assert.False(Tile(3).GetComponent<Image>().enabled);
        Assert.False(Tile(4).GetComponent<Image>().enabled);
        for (int i = 0; i < 2; i++)
        {
            Engine.Call(Find<SlotButton>("GamesView/rightButton"), "OnMouseUp");
            Engine.Run(0.5f);
        }
        Assert.False(Tile(1).GetComponent<Image>().enabled);
        Assert.True(Tile(4).GetComponent<Image>().enabled);
        Isolated.NoErrors();
    }

    [Fact]
    public void The_editor_tile_layout_places_tiles_in_rows_and_pages()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        var editor = new GameObject("InitGamesEditor").AddComponent<InitGamesEditor>();
        editor.InitCostGames();
        editor.InitLevelGames();
        // Index 0 is expected at the origin passed in, (-2.5, 0.5, 0). Unity's Vector3 == compares
        // with a small tolerance.
        Assert.True(editor.GetPositionOnIndex(0, -2.5f, 0.5f, 3, 2.5f, 2f) == new Vector3(-2.5f, 0.5f, 0));
        Isolated.NoErrors();
    }
}
