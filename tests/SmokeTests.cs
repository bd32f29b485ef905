using UnityEngine;
using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void BootRuns()
    {
        var gc = Boot();
        Assert.Same(gc, GameControl.control);
        Assert.True(System.IO.File.Exists(DataDir + "/savefile.txt"));
    }
}
