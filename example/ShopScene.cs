// The shop parts of the scenes: the deal rows of the currency panels, the tickets panel's free deal, the limited-time
// deal's contents, the objectives list (loaded when its panel has moved in) and the main menu's free-tickets button.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Fills the panels Economic made: three deal rows each for coins and tickets and two each for
    /// energy and keys, the tickets panel's hidden free deal with its reward field and button, the
    /// limited-time deal's texts, and the objectives list, which loads its objectives when the
    /// panel's move-in ends.
    /// </summary>
    static void Shop(EconomicGUI economic)
    {
        EconomicGUI.CurrenciesGUI currencies = economic.m_CurrenciesGUI;
        Deals(currencies.panelCoins, CurrencyType.Coins, 3);
        Deals(currencies.panelTickets, CurrencyType.Tickets, 3);
        Deals(currencies.panelEnergy, CurrencyType.Energy, 2);
        Deals(currencies.panelKeys, CurrencyType.Keys, 2);
        currencies.panelTicketsFreeDeal = Build.Obj("panelTicketsFreeDeal", currencies.panelTickets.transform, false);
        In(currencies.panelTicketsFreeDeal.transform, currencies, "panelTicketsFreeDealReward");
        currencies.panelTicketsFreeDealButton = Build.Add<Button>("panelTicketsFreeDealButton", currencies.panelTicketsFreeDeal.transform);
        In(economic.m_LimitedTimeDealGUI.panel.transform, economic.m_LimitedTimeDealGUI, "titleText", "percentOffText", "valueText",
            "priceText", "coinsText", "ticketsText", "energyText", "keysText", "time2ExpireText");
        EconomicGUI.ObjectivesGUI objectives = economic.m_ObjectivesGUI;
        objectives.popupContent = Build.Add<ObjectiveContent>("popupContent", objectives.panel.transform);
        objectives.panel_anim.m_OnMoveInEnded.AddListener(objectives.popupContent.AddObjectives2Show);
        // The objective prefab holds active coins and ticket objects with one text each and a
        // hidden doneImage, which is made as a Selectable and stored as its object.
        GameObject prefab = Build.Prefab("Objective");
        ObjectiveGUI objective = prefab.AddComponent<ObjectiveGUI>();
        objective.coinsGameObject = Build.Obj("coinsGameObject", prefab.transform);
        objective.ticketGameObject = Build.Obj("ticketGameObject", prefab.transform);
        In(objective.coinsGameObject.transform, objective, "coinsText");
        In(objective.ticketGameObject.transform, objective, "ticketsText");
        objective.doneImage = Build.Add<Selectable>("doneImage", prefab.transform, false).gameObject;
        objectives.popupContent.objectivePrefab = prefab;
    }

    /// <summary>
    /// Each deal gets its currency and its index, so the coins panel's deals are numbered 0, 1 and
    /// 2. Each also gets a hidden m_OneTime child holding its two one-time price fields.
    /// </summary>
    static void Deals(GameObject panel, CurrencyType type, int count)
    {
        DealUI[] deals = Build.Many<DealUI>("deal", count, panel.transform);
        for (int i = 0; i < count; i++)
        {
            deals[i].m_CurrencyType = type;
            deals[i].m_Deal = i;
            deals[i].m_OneTime = Build.Obj("m_OneTime", deals[i].transform, false);
            In(deals[i].m_OneTime.transform, deals[i], "m_OneTimePrice", "m_OneTimeDealPrice");
        }
    }

    // Moved out when tapped: hidden until the next ad can show.
    static GameObject FreeTicketsButton(Transform parent)
    {
        // Panel creates the object hidden and registers no callbacks; the added listener hides it
        // after a move-out, and the Button sits on the same object as the GAui, which is what is
        // returned.
        GAui anim = Build.Panel("m_FreeTicketsButton", parent, null, null);
        anim.m_OnMoveOutEnded.AddListener(() => anim.gameObject.SetActive(false));
        return anim.gameObject.AddComponent<Button>().gameObject;
    }
}
