/*
 * Checks the win rules of the 75-ball, 90-ball and 16-cell cards on cards whose contents are
 * known. Numbers(n) gives 1 to n, so cell i holds i + 1. Called daubs the given cells in order and
 * returns the numbers they hold, and the tests pass that list as the called balls to CheckFor and
 * to the line, double-line and bingo checks. The Cells2Call methods are checked for how many more
 * cells each prize needs.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class CardRulesTests
{
    static int[] Numbers(int count)
    {
        return Enumerable.Range(1, count).ToArray();
    }

    static List<int> Called(Card card, params int[] cells)
    {
        var called = new List<int>();
        foreach (int cell in cells)
        {
            // The number is read from the cell as it is daubed, so the list matches the daubed
            // cells one for one.
            called.Add(card.numbers[cell]);
            card.daubCell(cell);
        }
        return called;
    }

    [Fact]
    public void Card75LinesDoubleLinesAndBingo()
    {
        var card = new Card75(Numbers(25));
        List<int> called = Called(card, 0, 1, 2, 3);
        Assert.False(card.CheckFor(GameCallType.Line, called));
        Assert.Equal(1, card.Cells2CallLine());

        called.AddRange(Called(card, 4));
        Assert.True(card.CheckFor(GameCallType.Line, called));
        Assert.False(card.CheckFor(GameCallType.DoubleLine, called));
        Assert.Equal(0, card.Cells2CallLine());

        var corners = new Card75(Numbers(25));
        // The four corners 0, 4, 20 and 24 also count as a line.
        Assert.True(corners.CheckForLine(Called(corners, 0, 4, 20, 24)));

        var all = new Card75(Numbers(25));
        // Every cell but 12, the centre of the 5×5 card, is daubed, yet double line and bingo both
        // hold, so the centre needs no daub.
        called = Called(all, Enumerable.Range(0, 25).Where(c => c != 12).ToArray());
        Assert.True(all.CheckForDoubleLine(called));
        Assert.True(all.CheckFor(GameCallType.Bingo, called));
        Assert.Equal(0, all.Cells2CallBingo());
    }

    [Fact]
    public void Card75DoubleLineCountsTheCellsLeftBesideTheCentreLine()
    {
        var card = new Card75(Numbers(25));
        // Both groups step by 5. The cells 2, 7, 17 and 22 miss only the centre cell 12, which
        // needs no daub. The cells 3, 8, 18 and 23 miss only 13, so one cell is left for the
        // double line.
        Called(card, 2, 7, 17, 22, 3, 8, 18, 23);

        Assert.Equal(1, card.Cells2CallDoubleLine());
        Assert.False(card.CheckFor(GameCallType.DoubleLine, new List<int>()));
    }

    [Fact]
    public void Card90RowsMakeLinesDoubleLinesAndBingo()
    {
        // Cell column * 3 + row of the 9×3 card gets column * 10 + row + 1 when (column + row) % 9
        // < 5, and 0 for a blank otherwise. Across the 9 columns that sum takes each remainder
        // once, so every row has five numbers; for example, column 2 row 1 holds 22.
        var numbers = new int[27];
        for (int column = 0; column < 9; column++)
        {
            for (int row = 0; row < 3; row++)
            {
                numbers[column * 3 + row] = (column + row) % 9 < 5 ? column * 10 + row + 1 : 0;
            }
        }
        var card = new Card90(numbers);
        int[] row0 = Enumerable.Range(0, 9).Select(c => c * 3).Where(cell => numbers[cell] > 0).ToArray();
        int[] row1 = Enumerable.Range(0, 9).Select(c => c * 3 + 1).Where(cell => numbers[cell] > 0).ToArray();
        // All five cells of row 0 and four of row 1 are daubed. That makes one line, leaves one
        // cell short of the double line, and leaves 1 + 5 cells of row 2 short of bingo, the 6
        // asserted.
        List<int> called = Called(card, row0);
        called.AddRange(Called(card, row1.Take(4).ToArray()));

        Assert.True(card.CheckFor(GameCallType.Line, called));
        Assert.False(card.CheckForDoubleLine(called));
        Assert.Equal(1, card.Cells2CallDoubleLine());
        Assert.Equal(6, card.Cells2CallBingo());

        called.AddRange(Called(card, row1[4]));
        Assert.True(card.CheckForDoubleLine(called));
        Assert.False(card.CheckForBingo(called));
    }

    [Fact]
    public void ASixCardStripOf90BallCardsHoldsEveryNumberOnce()
    {
        // Strips are random, so twenty are checked. The nonzero numbers of the six cards, sorted,
        // must equal 1 to 90, so each number appears exactly once.
        for (int run = 0; run < 20; run++)
        {
            Card90[] strip = Card90Factory.GenerateCardsNOrepitedNumbers(6);
            Assert.Equal(Numbers(90), strip.SelectMany(card => card.numbers).Where(number => number > 0).OrderBy(number => number));
        }
    }

    [Fact]
    public void CardFast60RowsColumnsCornersAndDiagonals()
    {
        // On the 4×4 card the corners 0, 3, 12 and 15 make a line. Cells 0, 5 and 10 are the
        // diagonal short of 15, so one cell is left.
        var card = new CardFast60(Numbers(16));
        Assert.True(card.CheckForLine(Called(card, 0, 3, 12, 15)));

        var diagonal = new CardFast60(Numbers(16));
        List<int> called = Called(diagonal, 0, 5, 10);
        Assert.False(diagonal.CheckForLine(called));
        Assert.Equal(1, diagonal.Cells2CallLine());

        var rows = new CardFast60(Numbers(16));
        // Cells 0 to 7 fill two rows of four, a double line, leaving 16 − 8 = 8 cells for bingo.
        called = Called(rows, 0, 1, 2, 3, 4, 5, 6, 7);
        Assert.True(rows.CheckFor(GameCallType.DoubleLine, called));
        Assert.Equal(8, rows.Cells2CallBingo());
        Assert.False(rows.CheckForBingo(called));
    }
}
