/*
 * Shows a single prize amount with an icon for its currency type. Init picks the icon, and
 * SetNumber animates the text from the old value to the new one over 0.3 seconds, tinted with
 * movingColor. The stored number changes immediately, so GetNumber returns the target value even
 * while the animation is still running.
 */
using UnityEngine;

using UnityEngine.UI;

public class PrizesItemGUI : MonoBehaviour
{
    public Text numberText;
    public GameObject xpImage;
    public GameObject coinImage;
    public GameObject ticketImage;
    public GameObject chestImage;
    public GameObject energyImage;
    public GameObject keyImage;
    public Color movingColor;

    private int number;
    private Color defaultCurrenciesColor;

    CurrencyType currencyType;
    

    void Start () {

        // Caches the label's initial color so each animation can restore it when it finishes.
        defaultCurrenciesColor = numberText.color;
    }

    public void Init(CurrencyType _CurrencyType)
    {
        currencyType = _CurrencyType;
        // Exactly one icon ends up active, the one matching the currency. Types without an icon
        // leave all of them hidden.
        xpImage.SetActive(_CurrencyType == CurrencyType.XP);
        coinImage.SetActive(_CurrencyType == CurrencyType.Coins);
        ticketImage.SetActive(_CurrencyType == CurrencyType.Tickets);
        chestImage.SetActive(_CurrencyType == CurrencyType.Chests);
        energyImage.SetActive(_CurrencyType == CurrencyType.Energy);
        keyImage.SetActive(_CurrencyType == CurrencyType.Keys);
        SetNumber(0);
        number = 0;
    }

    public int GetNumber()
    {
        return number;
    }

    public void SetNumber(int _number)
    {
        // Setting the current value again starts no animation.
        if (_number != number)
        {
            StartCoroutine(AnimeCurrency(numberText, number, _number));
            number = _number;
        }
    }

    public void PositionItem(float x, float y)
    {
        Vector3 v3 = transform.localPosition;
        v3.x = x; v3.y = y;
        transform.localPosition = v3;
    }

    private System.Collections.IEnumerator AnimeCurrency(Text currencyText, int from, int to)
    {
        // The coin sound plays only when a Coins amount increases.
        if (from < to)
        {
            if (currencyType == CurrencyType.Coins)
            {
                SoundController.Instance.Play_Coins();
            }
        }

        float aTime = 0.3f;
        currencyText.color = movingColor;
        // t advances by frame time divided by 0.3 s. Going from 0 to 100, the label shows about 50
        // halfway through. The final line sets the exact value, because truncation in the loop can
        // stop short of it.
        for (float t = 0f; t < 1f; t += Time.deltaTime / aTime)
        {
            currencyText.text = ((int)Mathf.Lerp(from, to, t)).ToString();

            yield return null;
        }
        currencyText.text = to.ToString();
        currencyText.color = defaultCurrenciesColor;
    }

}
