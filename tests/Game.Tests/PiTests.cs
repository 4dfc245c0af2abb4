using System;
using Pi;
using Xunit;

/// <summary>The Pi framework's console, variables, events and preferences.</summary>
public class PiTests
{
    [Fact]
    public void ConsoleRunsCommandsRefusesUnknownOnesAndKeepsTheFirstOfTwoNames()
    {
        int first = 0;
        G.RegisterConsoleCommand("test.count", () => first++);
        G.RegisterConsoleCommand("test.count", r => { r.Output = "second"; r.IsDone = true; });
        var result = G.ExecForResult("test.count 120");
        Assert.True(result.IsDone);
        Assert.Null(result.Output);
        Assert.Equal(1, first);
        G.RegisterConsoleCommand("test.echo", r => { r.Output = "echo"; r.IsDone = true; });
        Assert.Equal("echo", G.ExecForResult(" test.echo ").Output);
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
