using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using A.IR_Connect4.Input;
using A.IR_Connect4.GameStates;

namespace A.IR_Connect4
{
    /// <summary>
    /// Dies ist die Hauptspielklasse von AIRConnect4.
    /// Sie verwaltet den Spielablauf durch den GameStateManager und
    /// zeichnet die globale Eingabe (Mauszeiger).
    /// </summary>
    public class AIRConnect4 : Microsoft.Xna.Framework.Game
    {
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;

        // Animationsmatrix, mit dieser können Objekte optisch verschoben, skaliert oder rotiert werden
        private Matrix globalTransformation;

        // der zurzeit benuzte Cursor
        private ICursors cursor;

        // der Quasi Spielablauf wird von diesem Objekt organisiert
        private GameStateManager gameStateManager;

        // ein Spriteont objekt um Schrift auf den Bildschirm zu bringen
        private SpriteFont font;

        // dient zum entprellen der Tastatur
        private KeyboardState oldKeyBoardState;


        /// <summary>
        /// erstellt eine neue AIRConnect4-Instanz
        /// </summary>
        public AIRConnect4()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // das Schließen des Fensters abfangen
            System.Windows.Forms.Form gameWindowForm =
                (System.Windows.Forms.Form)System.Windows.Forms.Control.FromHandle(this.Window.Handle);
            gameWindowForm.FormClosing +=
                new System.Windows.Forms.FormClosingEventHandler(window_FormClosing);
        }

