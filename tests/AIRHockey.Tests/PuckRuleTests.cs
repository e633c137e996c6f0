/*
 * Checks puck rules through GameDriver: each test spawns a puck, steps it for a number of frames,
 * then asserts its goal state, its rebound direction and the sounds the driver collected.
 */
using Xunit;

namespace A.IRHockey.Tests
{
    public class PuckRuleTests
    {
        /// <summary>
        /// The first four cases drive the puck at a board. The last two start at y 449 heading left
        /// or right and must end in goal 1 or goal 2 without any sound.
        /// </summary>
        [Theory]
        [InlineData(100f, 150f, -1f, 0f, PuckState.NotInGoal)]
        [InlineData(1340f, 750f, 1f, 0f, PuckState.NotInGoal)]
        [InlineData(720f, 100f, 0f, -1f, PuckState.NotInGoal)]
        [InlineData(720f, 800f, 0f, 1f, PuckState.NotInGoal)]
        [InlineData(100f, 449f, -1f, 0f, PuckState.InGoal1)]
        [InlineData(1340f, 449f, 1f, 0f, PuckState.InGoal2)]
        public void PuckBouncesOffTheBoardsWithTheBoardSoundButPassesThroughAGoalMouth(float x, float y, float speedX, float speedY, PuckState expected)
        {
            using (var driver = new GameDriver())
            {
                Puck puck = driver.SpawnPuck(x, y, speedX, speedY);
                for (int frame = 0; frame < 20; frame++)
                    driver.StepPuck(puck);
                Assert.Equal(expected, puck.IsInGoal);
                if (expected == PuckState.NotInGoal)
                {
                    // The dot product of final and starting speed is negative only if the puck
                    // reversed, e.g. start (-1, 0) and end (0.8, 0) give -0.8.
                    Assert.True(puck.Speed.X * speedX + puck.Speed.Y * speedY < 0, "The puck comes back off the board.");
                    Assert.Equal(new[] { "tockbande" }, driver.TakeSounds());
                }
                else
                {
                    Assert.Empty(driver.TakeSounds());
                }
            }
        }

        /// <summary>
        /// Both cases move only along x, so the rebound check needs just the X component.
        /// </summary>
        [Theory]
        [InlineData(150f, 235f, -1f)]
        [InlineData(1290f, 671f, 1f)]
        public void PuckHittingAGoalPostBouncesBackWithTheHitSound(float x, float y, float speedX)
        {
            using (var driver = new GameDriver())
            {
                Puck puck = driver.SpawnPuck(x, y, speedX, 0);
                for (int frame = 0; frame < 20; frame++)
                    driver.StepPuck(puck);
                Assert.True(puck.Speed.X * speedX < 0, "The puck comes back off the post.");
                Assert.Equal(PuckState.NotInGoal, puck.IsInGoal);
                Assert.Equal(new[] { "tock" }, driver.TakeSounds());
            }
        }

        [Theory]
        [InlineData(100, new[] { "tock" })]
        [InlineData(160, new[] { "tock", "tockbande" })]
        public void HitSoundsPlayAtMostOnceEvery150MillisecondsAndABlockedOneIsDropped(int millisecondsLater, string[] expected)
        {
            using (var driver = new GameDriver())
            {
                // The puck starts at rest, so only the two explicit plays can produce sounds.
                Puck puck = driver.SpawnPuck(720, 450, 0, 0);
                puck.PlayTock();
                driver.StepPuck(puck);
                puck.PlayTockBande();
                // At 100 ms the board sound falls inside the 150 ms window after the hit and is
                // expected to be missing. At 160 ms it is outside the window and is expected.
                driver.StepPuck(puck, millisecondsLater);
                // This extra 200 ms step shows a blocked sound is not queued and played later.
                driver.StepPuck(puck, 200);
                Assert.Equal(expected, driver.TakeSounds());
            }
        }
    }
}
