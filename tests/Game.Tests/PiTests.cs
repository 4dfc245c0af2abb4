using System;
using Pi;
using Xunit;

/// <summary>The Pi framework's console, variables, events and preferences.</summary>
public class PiTests
{
    [Fact]
    public void ConsoleRunsCommandsRefusesUnknownOnesAndKeepsTheFirstOfTwoNames()
    {
        G.RegisterConsoleCommand("test.echo", r => { r.Output = "first"; r.IsDone = true; });
        int second = 0, count = 0;
        G.RegisterConsoleCommand("test.echo", () => second++);
        Assert.Equal(("first", 0), (G.ExecForResult(" test.echo 120").Output, second));
        G.RegisterConsoleCommand("test.count", () => count++);
        Assert.Equal((true, 1), (G.ExecForResult("test.count").IsDone, count));
        var unknown = G.ExecForResult("test.none");
        Assert.Equal((true, -1, true), (unknown.Error, unknown.Code, unknown.IsDone));
    }

    [Fact]
    public void VariableListenersAndEventHandlersRunUntilRemoved()
    {
        int changed = 0, raised = 0;
        Action listener = () => changed++;
        G.AddVarChangeHandler("test.var", listener);
        G.SetVar("test.var", 3);
        Assert.Equal((1, 3), (changed, G.GetVar<int>("test.var")));
        G.RemoveVarChangeHandler("test.var", listener);
        G.SetVar("test.var", 4);
        Assert.Equal(1, changed);

        PiEventHandler handler = e => raised += (int)e.Args;
        G.AddEventHandler("test.event", handler);
        G.RaiseEvent("test.event", this, 2);
        G.RaiseEvent("test.other", this, 5);
        G.RemoveEventHandler("test.event", handler);
        G.RaiseEvent("test.event", this, 2);
        Assert.Equal(2, raised);
    }

    [Fact]
    public void PreferenceBoolIsStoredAndAnAbsentOneKeepsItsFirstDefault()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Game.Prefs);
        G.Preference.DeleteKey("test.bool");
        Assert.True(G.Preference.GetBool("test.bool", true));
        Assert.True(G.Preference.GetBool("test.bool", false));
        G.Preference.SetBool("test.bool", false);
        Assert.False(G.Preference.GetBool("test.bool", true));
    }
}
