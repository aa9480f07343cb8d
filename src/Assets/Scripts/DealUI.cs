/*
 * On Start, fills a shop deal panel once from the economy deal chosen by currency type and index.
 * Each field is written only if its Text or GameObject reference is assigned. For a one-time deal
 * the player has not used, it shows the one-time button and both prices instead of the regular
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class DealUI : MonoBehaviour
{
    public CurrencyType m_CurrencyType;
    public int          m_Deal;

    public Text         m_Number;
    public Text         m_Free;
    public Text         m_Total;
    public Text         m_Price;
    public Text         m_Coins;

    public GameObject   m_Best;
    public GameObject   m_Popular;
    public GameObject   m_OneTime;

    public Text         m_OneTimePrice;
    public Text         m_OneTimeDealPrice;

    public GameObject   m_OneTimeButton;
    public GameObject   m_DealButton;


    void Start()
    {
        Deal deal = GetDeal();

        if (m_Number != null)
        {
            m_Number.text = deal.number.ToString();
        }

        if (m_Free != null)
        {
            m_Free.text = deal.free;
        }

        if (m_Total != null)
        {
            m_Total.text = deal.total.ToString();
        }

        if (m_Price != null)
        {
            m_Price.text = deal.price;
        }

        if (m_Coins != null)
        {
            m_Coins.text = deal.coins.ToString();
        }

        if (m_Best != null)
        {
            m_Best.SetActive(deal.best);
        }

        if (m_Popular != null)
        {
            m_Popular.SetActive(deal.popular);
        }

        if (m_OneTime != null)
        {
            // The one-time view applies only while the player's oneTimeDeal flag is false. Once
            // that flag is set, the regular deal button shows again.
            bool onetime = deal.onetime && !PlayerController.Instance.Player.oneTimeDeal;
            m_OneTime.SetActive(onetime);
            m_DealButton.SetActive(!onetime);
            m_OneTimeButton.SetActive(onetime);

            if (m_OneTimePrice != null)
            {
                // The regular price is shown here next to onetimeprice, so the one-time panel
                // displays both.
                m_OneTimePrice.text = deal.price;
            }

            if (m_OneTimeDealPrice != null)
            {
                m_OneTimeDealPrice.text = deal.onetimeprice;
            }

        }
    }

    /// <summary>
    /// Indexes the deal list that matches m_CurrencyType with m_Deal, so m_Deal must lie within
    /// that list's bounds.
    /// </summary>
    private Deal GetDeal()
    {
        switch (m_CurrencyType)
        {
            case CurrencyType.Coins:
                return InfoController.Instance.EconomyInfo.coinDeals[m_Deal];
            case CurrencyType.Tickets:
                return InfoController.Instance.EconomyInfo.ticketDeals[m_Deal];
            case CurrencyType.Energy:
                return InfoController.Instance.EconomyInfo.energyDeals[m_Deal];
            case CurrencyType.Keys:
                return InfoController.Instance.EconomyInfo.keyDeals[m_Deal];
        }
        return null;
    }
}
