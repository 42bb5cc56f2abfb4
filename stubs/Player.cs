// Stand-in for the host: the Unity player that starts the game. It holds the scene table (scene
// name -> the root scripts of that scene, as the scene files would place them) and what the scene
// files and the prefabs of views built at run time hold beyond the wired references (list items,
// Inspector values, animation clips' events), loads the first scene and
// runs the game loop for the given game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SlotCore;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static class Player
{
    static readonly Dictionary<string, Type[]> sceneRoots = new Dictionary<string, Type[]>
    {
        { "Preloader", new[] { typeof(GameCore), typeof(MathConfigLoader), typeof(AdvertismentManager), typeof(CompleteProject.Purchaser),
            typeof(LoaderView), typeof(Preloader), typeof(NotificacionSheduller) } },
        { "lobby", new[] { typeof(Camera), typeof(LobbyView), typeof(CoinsView), typeof(GamesView), typeof(ParalaxView),
            typeof(SwipeManager), typeof(CheckScreenAction), typeof(UICameraAnimator) } },
        { "BonusGame", new[] { typeof(LoadBonusGame), typeof(SimpleSlotController), typeof(SimpleSlot) } },
        { "SafeGame", new[] { typeof(LoadSafeGame), typeof(SafeGameView) } },
        { "MathGraph", new[] { typeof(MathConfigLoader), typeof(MathGraphView), typeof(ShowWhenMathConfigLoaded) } },
    };

    /// <summary>The daily bonus slot's symbols as its Inspector holds them: name, chance, double and triple win.</summary>
    public static readonly (string name, float chance, int doubleWin, int tripleWin)[] BonusSymbols =
    {
        ("cherry", 30, 10, 50), ("lemon", 25, 20, 100), ("orange", 20, 30, 150),
        ("plum", 15, 50, 250), ("bell", 7, 100, 500), ("seven", 3, 250, 1000),
    };

    /// <summary>
    /// The lobby carousel's slots in page order, every slot machine scene (AztecTreasure ..
    /// UnicornMagic): scene and unlock cost (0 = open from the start).
    /// </summary>
    public static readonly (Scenes scene, int cost)[] LobbySlots =
    {
        (Scenes.AztecTreasure, 0), (Scenes.BananaSplash, 5000), (Scenes.Chukcha, 10000), (Scenes.CrazyMonkey, 15000),
        (Scenes.CrazyMonkey2, 20000), (Scenes.DolphinsPearl, 25000), (Scenes.FairyLand2, 30000), (Scenes.FruitCocktail, 40000),
        (Scenes.FruitCocktail2, 50000), (Scenes.Garage, 60000), (Scenes.Gnome, 70000), (Scenes.Gryphons, 80000),
        (Scenes.Island, 90000), (Scenes.Keks, 100000), (Scenes.LuckyDrink, 120000), (Scenes.LuckyHaunter, 140000),
        (Scenes.LuckyLady, 160000), (Scenes.MagicPrinces, 180000), (Scenes.MarcoPolo, 200000), (Scenes.Mermeids, 250000),
        (Scenes.Pirate, 300000), (Scenes.Ramzes2, 350000), (Scenes.Resident, 400000), (Scenes.RockClimber, 450000),
        (Scenes.SecretForest, 500000), (Scenes.SweetLife, 600000), (Scenes.SweetLife2, 700000), (Scenes.UnicornMagic, 800000),
    };

    /// <summary>The row every slot machine scene (AztecTreasure .. UnicornMagic) shares.</summary>
    static readonly Type[] slotRoots =
    {
        typeof(LoadGame), typeof(Slot), typeof(SlotView), typeof(SlotBlurAnimator), typeof(AdditionalSlotView),
        typeof(TopView), typeof(BotView), typeof(BonusView),
    };

    static Player()
    {
        for (var scene = Scenes.AztecTreasure; scene <= Scenes.UnicornMagic; scene++)
            sceneRoots[scene.ToString()] = slotRoots;
    }

    public static Type[] SceneRoots(string scene)
    {
        return sceneRoots.TryGetValue(scene, out var roots) ? roots : null;
    }

    /// <summary>Sets what the scene file holds beyond the wired references, before the roots' Awake.</summary>
    static void SceneContent(string scene, List<Component> roots)
    {
        foreach (var root in roots)
        {
            if (root is LoaderView loader) LoaderContent(loader);
            if (root is LoadGame load) SlotContent(load, scene);
            if (root is GamesView games) CarouselContent(games);
            if (root is SimpleSlot bonusSlot) BonusSlotContent(bonusSlot);
            if (root is SafeGameView safeView) SafeGameContent(safeView);
            if (root is MathGraphView graph) MathGraphContent(graph);
            if (root is GameCore core) // the sound table: a blank clip for every cue
                foreach (SoundEnums cue in Enum.GetValues(typeof(SoundEnums)))
                    core.gSound.sounds.Add(new SoundItem { type = cue, clip = new AudioClip { name = cue.ToString() } });
            if (root is Camera camera) camera.orthographicSize = Screen.height / 2f; // one unit per pixel
            if (root is ParalaxView paralax) { Set(paralax, "stepMove", 100f); Set(paralax, "durationAnimation", 0.25f); }
            foreach (var bar in root.GetComponentsInChildren<ProgressBar>(true)) // the sprite bar drawn with its material
                if (bar.GetType() == typeof(ProgressBar) && bar.GetComponent<SpriteRenderer>() == null) bar.gameObject.AddComponent<SpriteRenderer>();
        }
    }

    /// <summary>
    /// The slot tiles under the carousel (GameLevelView under a GamesLevelView), one page each,
    /// built as the lobby's editor tool (InitGamesEditor) builds them; each hides its image off
    /// screen. Then the page dots. Call it before the carousel wakes.
    /// </summary>
    public static void CarouselContent(GamesView games)
    {
        var viewport = new GameObject("Viewport").GetComponent<RectTransform>();
        viewport.sizeDelta = new Vector2(Screen.width, Screen.height);
        games.items = new GameView[LobbySlots.Length];
        for (int i = 0; i < LobbySlots.Length; i++)
        {
            var go = new GameObject("game" + (i + 1));
            go.SetActive(false);
            go.transform.SetParent(games.transform, false);
            go.transform.localPosition = new Vector3(games.stepMove * i, 0, 0);
            go.transform.localScale = new Vector3(0.8f, 0.8f, 1); // out of focus, as SetStateGame(false) leaves a tile
            go.AddComponent<Image>().color = Color.gray;
            go.AddComponent<BoxCollider2D>().enabled = false;
            go.AddComponent<DrawcallableContentController>();
            go.GetComponent<VisibilityChecker>().clippingViewport = viewport;
            var tile = (GameView)go.AddComponent(games is GamesLevelView ? typeof(GameLevelView) : typeof(GameView));
            tile.id = i + 1;
            tile.scene = LobbySlots[i].scene;
            tile.cost = LobbySlots[i].cost;
            tile._showColor = Color.white;
            tile._hideColor = Color.gray;
            go.SetActive(true);
            if (tile.cost == 0) tile.Unlock(null);
            games.items[i] = tile;
        }
        Set(games, "allPage", LobbySlots.Length);
        var indicator = (PageIndicatorView)Get(games, "pageIndicator");
        var dots = new GameObject[LobbySlots.Length];
        for (int i = 0; i < dots.Length; i++)
        {
            dots[i] = new GameObject("page" + (i + 1));
            dots[i].transform.SetParent(indicator.transform, false);
        }
        Set(indicator, "pages", dots);
    }

    /// <summary>One intro/outro loader animation for every slot scene, kept on an inactive shelf as a prefab.</summary>
    static void LoaderContent(LoaderView loader)
    {
        var shelf = new GameObject("LoaderPrefabs");
        shelf.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(shelf);
        var prefab = new GameObject("Loader");
        prefab.transform.SetParent(shelf.transform, false);
        prefab.AddComponent<AnimatorEvent>();
        prefab.AddComponent<LoaderAnimation>();
        var bundles = new List<LoaderView.LoaderPrefabBundle>();
        for (var scene = Scenes.AztecTreasure; scene <= Scenes.UnicornMagic; scene++)
            bundles.Add(new LoaderView.LoaderPrefabBundle { gameType = scene, inPrefab = prefab, outPrefab = prefab });
        Set(loader, "prefabBundles", bundles);
    }

    /// <summary>
    /// A slot scene: the machine under LoadGame's `slot`, the scene's name in LoadGame, five reel blur
    /// animators and their frames, the side bet labels, the win animator, the screen view's and the
    /// bonus button's sprites, and the RISKGAME object that holds the risk views.
    /// </summary>
    static void SlotContent(LoadGame load, string scene)
    {
        var riskGame = new GameObject("RISKGAME");
        var slot = UnityEngine.Object.FindObjectOfType<Slot>();
        load.slot = slot.transform;
        for (int i = 0; i < slot.payTable.Length; i++) // the symbols' own views, child i showing symbol i
        {
            var symbol = new GameObject("symbol" + i);
            symbol.SetActive(false);
            symbol.transform.SetParent(slot.transform, false);
            Set(symbol.AddComponent<SlotView>(), "_sprites", Sprites("symbol" + i + "_", 2));
        }
        load.currentScenes = (Scenes)Enum.Parse(typeof(Scenes), scene);

        var blur = UnityEngine.Object.FindObjectOfType<SlotBlurAnimator>();
        Set(blur, "_reelAnimators", Enumerable.Range(0, 5).Select(i => Child<SlotReelBlurAnimator>(blur, "reel" + i)).ToList());
        blur.BlurSprites = Sprites("blur", 3).ToList();

        var extra = UnityEngine.Object.FindObjectOfType<AdditionalSlotView>();
        Set(extra, "betPerLineList", new[] { Child<TextMesh>(extra, "betLeft"), Child<TextMesh>(extra, "betRight") });
        ((Component)Get(extra, "goWin")).gameObject.AddComponent<Animator>();
        ((Component)Get(extra, "txtWin")).gameObject.AddComponent<MeshRenderer>();

        var view = UnityEngine.Object.FindObjectOfType<SlotView>();
        Set(view, "_sprites", Sprites("symbol", 2));
        Set(view, "_winAnim", Sprites("win", 4));
        UnityEngine.Object.FindObjectOfType<BonusView>().stateBonusIcons = Sprites("bonus", 2);
        RiskContent(load, riskGame.transform);
    }

    /// <summary>The slot scenes with a bonus game: the game and its sound; the others have none.</summary>
    static readonly Dictionary<Scenes, (RiskGame game, SoundEnums sound)> BonusGames = new Dictionary<Scenes, (RiskGame, SoundEnums)>
    {
        { Scenes.Chukcha, (RiskGame.CHUKCHA, SoundEnums.BONUSGAME_CHUKCHA) },
        { Scenes.CrazyMonkey, (RiskGame.MONKEY, SoundEnums.BONUSGAME_MONKEY) },
        { Scenes.CrazyMonkey2, (RiskGame.MONKEY, SoundEnums.BONUSGAME_MONKEY2) },
        { Scenes.FairyLand2, (RiskGame.FAIRYLAND, SoundEnums.BONUSGAME_FAIRYLAND) },
        { Scenes.FruitCocktail, (RiskGame.FRUIT, SoundEnums.BONUSGAME_FRUIT) },
        { Scenes.FruitCocktail2, (RiskGame.FRUIT2, SoundEnums.BONUSGAME_FRUIT) },
        { Scenes.Garage, (RiskGame.GARAGE, SoundEnums.BONUSGAME_GARAGE) },
        { Scenes.Gnome, (RiskGame.GNOME, SoundEnums.BONUSGAME_GNOME) },
        { Scenes.Island, (RiskGame.ISLAND, SoundEnums.BONUSGAME_ISLAND) },
        { Scenes.Keks, (RiskGame.KEKS, SoundEnums.BONUSGAME_KEKS) },
        { Scenes.LuckyDrink, (RiskGame.DRINK, SoundEnums.BONUSGAME_DRINK) },
        { Scenes.LuckyHaunter, (RiskGame.HAUNTER, SoundEnums.BONUSGAME_HAUNTER) },
        { Scenes.Pirate, (RiskGame.PIRATE, SoundEnums.BONUSGAME_PIRATE) },
        { Scenes.Resident, (RiskGame.SAFE, SoundEnums.BONUSGAME_RESIDENT) },
        { Scenes.RockClimber, (RiskGame.ClIMBER, SoundEnums.BONUSGAME_ROCKCLIMBER) },
        { Scenes.SweetLife, (RiskGame.SWEET, SoundEnums.BONUSGAME_SWEETLIFE) },
        { Scenes.SweetLife2, (RiskGame.SWEET, SoundEnums.BONUSGAME_SWEETLIFE) },
    };

    /// <summary>The view each bonus game finds under RISKGAME, with what its prefab holds.</summary>
    static readonly Dictionary<RiskGame, Action<Transform>> BonusViews = new Dictionary<RiskGame, Action<Transform>>
    {
        { RiskGame.SAFE, SafeRiskContent },
        { RiskGame.MONKEY, MonkeyRiskContent },
        { RiskGame.KEKS, KeksRiskContent },
        { RiskGame.GNOME, GnomeRiskContent },
        { RiskGame.FRUIT, FruitRiskContent },
        { RiskGame.FRUIT2, FruitRiskContent },
        { RiskGame.HAUNTER, HaunterRiskContent },
        { RiskGame.GARAGE, GarageRiskContent },
        { RiskGame.DRINK, DrinkRiskContent },
        { RiskGame.ISLAND, IslandRiskContent },
        { RiskGame.SWEET, SweetRiskContent },
        { RiskGame.CHUKCHA, ChukchaRiskContent },
        { RiskGame.ClIMBER, ClimberRiskContent },
        { RiskGame.PIRATE, PirateRiskContent },
        { RiskGame.FAIRYLAND, FairyLandRiskContent },
    };

    /// <summary>
    /// The scene's gamble (CARD2 where the slot has a bonus game, else CARD), bonus game and its
    /// sound in LoadGame, and under RISKGAME the two card views and the bonus game's view.
    /// </summary>
    static void RiskContent(LoadGame load, Transform riskGame)
    {
        bool bonus = BonusGames.TryGetValue(load.currentScenes, out var game);
        load.bonusGame = bonus ? game.game : RiskGame.NONE;
        load.bonusGameSound = game.sound;
        load.risk = bonus ? RiskGame.CARD2 : RiskGame.CARD;

        View<RiskView>(riskGame, view =>
        {
            view.transform.localPosition = Vector3.zero; // on screen: it shows and hides itself with SetActive
            Set(view, "iconsCard", new[] { new Sprite { name = "back" }, new Sprite { name = "red" }, new Sprite { name = "black" } });
            Set(view, "cards", Enumerable.Range(0, 5).Select(i => Child<SpriteRenderer>(view, "card" + i)).ToArray());
        }).gameObject.SetActive(false);
        View<RiskCard2View>(riskGame, view =>
        {
            Set(view, "cardsInField", Enumerable.Range(0, 4).Select(i => Child<RiskCardItem>(view, "cardItem" + i)).ToList());
            foreach (var suit in new[] { "clubsCards", "diamondsCards", "heartsCards", "peaksCards" })
                Set(view, suit, new[] { "J", "Q", "K", "joker" }.Select(name => new Sprite { name = name }).ToList());
            Set(view, "baseArt", new[] { "back", "backCard", "btnDealer", "btnPick" }.Select(name => new Sprite { name = name }).ToList());
        });
        if (bonus)
            BonusViews[game.game](riskGame);
    }

    /// <summary>
    /// Resident's safe game: five safes in round 1, two doors in round 2, the safe-man with his
    /// shield, the art of the safes (one per safe and the empty one), the locks and doors, and the
    /// round banner whose clip turns its animator off at its end.
    /// </summary>
    static void SafeRiskContent(Transform parent)
    {
        View<SafeRiskView>(parent, view =>
        {
            Set(view, "locks", Sprites("lock", 2).ToList());
            Set(view, "artIcons", Sprites("art", 6).ToList());
            Set(view, "backsDoors", Sprites("door", 2).ToList());
            var man = Child<SafeMan>(view, "safeMan");
            Set(man, "stateMan", Sprites("safeMan", 2));
            view.gamePersonage = man;
            var rounds = TwoRounds(view);
            var safes = Enumerable.Range(0, 5).Select(i => (ThimbleItem)Child<SafeRiskItem>(rounds[0], "safe" + i)).ToList();
            safes.ForEach(safe => Set(Get(safe, "safeMan"), "stateMan", Sprites("safeMan", 2)));
            Set(view, "_thimbleItemsList", safes);
            Set(view, "_secondRoundItemsList", Enumerable.Range(0, 2).Select(i => (SecondRoundRiskItem)Child<DoorItem>(rounds[1], "door" + i)).ToList());
            var clip = ((Component)Get(view, "roundAnimator")).gameObject.AddComponent<AnimationClipEvents>();
            clip.events = (AnimatorEvent)Get(view, "_roundAnimatorEvents");
        });
    }

    /// <summary>
    /// Crazy Monkey's ropes: five ropes, each dropping the prize or one of three empty things, the
    /// monkey beside them (it shows its second-chance face as the gnome does) and two round-2 chests.
    /// </summary>
    static void MonkeyRiskContent(Transform parent)
    {
        View<MonkeyRiskView>(parent, view =>
        {
            view.gamePersonage = Child<GnomePersonage>(view, "monkey");
            ThimbleRounds<RopeItem, SecondRoundRiskItem>(view, "rope", "chest",
                rope => Set(rope, "_looseItemSprites", Sprites("loose", 3).ToList()));
        });
    }

    /// <summary>Keks's five doors, the cook beside them, two round-2 doors.</summary>
    static void KeksRiskContent(Transform parent)
    {
        View<KeksRiskView>(parent, view =>
        {
            view.gamePersonage = Child<GnomePersonage>(view, "cook");
            ThimbleRounds<KeksDoorItem, SecondRoundRiskItem>(view, "door", "superDoor");
        });
    }

    /// <summary>Gnome's five wagons with their levers, the gnome, two round-2 chests with arrows.</summary>
    static void GnomeRiskContent(Transform parent)
    {
        View<GnomeRiskVeiw>(parent, view =>
        {
            view.gamePersonage = Child<GnomePersonage>(view, "gnome");
            ThimbleRounds<GnomeWagonItem, GnomeChestItem>(view, "wagon", "chest");
        });
    }

    /// <summary>Lucky Haunter's five caps and round 2's two sides, the arrow flipping every 0.3 s.</summary>
    static void HaunterRiskContent(Transform parent)
    {
        View<HaunterRiskView>(parent, view =>
        {
            Set(view, "_markerAnimationDelay", 0.3f);
            ThimbleRounds<HaunterCapItem, SecondRoundRiskItem>(view, "cap", "side");
        });
    }

    /// <summary>
    /// Garage's five numbered boxes (the number lit in turn 0.3 s each, yellow on white), a prize
    /// block for each, two round-2 boxes.
    /// </summary>
    static void GarageRiskContent(Transform parent)
    {
        View<GarageRiskView>(parent, view =>
        {
            Set(view, "_boxNumberShineColor", Color.yellow);
            Set(view, "_boxNumberCommonColor", Color.white);
            Set(view, "_boxNumberShineDuration", 0.3f);
            Set(view, "_prizeBlocks", Enumerable.Range(0, 5).Select(i => Child<Fade>(view, "prizeBlock" + i)).ToList());
            ThimbleRounds<GarageBoxItem, SecondRoundRiskItem>(view, "box", "superBox");
        });
    }

    /// <summary>Lucky Drink's five bottles, each showing its character for 1 s; no round 2.</summary>
    static void DrinkRiskContent(Transform parent)
    {
        View<DrinkRiskView>(parent, view =>
        {
            var bottles = Enumerable.Range(0, 5).Select(i => (ThimbleItem)Child<DrinkBoxItem>(view, "bottle" + i)).ToList();
            bottles.ForEach(bottle => Set(bottle, "_personageShowDuration", 1f));
            Set(view, "_thimbleItemsList", bottles);
        });
    }

    /// <summary>A view's two round objects (round 2 hidden until its super game) as its prefab holds them.</summary>
    static List<GameObject> TwoRounds(Component view)
    {
        var rounds = new List<GameObject> { Child<Transform>(view, "round1").gameObject, Child<Transform>(view, "round2").gameObject };
        Set(view, "_roundList", rounds);
        return rounds;
    }

    /// <summary>A thimble game's two rounds: five items in round 1, two in round 2.</summary>
    static void ThimbleRounds<TItem, TSecond>(ThimblesBaseRiskView view, string item, string second, Action<TItem> content = null)
        where TItem : ThimbleItem where TSecond : SecondRoundRiskItem
    {
        var rounds = TwoRounds(view);
        var items = Enumerable.Range(0, 5).Select(i => Child<TItem>(rounds[0], item + i)).ToList();
        if (content != null) items.ForEach(content);
        Set(view, "_thimbleItemsList", items.Cast<ThimbleItem>().ToList());
        Set(view, "_secondRoundItemsList", Enumerable.Range(0, 2).Select(i => (SecondRoundRiskItem)Child<TSecond>(rounds[1], second + i)).ToList());
    }

    /// <summary>
    /// A risk view as its prefab holds it under RISKGAME: off screen until shown, its lists and
    /// items set before it wakes (a list the prefab leaves alone is empty).
    /// </summary>
    static T View<T>(Transform parent, Action<T> content) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(1000, 1000, 1000);
        var view = go.AddComponent<T>();
        content?.Invoke(view);
        go.SetActive(true);
        return view;
    }

    /// <summary>Sets what a view's prefab holds when the game builds the view at run time.</summary>
    static void PrefabContent(Component view)
    {
        if (view is BaseWindow prefab) // each window's prefab, named by its type, holds that type
            Set(prefab, "type", Enum.Parse(typeof(Windows), prefab.name));
        if (view is BankWindow bank)
        {
            bank.bankItems = ShopItems(bank.transform, "shop_coins_", 7, bank.ProductSuccessBuy, bank.ProdactBuyFail);
            bank.cheapItem = bank.bankItems[0];
            bank.optionalItem = bank.bankItems[6];
        }
        if (view is OfferWindow offer)
        {
            offer.bankItems = ShopItems(offer.items.transform, "offer_coins_", 3, offer.ProductSuccessBuy, offer.ProdactBuyFail);
            offer.commingSoon.SetActive(false);
        }
        if (view is FiveInRowView five) // the five symbol icons
            Set(five, "icons", Enumerable.Range(0, 5).Select(i => Child<SpriteRenderer>(five, "icon" + i)).ToList());
        if (view is BigWinWindow window) window.gameObject.AddComponent<BigWinAnimation>();
        if (view is BankBonusWindow bonusShop) BonusShopContent(bonusShop);
    }

    /// <summary>
    /// Shop items, one per product id (prefix 1..count), each IAPButton's purchase events wired to
    /// the window's listeners as in the Inspector.
    /// </summary>
    static List<BankItem> ShopItems(Transform parent, string prefix, int count,
        UnityAction<Product> success, UnityAction<Product, PurchaseFailureReason> fail)
    {
        var items = new List<BankItem>();
        for (int i = 1; i <= count; i++)
        {
            var go = new GameObject(prefix + i);
            go.transform.SetParent(parent, false);
            items.Add(go.AddComponent<BankItem>());
            var iap = go.GetComponent<IAPButton>();
            iap.productId = prefix + i;
            iap.onPurchaseComplete.AddListener(success);
            iap.onPurchaseFailed.AddListener(fail);
        }
        return items;
    }

    /// <summary>
    /// The daily bonus slot: three reels side by side and the symbols with their chances and wins,
    /// each symbol a prefab (a sprite that blinks on a win) kept on an inactive shelf.
    /// </summary>
    static void BonusSlotContent(SimpleSlot slot)
    {
        var shelf = new GameObject("SymbolPrefabs");
        shelf.SetActive(false);
        shelf.transform.SetParent(slot.transform, false);
        var symbols = new List<SimpleSlotSymbolData>();
        foreach (var symbol in BonusSymbols)
        {
            var prefab = new GameObject(symbol.name);
            prefab.transform.SetParent(shelf.transform, false);
            prefab.AddComponent<Blink>().GetComponent<SpriteRenderer>().sprite = new Sprite { name = symbol.name };
            symbols.Add(new SimpleSlotSymbolData { prefab = prefab, chance = symbol.chance, doubleWin = symbol.doubleWin, tripleWin = symbol.tripleWin });
        }
        var size = new Vector2(1.5f, 1.5f);
        var reels = Enumerable.Range(0, 3).Select(i => Child<SimpleSlotReel>(slot, "reel" + i)).ToList();
        reels.ForEach(reel => reel.transform.localPosition = new Vector3((reels.IndexOf(reel) - 1) * size.x, 0, 0));
        Set(slot, "_reels", reels);
        Set(slot, "_symbolSize", size);
        Set(slot, "_symbolsConfig", symbols);
    }

    /// <summary>
    /// The safe game: five safes (the second and fourth stay for round 3), the prize art of each
    /// round, and the start button, the pickup button, the win and the light ray hidden at first.
    /// </summary>
    static void SafeGameContent(SafeGameView view)
    {
        var safes = new List<SafeBonusItem>();
        for (int i = 0; i < 5; i++)
        {
            var safe = Child<SafeBonusItem>(view, "safe" + (i + 1));
            safe.gameObject.AddComponent<BoxCollider2D>();
            Set(safe, "_inThirdRound", i == 1 || i == 3);
            safes.Add(safe);
        }
        Set(view, "_safeItems", safes);
        Set(view, "_coinsSprites", Sprites("coins", 5).ToList());
        Set(view, "_multiplierSprites", Sprites("multiplier", 5).ToList());
        Set(view, "_jackpotSprites", Sprites("jackpot", 2).ToList());
        foreach (var hidden in new[] { view.buttonSpin.gameObject, view.buttonPickup.gameObject, (GameObject)Get(view, "_win"), (GameObject)Get(view, "_superGameRay") })
            hidden.SetActive(false);
    }

    /// <summary>
    /// The payout-pattern test screen: its Inspector values (the type buttons' colours, the start
    /// balance, lines and bet per line), hidden until the scene's MathConfigLoader has the config in.
    /// </summary>
    static void MathGraphContent(MathGraphView view)
    {
        view.selectedConfigTypeColor = Color.green;
        view.unselectedConfigTypeColor = Color.white;
        ((InputField)Get(view, "_startBalanceInput")).text = "1000";
        ((InputField)Get(view, "_linesInput")).text = "1";
        ((InputField)Get(view, "_betPerLineInput")).text = "1";
        view.gameObject.SetActive(false);
    }

    /// <summary>
    /// The bonus shop: three items, each with its name text and an IAPButton whose purchase events
    /// the Inspector wires to the window.
    /// </summary>
    static void BonusShopContent(BankBonusWindow window)
    {
        window.bankBonusItems = new List<BankBonusItem>();
        window.bankBonusTexts = new List<Text>();
        for (int i = 0; i < 3; i++)
        {
            var item = Child<BankBonusItem>(window, "item" + (i + 1));
            item.iapButton.onPurchaseComplete.AddListener(window.ProductSuccessBuy);
            item.iapButton.onPurchaseFailed.AddListener(window.ProdactBuyFail);
            window.bankBonusItems.Add(item);
            window.bankBonusTexts.Add(Child<Text>(item, "name"));
        }
    }

    static T Child<T>(Component parent, string name) where T : Component
    {
        return Child<T>(parent.gameObject, name);
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static Sprite[] Sprites(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();
    }

    static FieldInfo Field(object target, string name)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) return f;
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    static void Set(object target, string name, object value) { Field(target, name).SetValue(target, value); }
    static object Get(object target, string name) { return Field(target, name).GetValue(target); }

    /// <summary>Loads the scene; the next frame creates its roots.</summary>
    public static void Start(string scene = "Preloader")
    {
        Engine.SceneTable = SceneRoots;
        Engine.SceneContent = SceneContent;
        Engine.PrefabContent = PrefabContent;
        Engine.LoadScene(scene);
    }

    public static void Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "Preloader";
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 10f;
        Start(scene);
        Engine.Run(seconds);
        Engine.Quit();
    }

    static List<TMPro.TextMeshPro> TextRow(Component parent, string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => Child<TMPro.TextMeshPro>(parent, name + i)).ToList();
    }

    /// <summary>
    /// Fruit Cocktail's bonus game: a slot of three reels over the seven fruits (ids as CocktailId),
    /// a roulette ring of the fruits and the black screen, and a win text beside each reel.
    /// </summary>
    static void FruitRiskContent(Transform parent)
    {
        View<FruitCocktailRiskView>(parent, view =>
        {
            var fruits = new List<int> { 1, 2, 3, 4, 5, 6, 8 };
            var slot = (FruitCocktailSlot)Get(view, "_slot");
            Set(slot, "_slotItemsIDs", fruits.Append(fruits[0]).ToList()); // the strip ends on its first fruit again, where it wraps
            Set(slot, "_lines", Enumerable.Range(0, 3).Select(i => Child<FruitCocktailSlotLine>(slot, "line" + i)).ToList());
            var ring = fruits.Append((int)CocktailId.BlackScreen).ToList();
            Set(view, "_rouletteIds", ring);
            Set(view, "_rouletteCells", ring.Select(id => Child<SpriteRenderer>(view, "cell" + id)).ToList());
            Set(view, "_slotWinTexts", TextRow(view, "lineWin", 3));
        });
    }

    /// <summary>
    /// Chukcha's fishing: the chukcha, five ice holes (a fish per prize of the table, a boot for
    /// nothing), the prize table 2/5/10/15 with its lights, two totem eyes in round 2, and the win
    /// text that counts up.
    /// </summary>
    static void ChukchaRiskContent(Transform parent)
    {
        View<ChukchaRiskView>(parent, view =>
        {
            view.gamePersonage = Child<SweetLifePersonage>(view, "chukcha");
            var rounds = TwoRounds(view);
            Set(view, "_thimbleItemsList", Enumerable.Range(0, 5).Select(i =>
            {
                var hole = Child<ChukchaHoleItem>(rounds[0], "hole" + i);
                Set(hole, "_prizeSprites", Sprites("fish", 4));
                return (ThimbleItem)hole;
            }).ToList());
            Set(view, "_secondRoundItemsList", Enumerable.Range(0, 2).Select(i => Child<SecondRoundRiskItem>(rounds[1], "eye" + i)).ToList());
            Set(view, "_prizeTexts", TextRow(view, "prize", 4));
            Set(view, "_prizeHighlights", Enumerable.Range(0, 4).Select(i => Child<SpriteRenderer>(view, "prizeLight" + i)).ToList());
            ((Component)Get(view, "_textWin")).gameObject.AddComponent<FluentText>();
        });
    }

    /// <summary>
    /// Rock Climber: five zones up the rock, each with five ropes (a climber, a cave and an arrow
    /// on each; the climb of a win is one zone high), a prize text per zone, and the top with a
    /// rising climber per rope.
    /// </summary>
    static void ClimberRiskContent(Transform parent)
    {
        View<ClimberRiskView>(parent, view =>
        {
            Set(view, "_zoneHeight", 2f);
            Set(view, "_txtZonePrizes", TextRow(view, "zonePrize", 5));
            Set(view, "_thimbleItemsList", Enumerable.Range(0, 5).Select(z =>
            {
                var zone = Child<ClimberZoneItem>(view, "zone" + z);
                Set(zone, "_ropeItems", Enumerable.Range(0, 5).Select(r =>
                {
                    var rope = Child<ClimberRopeItem>(zone, "rope" + r);
                    ((Transform)Get(rope, "_personageWinPosition")).localPosition = new Vector3(0, 2, 0);
                    ((Transform)Get(rope, "_personageLoosePosition")).localPosition = new Vector3(0, 1, 0);
                    return rope;
                }).ToList());
                return (ThimbleItem)zone;
            }).ToList());
            var top = (ClimberWinZone)Get(view, "_winZone");
            Set(top, "_risePersonages", Enumerable.Range(0, 5).Select(i => Child<Fade>(top, "rise" + i)).ToList());
        });
    }

    /// <summary>
    /// Pirate's barrels: a ring of twelve barrels (a jewel per prize 1/3/10/20), the player's and
    /// the other die, and the prize table with the count of each prize.
    /// </summary>
    static void PirateRiskContent(Transform parent)
    {
        View<PirateBarrelsRiskView>(parent, view =>
        {
            Set(view, "_barrels", Enumerable.Range(0, 12).Select(i =>
            {
                var barrel = Child<PirateBarrel>(view, "barrel" + i);
                Set(barrel, "_prizeItemSprites", Sprites("jewel", 4).ToList());
                return barrel;
            }).ToList());
            Set(view, "_prizeValues", TextRow(view, "prizeValue", 4));
            Set(view, "_prizeCurrentMulties", TextRow(view, "prizeCount", 4));
            Set(view, "_thimbleItemsList", Enumerable.Range(0, 2).Select(i =>
            {
                var bone = Child<PirateBoneItem>(view, "bone" + i);
                Set(bone, "_blurSprites", Sprites("blur", 3).ToList());
                Set(bone, "_boneSprites", Sprites("bone", 6).ToList());
                return (ThimbleItem)bone;
            }).ToList());
        });
    }

    /// <summary>
    /// Fairy Land: the start and four zones of three leaves each, a prize item per zone and the
    /// last one for round 2, and three pairs of eyes in the dark of round 2.
    /// </summary>
    static void FairyLandRiskContent(Transform parent)
    {
        View<FairyLand2RiskView>(parent, view =>
        {
            var rounds = TwoRounds(view);
            Set(view, "_leaves", Enumerable.Range(0, 15).Select(i =>
            {
                var leaf = Child<FairyLandLeaf>(rounds[0], "leaf" + i);
                leaf.Index = i % 3;
                leaf.gameObject.AddComponent<SpriteRenderer>();
                leaf.transform.localPosition = new Vector3(i % 3 - 1, i / 3, 0);
                return leaf;
            }).ToList());
            Set(view, "_thimbleItemsList", Enumerable.Range(0, 5).Select(i => Child<ThimbleItem>(rounds[0], "zonePrize" + i)).ToList());
            Set(view, "_secondRoundItemsList", Enumerable.Range(0, 3).Select(i =>
            {
                var eyes = Child<FairyLandEyesItem>(rounds[1], "eyes" + i);
                eyes.Index = i;
                return (SecondRoundRiskItem)eyes;
            }).ToList());
        });
    }

    /// <summary>
    /// Sweet Life: the bear waiting in the middle, five hives (a lid that fades, the bear's face, a
    /// bee enemy on a loss) and three honey barrels in round 2.
    /// </summary>
    static void SweetRiskContent(Transform parent)
    {
        View<SweetLifeRiskView>(parent, view =>
        {
            view.gamePersonage = (SweetLifePersonage)Get(view, "_personage");
            var rounds = TwoRounds(view);
            Set(view, "_thimbleItemsList", Enumerable.Range(0, 5).Select(i => (ThimbleItem)Child<SweetLifeHiveItem>(rounds[0], "hive" + i)).ToList());
            Set(view, "_secondRoundItemsList", Enumerable.Range(0, 3).Select(i => (SecondRoundRiskItem)Child<SweetLifeBarrelItem>(rounds[1], "barrel" + i)).ToList());
        });
    }

    /// <summary>
    /// Island: five markers (the treasure or the pirate shown 1.5 s), a prize display per marker,
    /// the island growing from half size, and in round 2 the pirate and three hams.
    /// </summary>
    static void IslandRiskContent(Transform parent)
    {
        View<IslandRiskView>(parent, view =>
        {
            view.gamePersonage = Child<SweetLifePersonage>(view, "pirate");
            var rounds = TwoRounds(view);
            Set(view, "_thimbleItemsList", Enumerable.Range(0, 5).Select(i =>
            {
                var marker = Child<IslandMarkerItem>(rounds[0], "marker" + i);
                Set(marker, "_personageShowDuration", 1.5f);
                return (ThimbleItem)marker;
            }).ToList());
            Set(view, "_textDisplays", TextRow(view, "display", 5));
            Set(view, "_textDisplayMarkers", Enumerable.Range(0, 5).Select(i => Child<SpriteRenderer>(view, "displayMarker" + i)).ToList());
            Set(view, "_smallestState", new IslandState { position = new Vector2(0, -1), scale = 0.5f });
            Set(view, "_largestState", new IslandState { position = Vector2.zero, scale = 1f });
            Set(view, "_secondRoundItemsList", Enumerable.Range(0, 3).Select(i => (SecondRoundRiskItem)Child<IslandHamItem>(rounds[1], "ham" + i)).ToList());
        });
    }
}

