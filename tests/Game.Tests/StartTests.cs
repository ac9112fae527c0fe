/*
 * Tests that playing "wait 3" then "show" shows a Play button, a balance of 250 and no exception,
 * and that 250 still shows on a second start.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void BootsToTheMainMenuAndKeepsBalancesAcrossStarts()
        {
            var run = new PlayerRun();
            var first = PlayerRun.LastScreen(run.Play("wait 3", "show"));
            Assert.Contains("button: Play", first);
            Assert.Contains("text: 250", first);
            Assert.DoesNotContain("Exception", first);

            // Reuses the same run object, so the second start must still show 250.
            var second = PlayerRun.LastScreen(run.Play("wait 3", "show"));
            Assert.Contains("text: 250", second);
            Assert.Contains("text: 3", second);
        }
    }
}
