/*
 * Carousel variant for level-gated entries: it unlocks each GameLevelView whose required level the
 * user has reached and opens on the page of the last unlocked one before the first locked one.
 */
using System.Linq;
using UnityEngine;

public class GamesLevelView : GamesView {
    protected override void Start() {
        GameView[] games = GetComponentsInChildren<GameLevelView>();
        int current_level_index = -1;

        foreach (GameView item in games) {
            if (GameCore.Instance.User.Level >= item.cost) {
                item.Unlock(null);
            } else if (current_level_index == -1) {
                current_level_index = System.Array.IndexOf(games, item);
            }
        }

        // For costs 1, 5, 10 and level 6, the first locked item has index 2, which read as a
        // 1-based page is the second item; with none locked the page is the last one.
        CurrentPage = current_level_index != -1 ? current_level_index : games.Count();
        LoadGame();
    }
}
