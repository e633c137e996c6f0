using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace A.IR_Connect4.Input
{
    /// <summary>
    /// Cursor der Maus: die Position in den 1440x900 Einheiten des Spiels, ein Klick solange die
    /// linke Maustaste gedrückt ist. Registrierte Observer erfahren, was der Cursor über ihrer
    /// Bounding Box tut.
    /// </summary>
    class MouseCursor : DrawableGameComponent, ICursors
    {
        // Zustand dieses Cursors
        protected CursorInfo cursorInfo = new CursorInfo(Vector2.Zero, false);

        private List<ICursorObserver> observers = new List<ICursorObserver>();

        // Observer, über deren Bounding Box der Cursor gerade steht
        private List<ICursorObserver> observersUnderCursor = new List<ICursorObserver>();

        private bool showCursor;
        private Texture2D cursorTexture;
        private SpriteBatch spriteBatch;

        public MouseCursor(Game game, bool showCursor)
            : base(game)
        {
            this.showCursor = showCursor;
            cursorInfo.Device = CursorDevice.Mouse;
        }

        public override void Initialize()
        {
            spriteBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
            base.Initialize();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            cursorTexture = Game.Content.Load<Texture2D>("cursor");
        }

        /// <summary>
        /// liest die Maus; die Skalierung und der Rand, mit denen AIRConnect4 das Bild in den
        /// Backbuffer legt, werden herausgerechnet
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            MouseState mouseState = Mouse.GetState();
            float width = GraphicsDevice.PresentationParameters.BackBufferWidth;
            float height = GraphicsDevice.PresentationParameters.BackBufferHeight;
            float scale = Math.Min(width / 1440f, height / 900f);
            Vector2 position = new Vector2(mouseState.X - 0.5f * (width - 1440f * scale), mouseState.Y - 0.5f * (height - 900f * scale)) / scale;
            setCursor(position, mouseState.LeftButton == ButtonState.Pressed);
        }

        /// <summary>
        /// übernimmt Position und Klick und benachrichtigt die Observer
        /// </summary>
        protected void setCursor(Vector2 position, bool isClicked)
        {
            bool wasClicked = cursorInfo.IsClicked;
            cursorInfo.CursorPosition = position;
            cursorInfo.IsClicked = isClicked;

            // Observer können sich während der Benachrichtigung abmelden
            foreach (ICursorObserver observer in observers.ToArray())
            {
                bool inside = observer.getClientBoundingBox().Contains((int)position.X, (int)position.Y);
                if (inside != observersUnderCursor.Contains(observer))
                {
                    if (inside)
                    {
                        observersUnderCursor.Add(observer);
                        observer.CursorOver(cursorInfo.Device);
                    }
                    else
                    {
                        observersUnderCursor.Remove(observer);
                        observer.CursorOutside(cursorInfo.Device);
                    }
                }
                if (inside && isClicked && !wasClicked)
                    observer.CursorClick(cursorInfo.Device);
                else if (inside && isClicked)
                    observer.CursorPressed(cursorInfo.Device);
                else if (inside && wasClicked)
                    observer.CursorReleased(cursorInfo.Device);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (showCursor)
                spriteBatch.Draw(cursorTexture, cursorInfo.CursorPosition, Color.White);
        }

        /// <summary>
        /// liefert je Eingabegerät einen Eintrag, nur der dieses Cursors ist gesetzt
        /// </summary>
        public CursorInfo[] getCursers()
        {
            CursorInfo[] cursors = new CursorInfo[2];
            cursors[(int)cursorInfo.Device] = new CursorInfo(cursorInfo);
            return cursors;
        }

        public void RegisterObserver(ICursorObserver observer)
        {
            observers.Add(observer);
        }

        public void RemoveObserver(ICursorObserver observer)
        {
            observers.Remove(observer);
            observersUnderCursor.Remove(observer);
        }

        public void ShowCursor(bool showCursor)
        {
            this.showCursor = showCursor;
        }
    }
}
