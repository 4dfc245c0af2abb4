using Pi;
using Xunit;

public class PiProgressTests
{
    [Fact]
    public void DoneOnceWhenSelfChildrenAndLocksAreDone()
    {
        var parent = new PiProgress(this);
        var child = new PiProgress(this);
        int done = 0;
        parent.OnDone += () => done++;
        parent.Start();
        parent.AddChild(child);
        child.Start();
        parent.Lock(this);
        parent.CompleteSelf();
        Assert.Equal(0, done);
        child.CompleteSelf();
        Assert.Equal(0, done);
        parent.Unlock(this);
        Assert.Equal(1, done);
        parent.CompleteSelf();
        Assert.Equal(1, done);
    }
}
