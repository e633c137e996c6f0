/*
 * Walks the screens from the intro through the title screen and menu into a game, then checks
 * window handling and the Wiimote cursor, driving everything with GameDriver frames, keys and
 * pointer drags. Screens change on key release, and game.States shows which screens stay stacked.
 * The settings test reads settings.xml back after the game starts, and the window tests switch to
 * window mode with Alt+Enter before resizing or closing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using A.IR_Connect4.GameStates;
using A.IR_Connect4.Input;
using Xunit;
using GamePoint = Microsoft.Xna.Framework.Vector2;
using Menu = A.IR_Connect4.GameStates.Menu;

namespace AIRConnect4.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void Intro_EscapeStopsTheVideoAndItsReleaseBringsTheTitleScreen()
        {
            using (var game = new GameDriver())
            {
                game.Frame();
                // Holding Escape keeps the intro. Only the release brings the title screen, and
                // the intro then leaves the state stack.
                game.KeyDown(Keys.Escape);
                game.Frame();
                Assert.IsType<Intro>(game.Top);
                game.KeyUp(Keys.Escape);
                game.Frame();
                Assert.IsType<Titlescreen>(Assert.Single(game.States));
            }
        }

        [Theory]
        [InlineData("click")]
        [InlineData("escape")]
        public void Titlescreen_ClickOrEscapeOpensTheMenu(string input)
        {
            using (var game = new GameDriver())
            {
                game.Frame();
                // This press leaves the intro, so the input under test reaches the title screen. A
                // drag that starts and ends at (720, 50) acts as a click.
                game.Press(Keys.Escape);
                if (input == "click")
                    game.Drag(new GamePoint(720, 50), new GamePoint(720, 50));
                else
                    game.Press(Keys.Escape);
                Assert.IsType<Menu>(Assert.Single(game.States));
            }
        }

        [Theory]
        [InlineData("start slider right", true)]
        [InlineData("start slider left", false)]
        [InlineData("escape", false)]
        public void Menu_StartSliderRightOpensAGameWhileItsLeftEndOrEscapeEndsTheProgram(string input, bool gameOpens)
        {
            using (var game = new GameDriver())
            {
                game.OpenMenu();
                if (input == "escape")
                    game.Press(Keys.Escape);
                else
                    game.Drag(GameDriver.StartSliderHandle, GameDriver.StartSliderHandle + new GamePoint(gameOpens ? 200 : -200, 0));
                Assert.Equal(gameOpens, game.Manager.GameRunning);
                Assert.Equal(gameOpens, game.States.OfType<Connect4>().Any());
                if (gameOpens)
                    Assert.Equal(GameState.State.Hidden, game.States.OfType<Menu>().Single().CurrentState);
            }
        }

        /// <summary>
        /// Missing settings are written as 5 loser pc. An AI level of 11 or "three" is refused, and
        /// then all three settings fall back, not just the level.
        /// </summary>
        [Theory]
        [InlineData("3", "player2", "human", "3 player2 human")]
        [InlineData(null, null, null, "5 loser pc")]
        [InlineData("11", "player2", "human", "5 loser pc")]
        [InlineData("three", "player2", "human", "5 loser pc")]
        public void Menu_ReadsTheSettingsFallsBackWhenTheyAreMissingOrBrokenAndWritesThemWhenTheStartSliderIsLetGo(
            string aiLevel, string beginner, string opponent, string written)
        {
            using (var game = new GameDriver(aiLevel == null ? null : GameDriver.Settings(aiLevel, beginner, opponent)))
            {
                game.StartGame();
                var settings = new XmlDocument();
                settings.Load("settings.xml");
                Assert.Equal(written, string.Join(" ", new[] { "aiLevel", "beginner", "opponent" }
                    .Select(name => settings.DocumentElement.SelectSingleNode(name).InnerText)));
            }
        }

        [Fact]
        public void AltEnter_SwitchesFromFullScreenToA1440x900WindowAndBack()
        {
            using (var game = new GameDriver())
            {
                game.Frame();
                // The game begins full screen, so the first Alt+Enter gives a 1440x900 window and
                // the second fills the primary screen again.
                game.AltEnter();
                Assert.False(game.IsFullScreen);
                Assert.Equal(new Size(1440, 900), game.Window.ClientSize);
                game.AltEnter();
                Assert.True(game.IsFullScreen);
                Assert.Equal(Screen.PrimaryScreen.Bounds.Size, game.Window.ClientSize);
            }
        }

        [Fact]
        public void Window_AfterResizingAClickStillLandsOnWhatIsDrawnUnderIt()
        {
            using (var game = new GameDriver())
            using (var gui = new Bitmap(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "gui.png")))
            {
                game.OpenMenu();
                game.AltEnter();
                // At 1000x500 the pixel under the start slider handle must still match gui.png,
                // and a drag from there must still open a game, so drawing and pointer input scale
                // alike.
                game.Window.ClientSize = new Size(1000, 500);
                game.Frame();
                Assert.Equal(gui.GetPixel(36 + 30, 30 + 30), game.PixelAt(GameDriver.StartSliderHandle));
                game.Drag(GameDriver.StartSliderHandle, GameDriver.StartSliderHandle + new GamePoint(200, 0));
                Assert.IsType<Connect4>(game.Top);
            }
        }

        [Fact]
        public void Window_ClosingItInWindowModeEndsTheProgramThroughTheManager()
        {
            using (var game = new GameDriver())
            {
                game.Frame();
                game.AltEnter();
                // Closing the window in window mode must reach the manager, clearing GameRunning,
                // and dispose the window.
                game.Window.Close();
                Assert.False(game.Manager.GameRunning);
                Assert.True(game.Window.IsDisposed);
            }
        }

        [Fact]
        public void WiimoteCursor_FollowsTheDesktopPointer()
        {
            Environment.SetEnvironmentVariable("WIIMOTE_STANDIN", "pointer");
            try
            {
                using (var game = new GameDriver())
                {
                    var cursor = (ICursors)game.Game.Services.GetService(typeof(ICursors));
                    Assert.IsType<WiimoteCursor>(cursor);
                    Rectangle screen = Screen.PrimaryScreen.Bounds;
                    // A pointer at a quarter of the screen width and half its height maps to 1440
                    // / 4 = 360 and 900 / 2 = 450, within 1.5 for rounding to whole screen pixels.
                    Cursor.Position = new Point(screen.Width / 4, screen.Height / 2);
                    game.Frame();
                    GamePoint position = cursor.getCursers()[(int)CursorDevice.Wiimote].CursorPosition;
                    Assert.Equal(360, position.X, 1.5);
                    Assert.Equal(450, position.Y, 1.5);
                }
            }
            finally
            {
                // Clearing the variable keeps the pointer-driven cursor out of later tests.
                Environment.SetEnvironmentVariable("WIIMOTE_STANDIN", null);
            }
        }
    }
}
