/*
 * Plays the air hockey game through GameDriver and checks the match from countdown through mallet
 * hits and goals to a won match and the next match. It also checks the screens opened by D and
 * Escape and start-up without a Wiimote. Times come from driver.Now and are sampled with RunUntil,
 * sounds come from TakeSounds, and animation texts and visibility are read from the current state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using WiimoteLib;
using Xunit;

namespace A.IRHockey.Tests
{
    public class GameTests
    {
        [Fact]
        public void CountdownShowsThreeTwoOneGoAndTheWhistleBlowsAsThePuckAppears()
        {
            using (var driver = new GameDriver())
            {
                // The first step starts the match, and the countdown is timed from here.
                driver.Step();
                int start = driver.Now;
                var texts = new List<string>();
                // Sampling mid-second avoids the frames where the text changes: 3 at 500 ms, 2 at
                // 1500 and 1 at 2500.
                foreach (int mark in new[] { 500, 1500, 2500 })
                {
                    driver.RunUntil(start + mark);
                    texts.Add(driver.TextOf("startAnimation"));
                }
                driver.RunUntil(start + 3000);
                // There is no whistle up to 3000 ms, and the very next frame brings it.
                Assert.DoesNotContain("whistle", driver.TakeSounds());
                driver.Step();
                Assert.Equal(new[] { "whistle" }, driver.TakeSounds());
                driver.RunUntil(start + 3500);
                texts.Add(driver.TextOf("startAnimation"));
                Assert.Equal(new[] { "3", "2", "1", "GO!" }, texts);
                driver.RunUntil(start + 4100);
                Assert.False(driver.IsShown("startAnimation"));
            }
        }

        [Fact]
        public void MalletHitSendsThePuckOffAndFrictionSlowsIt()
        {
            using (var driver = new GameDriver())
            {
                // The mallet waits at (520, 450) while the puck appears, then jumps to (640, 450)
                // within one frame, striking the puck from the left.
                GameDriver.MoveMalletTo(520, 450);
                driver.PlayUntilThePuckAppears();
                GameDriver.MoveMalletTo(640, 450);
                driver.Step();
                Vector2 speedAfterHit = driver.Puck.Speed;
                float xAfterHit = driver.Puck.Position.X;
                Assert.Equal(new[] { "tock" }, driver.TakeSounds());
                Assert.True(speedAfterHit.X > 0 && xAfterHit > 720, "The puck moves off away from the mallet.");
                // After 160 ms, ten frames, the puck is further right. Its speed has dropped to at
                // most 95% of the hit speed but is still above 0.1.
                driver.RunUntil(driver.Now + 160);
                Assert.True(driver.Puck.Position.X > xAfterHit);
                Assert.InRange(driver.Puck.Speed.X, 0.1f, speedAfterHit.X * 0.95f);
            }
        }

        [Fact]
        public void MalletLandingOnThePuckCentreKeepsThePuckOnTheTable()
        {
            using (var driver = new GameDriver())
            {
                GameDriver.MoveMalletTo(520, 450);
                driver.PlayUntilThePuckAppears();
                // The mallet lands at (720, 450), the new puck's centre, and after one frame the
                // puck must still lie within the 1440x900 table.
                GameDriver.MoveMalletTo(720, 450);
                driver.Step();
                Vector2 position = driver.Puck.Position;
                Assert.True(position.X >= 0 && position.X <= 1440 && position.Y >= 0 && position.Y <= 900, "The puck left the table: " + position.X + ", " + position.Y);
            }
        }

        /// <summary>
        /// A puck sent left from x 100 scores for player 2, and one sent right from x 1340 scores
        /// for player 1.
        /// </summary>
        [Theory]
        [InlineData(100f, -3f, 2)]
        [InlineData(1340f, 3f, 1)]
        public void GoalScoresForThePlayerAtTheOtherEndAndANewPuckSpawnsAtTheCentreAtGo(float fromX, float speedX, int scorer)
        {
            using (var driver = new GameDriver())
            {
                driver.PlayUntilThePuckAppears();
                Puck scoredPuck = driver.Puck;
                int goalTime = driver.ScoreGoal(fromX, speedX);
                Assert.Equal(scorer == 1 ? new[] { 1, 0 } : new[] { 0, 1 }, driver.Goals);
                var texts = new List<string>();
                // The goal animation reads GOAL!, FOR and PLAYER n at 500, 1500 and 2500 ms after
                // the goal, then GO! at 3500, timed like the countdown.
                foreach (int mark in new[] { 500, 1500, 2500 })
                {
                    driver.RunUntil(goalTime + mark);
                    texts.Add(driver.TextOf("goalAnimation"));
                }
                driver.RunUntil(goalTime + 3000);
                Assert.DoesNotContain("whistle", driver.TakeSounds());
                driver.Step();
                Assert.Equal(new[] { "whistle" }, driver.TakeSounds());
                // The whistle frame brings a new Puck object, centred at (720, 450) and not in a
                // goal.
                Assert.NotSame(scoredPuck, driver.Puck);
                Assert.Equal(new Vector2(720, 450), driver.Puck.Center);
                Assert.Equal(PuckState.NotInGoal, driver.Puck.IsInGoal);
                driver.RunUntil(goalTime + 3500);
                texts.Add(driver.TextOf("goalAnimation"));
                Assert.Equal(new[] { "GOAL!", "FOR", "PLAYER " + scorer, "GO!" }, texts);
            }
        }

        [Fact]
        public void SevenGoalsWinAndAfterTenSecondsANewMatchBegins()
        {
            using (var driver = new GameDriver())
            {
                int winTime = 0;
                // Every goal goes into the left goal, so player 2 reaches seven.
                for (int goal = 1; goal <= 7; goal++)
                {
                    driver.PlayUntilThePuckAppears();
                    winTime = driver.ScoreGoal(100, -3);
                }
                Assert.Equal(new[] { 0, 7 }, driver.Goals);
                Assert.Equal("Player 2 wins!", driver.TextOf("winnerAnimation"));
                // The next-match text stays empty until 5 seconds after the win. At 5100 ms it
                // reads five seconds left, with the winner still shown.
                driver.RunUntil(winTime + 4900);
                Assert.Equal("", driver.TextOf("winnerAnimation", "timeToNextGame"));
                driver.RunUntil(winTime + 5100);
                Assert.Equal("Next game begins in 5 seconds...", driver.TextOf("winnerAnimation", "timeToNextGame"));
                Assert.True(driver.IsShown("winnerAnimation"));
                // At 10000 ms the old score still stands. The next frame resets it to 0 and 0 and
                // starts a countdown at 3 with a puck out of any goal.
                driver.RunUntil(winTime + 10000);
                Assert.Equal(new[] { 0, 7 }, driver.Goals);
                Assert.False(driver.IsShown("startAnimation"));
                driver.Step();
                Assert.Equal(new[] { 0, 0 }, driver.Goals);
                Assert.True(driver.IsShown("startAnimation"));
                Assert.Equal("3", driver.TextOf("startAnimation"));
                Assert.Equal(PuckState.NotInGoal, driver.Puck.IsInGoal);
                driver.PlayUntilThePuckAppears();
            }
        }

        [Fact]
        public void DOnReleaseOpensShowDotsWhichDrawsTheIrPointWhereTheCameraSeesIt()
        {
            using (var driver = new GameDriver())
            {
                driver.Step();
                // Pressing D alone keeps the match, and ShowDots follows only on the release.
                driver.Press(Keys.D);
                driver.Step();
                Assert.IsType<Match>(driver.State);
                driver.Release(Keys.D);
                driver.Step();
                Assert.IsType<ShowDots>(driver.State);
                // With the pointer at the table centre, ShowDots must draw pure red at (517, 389)
                // and leave (720, 450) black.
                GameDriver.MoveMalletTo(720, 450);
                driver.Step();
                Assert.Equal(System.Drawing.Color.FromArgb(255, 0, 0).ToArgb(), driver.PixelAt(512 + 5, 384 + 5).ToArgb());
                Assert.Equal(System.Drawing.Color.Black.ToArgb(), driver.PixelAt(720, 450).ToArgb());
            }
        }

        [Theory]
        [InlineData(Keys.Space)]
        [InlineData(Keys.Escape)]
        public void EscapeOnReleaseOpensTheCreditsWhichEndTheProgramOnSpaceOrEscapeRelease(Keys key)
        {
            using (var driver = new GameDriver())
            {
                driver.Step();
                // Escape also acts on release: the match stays until then, and Credits follow.
                driver.Press(Keys.Escape);
                driver.Step();
                Assert.IsType<Match>(driver.State);
                driver.Release(Keys.Escape);
                driver.Step();
                Assert.IsType<Credits>(driver.State);
                // Pressing Space or Escape in the credits does nothing yet. The release ends the
                // program, which the disposed window shows.
                driver.Press(key);
                driver.Step();
                Assert.False(driver.Exited);
                driver.Release(key);
                driver.Step();
                Assert.True(driver.Exited, "Exit closes the game's window.");
            }
        }

        [Fact]
        public void WithoutAWiimoteStartingTheGameStopsWithWiimoteNotFound()
        {
            // With WIIMOTE_STANDIN cleared, Run must fail with WiimoteNotFoundException.
            Environment.SetEnvironmentVariable("WIIMOTE_STANDIN", null);
            using (var game = new AIRHockey())
                Assert.Throws<WiimoteNotFoundException>(() => game.Run());
        }
    }
}
