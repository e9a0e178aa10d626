/*
 * Exercises the process-wide EventBus singleton. Handlers for one EventID run from highest to
 * lowest priority, and a duplicate registration runs once. A handler removed during a Post is not
 * called later in that Post, while one added during it waits for the next Post. A throwing handler
 * stops the lower ones and its exception reaches Post. Because the bus is shared, each test
 * unregisters what it registered. The last test checks LogController's on/off switch by capturing
 * Console output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Game.Core.Event;
using LogFramework;
using EventHandler = Game.Core.Event.EventHandler;
using Xunit;

public class EventBusTests
{
    [Fact]
    public void HandlersRunByPriorityOnceEachUntilUnregistered()
    {
        List<string> calls = new List<string>();
        // Each handler records its tag and the first posted argument, so the list shows both the
        // order and which Post ran it.
        EventHandler low = p => calls.Add("low " + p.GetData<int>(0));
        EventHandler middle = p => calls.Add("middle " + p.GetData<int>(0));
        EventHandler high = p => calls.Add("high " + p.GetData<int>(0));
        EventBus bus = Singleton<EventBus>.Instance;
        // No priority is given here, and the order asserted below places it between -1 and 5.
        bus.Register(EventID.CloseGameTime, middle);
        bus.Register(EventID.CloseGameTime, low, -1);
        bus.Register(EventID.CloseGameTime, high, 5);
        // Registered twice on purpose; the expected list has only one "high" per Post.
        bus.Register(EventID.CloseGameTime, high, 5);

        bus.Post(EventID.CloseGameTime, 7);
        bus.UnRegister(EventID.CloseGameTime, middle);
        bus.Post(EventID.CloseGameTime, 8);
        bus.UnRegister(EventID.CloseGameTime, low);
        bus.UnRegister(EventID.CloseGameTime, high);
        // All three are gone, so posting 9 adds nothing to the list.
        bus.Post(EventID.CloseGameTime, 9);

        Assert.Equal(new[] { "high 7", "middle 7", "low 7", "high 8", "low 8" }, calls);
        Assert.False(bus.IsRegistered(EventID.CloseGameTime, high));
    }

    [Fact]
    public void AHandlerThatRemovesOrAddsOthersDuringAPostSkipsAndRepeatsNone()
    {
        List<string> calls = new List<string>();
        EventBus bus = Singleton<EventBus>.Instance;
        EventHandler low = p => calls.Add("low");
        EventHandler middle = p => calls.Add("middle");
        EventHandler late = p => calls.Add("late");
        EventHandler high = p =>
        {
            calls.Add("high");
            bus.UnRegister(EventID.CloseGameTime, low);
            bus.Register(EventID.CloseGameTime, late, -2);
        };
        bus.Register(EventID.CloseGameTime, low, -1);
        bus.Register(EventID.CloseGameTime, middle);
        bus.Register(EventID.CloseGameTime, high, 5);
        try
        {
            bus.Post(EventID.CloseGameTime);
            bus.Post(EventID.CloseGameTime);
            // First Post: high, then middle; low was removed before its turn, and late, added
            // mid-Post, does not run. Second Post: high registers late again without duplicating
            // it, giving high, middle, late.
            Assert.Equal(new[] { "high", "middle", "high", "middle", "late" }, calls);
        }
        finally
        {
            bus.UnRegister(EventID.CloseGameTime, high);
            bus.UnRegister(EventID.CloseGameTime, middle);
            bus.UnRegister(EventID.CloseGameTime, late);
        }
    }

    [Fact]
    public void AThrowingHandlerStopsTheLowerOnesAndReachesThePoster()
    {
        List<string> calls = new List<string>();
        EventHandler fails = p => throw new InvalidOperationException("handler failed");
        EventHandler later = p => calls.Add("later");
        EventBus bus = Singleton<EventBus>.Instance;
        bus.Register(EventID.CloseGameTime, fails, 1);
        bus.Register(EventID.CloseGameTime, later);
        try
        {
            // The handler at priority 1 runs before the default-priority one, so its throw keeps
            // "later" from ever running.
            Assert.Throws<InvalidOperationException>(() => bus.Post(EventID.CloseGameTime));
            Assert.Empty(calls);
        }
        finally
        {
            bus.UnRegister(EventID.CloseGameTime, fails);
            bus.UnRegister(EventID.CloseGameTime, later);
        }
    }

    [Fact]
    public void TheLogSwitchSilencesLogsButNotErrors()
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            // With logging off, Log and LogWorning print nothing but LogError still does.
            LogController.LogEnable(false);
            LogController.Log(this, "quiet");
            LogController.LogWorning(this, "quiet too");
            LogController.LogError(this, "still shown");
            LogController.LogEnable(true);
            LogController.Log(this, "shown", ColorType.Green);
        }
        finally
        {
            // Logging is switched back on and Console restored even when an assert inside fails,
            // since both are global.
            LogController.LogEnable(true);
            Console.SetOut(console);
        }
        Assert.DoesNotContain("quiet", output.ToString());
        // The caller object yields the class name in brackets before the message.
        Assert.Contains("[EventBusTests] still shown", output.ToString());
        Assert.Contains("<color=green>[EventBusTests] shown</color>", output.ToString());
    }
}
