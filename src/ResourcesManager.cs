using System.Collections.Generic;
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
}
