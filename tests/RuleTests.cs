/*
 * Tests two board rules on boards filled directly through the spawn methods: the bomb's reach on a
 * full medium grid and the count prefix on the word text.
 */
using System.Linq;
using Xunit;

public class RuleTests
{
    /// <summary>A medium board, 5 columns by 8 rows, filled before the first spawn.</summary>
    static BoardManager FullMediumBoard(int bomb)
    {
        Play.Start();
        Play.Do("click no", "click medium", "click play", "wait 0.1");
        BoardManager board = Play.Board;
        // The bomb is spawned first and a common piece goes on each of the other 39 seats, so
        // every neighbour is filled.
        Play.Call(board, "SpawnBomb", bomb);
        foreach (int seat in Enumerable.Range(0, 40).Where(s => s != bomb))
        {
            Play.Call(board, "SpawnCommon", seat);
        }
        return board;
    }

    [Theory]
    [InlineData(0, new[] { 1, 5, 6 })]
    [InlineData(4, new[] { 3, 8, 9 })]
    [InlineData(20, new[] { 15, 16, 21, 25, 26 })]
    [InlineData(12, new[] { 6, 7, 8, 11, 13, 16, 17, 18 })]
    [InlineData(39, new[] { 33, 34, 38 })]
    public void Bomb_ClearsTheSeatsAroundIt_AndNoneAcrossTheEdges(int bomb, int[] around)
    {
        BoardManager board = FullMediumBoard(bomb);
        // Terminating the bomb triggers its blast. Seat 4 sits in column 4 of row 0, so seat 5,
        // the first seat of row 1, is not its neighbour.
        board.board.Seats[bomb].obj.ObjectTerminate();
        Assert.Equal(around.Append(bomb).OrderBy(s => s), Enumerable.Range(0, 40).Where(s => !board.board.Seats[s].used));
    }

    [Fact]
    public void WordCount_PrefixesEveryCountButOne()
    {
        Play.Start();
        Play.Do("click no", "click easy", "click play", "wait 0.1");
        BoardManager board = Play.Board;
        // With no piece of number 70 the text reads "0 cat". One piece drops the prefix, and two
        // make it "2 cat".
        Assert.Equal("0 cat", board.QuantityAndWord(70, "cat"));
        Play.Call(board, "SpawnObject", 0, 70, false, null);
        Assert.Equal("cat", board.QuantityAndWord(70, "cat"));
        Play.Call(board, "SpawnObject", 1, 70, false, null);
        Assert.Equal("2 cat", board.QuantityAndWord(70, "cat"));
    }
}
