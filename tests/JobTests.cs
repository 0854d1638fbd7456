/*
 * Checks the game end to end. Most tests pipe a command script into a fresh example process
 * through Game.Run and split the printed show blocks with Game.Shows. They then compare sprite
 * positions, the score, block and ball counts, or the exact lines printed for quit and for opened
 * pages. The last test instead builds only the Init object inside the test process and runs the
 * player loop on strings, so no camera exists.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of shared/design.md, each through the example as a user runs it.
public class JobTests
{
    const string Portal = "open https://portal.example/GP/GamePortal/index.html", About = "open https://portal.example/Pg/Index/PgF-PgFGP_PopcornAbout-GP";

    /// <summary>
    /// Floats are compared exactly with values parsed from show's two-decimal text, so the expected
    /// figures must be what F2 prints; 97 blocks and no balls mark a fresh game.
    /// </summary>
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

    [Theory]
    [InlineData("RightArrow", 1)]
    [InlineData("LeftArrow", -1)]
    public void ArrowKeyMovesThePaddleToThePanelEdgeAndSendsTheBallsToItsSide(string key, int side)
    {
        // Held 10 frames, then one frame after release so the release registers; the next 20 idle
        // frames must not move the paddle, and 100 more held frames must take it to about ±2.
        var shows = Game.Shows(Game.Run($"key {key}\nframes 10\nrelease {key}\nframes 1\nshow\nframes 20\nshow\nkey {key}\nframes 100\nshow\n"));
        Assert.True(shows[0]["hurl"].x * side > 0);
        Assert.Equal(4, Game.Balls(shows[0]).Count());
        Assert.All(Game.Balls(shows[0]), ball => Assert.True(ball.x * side > 0 && ball.y > -4.64f));
        Assert.Equal(shows[0]["hurl"], shows[1]["hurl"]);
        Assert.InRange(shows[2]["hurl"].x * side, 1.9f, 2.03f);
    }

    [Fact]
    public void ClickAndTouchGlideThePaddleToThePoint()
    {
        var shows = Game.Shows(Game.Run("click 1.5 -1\nframes 60\nshow\ntouch -1.2 -1\nframes 60\nshow\n"));
        Assert.InRange(shows[0]["hurl"].x, 1.4f, 1.6f);
        Assert.InRange(shows[1]["hurl"].x, -1.3f, -1.1f);
    }

    [Fact]
    public void BallsStayInThePanelAndLeaveOnlyBelowThePaddle()
    {
        // A show every 5 frames samples the balls closely enough that a ball gone from the next
        // show must have been below -4.5 in this one.
        var shows = Game.Shows(Game.Run("key RightArrow\n" + string.Concat(Enumerable.Repeat("frames 5\nshow\n", 600))));
        for (int i = 0; i < shows.Count; i++)
        {
            foreach (var ball in shows[i].Where(s => s.Key.StartsWith("ball")))
            {
                Assert.InRange(ball.Value.x, -2.35f, 2.35f);
                Assert.InRange(ball.Value.y, -5f, 4.05f);
                if (i + 1 < shows.Count && !shows[i + 1].ContainsKey(ball.Key)) Assert.True(ball.Value.y < -4.5f);
            }
        }
        Assert.True(Game.Balls(shows[^1]).Count() < 4);
    }

    [Fact]
    public void EachBrokenBlockLeavesTheViewAndScoresOne()
    {
        var show = Game.Shows(Game.Run("key RightArrow\nframes 900\nshow\n")).Single();
        Assert.True(Game.Score(show) > 0);
        // Blocks start at 97, so every block missing from the view must equal one point of score.
        Assert.Equal(97 - Game.Blocks(show), Game.Score(show));
    }

    [Fact]
    public void RestartGivesTheStartLayoutBackAndWaits()
    {
        // The click lands on the refr button, and the start layout must hold both one frame and 50
        // frames later, with no balls launched.
        var shows = Game.Shows(Game.Run("key RightArrow\nframes 900\nrelease RightArrow\nshow\nclick 0.9 4.65\nframes 1\nshow\nframes 50\nshow\n"));
        Assert.True(Game.Score(shows[0]) > 0);
        AssertStartLayout(shows[1]);
        AssertStartLayout(shows[2]);
    }

    [Fact]
    public void ASecondClickWhileTheButtonIsShrunkIsIgnored()
    {
        // Of three clicks on the backspace button, the one 5 frames after the first is ignored;
        // the one 20 frames later opens the page again.
        Assert.Equal(new[] { Portal, Portal }, Game.Run("click -2 4.65\nframes 5\nclick -2 4.65\nframes 20\nclick -2 4.65\nframes 2\n"));
    }

    [Theory]
    [InlineData("Backspace", "-2", Portal)]
    [InlineData("Question", "-0.5", About)]
    public void KeyAndButtonOpenTheirPage(string key, string x, string page)
    {
        Assert.Equal(new[] { page, page }, Game.Run($"key {key}\nframes 1\nclick {x} 4.65\nframes 2\n"));
    }

    [Theory]
    [InlineData("Escape")]
    [InlineData("Q")]
    public void KeyQuitsAndNothingRunsAfter(string key)
    {
        // Only quit appears, because the loop stops reading commands once quit is set, so show
        // never runs.
        Assert.Equal(new[] { "quit" }, Game.Run($"key {key}\nframes 3\nshow\n"));
    }

    [Fact]
    public void WithoutACameraTheErrorBarsShow()
    {
        new GameObject("Popcorn").AddComponent<Init>();
        StringWriter output = new StringWriter();
        PlayerLoop.Run(new StringReader("frames 2\nshow\n"), output);
        Assert.Equal("repStart 0.00 5.00 -\nrepUpdate 0.00 4.90 -\n", output.ToString().Replace("\r", ""));
    }
}
