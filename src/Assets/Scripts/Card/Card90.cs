/*
 * Represents a 90-ball bingo ticket as 27 cells stored column by column, so a cell's index is
 * column * 3 + row, over 9 columns and 3 rows. A constructor fills the cells from a given array,
 * from the fixed tutorial table, or at random. In every case zero marks a disabled cell. The Check
 * methods test non-disabled numbers against the called balls, while the Cells2Call methods count
 * non-disabled cells that isDaub does not mark.
 */
using UnityEngine;
using System.Collections.Generic;

public class Card90 : Card
{

    /// <summary>
    /// Fixed tutorial layout in the same column-major order, and each zero becomes a disabled cell.
    /// Entries 0 to 2 are column 0, so its row 0 is disabled and rows 1 and 2 hold 5 and 7.
    /// </summary>
    private int[] CardTutorial =  {   0,   5,   7,  11,  16,
                                    0,  21,   0,  23,   0,
                                    0,  36,   0,  41,  48,
                                    55,  51,  50,   0,  65,
                                    0,  72,   0,   0,  83,
                                    0,   0 };

    /// <summary>
    /// Reads the first 27 entries in the column * 3 + row layout. A zero disables that cell, and
    /// any other value is stored in numbers.
    /// </summary>
    public Card90(int[] cardNumbers) : base(27)
    {
        for (var c = 0; c < 27; c++)
        {

            if (cardNumbers[c] == 0)
            {
                disableCell(c);
            }
            else
            {
                numbers[c] = cardNumbers[c];
            }
        }
    }
    public Card90(bool IsTutorial) : base(27)
    {
        List<int> aux = new List<int>();
        List<int> auxdis = new List<int>();

        if (IsTutorial)
        {


            for (int i = 0; i < 27; i++)
            {
                if (CardTutorial[i] == 0)
                {
                    auxdis.Add(i);
                    disableCell(i);
                }
                else
                {

                    aux.Add(CardTutorial[i]);
                    numbers[i] = CardTutorial[i];
                }
            }
        }
        else
        {
            //For disable 4 cells per row
            var countRow = new int[] { 3, 3, 3, 3, 3, 3, 3, 3, 3 };
            for (var i = 0; i < 3; i++)
            {
                for (var j = 0; j < 4; j++)
                {
                    // Picks a random column for row i. The retry skips cells already disabled and
                    // columns with only one enabled cell left, so every column keeps at least one
                    // number and each row keeps five.
                    var col = Random.Range(0, 9);
                    var cellToDis = col * 3 + i;
                    while (auxdis.Contains(cellToDis) || countRow[col] <= 1)
                    {
                        col = Random.Range(0, 9);
                        cellToDis = col * 3 + i;
                    }
                    countRow[col]--;
                    auxdis.Add(cellToDis);
                    disableCell(cellToDis);
                }
            }
            //For dealing numbers
            for (var i = 0; i < 9; i++)
            {
                // Column i draws from 10i to 10i+9, but column 0 starts at 1 and column 8 reaches
                // 90, because the int overload of Random.Range excludes its upper bound. For i = 8
                // that gives Range(80, 91).
                var unit = 0;
                if (i == 0) unit = 1;
                var ten = 0;
                if (i == 8) ten = 1;

                for (var j = 0; j < 3; j++)
                {
                    var cell = i * 3 + j;
                    if (!isDisabled[cell])
                    {
                        var rand = Random.Range(10 * i + unit, 10 * (i + 1) + ten);
                        // Redraws until the number is not already on this card.
                        while (aux.Contains(rand))
                        {
                            rand = Random.Range(10 * i + unit, 10 * (i + 1) + ten);
                        }
                        aux.Add(rand);
                        numbers[cell] = rand;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns true at the first row whose every non-disabled number is among the called balls.
    /// </summary>
    override public bool CheckForLine(IList<int> BallsCalled)
    {
        bool line = false;
        //Rows

        for (var j = 0; j < 3; j++)
        {
            line = true;
            for (var i = 0; i < 9; i++)
            {
                var number = numbers[i * 3 + j];
                if (!isDisabled[i * 3 + j] && !BallsCalled.Contains(number))
                {
                    line = false;
                }
            }
            if (line)
            {
                return line;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same row test as CheckForLine, but counts complete rows and needs two of the three.
    /// </summary>
    override public bool CheckForDoubleLine(IList<int> BallsCalled)
    {
        int count = 0;
        //Rows

        for (var j = 0; j < 3; j++)
        {
            var line = true;
            for (var i = 0; i < 9; i++)
            {
                var number = numbers[i * 3 + j];
                if (!isDisabled[i * 3 + j] && !BallsCalled.Contains(number))
                {
                    line = false;
                }
            }
            if (line)
            {
                count++;
            }
        }

        return count >= 2;
    }

    /// <summary>
    /// Returns false at the first non-disabled cell whose number has not been called.
    /// </summary>
    override public bool CheckForBingo(IList<int> BallsCalled)
    {
        var bingo = true;
        for (var j = 0; j < 3; j++)
        {
            for (var i = 0; i < 9; i++)
            {
                var number = numbers[i * 3 + j];
                if (!isDisabled[i * 3 + j] && !BallsCalled.Contains(number))
                {
                    return false;
                }
            }
        }
        return bingo;
    }

    override public int Cells2CallLine()
    {
        // Starts at 5, the count a randomly built row keeps, and keeps the smallest per-row count
        // of non-disabled cells not marked in isDaub.
        var min = 5;

        //Rows
        for (var j = 0; j < 3; j++)
        {
            var cellsToMark = 0;
            for (var i = 0; i < 9; i++)
            {
                bool daubed = isDaub[i * 3 + j];
                if (!isDisabled[i * 3 + j] && !daubed)
                {
                    cellsToMark++;
                }
            }
            if (cellsToMark < min)
            {
                min = cellsToMark;
            }
        };
        return min;
    }
    override public int Cells2CallDoubleLine()
    {
        var cellsPerRow = new int[] { 0, 0, 0 };
        for (var j = 0; j < 3; j++)
        {
            for (var i = 0; i < 9; i++)
            {
                bool daubed = isDaub[i * 3 + j];
                if (!isDisabled[i * 3 + j] && !daubed)
                {
                    cellsPerRow[j]++;
                }
            }
        }
        // Takes the cheapest pair of rows. With 2, 4 and 1 cells left, the pair sums are 6, 3 and
        // 5, so it returns 3.
        var min = cellsPerRow[0] + cellsPerRow[1];
        if (cellsPerRow[0] + cellsPerRow[2] < min) min = cellsPerRow[0] + cellsPerRow[2];
        if (cellsPerRow[1] + cellsPerRow[2] < min) min = cellsPerRow[1] + cellsPerRow[2];

        return min;
    }

    override public int Cells2CallBingo()
    {
        // Counts every non-disabled cell that isDaub does not mark, across the whole card.
        var sum = 0;
        for (var j = 0; j < 3; j++)
        {
            for (var i = 0; i < 9; i++)
            {
                bool daubed = isDaub[i * 3 + j];
                if (!isDisabled[i * 3 + j] && !daubed)
                {
                    sum++;
                }
            }
        }
        return sum;
    }
}
