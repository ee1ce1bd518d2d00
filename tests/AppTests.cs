/*
 * Tests of the persistence controller, the task scheduler and the JSON decoder, each database or
 * task test starting from a new data folder made by TestWorld.Fresh. FreshDb closes the singleton
 * controller so that the next Instance access opens a database in that folder, which is why it
 * must be called after Fresh and never before it. Database tests write values, close everything
 * and read them back from the reopened file. Task tests pump EngineLoop frames, because
 * TaskManager only starts delayed tasks and delivers completion callbacks while frames run. The
 * JSON test needs no data folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

// The application's own services: database, tasks, JSON and small utilities.
public class AppTests
{
    private static GameDbController FreshDb()
    {
        // The controller is a singleton; dropping it makes the next use open the new data folder.
        GameDbController.Instance.CloseAll();
        return GameDbController.Instance;
    }

    [Fact]
    public void Database_is_created_and_keeps_progress_across_a_reopen()
    {
        // Fresh returns the data folder, so the test can check that the database file was created
        // inside it.
        string dir = TestWorld.Fresh();
        var db = FreshDb();
        Assert.True(File.Exists(Path.Combine(dir, GameDbController.DataBaseName)));
        // A new database starts with 30 coins and level 1 unlocked; the 50 read after the reopen
        // is 30 plus the 20 added below.
        Assert.Equal(30, db.GetMoney());
        Assert.Equal(1, db.GetLastUnlockedLevelIndex());

        db.AddMoney(20);
        db.UpdateLevelInfo(new LevelInfo(1, 500, 2));
        // Stars add up across levels (2 + 3 = 5), and an entry for level 2 makes it the last
        // unlocked level.
        db.UpdateLevelInfo(new LevelInfo(2, 300, 3));
        db.AddToInventory("booster1", 3);
        // PushString and PopString form a first-in, first-out queue that returns null once empty;
        // the semicolon and the apostrophe check that such text is stored and read back unchanged.
        db.PushString("money;5");
        db.PushString("it's");
        // After CloseAll the next Instance access reopens the same file, so every value below
        // comes from storage rather than from the open connection.
        db.CloseAll();

        db = GameDbController.Instance;
        Assert.Equal(50, db.GetMoney());
        Assert.Equal(5, db.GetTotalStars());
        Assert.Equal(2, db.GetLastUnlockedLevelIndex());
        Assert.Equal(500, db.GetLevelInfo(1).Score);
        Assert.Equal(3, db.CountInInventory("booster1"));
        Assert.Equal("money;5", db.PopString());
        Assert.Equal("it's", db.PopString());
        Assert.Null(db.PopString());
    }

    [Fact]
    public void Unsynced_events_number_themselves_and_clear_up_to_an_id()
    {
        TestWorld.Fresh();
        var db = FreshDb();
        db.PushUnsyncedEvent("a");
        db.PushUnsyncedEvent("b");
        // The ref argument receives the id of the last event returned: "a" is 1 and "b" is 2, so
        // last becomes 2, and clearing up to 2 leaves only "c", whose id 3 is then written to
        // last.
        int last = 0;
        Assert.Equal(new[] {"a", "b"}, db.GetUnsyncedEvents(ref last));
        db.PushUnsyncedEvent("c");
        db.ClearUnsyncedEvents(last);
        Assert.Equal(new[] {"c"}, db.GetUnsyncedEvents(ref last));
        Assert.Equal(3, last);

        // Setting the same flag twice is accepted, and it then reads as set; a flag that was never
        // set reads as not set.
        db.SetAppFlag("it's set");
        db.SetAppFlag("it's set");
        Assert.True(db.IsAppFlagSet("it's set"));
        Assert.False(db.IsAppFlagSet("other"));
    }

    [Fact]
    public void Async_task_writes_from_its_thread_and_completes_on_the_main_thread()
    {
        TestWorld.Fresh();
        var db = FreshDb();
        // The main thread's id is kept so it can be compared with the thread that runs the
        // completion callback.
        int mainThread = Thread.CurrentThread.ManagedThreadId;
        int completedOn = -1;
        // The task body runs on another thread, adding 50 coins one at a time to the starting 30
        // (giving 80), then closes that thread's connection with Close rather than CloseAll.
        TaskManager.Instance.AddTask(new AsyncTask(() =>
        {
            for (int i = 0; i < 50; i++)
            {
                db.AddMoney(1);
            }
            db.Close();
        }, System.Threading.ThreadPriority.Normal), onComplete: t => completedOn = Thread.CurrentThread.ManagedThreadId);
        // The loop gives up after 20 seconds. On each pass it reads money on the main thread while
        // the worker writes, runs one frame so TaskManager can deliver completion, and sleeps 1
        // ms.
        var deadline = DateTime.Now.AddSeconds(20);
        while (completedOn < 0 && DateTime.Now < deadline)
        {
            db.GetMoney();
            EngineLoop.Frame();
            Thread.Sleep(1);
        }
        // Completion must be reported on the test's own thread, from inside EngineLoop.Frame, and
        // never on the worker thread.
        Assert.Equal(mainThread, completedOn);
        Assert.Equal(80, db.GetMoney());
    }

    [Fact]
    public void Delayed_task_runs_after_its_delay_and_never_inside_AddTask()
    {
        TestWorld.Fresh();
        int runs = 0;
        ITask completed = null;
        var task = new RunActionTask(() => runs++);
        // The delay is 0.5 s: after 0.45 s the task has not run, and the next 0.1 s brings the
        // total to 0.55 s, so it runs exactly once and hands itself to the callback.
        TaskManager.Instance.AddTask(task, 0.5f, t => completed = t);
        Assert.Equal(0, runs);
        EngineLoop.Run(0.45f);
        Assert.Equal(0, runs);
        EngineLoop.Run(0.1f);
        Assert.Equal(1, runs);
        Assert.Same(task, completed);
    }

    [Fact]
    public void Unscaled_task_runs_while_time_is_stopped()
    {
        TestWorld.Fresh();
        bool scaled = false, unscaled = false;
        // With timeScale at 0, scaled time stands still, so the first task's 0.2 s delay never
        // ends; the Unscaled task counts real frame time and runs within the 1 s.
        Time.timeScale = 0f;
        TaskManager.Instance.AddTask(new RunActionTask(() => scaled = true), 0.2f);
        TaskManager.Instance.AddTask(new RunActionTask(() => unscaled = true), 0.2f, null, TaskManager.TimeoutMode.Unscaled);
        EngineLoop.Run(1f);
        Assert.True(unscaled);
        Assert.False(scaled);
    }

    [Fact]
    public void Aborted_tasks_never_run_even_while_waiting()
    {
        TestWorld.Fresh();
        var ran = new List<string>();
        bool completed = false;
        // Even a zero-delay task does not run until a frame passes, so aborting before any frame
        // stops both GameFieldActionTasks and skips the completion callback; only the task of the
        // other type runs.
        TaskManager.Instance.AddTask(new GameFieldActionTask(() => ran.Add("now")), 0f, t => completed = true);
        TaskManager.Instance.AddTask(new GameFieldActionTask(() => ran.Add("later")), 0.3f);
        TaskManager.Instance.AddTask(new RunActionTask(() => ran.Add("other")), 0.1f);
        TaskManager.Instance.AbortAllTasksOfType(typeof(GameFieldActionTask));
        EngineLoop.Run(1f);
        Assert.Equal(new[] {"other"}, ran);
        Assert.False(completed);
    }

    [Fact]
    public void Json_gives_plain_values_and_null_for_malformed_text()
    {
        var list = (ArrayList) JSON.JsonDecode(" [1e2, \"a\\u0041\\n\", false, null, {}] ");
        Assert.Equal(new object[] {100.0, "aA\n", false, null}, list.Cast<object>().Take(4));
        Assert.IsType<Hashtable>(list[4]);
        // A trailing comma, text after the value and an unterminated string each make the decoder
        // return null rather than throw.
        Assert.Null(JSON.JsonDecode("{\"a\": 1,}"));
        Assert.Null(JSON.JsonDecode("[1] 2"));
        Assert.Null(JSON.JsonDecode("{\"a\": \"open"));
    }
}
