/*
 * Builds ncards tickets that share no number. All tickets start as one grid of 3 * ncards rows by
 * 9 columns, indexed row * 9 + column, where -1 means the cell awaits a number and 0 means it is
 * disabled. Every row gets exactly four disabled cells, and each column is then dealt from its own
 * shrinking pool. Each three-row slice is finally copied into Card90's column * 3 + row layout.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class Card90Factory
{
    public static Card90[] GenerateCardsNOrepitedNumbers(int ncards)
    {
        int[] disabled = new int[27 * ncards];
        //Put -1 in every cell
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 3 * ncards; j++)
            {
                disabled[j * 9 + i] = -1;
            }

        }

        List<List<int>> lists = new List<List<int>>();
        for (int i = 0; i < 9; i++)
        {
            List<int> lint = new List<int>();
            // Column pools are 1 to 9, then i*10 to i*10+9, and 80 to 90 for the last column.
            if (i != 0)
            {
                lint.Add(i * 10);
            }
            for (int j = (i * 10) + 1; j < (i + 1) * 10; j++)
            {
                lint.Add(j);
            }
            if (i == 8)
            {
                lint.Add(90);
            }
            lists.Add(lint);
        }

        //Disable rows
        int[] rows = new int[3 * ncards];

        if (ncards >= 4)
        {
            // Sets the minimum disabled cells per column from the pool sizes. For ncards = 6,
            // column 0 gets 3 + 6 = 9 of its 18 cells, leaving 9 for its 9 numbers.
            IList<int> countRow = new List<int>() { 3, 2, 2, 2, 2, 2, 2, 2, 1 };

            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < countRow[i] + 3 * (ncards - 4); j++)
                {

                    var rand = Random.Range(0, 3 * ncards);
                    // Retries any row that already has four disabled cells, any cell already
                    // disabled, and any row above the integer average count, which spreads
                    // disabled cells evenly.
                    while (rows[rand] == 4 || disabled[rand * 9 + i] == 0 || rows[rand] > rows.Sum() / rows.Length)
                    {
                        rand = Random.Range(0, 3 * ncards);
                    }
                    disabled[rand * 9 + i] = 0;
                    rows[rand]++;
                }
            }
        }



        for (int i = 0; i < 3 * ncards; i++)
        {
            // Fills each row up to exactly four disabled cells.
            while (rows[i] != 4)
            {

                var rand = Random.Range(0, 9);
                while (disabled[i * 9 + rand] == 0)
                {
                    rand = Random.Range(0, 9);
                }
                disabled[i * 9 + rand] = 0;
                rows[i] ++;
            }
        }

        //Deal numbers
        for (int i = 0; i < 9; i++)
        {

            List<int> list = lists[i];

            for (int j = 0; j < 3 * ncards; j++)
            {
                if (disabled[j * 9 + i] == -1)
                {
                    var number = list[Random.Range(0, list.Count)];
                    // Removing the drawn number keeps it off every later ticket.
                    list.Remove(number);
                    disabled[j * 9 + i] = number;
                }
            }
        }

        //write cards the way we need
        Card90[] ret = new Card90[ncards];
        for (int i = 0; i < ncards; i++)
        {
            int[] card = new int[27];
            for (var j = 0; j < 9; j++)
            {
                for (var h = 0; h < 3; h++)
                {
                    // Ticket i takes rows 3i to 3i+2. For i = 1, column 2 and row 1, index 27 + 9
                    // + 2 = 38 goes into card[7].
                    card[j * 3 + h] = disabled[i * 9 * 3 + h * 9 + j];
                }
            }
            ret[i] = new Card90(card);
        }





        return ret;
    }

}
