/*
 * Drives the game for tests through reflection. The constructor makes a new temporary working
 * directory, optionally writes a settings.xml there, creates the game and calls its protected
 * Initialize; Run is never called, so no timer or message loop advances it. Frame then calls
 * Update and Draw directly, with a fixed 16 ms step. Input is sent by calling the form's protected
 * OnKey and OnMouse methods, so it arrives through the same events the Keyboard and Mouse classes
 * subscribe to. State is inspected by reading private fields with Field, and Dispose disposes the
 * game, restores the previous current directory and deletes the temporary one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using A.IR_Connect4.GameStates;
using A.IR_Connect4.Logic;
using Microsoft.Xna.Framework;
using Xunit;
using Color = Microsoft.Xna.Framework.Color;
using GamePoint = Microsoft.Xna.Framework.Vector2;
using Menu = A.IR_Connect4.GameStates.Menu;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AIRConnect4.Tests
{
    /// <summary>
    /// Runs the game frame by frame as the program does, without its Run loop: input goes through
    /// the game window's events, and positions are named in the game's 1440x900 units.
    /// </summary>
    sealed class GameDriver : IDisposable
    {
        /// <summary>
        /// Public and non-public instance members, so Field and Call can reach the game's private
        /// fields and protected methods.
        /// </summary>
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static readonly GamePoint StartSliderHandle = new GamePoint(1217, 758);
        public static readonly GamePoint OpponentSliderHandle = new GamePoint(1105, 458);
        public static readonly GamePoint RedStack = new GamePoint(180, 600);
        public static readonly GamePoint YellowStack = new GamePoint(1260, 600);

        public readonly A.IR_Connect4.AIRConnect4 Game;
        public readonly Form Window;
        /// <summary>
        /// Captured before the constructor changes the process-wide current directory, so Dispose
        /// can restore it.
        /// </summary>
        readonly string previousDirectory = Directory.GetCurrentDirectory();
        /// <summary>
        /// The Guid gives every driver its own folder, so files left by one test are not read by
        /// the next.
        /// </summary>
        readonly string workingDirectory = Path.Combine(Path.GetTempPath(), "airconnect4-" + Guid.NewGuid());
        TimeSpan totalTime;
        GamePoint mouse;

        public GameDriver(string settingsXml = null)
        {
            Directory.CreateDirectory(workingDirectory);
            // The current directory is shared by the whole process, so two drivers existing at
            // once would see each other's settings.xml.
            Directory.SetCurrentDirectory(workingDirectory);
            if (settingsXml != null)
                File.WriteAllText("settings.xml", settingsXml);
            Game = new A.IR_Connect4.AIRConnect4();
            // The window handle belongs to the game's form, so FromHandle returns that form, which
            // is cast to Form and used for input events.
            Window = (Form)Control.FromHandle(Game.Window.Handle);
            Call(Game, "Initialize");
        }

        /// <summary>
        /// Values go into the XML as given, without escaping; Settings("2", "1", "0") gives
        /// "&lt;a.irconnect4&gt;&lt;aiLevel&gt;2&lt;/aiLevel&gt;&lt;beginner&gt;1&lt;/beginner&gt;&lt;opponent&gt;0&lt;/opponent&gt;..."
        /// followed by the fixed mp3path element.
        /// </summary>
        public static string Settings(string aiLevel, string beginner, string opponent) =>
            "<a.irconnect4><aiLevel>" + aiLevel + "</aiLevel><beginner>" + beginner + "</beginner><opponent>"
            + opponent + "</opponent><mp3path>mp3</mp3path></a.irconnect4>";

        public GameStateManager Manager => (GameStateManager)Field(Game, "gameStateManager");
        public List<GameState> States => (List<GameState>)Field(Manager, "gameStates");
        public GameState Top => States.Last();
        /// <summary>
        /// Single throws unless exactly one Connect4 state is on the stack.
        /// </summary>
        public Connect4 Connect4 => States.OfType<Connect4>().Single();
        public PlayingField Board => (PlayingField)Field(Connect4, "playingField");
        public bool IsFullScreen => ((GraphicsDeviceManager)Field(Game, "graphics")).IsFullScreen;
        /// <summary>
        /// stack names a field of the Connect4 state; that object's remainingChips field is read
        /// and unboxed to int.
        /// </summary>
        public int RemainingChips(string stack) => (int)Field(Field(Connect4, stack), "remainingChips");

        /// <summary>The handle of the game over dialog's slider, which rests on its middle latch.</summary>
        public GamePoint DialogHandle => DialogPosition + new GamePoint(26 + 241 + 30, 113);
        public GamePoint DialogPosition => (GamePoint)Field(States.OfType<GameOverDialog>().Single(), "position");

        public void Frame()
        {
            // Game time advances by exactly 16 ms per frame whatever the real time, so after 60
            // frames TotalGameTime is 960 ms; Update and Draw get equal times.
            totalTime += TimeSpan.FromMilliseconds(16);
            Call(Game, "Update", new GameTime(totalTime, TimeSpan.FromMilliseconds(16)));
            Call(Game, "Draw", new GameTime(totalTime, TimeSpan.FromMilliseconds(16)));
        }

        public void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

        /// <summary>Steps frames until the condition holds, sleeping a little while the computer thinks.</summary>
        public void FramesUntil(Func<bool> condition, int maximumFrames = 600)
        {
            // The condition is checked before every frame, so nothing extra runs once it holds;
            // the 1 ms sleep gives other threads time to work between frames.
            for (int i = 0; i < maximumFrames && !condition(); i++)
            {
                Frame();
                Thread.Sleep(1);
            }
            // The condition is evaluated once more here, so the test fails with this message if
            // the last frame did not bring it about.
            Assert.True(condition(), "the awaited state did not come within " + maximumFrames + " frames");
        }

        /// <summary>
        /// OnKeyDown is protected, so it is called through reflection; it raises the form's KeyDown
        /// event that Keyboard listens to.
        /// </summary>
        public void KeyDown(Keys key) { Call(Window, "OnKeyDown", new KeyEventArgs(key)); }
        public void KeyUp(Keys key) { Call(Window, "OnKeyUp", new KeyEventArgs(key)); }

        /// <summary>
        /// The key is down for one frame and up for the next, so the game sees it pressed and then
        /// released.
        /// </summary>
        public void Press(Keys key)
        {
            KeyDown(key);
            Frame();
            KeyUp(key);
            Frame();
        }

        public void AltEnter()
        {
            // Alt is held across both frames of the Enter press, so the game sees Alt and Enter
            // down together in the first of them.
            KeyDown(Keys.Menu);
            Press(Keys.Enter);
            KeyUp(Keys.Menu);
        }

        public Point ToClient(GamePoint point)
        {
            float width = Window.ClientSize.Width, height = Window.ClientSize.Height;
            // The 1440x900 area is scaled uniformly to fit the client area and centred. With a
            // 1600x900 client the scale is 1 and the horizontal offset 80, so (180, 600) maps to
            // (260, 600).
            float scale = Math.Min(width / 1440f, height / 900f);
            return new Point((int)Math.Round((width - 1440f * scale) / 2 + point.X * scale),
                (int)Math.Round((height - 900f * scale) / 2 + point.Y * scale));
        }

        public System.Drawing.Color PixelAt(GamePoint point) =>
            ((Bitmap)Field(Game.GraphicsDevice, "BackBuffer")).GetPixel(ToClient(point).X, ToClient(point).Y);

        void Mouse(string method, GamePoint point)
        {
            // Kept in game units so that LetGo can start its movement from here.
            mouse = point;
            Point client = ToClient(point);
            // Every event, moves included, reports the left button with one click.
            Call(Window, method, new MouseEventArgs(MouseButtons.Left, 1, client.X, client.Y, 0));
        }

        public void Grab(GamePoint point)
        {
            // The pointer is moved over the point, and a frame runs, before the button goes down.
            Mouse("OnMouseMove", point);
            Frame();
            Mouse("OnMouseDown", point);
            Frame();
        }

        /// <summary>Moves the held mouse to the point over a few frames and lets go there.</summary>
        public void LetGo(GamePoint point)
        {
            GamePoint start = mouse;
            // Four equal steps: from (0, 0) to (100, 40) the pointer passes (25, 10), (50, 20),
            // (75, 30) and (100, 40), one frame each, and the release adds a fifth frame.
            for (int step = 1; step <= 4; step++)
            {
                Mouse("OnMouseMove", start + (point - start) * (step / 4f));
                Frame();
            }
            Mouse("OnMouseUp", point);
            Frame();
        }

        public void Drag(GamePoint from, GamePoint to)
        {
            Grab(from);
            LetGo(to);
        }

        /// <summary>Where a chip taken from a stack is let go so that it drops into the column.</summary>
        public static GamePoint AboveColumn(int column) => new GamePoint(350 + 96 * column + 48 - 9, 120);

        /// <summary>Leaves the intro and the title screen with Escape.</summary>
        public void OpenMenu()
        {
            // One frame runs before the first Escape, and each Press takes two, so the menu is
            // checked after five frames.
            Frame();
            Press(Keys.Escape);
            Press(Keys.Escape);
            Assert.IsType<Menu>(Top);
        }

        public void StartGame(bool twoPeople = false)
        {
            OpenMenu();
            // The opponent slider moves 200 game units right before the start slider does;
            // afterwards the top state must be Connect4.
            if (twoPeople)
                Drag(OpponentSliderHandle, OpponentSliderHandle + new GamePoint(200, 0));
            Drag(StartSliderHandle, StartSliderHandle + new GamePoint(200, 0));
            Assert.IsType<Connect4>(Top);
        }

        /// <summary>Drags a chip from a stack into the column and waits until it has landed.</summary>
        public void DropChip(GamePoint stack, int column)
        {
            // Taken before the drag, so the wait below ends once the board holds one chip more
            // than before; if this takes more than 120 frames, the test fails.
            int chipsBefore = ChipsOnBoard();
            Drag(stack, AboveColumn(column));
            FramesUntil(() => ChipsOnBoard() > chipsBefore, 120);
        }

        /// <summary>Red has three in column 0 and yellow three in column 6; the winner's fourth comes through the game.</summary>
        public void WinWith(int player)
        {
            // Six chips are put straight on the board, with no frames in between; only the last
            // chip goes through mouse input.
            for (int i = 0; i < 3; i++)
            {
                Board.insertChip(1, 0);
                Board.insertChip(2, 6);
            }
            // Player 1 uses red and column 0; any other value uses yellow and column 6.
            Board.AcceptedColor = player == 1 ? Color.Red : Color.Yellow;
            DropChip(player == 1 ? RedStack : YellowStack, player == 1 ? 0 : 6);
            Assert.IsType<GameOverDialog>(Top);
        }

        /// <summary>
        /// Reads all 42 cells as seven columns by six rows; cell 15 is getField(1, 2). Cells
        /// holding 9 are skipped, and player 0 counts every other value.
        /// </summary>
        public int ChipsOnBoard(int player = 0) => Enumerable.Range(0, 42)
            .Select(cell => Board.getField(cell % 7, cell / 7))
            .Count(chip => chip != 9 && (player == 0 || chip == player));

        public static int ComputerMove(PlayingField board, int level)
        {
            var computer = new AIPlayer(2, level);
            var clock = System.Diagnostics.Stopwatch.StartNew();
            int column;
            // Polls every millisecond until Move gives a column other than -1; if five seconds
            // pass first, -1 is returned.
            while ((column = computer.Move(board)) == -1 && clock.Elapsed.TotalSeconds < 5)
                Thread.Sleep(1);
            return column;
        }

        /// <summary>
        /// Throws NullReferenceException if no field has that name; private fields declared on a
        /// base class are not found, because GetField does not search them.
        /// </summary>
        public static object Field(object target, string name) =>
            target.GetType().GetField(name, AnyInstance).GetValue(target);

        static void Call(object target, string name, params object[] arguments)
        {
            // The overload is picked by the arguments' runtime types, so a GameTime argument
            // selects Update(GameTime), and a null argument throws here.
            Type[] argumentTypes = arguments.Select(argument => argument.GetType()).ToArray();
            try
            {
                target.GetType().GetMethod(name, AnyInstance, null, argumentTypes, null).Invoke(target, arguments);
            }
            catch (TargetInvocationException exception)
            {
                // Rethrows the game's own exception with its original stack trace instead of the
                // reflection wrapper.
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
            }
        }

        public void Dispose()
        {
            Game.Dispose();
            // The temporary directory must stop being the current directory before it is deleted,
            // so this runs before the deletion.
            Directory.SetCurrentDirectory(previousDirectory);
            // An IOException, such as a file still in use, is ignored so that cleanup does not
            // fail the test; other exceptions propagate.
            try { Directory.Delete(workingDirectory, true); } catch (IOException) { }
        }
    }
}
