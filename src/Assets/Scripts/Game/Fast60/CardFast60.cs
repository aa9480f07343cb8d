/*
 * Represents a 4x4 bingo card of 16 numbers stored row-major, so a cell's index is row*4+column.
 * The card is built from a given array, from a fixed tutorial layout or from random draws. The
 * Check methods decide whether a prize pattern is complete by testing each cell's number against
 * the list of called balls. The Cells2Call methods instead count cells not yet marked in the
 * inherited isDaub flags. In both, a disabled cell counts as covered, and the patterns are the
 * four rows, the four columns, the four corners (cells 0, 3, 12, 15) and the two diagonals (0, 5,
 * 10, 15 and 3, 6, 9, 12).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardFast60 : Card {

    /// <summary>
    /// Fixed row-major layout copied into the card by the tutorial constructor, so every tutorial
    /// card is identical.
    /// </summary>
    private int[] CardTutorial = { 11, 5, 7, 6, 21, 16, 23, 17, 42, 41, 0, 36, 55, 51, 50, 57 };
    /// <summary>
    /// Copies the first 16 entries in order; cardNumbers must hold at least 16 values or the loop
    /// throws IndexOutOfRangeException, and any extra entries are ignored.
    /// </summary>
    public CardFast60(int[] cardNumbers) : base(16)
    {
        for (int i = 0; i < 16; i++)
        {
            numbers[i] = cardNumbers[i];
        }
    }

    public CardFast60(bool IsTutorial) : base(16)
    {
        // Tracks numbers already placed so that random draws never repeat on one card.
        IList<int> numIncluded = new List<int>();

        if (IsTutorial)
        {

            for (int i = 0; i < 16; i++)
            {

                numIncluded.Add(CardTutorial[i]);
                numbers[i] = CardTutorial[i];
            }
        }
        else
        {

            // Row j draws from its own band of 15 numbers: Unity's integer Random.Range excludes
            // the upper bound, so row 0 gets 1-15, row 1 gets 16-30, row 2 gets 31-45 and row 3
            // gets 46-60.
            for (int j = 0; j < 4; j++)
            {

                for (int i = 0; i < 4; i++)
                {

                    int n = Random.Range((1 + 15 * j), (1 + 15 * (j + 1)));
                    // Redraws until the value is new; a band has 15 values and a row needs only 4,
                    // so this loop always ends.
                    while (numIncluded.Contains(n))
                    {
                        n = Random.Range((1 + 15 * j), (1 + 15 * (j + 1)));
                    }
                    numIncluded.Add(n);
                    numbers[j * 4 + i] = n;
                }
            }
        }
    }
    #region Check win
    /// <summary>
    /// Returns true as soon as any single pattern is complete, checking rows first, then columns,
    /// then the corners and both diagonals. A cell counts when it is disabled or its number is in
    /// BallsCalled, so an empty BallsCalled wins only if a whole pattern is disabled.
    /// </summary>
    public override bool CheckForLine(IList<int> BallsCalled)
    {
        int i;
        int i1;

        bool hasWon = false;

        for (i = 0; i < 4; i++)
        {


            hasWon = true;
            // The hasWon condition stops scanning a row at its first uncalled cell.
            for (int j = 0; j < 4 && hasWon; j++)
            {

                int n = numbers[i * 4 + j];

                if (!isDisabled[i * 4 + j] && !BallsCalled.Contains(n))
                {
                    hasWon = false;
                }

            }

            if (hasWon)
            {

                return hasWon;
            }
        }

        // hasWon is false on entry here, because a complete row has already returned, so the
        // !hasWon condition does not cut the column scan short.
        for (i1 = 0; i1 < 4 && !hasWon; i1++)
        {

            hasWon = true;
            for (int j1 = 0; j1 < 4 && hasWon; j1++)
            {

                // Column i1 steps down by 4: column 1, for example, covers cells 1, 5, 9 and 13.
                int n = numbers[i1 + j1 * 4];

                if (!isDisabled[i1 + j1 * 4] && !BallsCalled.Contains(n))
                {
                    hasWon = false;
                }

            }
            if (hasWon)
            {

                return hasWon;

            }
        }


        // The corners pattern counts as a line just like the two diagonals; the else chain stops
        // at the first match.
        if ((isDisabled[0] || BallsCalled.Contains(numbers[0])) &&
            (isDisabled[3] || BallsCalled.Contains(numbers[3])) &&
            (isDisabled[12] || BallsCalled.Contains(numbers[12])) &&
            (isDisabled[15] || BallsCalled.Contains(numbers[15])))
            hasWon = true;
        else
        if ((isDisabled[0] || BallsCalled.Contains(numbers[0])) &&
            (isDisabled[5] || BallsCalled.Contains(numbers[5])) &&
            (isDisabled[10] || BallsCalled.Contains(numbers[10])) &&
            (isDisabled[15] || BallsCalled.Contains(numbers[15])))
            hasWon = true;
        else
        if ((isDisabled[3] || BallsCalled.Contains(numbers[3])) &&
               (isDisabled[6] || BallsCalled.Contains(numbers[6])) &&
               (isDisabled[9] || BallsCalled.Contains(numbers[9])) &&
               (isDisabled[12] || BallsCalled.Contains(numbers[12])))
            hasWon = true;

        return hasWon;
    }

    /// <summary>
    /// Counts how many of the 11 patterns (4 rows, 4 columns, corners and 2 diagonals) are complete
    /// and wins at two or more. Patterns share cells, so one set of calls can complete several:
    /// rows 0 and 3 together also fill the corners, giving a count of 3.
    /// </summary>
    public override bool CheckForDoubleLine(IList<int> BallsCalled)
    {
        int count;
        int i1;

        count = 0;
        for (int i2 = 0; i2 < 4; i2++)
        {

            bool line = true;
            for (int j1 = 0; j1 < 4 && line; j1++)
            {

                int n = numbers[i2 * 4 + j1];

                if (!isDisabled[i2 * 4 + j1] && !BallsCalled.Contains(n))
                {
                    line = false;
                }

            }

            if (line)
            {

                count++;
            }
        }

        for (i1 = 0; i1 < 4; i1++)
        {

            bool line = true;
            for (int j1 = 0; j1 < 4 && line; j1++)
            {

                int n = numbers[i1 + j1 * 4];

                if (!isDisabled[i1 + j1 * 4] && !BallsCalled.Contains(n))
                {
                    line = false;
                }

            }

            if (line)
            {

                count++;
            }
        }


        if ((isDisabled[0] || BallsCalled.Contains(numbers[0])) &&
            (isDisabled[3] || BallsCalled.Contains(numbers[3])) &&
            (isDisabled[12] || BallsCalled.Contains(numbers[12])) &&
            (isDisabled[15] || BallsCalled.Contains(numbers[15])))
        {
            count++;
        }

        if ((isDisabled[0] || BallsCalled.Contains(numbers[0])) &&
        (isDisabled[5] || BallsCalled.Contains(numbers[5])) &&
            (isDisabled[10] || BallsCalled.Contains(numbers[10])) &&
            (isDisabled[15] || BallsCalled.Contains(numbers[15])))
        {
            count++;
        }

        if ((isDisabled[3] || BallsCalled.Contains(numbers[3])) &&
            (isDisabled[6] || BallsCalled.Contains(numbers[6])) &&
              (isDisabled[9] || BallsCalled.Contains(numbers[9])) &&
              (isDisabled[12] || BallsCalled.Contains(numbers[12])))
        {
            count++;
        }

        return (count >= 2);
    }

    /// <summary>
    /// Wins only when all 16 cells are called or disabled; both loop conditions stop at the first
    /// uncovered cell.
    /// </summary>
    public override bool CheckForBingo(IList<int> BallsCalled)
    {
        int i;
        int i1;
        bool hasWon = true;

        for (i = 0; i < 4 && hasWon; i++)
        {

            for (i1 = 0; i1 < 4 && hasWon; i1++)
            {

                int n = numbers[i * 4 + i1];

                if (!isDisabled[i * 4 + i1] && !BallsCalled.Contains(n))
                {
                    hasWon = false;
                }
            }
        }

        return hasWon;
    }
    #endregion

    #region Number of cells to call
    /// <summary>
    /// Returns the fewest unmarked cells left in any single pattern, reading isDaub rather than
    /// called balls, so 0 means some pattern is fully marked. min starts at 4, the size of every
    /// pattern, so the result stays within 0..4.
    /// </summary>
    public override int Cells2CallLine()
    {
        int min;
        int i1, i2, cellsDia;

        min = 4;

        for (i1 = 0; i1 < 4; i1++)
        {

            int cellsToMark = 0;

            for (i2 = 0; i2 < 4; i2++)
            {
                bool daub = isDaub[i1 * 4 + i2];
                if (!isDisabled[i1 * 4 + i2] && !daub)
                {
                    cellsToMark++;
                }

            }

            if (cellsToMark < min)
            {
                min = cellsToMark;
            }
        }

        for (i1 = 0; i1 < 4; i1++)
        {

            int cellsToMark = 0;
            for (i2 = 0; i2 < 4; i2++)
            {
                bool daub = isDaub[i1 + i2 * 4];
                if (!isDisabled[i1 + i2 * 4] && !daub)
                {
                    cellsToMark++;
                }

            }
            if (cellsToMark < min)
            {
                min = cellsToMark;
            }
        }

        // The three patterns that are neither rows nor columns reuse cellsDia, which is reset
        // before each sum.
        cellsDia = 0;
        cellsDia += Cell2Daub(0);
        cellsDia += Cell2Daub(3);
        cellsDia += Cell2Daub(12);
        cellsDia += Cell2Daub(15);

        if (cellsDia < min)
        {
            min = cellsDia;
        }

        cellsDia = 0;
        cellsDia += Cell2Daub(0);
        cellsDia += Cell2Daub(5);
        cellsDia += Cell2Daub(10);
        cellsDia += Cell2Daub(15);

        if (cellsDia < min)
        {
            min = cellsDia;
        }

        cellsDia = 0;
        cellsDia += Cell2Daub(3);
        cellsDia += Cell2Daub(6);
        cellsDia += Cell2Daub(9);
        cellsDia += Cell2Daub(12);

        if (cellsDia < min)
        {
            min = cellsDia;
        }
        return min;
    }

    /// <summary>
    /// Returns the fewest unmarked cells needed to complete any two different patterns, counting a
    /// shared cell only once. The first loop tries row pairs and each row with a column, the
    /// corners or a diagonal. The second loop tries column pairs and each column with the corners
    /// or a diagonal, and the end covers pairs among the corners and diagonals. min starts at 8,
    /// the size of two patterns of 4 cells.
    /// </summary>
    public override int Cells2CallDoubleLine()
    {

        int min, j, k;
        int n;
        int cellsDia;

        min = 8;

        for (j = 0; j < 4; j++)
        {

            int cellsToMark = 0;
            for (k = 0; k < 4; k++)
            {
                bool daub = isDaub[j * 4 + k];
                if (!isDisabled[j * 4 + k] && !daub)
                {
                    cellsToMark++;
                }

            }

            // A pair can never need fewer cells than its first line alone, so a row whose own
            // count already reaches min is skipped.
            if (cellsToMark < min)
            {
                for (n = j + 1; n < 4; n++)
                {

                    int cellsSecondLine = 0;
                    for (int n2 = 0; n2 < 4; n2++)
                    {
                        bool daub = isDaub[n * 4 + n2];
                        if (!isDisabled[n * 4 + n2] && !daub)
                        {
                            cellsSecondLine++;
                        }

                    }

                    if ((cellsToMark + cellsSecondLine) < min)
                    {
                        min = cellsToMark + cellsSecondLine;
                    }
                }

                // Pairs row j with each column n and skips the cell where they cross, so it is not
                // counted twice. For example, if row 0 is fully marked and column 2 has one
                // unmarked cell in row 2, the pair needs 0 + 1 = 1.
                for (n = 0; n < 4; n++)
                {

                    int cellsSecondLine = 0;
                    for (int n2 = 0; n2 < 4; n2++)
                    {

                        if (j != n2)
                        {
                            bool daub = isDaub[n2 * 4 + n];
                            if (!isDisabled[n2 * 4 + n] && !daub)
                            {
                                cellsSecondLine++;
                            }
                        }
                    }

                    if ((cellsToMark + cellsSecondLine) < min)
                    {
                        min = cellsToMark + cellsSecondLine;
                    }

                }

                // Row 0 holds corners 0 and 3 and row 3 holds corners 12 and 15, so those cells
                // are left out when j is that row, because cellsToMark already counted them.
                cellsDia = 0;
                if (j != 0)
                    cellsDia += Cell2Daub(0);
                if (j != 0)
                    cellsDia += Cell2Daub(3);
                if (j != 3)
                    cellsDia += Cell2Daub(12);
                if (j != 3)
                    cellsDia += Cell2Daub(15);

                if ((cellsToMark + cellsDia) < min)
                {
                    min = cellsToMark + cellsDia;
                }

                // On the main diagonal the cell in row j is j*5, so only that cell is skipped; on
                // the anti-diagonal below, it is 3 + j*3.
                cellsDia = 0;
                if (j != 0)
                    cellsDia += Cell2Daub(0);
                if (j != 1)
                    cellsDia += Cell2Daub(5);
                if (j != 2)
                    cellsDia += Cell2Daub(10);
                if (j != 3)
                    cellsDia += Cell2Daub(15);

                if ((cellsToMark + cellsDia) < min)
                {
                    min = cellsToMark + cellsDia;
                }

                cellsDia = 0;
                if (j != 0)
                    cellsDia += Cell2Daub(3);
                if (j != 1)
                    cellsDia += Cell2Daub(6);
                if (j != 2)
                    cellsDia += Cell2Daub(9);
                if (j != 3)
                    cellsDia += Cell2Daub(12);

                if ((cellsToMark + cellsDia) < min)
                {
                    min = cellsToMark + cellsDia;
                }
            }


        }


        // Zero is the lowest possible count, so the column pass cannot improve on it.
        if (min == 0)
        {

            return min;
        }


        // Column pass: pairs of columns, and each column with the corners or a diagonal;
        // column-with-row pairs were already tried in the row pass.
        for (j = 0; j < 4; j++)
        {

            int cellsToMark = 0;
            for (k = 0; k < 4; k++)
            {
                bool daub = isDaub[k * 4 + j];
                if (!isDisabled[k * 4 + j] && !daub)
                {
                    cellsToMark++;
                }

            }

            if (cellsToMark < min)
            {
                for (n = j + 1; n < 4; n++)
                {

                    int cellsSecondLine = 0;
                    for (int n2 = 0; n2 < 4; n2++)
                    {
                        if (j != n)
                        {
                            bool daub = isDaub[n2 * 4 + n];
                            if (!isDisabled[n2 * 4 + n] && !daub)
                            {
                                cellsSecondLine++;
                            }
                        }
                    }

                    if ((cellsToMark + cellsSecondLine) < min)
                    {
                        min = cellsToMark + cellsSecondLine;
                    }
                }

                // Column 0 holds corners 0 and 12 and column 3 holds corners 3 and 15, and those
                // cells are skipped when j is that column.
                cellsDia = 0;
                if (j != 0)
                    cellsDia += Cell2Daub(0);
                if (j != 3)
                    cellsDia += Cell2Daub(3);
                if (j != 0)
                    cellsDia += Cell2Daub(12);
                if (j != 3)
                    cellsDia += Cell2Daub(15);

                if ((cellsToMark + cellsDia) < min)
                {
                    min = cellsToMark + cellsDia;
                }


                cellsDia = 0;
                if (j != 0)
                    cellsDia += Cell2Daub(0);
                if (j != 1)
                    cellsDia += Cell2Daub(5);
                if (j != 2)
                    cellsDia += Cell2Daub(10);
                if (j != 3)
                    cellsDia += Cell2Daub(15);

                if ((cellsToMark + cellsDia) < min)
                {
                    min = cellsToMark + cellsDia;
                }

                // The anti-diagonal meets column 3 at cell 3, column 2 at cell 6, column 1 at cell
                // 9 and column 0 at cell 12.
                cellsDia = 0;
                if (j != 3)
                    cellsDia += Cell2Daub(3);
                if (j != 2)
                    cellsDia += Cell2Daub(6);
                if (j != 1)
                    cellsDia += Cell2Daub(9);
                if (j != 0)
                    cellsDia += Cell2Daub(12);

                if ((cellsToMark + cellsDia) < min)
                {
                    min = cellsToMark + cellsDia;
                }
            }


        }

        // The corners and the main diagonal share cells 0 and 15, so their union has six cells,
        // each added once.
        n = 0;
        n += Cell2Daub(0);
        n += Cell2Daub(3);
        n += Cell2Daub(12);
        n += Cell2Daub(15);
        n += Cell2Daub(5);
        n += Cell2Daub(10);

        if (n < min)
        {
            min = n;
        }


        // The corners and the anti-diagonal share cells 3 and 12, again giving six distinct cells.
        n = 0;
        n += Cell2Daub(0);
        n += Cell2Daub(3);
        n += Cell2Daub(12);
        n += Cell2Daub(15);
        n += Cell2Daub(6);
        n += Cell2Daub(9);

        if (n < min)
        {
            min = n;
        }


        // The two diagonals share no cell, so all eight cells are summed.
        n = 0;
        n += Cell2Daub(0);
        n += Cell2Daub(5);
        n += Cell2Daub(10);
        n += Cell2Daub(15);
        n += Cell2Daub(3);
        n += Cell2Daub(6);
        n += Cell2Daub(9);
        n += Cell2Daub(12);

        if (n < min)
        {
            min = n;
        }

        return min;
    }

    /// <summary>
    /// Counts every cell that is neither disabled nor marked; 0 means the whole card is marked.
    /// </summary>
    public override int Cells2CallBingo()
    {
        int cellsToMark2Bingo;

        cellsToMark2Bingo = 0;
        for (int j = 0; j < 4; j++)
        {
            for (int k = 0; k < 4; k++)
            {
                bool daub = isDaub[j * 4 + k];
                if (!isDisabled[j * 4 + k] && !daub)
                {
                    cellsToMark2Bingo++;
                }

            }
        }

        return cellsToMark2Bingo;
    }

    /// <summary>
    /// Returns 1 when the cell still needs marking and 0 when it is disabled or already marked, so
    /// adding up these calls gives a pattern's remaining cells.
    /// </summary>
    private int Cell2Daub(int cell)
    {
        if (!isDisabled[cell] && !isDaub[cell])
        {
            return 1;
        }
        return 0;
    }

    #endregion
}
