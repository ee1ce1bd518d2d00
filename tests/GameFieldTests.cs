using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Rank = System.Func<System.Collections.Generic.KeyValuePair<Index2D, Index2D>, int>;

// A level played from the menu as the start plays it: MainScreen Play, PopupTargets Play, the
// GameField scene, and typed touches on the field (a cell is 80 pixels; see GameFieldScene).
public class GameFieldTests : System.IDisposable
{
    private readonly StringWriter _out = new StringWriter();
    private Player.Shell _shell;
    private readonly System.Text.StringBuilder _log = new System.Text.StringBuilder();

    // Plays the level after `won` levels already won, with `money` coins added and level 1's
    // tutorial done unless `tutor`; `edit` changes the level's data before Play.
    private void Play(int won = 0, int money = 0, bool tutor = false, System.Action<LevelMetadata> edit = null)
    {
        TestWorld.Fresh();
        var db = GameDbController.Instance;
        for (int i = 1; i <= won; i++)
            db.UpdateLevelInfo(new LevelInfo(i, 100, 3));
        if (won > 0)
            db.UpdateLevelInfo(new LevelInfo(won + 1, 0, 0));
        db.AddMoney(money);
        if (!tutor)
            db.SetAppFlag("Tutor1", true);
        Application.logMessageReceived += Log;
        Player.Program.Boot();
        _shell = new Player.Shell(_out);
        Do("click Play");
        edit?.Invoke(AppModel.LevelModel.Metadata);
        Do("click Body/Play", "wait 3");
    }

