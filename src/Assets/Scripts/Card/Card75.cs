/*
 * Builds a 75-ball bingo card of 25 cells, filled from a given array, from the fixed tutorial set
 * or from random draws, and judges it against win patterns. The Check methods test called balls,
 * and the Cells2Call methods count cells not yet daubed. Both treat a disabled cell as already
 * met. Thirteen single patterns are used: five rows (each run of five consecutive indexes), five
 * columns, the four corners and the two diagonals. Cell 12, the centre, is skipped by every check,
 * so no pattern ever waits on it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Card75 : Card
{
    /// <summary>
    /// Fixed numbers for the tutorial constructor, in the same index order as numbers. The entry at
    /// index 12 falls on the centre cell, which is disabled anyway.
    /// </summary>
    private int[] CardTutorial = { 11, 5, 7, 6, 3, 21, 16, 23, 17, 20, 42, 41, 0, 36, 31, 55, 51, 50, 57, 48, 70, 65, 66, 67, 72 };

    /// <summary>
    /// Copies the first 25 values unchanged, so the caller decides the layout; an array shorter
    /// than 25 throws IndexOutOfRangeException. Card75Factory passes arrays in which indexes g*5 to
    /// g*5+4 share one 15-number range.
    /// </summary>
    public Card75(int[] cardNumbers) : base(25)
    {
        for (var c = 0; c < 25; c++)
        {
            numbers[c] = cardNumbers[c];
        }
        // Index 12 is row 2, column 2, the centre cell, which the line, double-line and bingo
        // checks skip as well.
        disableCell(12);
    }
    /// <summary>
    /// Takes its numbers from CardTutorial when the flag is set. Otherwise it draws five distinct
    /// numbers for each group of five indexes, with group a taking values from 1+15a to 15(a+1).
    /// </summary>
    public Card75(bool IsTurorial) : base(25)

    {

        IList<int> aux = new List<int>();
        if (IsTurorial)
        {
            for (int i = 0; i < 25; i++)
            {
                aux.Add(CardTutorial[i]);
                numbers[i] = CardTutorial[i];
            }
        }
        else
        {
            for (var a = 0; a < 5; a++)
            {
                for (var n = 0; n < 5; n++)
                {
                    // Unity's integer Random.Range excludes its upper bound, so for a = 0 this
                    // yields 1 to 15, and for a = 4 it yields 61 to 75.
                    var rand = Random.Range(1 + 15 * a, 1 + 15 * (a + 1));
                    // Redraws until the value is new. The groups' ranges never overlap, so only
                    // values of the current group can collide, and with 15 values for 5 slots
                    // there are always unused values left.
                    while (aux.Contains(rand))
                    {
                        rand = Random.Range(1 + 15 * a, 1 + 15 * (a + 1));
                    }
                    aux.Add(rand);
                    numbers[a * 5 + n] = rand;
                }
            }
        }
        disableCell(12);
    }
    /// <summary>
    /// Returns true as soon as any row or column has every non-centre cell called or disabled. If
    /// none does, the corners and the two diagonals are each tested, and meeting any of them also
    /// gives true.
    /// </summary>
    override public bool CheckForLine(IList<int> BallsCalled)
    {
        bool line = false;
        //Rows
        for (var i = 0; i < 5; i++)
        {
            line = true;
            for (var j = 0; j < 5 && line; j++)
            {
                // The centre is skipped here and cell 12 is left out of both diagonal patterns, so
                // a line never depends on it.
                if ((i == 2 && j == 2))
                {
                    continue;
                }
                var number = numbers[i * 5 + j];
                if (!isDisabled[i * 5 + j] && !BallsCalled.Contains(number))
                {
                    line = false;
                }
            }
            if (line)
            {
                return line;
            }
        }
        //file
        for (var j = 0; j < 5 && !line; j++)
        {
            line = true;
            for (var i = 0; i < 5 && line; i++)
            {
                if ((i == 2 && j == 2))
                {
                    continue;
                }
                // Here j is the column and i the row, so the index walks down one column in steps
                // of 5.
                var number = numbers[j + i * 5];
                if (!isDisabled[j + i * 5] && !BallsCalled.Contains(number))
                {
                    line = false;
                }
            }
            if (line)
            {
                return line;
            }
        }
        //Corners
        if (((isDisabled[0] || BallsCalled.Contains(numbers[0]))
            && (isDisabled[4] || BallsCalled.Contains(numbers[4]))
            && (isDisabled[20] || BallsCalled.Contains(numbers[20]))
            && (isDisabled[24] || BallsCalled.Contains(numbers[24]))))
        {
            // Corners pattern: cells 0, 4, 20 and 24 together count as a line.
            line = true;
        }
        //Diagonal1
        if (((isDisabled[0] || BallsCalled.Contains(numbers[0]))
            && (isDisabled[6] || BallsCalled.Contains(numbers[6]))
            && (isDisabled[18] || BallsCalled.Contains(numbers[18]))
            && (isDisabled[24] || BallsCalled.Contains(numbers[24]))))
        {
            // Cells 0, 6, 18 and 24 form the top-left to bottom-right diagonal without the centre.
            line = true;
        }
        //Diagonal2
        if (((isDisabled[4] || BallsCalled.Contains(numbers[4]))
            && (isDisabled[8] || BallsCalled.Contains(numbers[8]))
            && (isDisabled[16] || BallsCalled.Contains(numbers[16]))
            && (isDisabled[20] || BallsCalled.Contains(numbers[20]))))
        {
            // Cells 4, 8, 16 and 20 form the other diagonal without the centre.
            line = true;
        }
        return line;
    }

    /// <summary>
    /// Counts every complete pattern among the same 13 used by CheckForLine and wins at two or
    /// more. Patterns may share cells. For example, if rows 0 and 4 are complete, the corners
    /// pattern is complete too, so count reaches 3.
    /// </summary>
    override public bool CheckForDoubleLine(IList<int> BallsCalled)
    {
        int count = 0;
        //Rows
        for (var i = 0; i < 5; i++)
        {
            var line = true;
            for (var j = 0; j < 5 && line; j++)
            {
                if ((i == 2 && j == 2))
                {
                    continue;
                }
                var number = numbers[i * 5 + j];
                if (!isDisabled[i * 5 + j] && !BallsCalled.Contains(number))
                {
                    line = false;
                }
            }
            if (line)
            {
                count++;
            }
        }
        //file
        for (var i = 0; i < 5; i++)
        {
            var line = true;
            for (var j = 0; j < 5 && line; j++)
            {
                if ((i == 2 && j == 2))
                {
                    continue;
                }
                // In this loop i is the column and j the row, the reverse of the rows loop above.
                var number = numbers[i + j * 5];
                if (!isDisabled[i + j * 5] && !BallsCalled.Contains(number))
                {
                    line = false;
                }
            }
            if (line)
            {
                count++;
            }
        }
        //Corners
        if (((isDisabled[0] || BallsCalled.Contains(numbers[0]))
            && (isDisabled[4] || BallsCalled.Contains(numbers[4]))
            && (isDisabled[20] || BallsCalled.Contains(numbers[20]))
            && (isDisabled[24] || BallsCalled.Contains(numbers[24]))))
        {
            count++;
        }
        //Diagonal1
        if (((isDisabled[0] || BallsCalled.Contains(numbers[0]))
            && (isDisabled[6] || BallsCalled.Contains(numbers[6]))
            && (isDisabled[18] || BallsCalled.Contains(numbers[18]))
            && (isDisabled[24] || BallsCalled.Contains(numbers[24]))))
        {
            count++;
        }
        //Diagonal2
        if (((isDisabled[4] || BallsCalled.Contains(numbers[4]))
            && (isDisabled[8] || BallsCalled.Contains(numbers[8]))
            && (isDisabled[16] || BallsCalled.Contains(numbers[16]))
            && (isDisabled[20] || BallsCalled.Contains(numbers[20]))))
        {
            count++;
        }
        return count >= 2;
    }

    /// <summary>
    /// Wins only when all 24 non-centre cells are called or disabled, returning false at the first
    /// cell that is neither.
    /// </summary>
    override public bool CheckForBingo(IList<int> BallsCalled)
    {
        for (var i = 0; i < 5; i++)
        {
            for (var j = 0; j < 5; j++)
            {
                if ((i == 2 && j == 2))
                {
                    continue;
                }
                var number = numbers[i * 5 + j];
                if (!isDisabled[i * 5 + j] && !BallsCalled.Contains(number))
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Returns the fewest undaubed, non-disabled cells left in any single pattern, judged by isDaub
    /// instead of called balls. For example, if row 3 lacks two cells and every other pattern lacks
    /// more, the result is 2. A result of 0 means a line is already daubed.
    /// </summary>
    override public int Cells2CallLine()
    {
        // 5 is the most any pattern can need, so this start value never hides a real minimum.
        var min = 5;
        for (var i = 0; i < 5; i++)
        {
            var cellsToMark = 0;
            for (var j = 0; j < 5; j++)
            {
                if ((i == 2 && j == 2))
                {
                    continue;
                }
                bool daubed = isDaub[i * 5 + j];
                if (!isDisabled[i * 5 + j] && !daubed)
                {
                    cellsToMark++;
                }
            }
            if (cellsToMark < min)
            {
                min = cellsToMark;
            }
        }
        for (var j = 0; j < 5; j++)
        {
            var cellsToMark = 0;
            for (var i = 0; i < 5; i++)
            {
                if ((i == 2 && j == 2))
                {
                    continue;
                }
                bool daubed = isDaub[j + i * 5];
                if (!isDisabled[j + i * 5] && !daubed)
                {
                    cellsToMark++;
                }
            }
            if (cellsToMark < min)
            {
                min = cellsToMark;
            }
        }
        // Cell2Daub adds 1 for each cell still to daub, so each sum is the count for the corners
        // or for one diagonal.
        var cellsDia = 0;
        cellsDia += Cell2Daub(0);
        cellsDia += Cell2Daub(4);
        cellsDia += Cell2Daub(20);
        cellsDia += Cell2Daub(24);
        if (cellsDia < min)
        {
            min = cellsDia;
        }
        cellsDia = 0;
        cellsDia += Cell2Daub(0);
        cellsDia += Cell2Daub(6);
        cellsDia += Cell2Daub(18);
        cellsDia += Cell2Daub(24);
        if (cellsDia < min)
        {
            min = cellsDia;
        }
        cellsDia = 0;
        cellsDia += Cell2Daub(4);
        cellsDia += Cell2Daub(8);
        cellsDia += Cell2Daub(16);
        cellsDia += Cell2Daub(20);
        if (cellsDia < min)
        {
            min = cellsDia;
        }
        return min;
    }
    /// <summary>
    /// Finds the fewest cells still to daub to complete two different patterns at once. First each
    /// row is paired with every later row, every column and each of the three diagonal patterns.
    /// Then each column is paired with every later column and each diagonal pattern. Last come the
    /// three pairs among the corners and the two diagonals. Cells shared by a pair are counted
    /// once.
    /// </summary>
    override public int Cells2CallDoubleLine()
    {
        // If nothing is daubed and only the centre is disabled, the corners plus a diagonal share
        // cells 0 and 24 and need 6, which becomes the result.
        var min = 8;
        //Rows
        for (var i = 0; i < 5; i++)
        {
            var cellsToMark = 0;
            for (var j = 0; j < 5; j++)
            {
                if ((i == 2 && j == 2))
                {
                    continue;
                }
                bool daubed = isDaub[i * 5 + j];
                if (!isDisabled[i * 5 + j] && !daubed)
                {
                    cellsToMark++;
                }
            }
            // A pair costs at least this row's own count, so a row that already needs min or more
            // cannot lower the result and is skipped.
            if (cellsToMark < min)
            {
                //Rows
                for (var x = i + 1; x < 5; x++)
                {
                    var cellsRow = 0;
                    for (var j = 0; j < 5; j++)
                    {
                        if ((x == 2 && j == 2))
                        {
                            continue;
                        }
                        bool daubed = isDaub[x * 5 + j];
                        if (!isDisabled[x * 5 + j] && !daubed)
                        {
                            cellsRow++;
                        }
                    }
                    // Two different rows share no cells, so their counts add directly.
                    if (cellsToMark + cellsRow < min)
                    {
                        min = cellsToMark + cellsRow;
                    }
                }
                //Files
                for (var x = 0; x < 5; x++)
                {
                    var cellsFile = 0;
                    for (var j = 0; j < 5; j++)
                    {
                        if ((j == 2 && x == 2))
                        {
                            continue;
                        }
                        // Here j is the row. Skipping row i drops the one cell the column shares
                        // with that row, which cellsToMark has already counted.
                        if (i != j)
                        {
                            bool daubed = isDaub[j * 5 + x];
                            if (!isDisabled[j * 5 + x] && !daubed)
                            {
                                cellsFile++;
                            }
                        }
                    }
                    if (cellsToMark + cellsFile < min)
                    {
                        min = cellsToMark + cellsFile;
                    }
                }
                //Diagonals
                var cellsDia = 0;
                // Each diagonal pattern loses the cells that lie in row i. The corners have cells
                // 0 and 4 in row 0 and cells 20 and 24 in row 4. Each diagonal has one cell in
                // each of rows 0, 1, 3 and 4.
                if (i != 0) cellsDia += Cell2Daub(0);
                if (i != 0) cellsDia += Cell2Daub(4);
                if (i != 4) cellsDia += Cell2Daub(20);
                if (i != 4) cellsDia += Cell2Daub(24);
                if (cellsToMark + cellsDia < min)
                {
                    min = cellsToMark + cellsDia;
                }
                cellsDia = 0;
                if (i != 0) cellsDia += Cell2Daub(0);
                if (i != 1) cellsDia += Cell2Daub(6);
                if (i != 3) cellsDia += Cell2Daub(18);
                if (i != 4) cellsDia += Cell2Daub(24);
                if (cellsToMark + cellsDia < min)
                {
                    min = cellsToMark + cellsDia;
                }
                cellsDia = 0;
                if (i != 0) cellsDia += Cell2Daub(4);
                if (i != 1) cellsDia += Cell2Daub(8);
                if (i != 3) cellsDia += Cell2Daub(16);
                if (i != 4) cellsDia += Cell2Daub(20);
                if (cellsToMark + cellsDia < min)
                {
                    min = cellsToMark + cellsDia;
                }
            }
        }
        // No pair can cost less than 0, so a pair that is already daubed ends the search.
        if (min == 0) return min;
        // Second pass over columns. Row and column pairs were already covered above, so columns
        // are paired only with later columns and with the diagonal patterns.
        for (var i = 0; i < 5; i++)
        {
            var cellsToMark = 0;
            for (var j = 0; j < 5; j++)
            {
                if ((j == 2 && i == 2))
                {
                    continue;
                }
                bool daubed = isDaub[j * 5 + i];
                if (!isDisabled[j * 5 + i] && !daubed)
                {
                    cellsToMark++;
                }
            }
            if (cellsToMark < min)
            {
                //Files
                for (var x = i + 1; x < 5; x++)
                {
                    var cellsRow = 0;
                    for (var j = 0; j < 5; j++)
                    {
                        if ((j == 2 && x == 2))
                        {
                            continue;
                        }
                        if (i != x)
                        {
                            bool daubed = isDaub[j * 5 + x];
                            if (!isDisabled[j * 5 + x] && !daubed)
                            {
                                cellsRow++;
                            }
                        }
                    }
                    if (cellsToMark + cellsRow < min)
                    {
                        min = cellsToMark + cellsRow;
                    }
                }
                // Column exclusions: the corners have cells 0 and 20 in column 0 and cells 4 and
                // 24 in column 4. The first diagonal runs through columns 0, 1, 3 and 4 in order,
                // and the second through columns 4, 3, 1 and 0.
                var cellsDia = 0;
                if (i != 0) cellsDia += Cell2Daub(0);
                if (i != 4) cellsDia += Cell2Daub(4);
                if (i != 0) cellsDia += Cell2Daub(20);
                if (i != 4) cellsDia += Cell2Daub(24);
                if (cellsToMark + cellsDia < min)
                {
                    min = cellsToMark + cellsDia;
                }
                cellsDia = 0;
                if (i != 0) cellsDia += Cell2Daub(0);
                if (i != 1) cellsDia += Cell2Daub(6);
                if (i != 3) cellsDia += Cell2Daub(18);
                if (i != 4) cellsDia += Cell2Daub(24);
                if (cellsToMark + cellsDia < min)
                {
                    min = cellsToMark + cellsDia;
                }
                cellsDia = 0;
                if (i != 4) cellsDia += Cell2Daub(4);
                if (i != 3) cellsDia += Cell2Daub(8);
                if (i != 1) cellsDia += Cell2Daub(16);
                if (i != 0) cellsDia += Cell2Daub(20);
                if (cellsToMark + cellsDia < min)
                {
                    min = cellsToMark + cellsDia;
                }
            }
        }
        // Corners with the first diagonal: cells 0 and 24 belong to both and are added once,
        // giving six cells.
        var cells2cal = 0;
        cells2cal += Cell2Daub(0);
        cells2cal += Cell2Daub(4);
        cells2cal += Cell2Daub(20);
        cells2cal += Cell2Daub(24);
        cells2cal += Cell2Daub(6);
        cells2cal += Cell2Daub(18);
        if (cells2cal < min)
        {
            min = cells2cal;
        }
        // Corners with the second diagonal, which share cells 4 and 20.
        cells2cal = 0;
        cells2cal += Cell2Daub(0);
        cells2cal += Cell2Daub(4);
        cells2cal += Cell2Daub(20);
        cells2cal += Cell2Daub(24);
        cells2cal += Cell2Daub(8);
        cells2cal += Cell2Daub(16);
        if (cells2cal < min)
        {
            min = cells2cal;
        }
        // The two diagonals share only the centre, which neither includes, so all eight of their
        // cells are summed.
        cells2cal = 0;
        cells2cal += Cell2Daub(0);
        cells2cal += Cell2Daub(6);
        cells2cal += Cell2Daub(18);
        cells2cal += Cell2Daub(24);
        cells2cal += Cell2Daub(4);
        cells2cal += Cell2Daub(8);
        cells2cal += Cell2Daub(16);
        cells2cal += Cell2Daub(20);
        if (cells2cal < min)
        {
            min = cells2cal;
        }
        return min;
    }
    /// <summary>
    /// Counts every non-centre cell that is neither daubed nor disabled. On an untouched card with
    /// only the centre disabled this gives 24, and it drops to 0 when the card is full.
    /// </summary>
    override public int Cells2CallBingo()
    {
        var cellsToMark2Bingo = 0;
        for (var i = 0; i < 5; i++)
        {
            for (var j = 0; j < 5; j++)
            {
                if ((i == 2 && j == 2))
                {
                    continue;
                }
                bool daubed = isDaub[i * 5 + j];
                if (!isDisabled[i * 5 + j] && !daubed)
                {
                    cellsToMark2Bingo++;
                }
            }
        }
        return cellsToMark2Bingo;
    }

    /// <summary>
    /// Used by the Cells2Call methods: returns 1 if the cell still has to be daubed, and 0 if it is
    /// daubed or disabled.
    /// </summary>
    private int Cell2Daub(int cell)
    {
        if (!isDisabled[cell] && !isDaub[cell])
        {
            return 1;
        }
        return 0;
    }

}
