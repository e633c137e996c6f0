// Stand-in for the XNA Framework 3.1: game loop, window, services and components on Windows Forms.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public class GameTime
    {
        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime) { TotalGameTime = totalGameTime; ElapsedGameTime = elapsedGameTime; }
        public TimeSpan TotalGameTime { get; }
        public TimeSpan ElapsedGameTime { get; }
    }

    public class GameServiceContainer : IServiceProvider
    {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
        public void AddService(Type type, object provider) { services.Add(type, provider); }
        public object GetService(Type type) { object o; return services.TryGetValue(type, out o) ? o : null; }
    }

    class GameForm : Form
    {
        internal Game Game;
        internal bool Forced;
        public GameForm() { SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true); }
        protected override void OnPaintBackground(PaintEventArgs e) { }
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsDevice device = Game.GraphicsDevice;
            if (device != null) e.Graphics.DrawImageUnscaled(device.BackBuffer, 0, 0);
            base.OnPaint(e);
        }
        protected override void OnFormClosing(FormClosingEventArgs e) { base.OnFormClosing(e); if (Forced) e.Cancel = false; }
    }

    public class GameWindow
    {
        readonly Form form;
        bool allowUserResizing;
        internal GameWindow(Form form, Action resized)
        {
            this.form = form;
            ApplyBorder();
            form.ClientSizeChanged += (s, e) => { resized(); ClientSizeChanged?.Invoke(this, EventArgs.Empty); };
        }
        internal void ApplyBorder() { form.FormBorderStyle = allowUserResizing ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle; form.MaximizeBox = allowUserResizing; }
        public IntPtr Handle => form.Handle;
        public bool AllowUserResizing
        {
            get { return allowUserResizing; }
            set { allowUserResizing = value; if (form.FormBorderStyle != FormBorderStyle.None) ApplyBorder(); }
        }
        public string ScreenDeviceName => Screen.FromControl(form).DeviceName;
        public event EventHandler ClientSizeChanged;
    }

    public class Game : IDisposable
    {
        internal readonly GameForm Form = new GameForm();
        internal GraphicsDeviceManager Manager;
        Stopwatch clock;
        TimeSpan last;
        bool mouseVisible, cursorHidden;
        ExceptionDispatchInfo error;

        public Game()
        {
            Form.Game = this;
            Form.Text = Assembly.GetEntryAssembly()?.GetName().Name ?? "Game";
            Form.StartPosition = FormStartPosition.CenterScreen;
            Form.ClientSize = new Size(800, 600);
            Window = new GameWindow(Form, () => Manager?.GraphicsDevice.Resize());
            Services = new GameServiceContainer();
            Content = new ContentManager(Services);
            Form.Shown += (s, e) => ApplyCursor();
            Keyboard.Attach(Form);
            Mouse.Attach(Form);
        }

        public ContentManager Content { get; }
        public GameServiceContainer Services { get; }
        public GameWindow Window { get; }
        public GraphicsDevice GraphicsDevice => Manager?.GraphicsDevice;
        public bool IsMouseVisible { get { return mouseVisible; } set { mouseVisible = value; ApplyCursor(); } }

        void ApplyCursor()
        {
            if (mouseVisible != cursorHidden) return;
            if (cursorHidden) Cursor.Show();
            else if (Form.Visible) Cursor.Hide();
            else return;
            cursorHidden = !cursorHidden;
        }

        bool Closed => Form.IsDisposed || Form.Disposing;

        public void Run()
        {
            clock = Stopwatch.StartNew();
            Manager?.ApplyChanges();
            Initialize();
            if (Closed) return;
            last = clock.Elapsed;
            // 15 ms: Mono's WinForms timer fires on a ~16 ms grid, so this gives about 60 frames a second.
            using (var timer = new Timer { Interval = 15 })
            {
                timer.Tick += (s, e) => Tick();
                timer.Start();
                Application.Run(Form);
            }
            error?.Throw();
        }

        void Tick()
        {
            if (Closed) return;
            try
            {
                TimeSpan now = clock.Elapsed;
                // ElapsedGameTime here is the measured wall-clock gap between ticks, whereas XNA,
                // with its default fixed time step, reports a constant 1/60 second.
                var gameTime = new GameTime(now, now - last);
                last = now;
                Update(gameTime);
                if (Closed || !Form.Visible) return;
                Draw(gameTime);
                Form.Invalidate();
                Form.Update();
            }
            catch (Exception ex)
            {
                error = ExceptionDispatchInfo.Capture(ex);
                Form.Forced = true;
                Form.Close();
            }
        }

        public void Exit() { Form.Close(); }

        public void Dispose()
        {
            if (cursorHidden) { Cursor.Show(); cursorHidden = false; }
            Form.Dispose();
        }

        protected virtual void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }
    }

    public class GraphicsDeviceManager
    {
        readonly Game game;
        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            game.Manager = this;
            GraphicsDevice = new GraphicsDevice(game.Form);
        }
        public int PreferredBackBufferWidth { get; set; } = 800;
        public int PreferredBackBufferHeight { get; set; } = 600;
        public bool IsFullScreen { get; private set; }
        public GraphicsDevice GraphicsDevice { get; }

        public void ApplyChanges()
        {
            // In full screen the preferred size is ignored here and the back buffer keeps the
            // screen's size; XNA applies the preferred back buffer size in full screen too.
            if (!IsFullScreen) game.Form.ClientSize = new Size(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }

        public void ToggleFullScreen()
        {
            // Full screen here is a borderless window stretched over the current screen, and
            // leaving it restores the border and the preferred client size; XNA switches the
            // display mode instead.
            Form form = game.Form;
            IsFullScreen = !IsFullScreen;
            form.StartPosition = FormStartPosition.Manual;
            form.WindowState = FormWindowState.Normal;
            if (IsFullScreen)
            {
                form.FormBorderStyle = FormBorderStyle.None;
                form.Bounds = Screen.FromControl(form).Bounds;
            }
            else
            {
                game.Window.ApplyBorder();
                ApplyChanges();
            }
        }
    }

    public class DrawableGameComponent
    {
        /// <summary>
        /// Nothing here calls a component's Initialize, Update or Draw, because Game has no
        /// Components collection; in XNA, components added to Game.Components are driven by the
        /// game loop.
        /// </summary>
        public DrawableGameComponent(Game game) { Game = game; }
        public Game Game { get; }
        public GraphicsDevice GraphicsDevice => Game.GraphicsDevice;
        public virtual void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        public virtual void Update(GameTime gameTime) { }
        public virtual void Draw(GameTime gameTime) { }
    }
}

namespace Microsoft.Xna.Framework.GamerServices { internal static class NotAvailable { } }
namespace Microsoft.Xna.Framework.Net { internal static class NotAvailable { } }
namespace Microsoft.Xna.Framework.Storage { internal static class NotAvailable { } }
