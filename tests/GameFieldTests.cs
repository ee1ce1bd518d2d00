using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A level played from the menu as the start plays it: MainScreen Play, PopupTargets Play, the
// GameField scene, and typed touches on the field (a cell is 80 pixels; see GameFieldScene).
public class GameFieldTests : System.IDisposable
{
    private readonly StringWriter _out = new StringWriter();
    private Player.Shell _shell;
    private readonly System.Text.StringBuilder _log = new System.Text.StringBuilder();

    // Plays the level after `won` levels already won, with `money` coins added and level 1's
    // tutorial done unless `tutor`.
    private void Play(int won = 0, int money = 0, bool tutor = false)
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
        Do("click Play", "click Body/Play", "wait 3");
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

    private void Move(float wait = 3)
    {
        var move = Moves().First(m => m.Key != m.Value);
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
        Do("wait 6");
        Assert.Contains(Object.FindObjectsOfType<TweenScale>(), t => t.enabled && t.GetComponent<BaseCandyView>() != null);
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

    // Each level's cells, candies and goals load and take swaps with no exception.
    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(5)]
    [InlineData(6)]
    [InlineData(7)]
    [InlineData(8)]
    [InlineData(9)]
    [InlineData(10)]
    public void EachLevelPlays(int level)
    {
        Play(level - 1);
        Assert.Equal(level.ToString(), AppModel.LevelModel.Metadata.Id);
        // Three swaps, or fewer where the level already ended (no move is offered then).
        for (int i = 0; i < 3 && Moves() != null; i++)
            Move();
        Assert.True(_log.Length == 0, _log.ToString());
    }
}
