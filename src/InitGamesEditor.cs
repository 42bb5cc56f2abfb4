using System;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

public class InitGamesEditor : MonoBehaviour
{
    public List<GameEditor> games = new List<GameEditor>();
    private ConfigPosition configLandscape = new ConfigPosition(new Vector3(-2.5f, 0.5f, 0), 3, 1, 2.5f, 2f, Vector3.one);
    private ConfigPosition configPortrait = new ConfigPosition(new Vector3(-0.8f, 0.58f, 0), 2, 2, 1.6f, 1.82f, new Vector3(0.8f, 0.8f, 1));

    [ContextMenu("Initialization Cost Game")]
    public void InitCostGames()
    {
        GameObject moneyGame = Resources.Load<GameObject>("Prefabs/GameMoney");
        CreateGame(moneyGame, configLandscape, "Landscape_Lobby");
        CreateGame(moneyGame, configPortrait, "Portrait_Lobby");
    }

    [ContextMenu("Initialization Level Game")]
    public void InitLevelGames()
    {
        GameObject levelgame = Resources.Load<GameObject>("Prefabs/GameLevel");
        CreateGame(levelgame, configLandscape, "Landscape_Lobby");
        CreateGame(levelgame, configPortrait, "Portrait_Lobby");
    }

    private void CreateGame(GameObject game, ConfigPosition config, string mainParent)
    {
        for (int i = 0; i < games.Count; i++)
        {
            int page = 1 + i / (config.countLine * config.countInRow);
            Transform parent = GameObject.Find(mainParent + "/ListGames").transform.Find("page" + page);

            GameObject gameInstance = Instantiate(game, parent);
            Vector3 targetPos = GetPosition(i < config.countLine * config.countInRow ? i : i - (page - 1) * (config.countLine * config.countInRow), config);

            gameInstance.transform.localPosition = targetPos;
            gameInstance.transform.localScale = config.scale;

            GameView gameView = gameInstance.GetComponent<GameView>();
            gameView.id = i + 1;
            gameView.cost = games[i].cost;

            if (games[i].open) {
                gameView.Unlock(null);
            }

            gameView.scene = games[i].scene;
            gameView.GetComponent<SpriteRenderer>().sprite = games[i].sprite;
        }
    }

    private Vector3 GetPosition(int index, ConfigPosition config)
    {
        return GetPositionOnIndex(index, config.StartPosition.x, config.StartPosition.y, config.countLine, config.stepLine, config.stepRow);
    }

    public Vector3 GetPositionOnIndex(int index, float _startPosX, float _startPosY, int _countGamesInLine, float _stepLine, float _stepRow)
    {
        float posY = _startPosY - (index / _countGamesInLine) * _stepRow;
        float posX = _startPosX + (index % _countGamesInLine) * _stepLine;

        return new Vector3(posX, posY, 0);
    }
}

[Serializable]
public class GameEditor{
    public Scenes scene;
    public int cost;
    public bool open;
    public Sprite sprite;
}

[Serializable]
public class ConfigPosition{
    public Vector3 StartPosition;
    public int countLine;
    public int countInRow;
    public float stepLine;
    public float stepRow;
    public Vector3 scale;

    public ConfigPosition(Vector3 _startPosition, int _countLine, int _countInRow, float _stepLine, float _stepRow, Vector3 _scale){
        StartPosition = _startPosition;
        countLine = _countLine;
        countInRow = _countInRow;
        stepLine = _stepLine;
        stepRow = _stepRow;
        scale = _scale;
    }
}