    private void Log(string text, string stack, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error)
            _log.AppendLine(text + "\n" + stack);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Log;
    }

    private void Do(params string[] lines)
    {
        foreach (var line in lines)
            _shell.Execute(line);
    }

    private static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    private static CandyFieldController Field
    {
        get { return Object.FindObjectOfType<CandyFieldController>(); }
    }

    private static readonly Index2D[] Cells = Enumerable.Range(0, 81).Select(i => new Index2D(i % 9, i / 9)).ToArray();

    // The screen pixel of a cell's centre.
    private static string Px(Index2D i)
    {
        return (360 + 80 * (i.x - 4)) + " " + (640 + 80 * (4 - i.y));
    }

    // Drags from one cell to another and lets the field settle.
    private void Swap(Index2D from, Index2D to, float wait = 3)
    {
        Do("drag " + Px(from) + " " + Px(to), "wait " + wait);
    }

    // The swaps that make a match, as the field's own hint search finds them.
    private static List<KeyValuePair<Index2D, Index2D>> Moves()
    {
        List<KeyValuePair<Index2D, Index2D>> moves = null;
        EventsBus.Publish(new CheckCombinationsEvent(m => moves = m));
        return moves;
    }

    // The first move (ranked lowest by `rank`).
    private void Move(float wait = 3, Rank rank = null)
    {
        var move = Moves().Where(m => m.Key != m.Value).OrderBy(rank ?? (m => 0)).First();
        Swap(move.Key, move.Value, wait);
    }

    [Fact]
    public void PlayLoadsTheLevelShowsTheFieldAndHintsAfterIdleTime()
    {
        Play();
        Assert.Equal("GameField", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("Level 1", Text("WindowGame/LevelName"));
        Assert.Equal("15", Text("WindowGame/TargetValue"));
        Assert.Equal("0/600", Text("WindowGame/Targets/15/TargetAmount"));
        Assert.Equal("0", Text("WindowGame/ScoreBar/Score"));
        Assert.Equal(25, Object.FindObjectsOfType<OrdynaryCandyView>().Length);
        Assert.Equal("", _log.ToString());
        Do("wait 6", "show");
        Assert.Equal(2, Hinted());
        Move(wait: 0.5f);
        Do("show");
        Assert.Equal(0, Hinted());
        Do("wait 6", "show");
        Assert.Equal(2, Hinted());
    }

    // The candies marked as hinted in the last `show`'s field grid.
    private int Hinted()
    {
        string shown = _out.ToString();
        _out.GetStringBuilder().Clear();
        return shown.Substring(shown.LastIndexOf("  field\n")).Count(c => c == '*');
    }

    [Fact]
    public void DragMakesAMatchThatScoresAndTakesAMove()
    {
        Play();
        int moves = Field.LevelStats.LeftMoves;
        Move();
        Assert.Equal(moves - 1, Field.LevelStats.LeftMoves);
        Assert.True(Field.ActionsHub.Score > 0);
        Assert.Equal((moves - 1).ToString(), Text("WindowGame/TargetValue"));
        var views = Object.FindObjectOfType<CandyFieldView>().CandyViews;
        foreach (var i in Cells.Where(i => views[i] != null))
            Assert.Equal(i, GameFieldHelper.WorldToIndex(views[i].transform.position, new Vector2(9, 9)));
    }

    [Fact]
    public void ASwapWithNoMatchSwapsBack()
    {
        Play();
        var moves = Moves();
        var views = Object.FindObjectOfType<CandyFieldView>().CandyViews;
        var a = Cells.First(i => i.x < 8 && views[i] != null && views[i.x + 1, i.y] != null &&
            !moves.Any(m => m.Key == i || m.Value == i || m.Key.Equals(new Index2D(i.x + 1, i.y))));
        var candy = views[a];
        Swap(a, new Index2D(a.x + 1, a.y));
        Assert.Same(candy, views[a]);
        Assert.Equal(15, Field.LevelStats.LeftMoves);
    }

    // Swaps that match until the level ends.
    private void PlayOut()
    {
        for (int i = 0; i < 60 && !AppModel.LevelModel.GameIsEnding; i++)
        {
            Move(2);
        }
        Do("wait 20");
    }

    [Fact]
    public void ReachingTheTargetsWinsAndSavesTheResult()
    {
        Play();
        PlayOut();
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupWin>());
        Assert.True(GameDbController.Instance.GetLevelInfo(1).StarsCount > 0);
        Assert.NotNull(GameDbController.Instance.GetLevelInfo(2));
        Do("click PopupWin/Body/Next", "wait 2");
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupTargets>());
        Do("click PopupTargets/Body/Play", "wait 3");
        Assert.Equal("2", AppModel.LevelModel.Metadata.Id);
    }

    [Fact]
    public void ATimedLevelRunsOutOffersTheLastChanceAndFails()
    {
        Play(5);
        Assert.True(AppModel.LevelModel.Metadata.IsTimeLimitedLevel);
        Move(100);
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupLastChance>());
        Do("click PopupLastChance/Body/Close", "wait 2");
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupFail>());
        Assert.Equal(1, GameDbController.Instance.GetLevelInfo(6).LooseCount);
        Do("click PopupFail/Body/Replay", "wait 2", "click PopupTargets/Body/Play", "wait 3");
        Assert.Equal("GameField", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(90f, AppModel.LevelModel.ViewTimeLeft);
    }

    [Fact]
    public void PauseStopsTheLevelAndBackResumesIt()
    {
        Play(1);
        Do("click Pause");
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupPause>());
        Assert.True(PauseController.Paused);
        Do("click PopupPause/Body/Back", "wait 1");
        Assert.False(WindowManager.Instance.IsWidgedShowed<PopupPause>());
        Assert.False(PauseController.Paused);
        EngineLoop.Pause(true);
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupPause>());
    }

    [Fact]
    public void LeavingToTheMenuCountsALoss()
    {
        Play(1);
        Do("click Pause", "click PopupPause/Body/Map", "click PopupExit/Yes", "wait 3");
        Assert.Equal("GUI", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(1, GameDbController.Instance.GetLevelInfo(2).LooseCount);
    }

    [Fact]
    public void TheLastChanceBuysTimeForCoins()
    {
        Play(5, 1000);
        Move(100);
        int money = GameDbController.Instance.GetMoney();
        Do("click PopupLastChance/Body/Buy", "wait 2");
        Assert.True(GameDbController.Instance.GetMoney() < money);
        Assert.False(WindowManager.Instance.IsWidgedShowed<PopupLastChance>());
        Assert.True(AppModel.LevelModel.ViewTimeLeft > 0);
    }

    [Fact]
    public void TheRetakeBoosterReshufflesAndTakesOneFromTheInventory()
    {
        Play(1);
        GameDbController.Instance.AddToInventory("bonus3", 1);
        Do("wait 1", "click WindowGame/Boosters/2", "wait 3");
        Assert.Equal(0, GameDbController.Instance.CountInInventory("bonus3"));
    }

    [Fact]
    public void TheTutorialStepWaitsForItsMoveAndASpecialCandyGoesOff()
    {
        Play(tutor: true);
        Do("click TutorMessage/Body/Ok", "wait 1");
        Assert.Equal(Translator.Translate("tutor_1_2"), Text("TutorMessage/Body/Message"));
        Swap(new Index2D(4, 5), new Index2D(4, 6));
        Assert.Null(GameObject.Find("TutorMessage"));
        Assert.True(TutorManager.IsTutorialFinished(1));
        Assert.Equal(14, Field.LevelStats.LeftMoves);
        // The tutorial's seeded field makes twists; a double tap sets one off.
        var views = Object.FindObjectOfType<CandyFieldView>().CandyViews;
        var twist = Cells.First(i => views[i] is TwistCandyView);
        int score = Field.ActionsHub.Score, twists = Object.FindObjectsOfType<TwistCandyView>().Length;
        Do("touch " + Px(twist) + " 2", "wait 2");
        Assert.True(Field.ActionsHub.Score > score);
        Assert.True(Object.FindObjectsOfType<TwistCandyView>().Length < twists);
    }

    // Level 10's tutorial (its win gives the first in-game booster, the manipulator): only that
    // booster takes a press, then the shown candy takes its use, and play goes on.
    [Fact]
    public void TheBoosterTutorialPressesItsBoosterAndUsesItOnTheShownCandy()
    {
        Play(9);
        Assert.Equal(Translator.Translate("tutor_10_1"), Text("TutorMessage/Body/Message"));
        Assert.Equal(new[] { "1" }, Object.FindObjectsOfType<Collider>().Where(c => c.enabled).Select(c => c.name));
        Do("click TutorMessage/1", "wait 1");
        Assert.Equal(Translator.Translate("tutor_10_2"), Text("TutorMessage/Body/Message"));
        var candy = Model.Candies[new Index2D(4, 3)];
        Do("touch " + Px(new Index2D(4, 3)), "wait 6");
        Assert.Null(GameObject.Find("TutorMessage"));
        Assert.True(TutorManager.IsTutorialFinished(10));
        Assert.DoesNotContain(candy, Cells.Select(i => Model.Candies[i]));
        Move();
        Assert.Equal(29, Field.LevelStats.LeftMoves);
    }

    [Fact]
    public void ABoosterOutOfStockOffersToBuyOne()
    {
        Play(1, 1000);
        Do("click WindowGame/Boosters/3", "wait 1");
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupBooster>());
        Do("click PopupBooster/Inapps/0", "wait 3");
        Assert.True(GameDbController.Instance.GetMoney() < 1030);
        Assert.Equal(0, GameDbController.Instance.CountInInventory("bonus5"));
    }

    // The mixer and the manipulator take the next tap on the field: one changes the candy, the
    // other removes it.
    [Theory]
    [InlineData(0, "bonus2")]
    [InlineData(1, "bonus1")]
    public void ATwoStepBoosterAppliesToTheTappedCandy(int slot, string id)
    {
        Play(1);
        GameDbController.Instance.AddToInventory(id, 1);
        Do("wait 1", "click WindowGame/Boosters/" + slot, "touch " + Px(new Index2D(4, 4)), "wait 3");
        Assert.Equal(0, GameDbController.Instance.CountInInventory(id));
    }

    private static bool Shown<T>() where T : IWidget
    {
        return WindowManager.Instance.IsWidgedShowed<T>();
    }

    private static CandyField Model
    {
        get { return (CandyField)typeof(CandyFieldController).GetField("_candyField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Field); }
    }

    private void PlayOn(Rank rank = null)
    {
        for (int i = 0; i < 200 && Field.LevelStats.GameStatus == GameState.Playing && Moves() != null; i++)
            Move(2, rank);
        Do("wait 30");
    }

    // Level 2, with more jelly to clear than it has, is lost: the last chance adds moves, once; PopupFail's Close leaves (Replay: level 6).
    [Fact]
    public void RunningOutOfMovesOffersTheLastChanceThenFails()
    {
        Play(1, 1000, edit: m => m.LightUpItems[0].Quantity = 99);
        PlayOn();
        Assert.True(Shown<PopupLastChance>());
        Do("click PopupLastChance/Body/Buy", "wait 2");
        Assert.True(GameDbController.Instance.GetMoney() < 1030);
        Assert.True(Field.LevelStats.LeftMoves > 0);
        PlayOn();
        Assert.True(Shown<PopupFail>());
        Assert.Equal(1, GameDbController.Instance.GetLevelInfo(2).LooseCount);
        Do("click PopupFail/Body/Close", "wait 3");
        Assert.Equal("GUI", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    // With an ad on the device the win popup offers NoAds, which opens the coins popup.
    [Theory]
    [InlineData("Replay")]
    [InlineData("Close")]
    [InlineData("NoAds")]
    public void TheWinPopupReplaysOrClosesOrOffersNoAds(string button)
    {
        Play();
        System.Environment.SetEnvironmentVariable("GAME_AD_RESULT", button == "NoAds" ? "finished" : null);
        PlayOut();
        Do("click PopupWin/" + (button == "NoAds" ? "Panel/" : "Body/") + button, "wait 3");
        Assert.True(button == "Replay" ? Shown<PopupTargets>() : button == "NoAds" ? Shown<PopupMoney>()
            : UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GUI");
    }

    [Fact]
    public void ThePausePopupShowsHelpAndReplays()
    {
        Play(1);
        Do("click Pause", "click PopupPause/Body/Help", "wait 1");
        Assert.True(Shown<PopupHelp>());
        Do("key escape", "wait 1", "click PopupPause/Body/Replay", "click PopupExit/Yes", "wait 2");
        Assert.True(Shown<PopupTargets>());
        Assert.Equal(1, GameDbController.Instance.GetLevelInfo(2).LooseCount);
    }

    // Level 1's candies laid with no move: the field reshuffles them (CheckStatusFieldState).
    [Fact]
    public void AFieldWithNoMoveLeftIsReshuffled()
    {
        System.Func<Index2D, int> colour = i => (i.y % 2 * 2 + i.x) % 4;
        Play(edit: m => { foreach (var i in Cells.Where(i => m.SlotsMap[i.y][i.x].ItemType == SlotsItmes.Candy)) m.SlotsMap[i.y][i.x] = new SlotMetadata(colour(i)); });
        Assert.Contains(Cells, i => Model.Candies[i] is BaseColoredCandy c && (int)c.Color != colour(i));
        Assert.NotEmpty(Moves());
        Assert.Equal(GameState.Playing, Field.LevelStats.GameStatus);
    }

    // A cell beside (row 4) or under (row 5) the line that the swap makes loses a layer: the field's
    // count of `type` goes from `layers` to lo..hi (hi -1: fewer). A `slot` candy sits above the cell.
    [Theory]
    [InlineData(CellTypesBinary.CREAM, 4, typeof(IceCell), 1)]
    [InlineData(CellTypesBinary.GUM4, 4, typeof(GumCell), 4)]
    [InlineData(CellTypesBinary.JELLY1, 5, typeof(JellyCell), 1)]
    [InlineData(CellTypesBinary.LOCK, 5, typeof(LockedCell), 1)]
    [InlineData(CellTypesBinary.PAINT, 4, typeof(CrystalCell), 1, 1, 1)] // never breaks
    [InlineData(CellTypesBinary.POPCORN, 4, typeof(PopcornCell), 1)]
    [InlineData(CellTypesBinary.POPCORN_FACTORY, 4, typeof(PopcornCell), 0, 1, 1)] // spawns one a move
    [InlineData(CellTypesBinary.FILLER, 5, typeof(FillerCell), 1, 4, 81)] // spreads over the line
    [InlineData(CellTypesBinary.CANNON_LOCK_1, 4, typeof(CannonLockCell), 1)]
    [InlineData(CellTypesBinary.CANNON, 4, typeof(JellyCell), 0, 1, 1)] // shoots a jelly a move
    [InlineData(CellTypesBinary.NORMAL, 5, typeof(ClamberLockCell), 0, 1, 1, 62)] // climbs, locking its old cell
    [InlineData(CellTypesBinary.NORMAL, 6, typeof(BeeCandy), 1, 0, -1, 70)] // goes off in the line
    [InlineData(CellTypesBinary.INGREDIENT_OUT, 5, typeof(BaseFruit), 1, 0, -1, 80)] // takes the fruit falling in
    public void ACellBehavesAsItsCodeSays(int bit, int y, System.Type type, int layers, int lo = 0, int hi = -1, int slot = -1)
    {
        Play(edit: m => { m.CellsMap[y][5] = new CellMetadata(1 << CellTypesBinary.NORMAL | 1 << bit); if (slot >= 0) m.SlotsMap[y - 1][5] = new SlotMetadata(slot); });
        int Count(ICell c) => c == null ? 0 : (type.IsInstanceOfType(c) ? 1 : 0) + Count(c.GetChild);
        int All() => Cells.Sum(i => Count(Model.Cells[i]) + (type.IsInstanceOfType(Model.Candies[i]) ? 1 : 0));
        Assert.Equal(layers, All());
        Swap(new Index2D(4, 5), new Index2D(4, 6));
        Assert.InRange(All(), lo, hi < 0 ? layers - 1 : hi);
        Assert.True(_log.Length == 0, _log.ToString());
    }

    // Level 6's portal: the match under its exit (5,1) pulls the three candies above its entry (3,7) across.
    [Fact]
    public void CandiesFallingIntoAPortalComeOutOfItsExit()
    {
        Play(5, edit: m => AppModel.LevelModel.Metadata.SlotsMap = Enumerable.Range(0, 9).Select(y => Enumerable.Range(0, 9).Select(x => new SlotMetadata(x == 5 && y > 4 && y < 7 ? 0 : (x + y % 2 * 2) % 4)).ToArray()).ToArray());
        var entry = new[] { 7, 6, 5 }.Select(y => Model.Candies[new Index2D(3, y)]).ToArray();
        Assert.All(entry, Assert.NotNull);
        Swap(new Index2D(5, 7), new Index2D(6, 7));
        Assert.Equal(entry, new[] { 3, 2, 1 }.Select(y => Model.Candies[new Index2D(5, y)]));
        Assert.True(_log.Length == 0, _log.ToString());
    }

    // Column 4 holds only (4,4)-(4,7), so it is walked after columns 3 and 5, which reach row 8.
    // The four in it leave a special at (4,5); a candy from (3,3) or (5,3) slides into (4,4) above
    // it, and falls on in the next pass: the field takes the next swap.
    [Fact]
    public void ACandyThatSlidIntoALaterColumnFallsOnAndTheFieldTakesTheNextSwap()
    {
        Play(edit: m =>
        {
            foreach (var i in Cells)
            {
                m.CellsMap[i.y][i.x] = new CellMetadata(i.x % 8 == 0 || i.y == 0 || i.x == 4 && (i.y < 4 || i.y == 8) ? 0 : i.y == 1 ? 18 : 2);
                m.SlotsMap[i.y][i.x] = new SlotMetadata(i.x == 3 && i.y == 5 || i.x == 4 && i.y == 7 ? 0 : (i.x + i.y % 2 * 2) % 4);
            }
        });
        Swap(new Index2D(3, 5), new Index2D(4, 5));
        int moves = Field.LevelStats.LeftMoves;
        Move();
        Assert.Equal(moves - 1, Field.LevelStats.LeftMoves);
        Assert.True(_log.Length == 0, _log.ToString());
    }

    // Each mode's targets count and end the level (PartTarget never counts the score: the score
    // label does). Moves below a fruit go first.
    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(7)]
    [InlineData(12)]
    public void EachModesTargetsCountAndEndTheLevel(int level)
    {
        Play(level - 1);
        System.Func<string> targets = () => string.Join(",", GameObject.Find("WindowGame").GetComponentsInChildren<UILabel>().Where(l => l.name == (level == 1 ? "Score" : "TargetAmount")).Select(l => l.text));
        string start = targets();
        PlayOn(m => -Cells.Count(f => Model.Candies[f] is IFruit && (m.Key.x == f.x && m.Key.y > f.y || m.Value.x == f.x && m.Value.y > f.y)));
        Assert.NotEqual(start, targets());
        Assert.True(Field.LevelStats.GameStatus == GameState.Win ? Shown<PopupWin>() || Shown<PopupAwards>() : Shown<PopupLastChance>());
    }
}
