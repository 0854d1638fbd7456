using System.Linq;
using Xunit;

// One test a job of shared/design.md, each through the example as a user runs it.
public class JobTests
{
    static void AssertStartLayout(Show show)
    {
        Assert.Equal((-2f, 4.65f, "backspace"), show["backspace"]);
        Assert.Equal((-0.5f, 4.65f, "question"), show["question"]);
        Assert.Equal((0.9f, 4.65f, "refr"), show["refr"]);
        Assert.Equal(0, Game.Score(show));
        Assert.Equal((0f, -4.94f, "hurl"), show["hurl"]);
        Assert.Equal(97, Game.Blocks(show));
        Assert.Empty(Game.Balls(show));
    }

    [Fact]
    public void StartShowsTheLayout()
    {
        AssertStartLayout(Game.Shows(Game.Run("show\n")).Single());
    }
}
