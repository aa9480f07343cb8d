/*
 * Deals up to three 75-ball cards with no number repeated between them. Each 15-number range is
 * drawn without replacement into a scratch array, which is then regrouped into the layout Card75
 * expects.
 */
using UnityEngine;
using System.Collections.Generic;

public class Card75Factory
{
    public static Card75[] GenerateCardsNOrepitedNumbers(int ncards)
    {
        var ncardAux = ncards;
        // Each range holds 15 numbers and each card takes 5 of them, so three cards use them all.
        if (ncardAux > 3)
        {
            ncardAux = 3;
        }
        int[] aux = new int[25 * ncardAux];


        for (var j = 0; j < 5; j++)
        {
            for (var i = 0; i < 5 * ncardAux; i++)
            {
                aux[i * 5 + j] = -1;
            }
        }

        List<List<int>> lists = new List<List<int>>();
        for (var i = 0; i < 5; i++)
        {
            var list = new List<int>();
            for (var j = i * 15 + 1; j <= (i + 1) * 15; j++)
            {
                list.Add(j);
            }

            lists.Add(list);
        }

        for (var j = 0; j < 5; j++)
        {
            var list = lists[j];
            for (var i = 0; i < 5 * ncardAux; i++)
            {

                // Random.Range excludes its upper bound, so the index always falls inside the
                // list.
                var number = list[Random.Range(0, list.Count)];
                list.Remove(number);
                aux[i * 5 + j] = number;

            }

        }
        Card75[] ret = new Card75[ncardAux];
        for (var i = 0; i < ncardAux; i++)
        {
            int[] card = new int[25];
            //Writing the way we need
            for (int j = 0; j < 5; j++)
            {
                for (int h = 0; h < 5; h++)
                {
                    // Regroups card i's cells so that indexes j*5 to j*5+4 all come from range j.
                    card[j * 5 + h] = aux[i * 5 * 5 + h * 5 + j];
                }
            }
            ret[i] = new Card75(card);

        }
        return ret;
    }
}
