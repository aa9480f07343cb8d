/*
 * Fills in one drawn-ball display for the current bingo variant. SetNumber writes the number and
 * stores the position. It lights one background from BgColours and, for the 75-ball and 60-ball
 * variants, adds the column letter.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

public class BingoBall : MonoBehaviour
{

    public GameObject[] BgColours;
    public Text LetterText;
    public Text NumberText;
    public int position;

    public void SetNumber(int number, BingoType bingoType, int _position)
    {
        // The letter is cleared first, so only the 75 and 60 variants show one.
        LetterText.text = "";
        if (bingoType == BingoType.Bingo90)
        {
            LetterText.text = "";
            for (int i = 0; i < BgColours.Length; i++)
            {
                // The background is chosen by the tens digit. For example, 47 gives 4, so only
                // BgColours[4] stays active.
                BgColours[i].SetActive((number / 10) == i);
            }


        }
        else if (bingoType == BingoType.Bingo75 || bingoType == BingoType.BingoFast60)
        {
            for (int i = 0; i < BgColours.Length; i++)
            {
                BgColours[i].SetActive(false);
            }
            // Numbers fall into 15-wide columns. For example, 16 gives (16-1)/15 = 1, which is "I"
            // with BgColours[6]. Numbers above 75 reach the default case, which leaves every
            // background off and no letter. BgColours needs at least ten entries.
            switch ((number - 1) / 15)
            {
                case 0:
                    LetterText.text = "B";
                    BgColours[1].SetActive(true);
                    break;
                case 1:
                    LetterText.text = "I";
                    BgColours[6].SetActive(true);
                    break;
                case 2:
                    LetterText.text = "N";
                    BgColours[4].SetActive(true);
                    break;
                case 3:
                    LetterText.text = "G";
                    BgColours[9].SetActive(true);
                    break;
                case 4:
                    LetterText.text = "O";
                    BgColours[2].SetActive(true);
                    break;
                default:
                    break;
            }
        }
        NumberText.text = number.ToString();
        position = _position;
    }
}
