/*
 * Deals up to three 4x4 Fast60 cards with no number repeated within or across cards. Column i of
 * every card draws from its own band i*15+1 to (i+1)*15, giving 1-15, 16-30, 31-45 and 46-60, and
 * each drawn number is removed from its band.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardFast60Factory
{
    public static CardFast60[] GenerateCardsNOrepitedNumbers(int ncards)
    {

        int i, j;

        int nCardsForBuild = ncards;
        // The cap keeps draws inside a band: three cards use 12 of its 15 numbers.
        if (nCardsForBuild > 3)
        {
            nCardsForBuild = 3;
        }

        int[] cardsArray = new int[16 * nCardsForBuild];
        for (int c = 0; c < 4; ++c)
        {
            for (int n = 0; n < (4 * nCardsForBuild); ++n)
            {
                cardsArray[n * 4 + c] = -1;
            }
        }


        List<List<int>> randomArray = new List<List<int>>();
        for (i = 0; i < 4; i++)
        {

            List<int> list = new List<int>();
            for (j = i * 15 + 1; j <= ((i + 1) * 15); j++)
            {
                list.Add(j);
            }
            randomArray.Add(list);

        }

        for (i = 0; i < 4; i++)
        {

            List<int> list = randomArray[i];
            for (j = 0; j < (4 * nCardsForBuild); j++)
            {

                int n = list[Random.Range(0, list.Count)];
                list.Remove(n);
                cardsArray[j * 4 + i] = n;
            }
        }

        CardFast60[] retCards = new CardFast60[nCardsForBuild];
        for (i = 0; i < nCardsForBuild; i++)
        {
            int[] c = new int[16];
            for (j = 0; j < 4; ++j)
            {
                for (int n = 0; n < 4; ++n)
                {

                    // Transposes the row-by-row work array into column-major cards, e.g. card 1,
                    // column 2, row 3 copies cardsArray[30] into c[11].
                    c[j * 4 + n] = cardsArray[i * 4 * 4 + n * 4 + j];

                }
            }
            retCards[i] = new CardFast60(c);
        }

        return retCards;
    }

}
