using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Shared sprite loader. Sprites are loaded from Resources once and kept; a sprite with no art
/// file is a blank one with the requested name.
/// </summary>
public class ResourcesManager
{
    private static ResourcesManager _instance;

    private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

    public static ResourcesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ResourcesManager();
            }
            return _instance;
        }
    }

    Sprite GetSprite(string path)
    {
        Sprite sprite;
        if (!_sprites.TryGetValue(path, out sprite))
        {
            sprite = Resources.Load<Sprite>(path) ?? new Sprite();
            sprite.name = path.Substring(path.LastIndexOf('/') + 1);
            _sprites.Add(path, sprite);
        }
        return sprite;
    }

    /// <summary>
    /// The lobby icon of a game.
    /// </summary>
    public Sprite GetIcon(Scenes game)
    {
        return GetSprite(Paths.BASE_ART + game);
    }

    /// <summary>
    /// A sprite by its art file path; the callback gets it at once.
    /// </summary>
    public void GetSingleSprite(string url, Action<Sprite> done)
    {
        done(GetSprite(Path.ChangeExtension(url, null)));
    }

    /// <summary>
    /// A game's own cards of one suit (RiskGames/&lt;game&gt;/&lt;suit&gt;/&lt;file&gt;), named after their files.
    /// </summary>
    public void GetCardByGame(CardType type, string game, Action<List<Sprite>> done, string[] files)
    {
        var cards = new List<Sprite>();
        foreach (var file in files)
            cards.Add(GetSprite(Paths.RISK_ART + game + "/" + type + "/" + Path.ChangeExtension(file, null)));
        done(cards);
    }

    /// <summary>
    /// The shared cards 2..10 and A of one suit, named "2".."10", "A".
    /// </summary>
    public List<Sprite> GetBaseCardByType(CardType type)
    {
        var cards = new List<Sprite>();
        foreach (var file in Paths.RISK_CARD_BASE)
            cards.Add(GetSprite(Paths.RISK_ART + type + "/" + Path.ChangeExtension(file, null)));
        return cards;
    }
}