        /// <summary>
        /// wird aufgerufen, wenn das Fenster geschlossen wird.
        /// Wird hier benötigt um den Spieler bestätigen zu lassen, dass das Spiel geschlossen wird.
        /// </summary>
        /// <param name="sender">Sender der Nachricht</param>
        /// <param name="e">Ereignisobjekt der Nachricht</param>
        void window_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // The close is only intercepted while a game state is running in window mode, so that
            // the state manager can end the game itself; in full screen, or before the manager
            // exists, the window closes normally.
            if (gameStateManager != null && gameStateManager.GameRunning && !graphics.IsFullScreen)
            {
                // das eigentliche schließen des Spiels wird abgebrochen
                e.Cancel = true;
                // ExitGame soll aufgerufen werden
                gameStateManager.ExitGame();
            }
        }

        /// <summary>
        /// Die Hintergrundtexturen sind für eine Auflösung von 1440*900 gemacht.
        /// Andere Auflösungen werden skaliert und Randbereiche werden schwarz kopiert.
        /// Ist die Auslösung des Bildschirms Breiter als die vom Spiel, so wird
        /// das Bild horizontal zentriert, andernfalls wird es vertikal zentriert.
        /// </summary>
        /// <param name="sender">Sender der Nachricht</param>
        /// <param name="e">Ereignisobjekt der Nachricht</param>
        private void WindowSizeChanged(
            object sender, 
            System.EventArgs e)
        {
            // The backgrounds are laid out for 1440x900, so both axis ratios are taken against
            // that size; for a 1920x1080 buffer scaleX is 1.333 and scaleY is 1.2.
            float scaleX = graphics.GraphicsDevice.PresentationParameters.BackBufferWidth / 1440f;
            float scaleY = graphics.GraphicsDevice.PresentationParameters.BackBufferHeight / 900f;

            // vertikal und horizontaler Offset
            float offsetX = (0.5f * (graphics.GraphicsDevice.PresentationParameters.BackBufferWidth - 1440f*scaleY)); 
            float offsetY = (0.5f * (graphics.GraphicsDevice.PresentationParameters.BackBufferHeight - 900f *scaleX));

            // nimm in x und y Richtung die Skalierung, die kleiner ist
            // als die andere
            if (scaleY <= scaleX)
            {
                Vector3 scaleVec = new Vector3(scaleY, scaleY, 1f);
                globalTransformation = Matrix.CreateScale(scaleVec);
                // Scale is applied first and the translation second, so the offset is in back
                // buffer pixels and not in scaled game units.
                globalTransformation *= Matrix.CreateTranslation(offsetX, 0, 0);
            }
            else
            {
                Vector3 scaleVec = new Vector3(scaleX, scaleX, 1f);
                globalTransformation = Matrix.CreateScale(scaleVec);
                globalTransformation *= Matrix.CreateTranslation(0, offsetY, 0);
            }
        }

        /// <summary>
        /// liefert die Ausmaße des Bildschirms das passende Device des Hauptfensters ist
        /// </summary>
        /// <param name="Width">Breite des Bildschirms</param>
        /// <param name="Height">Höhe des Bildschirms</param>
        /// <returns>true falls die Werte ermittelt werden konnten, andernfalls false</returns>
        private bool GetScreenBounds(out int Width, out int Height)
        {
            // The window's device name is compared case-insensitively with each screen, so full
            // screen uses the resolution of the monitor the window is on.
            foreach (System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
            {
                // Device name matches?
                if (string.Compare(screen.DeviceName,
                        this.Window.ScreenDeviceName, true) == 0)
                {
                    Width = screen.Bounds.Width;
                    Height = screen.Bounds.Height;
                    return true;
                }
            }
            // use primary monitor
            System.Drawing.Size mpsize = System.Windows.Forms.SystemInformation.PrimaryMonitorSize;
            Width = mpsize.Width;
            Height = mpsize.Height;
            return false;
        }

        /// <summary>
        /// ändert die Anzeige des Spiels zwischen Fenster- und Vollbildmodus.
        /// </summary>
        private void toggleFullScreen()
        {
            // The buffer size is set for the target mode before the switch: 1440x900 when going
            // back to a window, the native screen size when going to full screen.
            if (graphics.IsFullScreen)
            {
                // zum Fenstermodus wechseln
                graphics.PreferredBackBufferWidth = 1440;
                graphics.PreferredBackBufferHeight = 900;
            }
            else
            {
                int width, height;
                GetScreenBounds(out width, out height);

                // zum Vollbild wechseln
                graphics.PreferredBackBufferWidth = width;
                graphics.PreferredBackBufferHeight = height;
            }
            graphics.ApplyChanges();
            graphics.ToggleFullScreen();

            // BackBuffer Transformationsmatrix neu auf skalieren
            WindowSizeChanged(null, null);
        }

        /// <summary>
        /// Diese Methode wird einmal zu Start der Applikation
        /// von Innen heraus aufgerufen, um zu initialisieren.
        /// </summary>
        protected override void Initialize()
        {
            int width;
            int height;

            // bestimme die Auflösung des Bildschirms
            GetScreenBounds(out width, out height);
            // setze die Auflösung im Fenstermodus
            graphics.PreferredBackBufferWidth = width;
            graphics.PreferredBackBufferHeight = height;
            graphics.PreferredBackBufferWidth = 1440;
            graphics.PreferredBackBufferHeight = 900;
            graphics.ApplyChanges();

            // Mauszeiger anzeigen
            this.IsMouseVisible = true;
            // Fenstergröße änderbar machen
            this.Window.AllowUserResizing = true;
            // AIRConnect4.WindowSizeChanged wird aufgerufen, wenn die Fenstergröße geändert wird
            this.Window.ClientSizeChanged += new EventHandler(WindowSizeChanged);

            // initiale bestimmung der globalen Transformationsmatrix
            float scaleX = graphics.GraphicsDevice.PresentationParameters.BackBufferWidth / 1440f;
            float scaleY = scaleX;
            float offsetX = 0.0f;
            float offsetY = (0.5f * (graphics.GraphicsDevice.PresentationParameters.BackBufferHeight - 900f * scaleY));
            Vector3 scaleVec = new Vector3(scaleX, scaleY, 1f);
            globalTransformation = Matrix.CreateScale(scaleVec)
                * Matrix.CreateTranslation(offsetX, offsetY, 0);

            // SpriteBatch instanz für die gesamte Applikation instanziieren
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // SpriteBatch-Instanz per Services bekannt machen
            Services.AddService(typeof(SpriteBatch), spriteBatch);

            // Cursor auf Basis des Wiimotes instanziieren
            try
            {
                cursor = new WiimoteCursor(this);
                cursor.Initialize();
            }
            catch (Exception) // falls etwas bei der Verbindung mit dem Wiimote nicht stimmt, wird eine Mausverbindung aufgebaut
            {
                // Cursor auf Basis der Maus
                cursor = new MouseCursor(this, true);
                cursor.Initialize();
            }
            // The cursor has to be registered before the GameStateManager and the intro are
            // created, since the states look it up from the services.
            Services.AddService(typeof(ICursors), cursor);
            
            // GameStateManager instanziieren
            gameStateManager = new GameStateManager(this);
            gameStateManager.Initialize();

            // Intro Video starten
            GameState initialState = new Intro(this, gameStateManager);
            gameStateManager.AddGameState(initialState);

            // auf Vollbild umstellen
            toggleFullScreen();
            IsMouseVisible = false;

            // Keeping the previous keyboard state makes Alt+Enter toggle once per press of Enter
            // rather than on every frame.
            oldKeyBoardState = Keyboard.GetState();
            base.Initialize();
        }

        /// <summary>
        /// wird einmal bei Spielstart aufgerufen, um die Schriftart zu laden
        /// </summary>
        protected override void LoadContent()
        {
            // Schriftart des Spiels laden
            font = Content.Load<SpriteFont>("font");
            Services.AddService(typeof(SpriteFont), font);
        }

        /// <summary>
        /// lässt den Spiele-Zustandsmanager und den Mauszeiger updaten, sorgt für den Wechsel im
        /// Vollbild- bzw. Fenstermodus per Alt - Enter Tastenkombination
        /// </summary>
        /// <param name="gameTime">enthält Zeitinformationen</param>
        protected override void Update(GameTime gameTime)
        {
            // erlaubt das Beenden des Spiels über den ZURÜCK-Knopf des Gamepads
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            // zwischen Vollbild- und Fenstermodus wechseln mit Alt+Enter
            var keyboardState = Keyboard.GetState();
            if (keyboardState.IsKeyDown(Keys.LeftAlt) || keyboardState.IsKeyDown(Keys.RightAlt))
            {
                if (keyboardState.IsKeyDown(Keys.Enter) && oldKeyBoardState.IsKeyUp(Keys.Enter))
                {
                    toggleFullScreen();
                }
            }
            oldKeyBoardState = keyboardState;

            // aktualisiere Mauszeiger
            cursor.Update(gameTime);

            // aktualisiere Spielzustände
            gameStateManager.Update(gameTime);

            base.Update(gameTime);
        }

        /// <summary>
        /// zeichnet alles mit Hilfe des SpriteBatches außer die aktiven Spielstände und den Mauszeiger, dies besorgen die GameStates bzw. das Cursor-Objekt.
        /// </summary>
        /// <param name="gameTime">enthält Zeitinformationen</param>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);

            // alle Sprites werden mit der globalen Matrix transformiert (Skalierung)
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred,
                SaveStateMode.None, globalTransformation);
            
            // Zustandsgrafik zeichen
            gameStateManager.Draw(gameTime);
            
            // Mauszeiger zeichnen
            cursor.Draw(gameTime);

            spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// liefert die vom Spiel bereitgestellte SpriteBatch-Instanz
        /// </summary>
        /// <returns>die Instanz des SpriteBatch Objektes, welches den ganzen Spiel benutzt</returns>
        public SpriteBatch getSpriteBatch()
        {
            return spriteBatch;
        }
    }
}
