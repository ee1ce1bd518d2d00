/*
 * Tests of the candy field, each on a 5x5 Classic level built in code, with a CandyFieldController
 * added to a new GameObject and its private _candyField read through reflection. Swaps and
 * activations are published on EventsBus, and Settle runs 60 frames so removals, falls and refills
 * finish before anything is checked. Object identity (Assert.Same, OnBoard) shows whether a given
 * candy was removed or only fell. Dispose destroys the object, which lets a test build a second
 * field after the first.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Dir = InputUtils.TouchDirection;

// The candy field driven by its controller and states on a 5x5 level built in code.
public class FieldTests : System.IDisposable
{
    /// <summary>
    /// Set by Start and replaced whenever a test starts another field.
    /// </summary>
    GameObject _go;
    CandyFieldController _controller;
    CandyField _field;

    // Rows top to bottom; a digit is a candy of that colour, H/V a horizontal/vertical red twist,
    // J a joker. With no rows the field is filled at random.
    void Start(string[] rows, int moves = 20, int targetScore = 100000)
    {
        TestWorld.Fresh();
        // A fixed seed makes the random fill and the refills the same on every run.
        Random.InitState(1);
        // The level grid is always 9x9; only the cells with x and y below 5 are in play.
        var cells = new CellMetadata[9][];
        var slots = rows == null ? null : new SlotMetadata[9][];
        for (int y = 0; y < 9; y++)
        {
            cells[y] = new CellMetadata[9];
            if (slots != null) slots[y] = new SlotMetadata[9];
            for (int x = 0; x < 9; x++)
            {
                bool on = x < 5 && y < 5;
                // Cell types are bit flags: a cell in play is normal, a cell in row 0 is also an
                // entry where new candies come in, and a cell out of play is 0.
                cells[y][x] = new CellMetadata(on ? 1 << CellTypesBinary.NORMAL | (y == 0 ? 1 << CellTypesBinary.ENTRY : 0) : 0);
                // The strings are indexed row then column; cells out of play get slot -1. When
                // rows is null SlotsMap stays null, and the field is filled at random.
                if (slots != null) slots[y][x] = new SlotMetadata(on ? Slot(rows[y][x]) : -1);
            }
        }
        AppModel.LevelModel = new LevelModel(new LevelMetadata
        {
            GameMode = GameMode.Classic, CellsMap = cells, SlotsMap = slots, Colours = new[] { 0, 1, 2, 3, 4 },
            Ingredients = new int[2], MoveLimit = moves, ScoreTargets = new[] { targetScore },
            ForceLevelPolicy = "Neytral"
        });
        _go = new GameObject("Field");
        _controller = _go.AddComponent<CandyFieldController>();
        // The field is read by name, so renaming _candyField breaks every test here.
        _field = (CandyField)typeof(CandyFieldController).GetField("_candyField", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_controller);
        Settle();
    }

    static int Slot(char c)
    {
        // A digit maps to the colour id of the same value ('3' gives 3); H, V and J map to the
        // slot codes 30, 20 and 90.
        return c == 'H' ? 30 : c == 'V' ? 20 : c == 'J' ? 90 : c - '0';
    }

    void Settle()
    {
        // Sixty frames is enough for a move and all its cascades to end, judging by every test
        // that checks the settled board.
        for (int i = 0; i < 60; i++) EngineLoop.Frame();
    }

    public void Dispose()
    {
        if (_go != null) Object.DestroyImmediate(_go);
    }

    ICandy At(int x, int y)
    {
        // Candies are indexed [x, y], column first, the opposite of the row strings in Start.
        return _field.Candies[x, y];
    }

    bool OnBoard(ICandy candy)
    {
        for (int x = 0; x < 5; x++)
            for (int y = 0; y < 5; y++)
                if (At(x, y) == candy) return true;
        return false;
    }

    bool Move(int x, int y, Dir direction)
    {
        bool? result = null;
        // The callback tells whether the swap was accepted; result.Value throws if no answer came
        // within Settle.
        EventsBus.Publish(new MoveActionEvent(new Index2D(x, y), direction, ok => result = ok));
        Settle();
        return result.Value;
    }

    void AssertFull()
    {
        for (int x = 0; x < 5; x++)
            for (int y = 0; y < 5; y++)
                Assert.NotNull(At(x, y));
        // A settled board has a candy in every cell and no match left to remove.
        Assert.Empty(MatchesFinder.FindAllMatches(_field));
    }

    [Fact]
    public void FieldFillsWithNoReadyMatchButWithAMove()
    {
        Start(null);
        AssertFull();
        Assert.True(CandyFieldCombinations.CheckCobinationsExists(_field));
        Assert.Equal(GameState.Playing, _controller.LevelStats.GameStatus);
    }

    [Fact]
    public void SwapMakingLineOfThreeRemovesItAndRefills()
    {
        // Swapping (2,3) up exchanges its 0 with the 1 above it, making row 2 read 0,0,0,2,3; the
        // three 0s go, and the candies at x 0 to 2 of row 1 fall into row 2.
        Start(new[] { "01234", "23401", "00123", "12042", "34012" });
        var line = new[] { At(0, 2), At(1, 2), At(2, 3) };
        var above = new[] { At(0, 1), At(1, 1), At(2, 1) };

        Assert.True(Move(2, 3, Dir.Top));

        Assert.DoesNotContain(line, OnBoard);
        for (int x = 0; x < 3; x++) Assert.Same(above[x], At(x, 2));
        AssertFull();
        // One accepted move takes the count from 20 to 19.
        Assert.Equal(19, _controller.LevelStats.LeftMoves);
        Assert.True(_controller.ActionsHub.Score > 0);
    }

    [Fact]
    public void SwapMakingNoMatchIsUndone()
    {
        Start(new[] { "01234", "23401", "00123", "12042", "34012" });
        var a = At(3, 0);
        var b = At(4, 0);

        // Swapping the 3 and the 4 in row 0 makes no line of three, so the swap is undone and
        // neither moves nor score change.
        Assert.False(Move(3, 0, Dir.Right));

        Assert.Same(a, At(3, 0));
        Assert.Same(b, At(4, 0));
        Assert.Equal(20, _controller.LevelStats.LeftMoves);
        Assert.Equal(0, _controller.ActionsHub.Score);
    }

    [Fact]
    public void LineOfFourMakesTwistAndLineOfFiveMakesJoker()
    {
        // The same swap turns row 2 into four 0s, which leaves a horizontal twist at (2,2); colour
        // 0 is expected to be red.
        Start(new[] { "01234", "23401", "00103", "12033", "34312" });
        Move(2, 3, Dir.Top);
        var twist = Assert.IsType<TwistCandy>(At(2, 2));
        Assert.Equal(Disposition.Horisontal, twist.Disposition);
        Assert.Equal(CandyColors.Red, twist.Color);
        Dispose();

        // With row 2 "00100" the swap lines up five 0s, which makes a joker instead.
        Start(new[] { "01234", "23401", "00100", "12033", "34312" });
        Move(2, 3, Dir.Top);
        Assert.IsType<JockerCandy>(At(2, 2));
    }

    [Fact]
    public void ActivatedTwistRemovesItsRow()
    {
        // The horizontal twist sits at (2,4) in the bottom row; activating it clears that row, and
        // (0,3) falls into (0,4).
        Start(new[] { "01234", "23401", "44123", "12340", "34H12" });
        var row = Enumerable.Range(0, 5).Select(x => At(x, 4)).ToArray();
        var above = At(0, 3);
        bool? result = null;

        EventsBus.Publish(new ActivateActionEvent(new Index2D(2, 4), ok => result = ok));
        Settle();

        Assert.True(result);
        Assert.DoesNotContain(row, OnBoard);
        Assert.Same(above, At(0, 4));
        AssertFull();
        Assert.True(_controller.ActionsHub.Score > 0);
    }

    [Fact]
    public void SwappedTwistsCombineAndClearRowAndColumn()
    {
        // Swapping the H at (1,1) with the V at (2,1) clears all of row 1 and column 2; the corner
        // candies of rows 2 and 4 have nothing removed below them, so they stay where they are.
        Start(new[] { "01234", "2HV31", "40123", "12342", "34012" });
        var hit = Enumerable.Range(0, 5).SelectMany(i => new[] { At(i, 1), At(2, i) }).ToArray();
        var below = new[] { At(0, 2), At(4, 2), At(0, 4), At(4, 4) };

        Assert.True(Move(1, 1, Dir.Right));

        Assert.DoesNotContain(hit, OnBoard);
        Assert.Equal(below, new[] { At(0, 2), At(4, 2), At(0, 4), At(4, 4) });
        AssertFull();
    }

    [Fact]
    public void JokerSwappedWithCandyRemovesAllOfItsColour()
    {
        // The joker at (2,4) swaps with the 3 above it; each row holds one 3, so 5 candies of
        // colour 3, expected to be violet, go with the joker, and every other candy stays on the
        // board.
        Start(new[] { "01234", "23401", "44123", "12340", "34J12" });
        var all = Enumerable.Range(0, 25).Select(i => At(i % 5, i / 5)).ToArray();
        var joker = At(2, 4);
        var violet = all.Where(c => (c as BaseColoredCandy)?.Color == CandyColors.Violet).ToArray();

        Assert.True(Move(2, 4, Dir.Top));

        Assert.Equal(5, violet.Length);
        Assert.DoesNotContain(violet.Append(joker), OnBoard);
        Assert.All(all.Except(violet).Where(c => c != joker), c => Assert.True(OnBoard(c)));
    }

    [Fact]
    public void LastMoveLosesBelowTargetScoreAndWinsAtIt()
    {
        // With one move the single swap leaves 0 moves; its score is below 100000, so the game is
        // lost, while a target of 1 makes the same swap a win.
        Start(new[] { "01234", "23401", "00123", "12042", "34012" }, moves: 1);
        Move(2, 3, Dir.Top);
        Assert.Equal(0, _controller.LevelStats.LeftMoves);
        Assert.Equal(GameState.Loose, _controller.LevelStats.GameStatus);
        Dispose();

        Start(new[] { "01234", "23401", "00123", "12042", "34012" }, moves: 1, targetScore: 1);
        Move(2, 3, Dir.Top);
        Assert.Equal(GameState.Win, _controller.LevelStats.GameStatus);
    }
}
