/*
 * Drives the air hockey game frame by frame on a clock the tests advance. Step moves Now forward
 * and calls the game's hidden Update and then Draw. Field reads hidden fields of the game and its
 * current state by reflection, TakeSounds scans the captured console output, and Dispose restores
 * the console. Tests run one at a time because the driver changes the process-wide environment,
 * console and desktop pointer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using DrawingColor = System.Drawing.Color;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace A.IRHockey.Tests
{
    /// <summary>
    /// Joins the game as Game.Run does, then plays it one frame at a time on a clock the test
    /// advances. The desktop pointer is mallet 1 (WIIMOTE_STANDIN=pointer), keys reach the game
    /// through its window, and sounds are read from standard output.
    /// </summary>
    sealed class GameDriver : IDisposable
    {
        /// <summary>
        /// A 16 ms frame is about 62 frames per second. Step and StepPuck advance by this much
        /// unless told otherwise.
        /// </summary>
        public const int FrameMilliseconds = 16;
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        readonly TextWriter originalOutput = Console.Out;
        readonly StringWriter output = new StringWriter();
        /// <summary>
        /// Counts the output lines TakeSounds has already scanned, so each sound is reported once.
        /// </summary>
        int soundLinesRead;

        public GameDriver()
        {
            // The pointer is placed and output is redirected before the game is built, so the
            // mallet starts at (100, 100) and output written during construction is captured.
            Environment.SetEnvironmentVariable("WIIMOTE_STANDIN", "pointer");
            MoveMalletTo(100, 100);
            Console.SetOut(output);
            Game = new AIRHockey();
            Form = (Form)Control.FromHandle(Game.Window.Handle);
            ((GraphicsDeviceManager)Field(Game, "graphics")).ApplyChanges();
            typeof(Game).GetMethod("Initialize", Hidden).Invoke(Game, null);
        }

        public AIRHockey Game { get; }
        public Form Form { get; }
        public int Now { get; private set; }
        public bool Exited => Form.IsDisposed;
        public GameState State => (GameState)Field(Game, "gameState");
        public Puck Puck => (Puck)Field(State, "puck");
        public int[] Goals => (int[])Field(State, "goals");

        public string TextOf(string animation, string textField = "stringToDraw") => (string)Field(Field(State, animation), textField);
        public bool IsShown(string animation) => (bool)Field(Field(State, animation), "isActive");

        /// <summary>Puts the pointer where mallet 1 stands at this point of the 1440x900 table.</summary>
        public static void MoveMalletTo(float tableX, float tableY)
        {
            System.Drawing.Rectangle screen = Screen.PrimaryScreen.Bounds;
            // Scales table coordinates to the primary screen: on a 1920x1080 screen, table point
            // (720, 450) becomes pointer (960, 540).
            Cursor.Position = new System.Drawing.Point(
                screen.X + (int)Math.Round(tableX / 1440 * screen.Width),
                screen.Y + (int)Math.Round(tableY / 900 * screen.Height));
        }

        public void Step(int milliseconds = FrameMilliseconds)
        {
            GameTime time = Advance(milliseconds);
            typeof(Game).GetMethod("Update", Hidden).Invoke(Game, new object[] { time });
            // Update can end the game and dispose its window, so Draw is skipped afterwards.
            if (!Exited)
                typeof(Game).GetMethod("Draw", Hidden).Invoke(Game, new object[] { time });
        }

        public void RunUntil(int time)
        {
            // Whole frames, with the last cut short to land exactly on time: going from 0 to 40
            // steps by 16, 16 and 8. A time already passed does nothing.
            while (Now < time)
                Step(Math.Min(FrameMilliseconds, time - Now));
        }

        public void PlayUntilThePuckAppears()
        {
            // The whistle gets 3100 ms, a little more than the three-second countdown, before the
            // test fails.
            int limit = Now + 3100;
            while (!TakeSounds().Contains("whistle"))
            {
                Assert.True(Now < limit, "The puck did not appear.");
                Step();
            }
        }

        /// <summary>Slides the puck from the goal mouth's height into a goal; returns the time the goal counts.</summary>
        public int ScoreGoal(float fromX, float speedX)
        {
            int goalsBefore = Goals.Sum();
            // Height 449 with a purely horizontal speed sends the puck straight towards a goal
            // mouth.
            Puck.Position = new Vector2(fromX, 449);
            Puck.Speed = new Vector2(speedX, 0);
            while (Goals.Sum() == goalsBefore)
            {
                // If the puck stops or turns back, the sign of its speed changes and the test
                // fails instead of looping forever.
                Assert.True(Puck.Speed.X * speedX > 0, "The puck did not reach the goal.");
                Step();
            }
            return Now;
        }

        public void Press(Keys key) => typeof(Control).GetMethod("OnKeyDown", Hidden).Invoke(Form, new object[] { new KeyEventArgs(key) });
        public void Release(Keys key) => typeof(Control).GetMethod("OnKeyUp", Hidden).Invoke(Form, new object[] { new KeyEventArgs(key) });

        public DrawingColor PixelAt(int x, int y) => ((System.Drawing.Bitmap)Field(Game.GraphicsDevice, "BackBuffer")).GetPixel(x, y);

        /// <summary>A puck outside any match, spawned as the match spawns one, then given a speed.</summary>
        public Puck SpawnPuck(float x, float y, float speedX, float speedY)
        {
            var puck = new Puck(Game.Content.Load<Texture2D>("gfx\\puck"), new Vector2(x, y), Now + 3000, Game.Content);
            // Stepping 3000 ms plus one frame carries the clock past the Now + 3000 given to the
            // constructor before the speed is set.
            StepPuck(puck, 3000 + FrameMilliseconds);
            puck.Speed = new Vector2(speedX, speedY);
            // Draining the output keeps sounds from the spawn out of the caller's next TakeSounds.
            TakeSounds();
            return puck;
        }

        public void StepPuck(Puck puck, int milliseconds = FrameMilliseconds)
        {
            GameTime time = Advance(milliseconds);
            puck.Update(time);
            var spriteBatch = new SpriteBatch(Game.GraphicsDevice);
            spriteBatch.Begin();
            puck.Render(spriteBatch, time);
            spriteBatch.End();
        }

        /// <summary>The names of the sounds played since the last call, e.g. "tock".</summary>
        public List<string> TakeSounds()
        {
            // The whole captured text is split on every call. Lines already counted are skipped,
            // and a line such as "sound: fx\tock" yields "tock".
            string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            List<string> sounds = lines.Skip(soundLinesRead)
                .Where(line => line.StartsWith("sound: "))
                .Select(line => line.Substring(line.LastIndexOf('\\') + 1))
                .ToList();
            soundLinesRead = lines.Length;
            return sounds;
        }

        public void Dispose()
        {
            Console.SetOut(originalOutput);
            Game.Dispose();
        }

        GameTime Advance(int milliseconds)
        {
            // The total time is the running clock and the elapsed time is this step's length.
            Now += milliseconds;
            return new GameTime(TimeSpan.FromMilliseconds(Now), TimeSpan.FromMilliseconds(milliseconds));
        }

        static object Field(object target, string name) => target.GetType().GetField(name, Hidden).GetValue(target);
    }
}
