using PlayFab;
using PlayFab.MultiplayerModels;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RankingGUI : MonoBehaviour, IRoomReceiver
{
    private const int MAX_RANKING_POS = 10;

    private const int OUT_RANKING_POS = 15;

    private const int MAX_VALUE_TO_SHOW = 9;

    private const float SPACE_BETWEEN_PLAYERS = -39;

    public GameObject rankingItemPrefab;

    private Dictionary<string, GameObject> rankingItems = new Dictionary<string, GameObject>();

    public int posForNewPlayer;

    public void OnRoomProperties(RoomProperties _RoomProperties)
    {
    }

    public void OnGameState(GameState gameState, string playerId)
    {
        if (gameState == GameState.EndGame)
        {
            foreach (string k in rankingItems.Keys)
            {
                StartCoroutine(AnimeExitRankinItemAndDelete(k));
            }

            rankingItems.Clear();
            posForNewPlayer = 0;
        }
    }

    public void OnBallCallOut(IList<int> numbers)
    {
    }

    public void OnUpdateAllCards()
    {
    }

    public void OnUpdateCard(int numcard)
    {
    }

    public void OnGameInfo(CurrentGameInfo m_CurrentGameInfo)
    {
    }

    public void OnGameChatMessage(ChatMessage msg, string senderId)
    {
        if (this == null)
        {
            return;
        }

        switch (msg.type)
        {
            case ChatMessageType.UserEnterRoom:
                if (msg.user != null && msg.user.Length > 0)
                {
                    GameObject o = GetRankingItem(msg.user);
                    o.GetComponent<RankingItemGUI>().SetNumber("");
                    MoveToPosition(o, posForNewPlayer);
                    posForNewPlayer++;
                }

                break;

            case ChatMessageType.UserLeaveRoom:
                StartCoroutine(AnimeExitRankinItemAndDelete(msg.user));
                break;
        }
    }

    public void OnRanking(Dictionary<string, int> ranking)
    {
        if (this == null)
        {
            return;
        }

        int i = 0;
        for (int v = 0; v <= MAX_VALUE_TO_SHOW; v++)
        {
            List<string> namesWithValue = GetPlayersWithNumber(ranking, v);
            foreach (string name in namesWithValue)
            {
                GameObject o = GetRankingItem(name);
                o.GetComponent<RankingItemGUI>().SetNumber(v.ToString());
                MoveToPosition(o, i);
                if (i < 9)
                {
                    i++;
                }
                else
                {
                    i = OUT_RANKING_POS;
                }
            }
        }

        posForNewPlayer = i;
        List<string> namesAboveMax = GetPlayersBiggerThanNumber(ranking, MAX_VALUE_TO_SHOW);
        foreach (string name in namesAboveMax)
        {
            GameObject o = GetRankingItem(name);
            o.GetComponent<RankingItemGUI>().SetNumber("");
            MoveToPosition(o, OUT_RANKING_POS);
        }

        foreach (string name in rankingItems.Keys)
        {
            if (!ranking.ContainsKey(name))
            {
                MoveToPosition(rankingItems[name], OUT_RANKING_POS);
            }
        }
    }

    public List<string> GetPlayersWithNumber(Dictionary<string, int> ranking, int number)
    {
        List<string> res = new List<string>();
        foreach (string p in ranking.Keys)
        {
            if (ranking[p] == number)
            {
                if (p.Equals(PlayerController.Instance.GetPlayerId()))
                {
                    res.Insert(0, p);
                }
                else
                {
                    res.Add(p);
                }
            }
        }

        return res;
    }

    public List<string> GetPlayersBiggerThanNumber(Dictionary<string, int> ranking, int number)
    {
        List<string> res = new List<string>();
        foreach (string p in ranking.Keys)
        {
            if (ranking[p] > number)
            {
                res.Add(p);
            }
        }

        return res;
    }

    public GameObject GetRankingItem(string playerId)
    {
        if (rankingItems.ContainsKey(playerId))
        {
            return rankingItems[playerId];
        }

        GameObject o = Object.Instantiate(rankingItemPrefab);
        o.transform.SetParent(base.gameObject.transform, worldPositionStays: true);
        RectTransform transform = o.GetComponent<RectTransform>();
        transform.localScale = new Vector3(1f, 1f, 1f);
        transform.localPosition = new Vector3(0, -585, 0);
        o.GetComponent<RankingItemGUI>().Init(playerId);
        rankingItems[playerId] = o;
        return o;
    }

    public void MoveToPosition(GameObject rankingItem, int rank)
    {
        StartCoroutine(AnimeElement(rankingItem, rank * SPACE_BETWEEN_PLAYERS));
    }

    private IEnumerator AnimeElement(GameObject gameObj, float y_new)
    {
        if (gameObj == null)
        {
            yield break;
        }

        float aTime = 0.2f;
        float y = gameObj.transform.localPosition.y;
        float t = 0f;
        while (t < 1f)
        {
            if (gameObj)
            {
                gameObj.transform.localPosition = new Vector3(0f, Mathf.Lerp(y, y_new, t), 0f);
            }

            yield return null;
            t += Time.deltaTime / aTime;
        }

        if (gameObj)
        {
            gameObj.transform.localPosition = new Vector3(0f, y_new, 0f);
        }

        yield break;
    }

    private IEnumerator AnimeExitRankinItemAndDelete(string playerId)
    {
        if (playerId != null && rankingItems.ContainsKey(playerId))
        {
            float aTime = 0.2f;

            GameObject gameObj = rankingItems[playerId];
            float y_new = -585;
            float y = gameObj.transform.localPosition.y;
            float t = 0f;
            while (t < 1f)
            {
                if (gameObj)
                {
                    gameObj.transform.localPosition = new Vector3(0f, Mathf.Lerp(y, y_new, t), 0f);
                }

                yield return null;
                t += Time.deltaTime / aTime;
            }

            if (gameObj)
            {
                gameObj.transform.localPosition = new Vector3(0f, y_new, 0f);
            }

            if (rankingItems.ContainsKey(playerId))
            {
                rankingItems.Remove(playerId);
            }

            if (gameObj)
            {
                Destroy(gameObj);
            }
        }
    }
}
