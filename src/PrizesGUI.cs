/*
 * Animates a vertical stack of prize counters, one per currency, during a game round. Init creates
 * or reuses an item for each of six currencies, sets it to zero and parks it off-screen at the
 * top. OnDaub reads the round's GameResult, and each currency whose value is non-zero slides into
 * the next free slot the first time its count becomes non-zero. Remove slides every item back up
 * and destroys it. Init must run again before the next round, because it is what resets the slot
 * counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrizesGUI : MonoBehaviour {

    private const int MAX_RANKING_POS = 10;
    /// <summary>
    /// Parks items off-screen: -10 * -47 gives y = 470, the same height at which GetPrizeItem
    /// spawns them.
    /// </summary>
    private const int OUT_RANKING_POS = -10;
    private const float SPACE_BETWEEN_PRIZES = -47f;

    public GameObject prizeItemPrefab;

    /// <summary>
    /// Next free slot index; it rises once per currency the first time that currency shows a
    /// non-zero count.
    /// </summary>
    private int position;

    private Dictionary<CurrencyType, GameObject> prizesItems=new Dictionary<CurrencyType, GameObject>();

    public void Init()
    {
        Debug.Log("PrizesGUI Init");

        InitCurrency(CurrencyType.XP, OUT_RANKING_POS);

        InitCurrency(CurrencyType.Coins, OUT_RANKING_POS);

        InitCurrency(CurrencyType.Tickets, OUT_RANKING_POS);

        InitCurrency(CurrencyType.Chests, OUT_RANKING_POS);

        InitCurrency(CurrencyType.Energy, OUT_RANKING_POS);

        InitCurrency(CurrencyType.Keys, OUT_RANKING_POS);

        position = 0;
    }

    public void OnDaub()
    {
        Debug.Log("PrizesGUI OnDaub");

        GameResult _GameResult = Singleton<RoomController>.Instance.GetGameResult();

        SetNumber(CurrencyType.XP, _GameResult.xp);

        SetNumber(CurrencyType.Coins, _GameResult.coins);

        SetNumber(CurrencyType.Tickets, _GameResult.tickets);

        SetNumber(CurrencyType.Chests, _GameResult.chests);

        SetNumber(CurrencyType.Energy, _GameResult.energy);

        SetNumber(CurrencyType.Keys, _GameResult.keys);


    }

    private void SetNumber(CurrencyType _CurrencyType,int number)
    {
        // Zero values are skipped, so a currency with no prize stays parked.
        if (number == 0)
            return;

        GameObject _PrizeItem = GetPrizeItem(_CurrencyType);
        // A count of 0 means the item still has no slot: with XP and then Coins non-zero, XP moves
        // to y = 0 and Coins to y = -47.
        if (_PrizeItem.GetComponent<PrizesItemGUI>().GetNumber() == 0)
        {
            MoveToPosition(_PrizeItem, position);
            position++;
        }
        
        _PrizeItem.GetComponent<PrizesItemGUI>().SetNumber(number);
    }

    public void Remove()
    {
        Debug.Log("PrizesGUI Remove");

        // Each coroutine runs up to its first yield inside this loop and does not change the
        // dictionary before then, so clearing it afterwards is allowed.
        foreach (CurrencyType _CurrencyType in prizesItems.Keys)
        {
            StartCoroutine(AnimeExitPrizeItemAndDelete(_CurrencyType));
        }
        prizesItems.Clear();
    }

    private void InitCurrency(CurrencyType _CurrencyType,int pos)
    {
        GameObject _GameObj = GetPrizeItem(_CurrencyType);
        _GameObj.GetComponent<PrizesItemGUI>().SetNumber(0);
        MoveToPosition(_GameObj, pos);
    }

    private GameObject GetPrizeItem(CurrencyType currencyType)
    {
        if (prizesItems.ContainsKey(currencyType))
        {
            return prizesItems[currencyType];
        }
        else
        {
            // Spawned at y = 470, above the visible stack, so that its first move slides down from
            // the top.
            GameObject _GameObject = Instantiate(prizeItemPrefab);
            _GameObject.transform.SetParent(gameObject.transform, true);
            RectTransform _Rect = _GameObject.GetComponent<RectTransform>();
            _Rect.localScale = new Vector3(1f, 1f, 1f);
            _Rect.localPosition = new Vector3(0, 470f, 0);

            _GameObject.GetComponent<PrizesItemGUI>().Init(currencyType);

            prizesItems[currencyType] = _GameObject;
            return _GameObject;
        }
    }

    public void MoveToPosition(GameObject rankingItem, int rank)
    {
        StartCoroutine(AnimeElement(rankingItem, rank * SPACE_BETWEEN_PRIZES));
    }

    private IEnumerator AnimeElement(GameObject gameObj, float y_new)
    {
        float aTime = 0.2f;
        float y = gameObj.transform.localPosition.y;
        // Linear interpolation over 0.2 seconds; the last assignment snaps the item to the exact
        // target, because t can stop short of 1.
        for (float t = 0f; t < 1f; t += Time.deltaTime / aTime)
        {
            gameObj.transform.localPosition = new Vector3(0, Mathf.Lerp(y, y_new, t), 0);
            yield return null;
        }
        gameObj.transform.localPosition = new Vector3(0, y_new, 0);

    }

    private IEnumerator AnimeExitPrizeItemAndDelete(CurrencyType currencyType)
    {
        if (prizesItems.ContainsKey(currencyType))
        {
            float aTime = 0.2f;
            GameObject gameObj = prizesItems[currencyType];
            float y_new = 470f;
            float y = gameObj.transform.localPosition.y;
            for (float t = 0f; t < 1f; t += Time.deltaTime / aTime)
            {
                gameObj.transform.localPosition = new Vector3(0, Mathf.Lerp(y, y_new, t), 0);
                yield return null;
            }
            gameObj.transform.localPosition = new Vector3(0, y_new, 0);

            // Remove has usually cleared the dictionary by now, so the entry is removed only if it
            // still points to this same object and not to a newer item created for the same
            // currency.
            if (prizesItems.ContainsKey(currencyType) && prizesItems[currencyType] == gameObj)
            {
                prizesItems.Remove(currencyType);
            }

            Destroy(gameObj);
        }
    }

}
