using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A level played from the menu as the start plays it: MainScreen Play, PopupTargets Play, the
// GameField scene, and typed touches on the field (a cell is 80 pixels; see GameFieldScene).
public class GameFieldTests
{
    private readonly StringWriter _out = new StringWriter();
    private Player.Shell _shell;

    private readonly System.Text.StringBuilder _log = new System.Text.StringBuilder();

    // Plays the level after `won` levels already won, with `money` coins added and level 1's
    // tutorial done unless `tutor`.
    private void Play(int won = 0, int money = 0, bool tutor = false)
    {
        TestWorld.Fresh();
        GameDbController.Instance.CloseAll();
        TutorManager.Instance.Clear();
        var db = GameDbController.Instance;
        for (int i = 1; i <= won; i++)
            db.UpdateLevelInfo(new LevelInfo(i, 100, 3));
        if (won > 0)
            db.UpdateLevelInfo(new LevelInfo(won + 1, 0, 0));
        db.AddMoney(money);
        if (!tutor)
            db.SetAppFlag("Tutor1", true);
        Application.logMessageReceived += (c, st, t) => { if (t != LogType.Log) _log.AppendLine(t + " " + c + "\n" + string.Join("\n", st.Split((char)10).Take(4))); };
        Player.Program.Boot();
        EngineLoop.RegisterScene("GameField", Player.GameFieldScene.Build);
        _shell = new Player.Shell(_out);
        Do("click Play", "click Body/Play", "wait 3");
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

    // The screen pixel of a cell's centre.
    private static string Px(Index2D i)
    {
        return (360 + 80 * (i.x - 4)) + " " + (640 + 80 * (4 - i.y));
    }

    // A swap that makes a match, as the field's own hint search finds it.
    private static KeyValuePair<Index2D, Index2D> Move()
    {
        List<KeyValuePair<Index2D, Index2D>> moves = null;
        EventsBus.Publish(new CheckCombinationsEvent(m => moves = m));
        return moves.First(m => m.Key != m.Value);
    }

    [Fact]
    public void PlayLoadsTheLevelAndShowsTheField()
    {
        Play();
        Do("show");
        File.WriteAllText("/tmp/h11-show.txt", _out.ToString() + _log);
        Assert.Equal("GameField", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(AppModel.LevelModel);
    }

    [Fact]
    public void DragMakesAMatchThatScoresAndTakesAMove()
    {
        Play();
        int moves = Field.LevelStats.LeftMoves;
        var move = Move();
        Do("drag " + Px(move.Key) + " " + Px(move.Value), "wait 3");
        File.WriteAllText("/tmp/h11-show2.txt", _out.ToString() + _log);
        Assert.Equal(moves - 1, Field.LevelStats.LeftMoves);
        Assert.True(Field.ActionsHub.Score > 0);
        Assert.Equal((moves - 1).ToString(), Text("WindowGame/TargetValue"));
    }

    // Swaps that match until the level ends.
    private void PlayOut()
    {
        for (int i = 0; i < 60 && !AppModel.LevelModel.GameIsEnding; i++)
        {
            var move = Move();
            Do("drag " + Px(move.Key) + " " + Px(move.Value), "wait 2");
        }
        Do("wait 20");
    }

    [Fact]
    public void ReachingTheTargetsWinsAndSavesTheResult()
    {
        Play();
        PlayOut();
        Do("show");
        File.WriteAllText("/tmp/h11-show3.txt", _out.ToString() + _log);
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
        var move = Move();
        Do("drag " + Px(move.Key) + " " + Px(move.Value), "wait 100");
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupLastChance>());
        Do("click PopupLastChance/Body/Close", "wait 2", "show");
        File.WriteAllText("/tmp/h11-show4.txt", _out.ToString() + _log);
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
        Do("click Pause", "show");
        File.WriteAllText("/tmp/h11-show8.txt", _out.ToString() + _log);
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupPause>());
        Assert.True(PauseController.Paused);
        Do("click PopupPause/Body/Back", "wait 1");
        Assert.False(WindowManager.Instance.IsWidgedShowed<PopupPause>());
        Assert.False(PauseController.Paused);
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
        var move = Move();
        Do("drag " + Px(move.Key) + " " + Px(move.Value), "wait 100");
        int money = GameDbController.Instance.GetMoney();
        Do("click PopupLastChance/Body/Buy", "wait 2", "show");
        File.WriteAllText("/tmp/h11-show5.txt", _out.ToString() + _log);
        Assert.True(GameDbController.Instance.GetMoney() < money);
        Assert.False(WindowManager.Instance.IsWidgedShowed<PopupLastChance>());
        Assert.True(AppModel.LevelModel.ViewTimeLeft > 0);
    }

    [Fact]
    public void TheRetakeBoosterReshufflesAndTakesOneFromTheInventory()
    {
        TestWorld.Fresh();
        Play();
        GameDbController.Instance.AddToInventory("bonus3", 1);
        Do("wait 1");
        var before = Field.LevelStats.LeftMoves;
        Do("click WindowGame/Boosters/2", "wait 3", "show");
        File.WriteAllText("/tmp/h11-show6.txt", _out.ToString() + _log);
        Assert.Equal(0, GameDbController.Instance.CountInInventory("bonus3"));
    }

    [Fact]
    public void TheTutorialStepWaitsForItsMove()
    {
        Play(tutor: true);
        Do("click TutorMessage/Body/Ok", "wait 1", "show");
        File.WriteAllText("/tmp/h11-show7.txt", _out.ToString() + _log);
        Assert.Equal(Translator.Translate("tutor_1_2"), Text("TutorMessage/Body/Message"));
        Do("drag " + Px(new Index2D(4, 5)) + " " + Px(new Index2D(4, 6)), "wait 3");
        Assert.Null(GameObject.Find("TutorMessage"));
        Assert.True(TutorManager.IsTutorialFinished(1));
        Assert.Equal(14, Field.LevelStats.LeftMoves);
    }

    [Fact]
    public void ADoubleTapActivatesTheCandy()
    {
        Play();
        var tapped = new List<Index2D>();
        EventsBus.AddEventListener(typeof(ActivateActionEvent), e => tapped.Add(((ActivateActionEvent)e).ActivateCandyIndex));
        var at = new Vector2(360 + 80 * 2, 640 - 80 * 1);
        foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended, TouchPhase.Began, TouchPhase.Ended })
            Input.QueueTouch(at, phase);
        Do("wait 1");
        Assert.Equal(new[] { new Index2D(6, 5) }, tapped);
    }

    [Fact]
    public void ABoosterOutOfStockOffersToBuyOne()
    {
        Play(1, 1000);
        Do("click WindowGame/Boosters/3", "wait 1");
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupBooster>());
        Do("click PopupBooster/Inapps/0", "wait 3");
        Assert.True(GameDbController.Instance.GetMoney() < 1030);
        File.WriteAllText("/tmp/h11-show9.txt", _out.ToString() + _log);
    }
}
