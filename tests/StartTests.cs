/*
 * Runs the host on a fresh folder with scripted commands, then checks its recorded screens,
 * answers, exit code and errors: first the opening deal and quit, then that bad commands are
 * refused without changing the board.
 */
using System;
using System.Linq;
using Xunit;

namespace TalsaTo.Tests
{
    /// <summary>
    /// The host's start: the scene loads, the loading view goes, a new game is dealt, and quit ends it.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void startDealsANewGameWithAClearTopBarAndQuitEndsIt()
        {
            HostRun run = HostRun.play(HostRun.newFolder(), "quit");
            Screen start = run.screen(0);

            // Time, move and score must all be zero, while the clock may show any two-digit pairs.
            Assert.Matches(@"^Time 00:00 \| Move: 0 \| Score: 0 \| Clock \d\d:\d\d", start.top);
            Assert.DoesNotContain("Loading", start.text);
            // Pile t i holds i cards, all "##" except the last.
            for (int i = 1; i <= 7; ++i)
            {
                var pile = start["t" + i];
                Assert.Equal(i, pile.Count);
                Assert.All(pile.Take(i - 1), card => Assert.Equal("##", card));
                Assert.NotEqual("##", pile.Last());
            }
            // The tableau's 1+2+…+7 = 28 cards plus these 24 make 52.
            Assert.Equal(Enumerable.Repeat("##", 24), start["stock"]);
            Assert.Empty(start["talon"]);
            Assert.Contains("[Undo (disabled)]", start.text);
            Assert.Equal("bye", run.answers.Last());
            Assert.Equal(0, run.exitCode);
            Assert.Equal(string.Empty, run.errors);
        }

        [Fact]
        public void anUnknownCommandOrPileIsRefusedAndChangesNothing()
        {
            HostRun run = HostRun.play(HostRun.newFolder(), "shuffle", "tap t9", "tap t1 5", "drag t1 x1", "wait 0");

            Assert.StartsWith("unknown command: shuffle", run.answers[1]);
            Assert.Equal("no pile t9", run.answers[2]);
            Assert.Equal("no card 5 in t1", run.answers[3]);
            Assert.Equal("no pile x1", run.answers[4]);
            // Skipping each screen's first line leaves every other line identical before and after
            // the commands.
            Assert.Equal(run.screen(0).text.Split('\n').Skip(1), run.screen(5).text.Split('\n').Skip(1));
        }
    }
}