/// <summary>
/// The loader's animation clip: when it has played, its last key calls AnimatorEvent.FinishAnim, as
/// the clip's animation event does.
/// </summary>
public class LoaderAnimation : MonoBehaviour
{
    public float length = 1.5f;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(length);
        GetComponent<AnimatorEvent>().FinishAnim();
    }
}

/// <summary>
/// The big-win window's animation clip: its keys call BigWinWindow.OnWinValueShow when the win
/// value comes in and OnAnimationComplete at its end, as the clip's animation events do.
/// </summary>
public class BigWinAnimation : MonoBehaviour
{
    public float valueShow = 0.5f;
    public float length = 1f;

    IEnumerator Start()
    {
        var window = GetComponent<BigWinWindow>();
        yield return new WaitForSeconds(valueShow);
        window.OnWinValueShow();
        yield return new WaitForSeconds(length - valueShow);
        window.OnAnimationComplete();
    }
}

/// <summary>
/// An animation clip with one event at its end: each time its Animator is enabled, the clip plays
/// for its length and then calls AnimatorEvent.FinishAnim, as the clip's event does.
/// </summary>
public class AnimationClipEvents : MonoBehaviour
{
    public AnimatorEvent events;
    public float length = 1f;
    float _started = -1f;

    void Update()
    {
        if (!GetComponent<Animator>().enabled) { _started = -1f; return; }
        if (_started < 0f) _started = Time.time;
        else if (Time.time - _started >= length) { _started = -1f; events.FinishAnim(); }
    }
}

/// <summary>
/// The pattern test scene's switch: the screen's object is shown once the scene's MathConfigLoader
/// has the config in, as the tester turns it on in the Editor.
/// </summary>
public class ShowWhenMathConfigLoaded : MonoBehaviour
{
    public MathConfigLoader loader;
    public MathGraphView screen;

    void Update()
    {
        if (!loader.isAwaitingForResponce && !screen.gameObject.activeSelf) screen.gameObject.SetActive(true);
    }
}
