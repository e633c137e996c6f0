using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using A.IR_Connect4.Input;

namespace A.IR_Connect4.GameStates
{
    /// <summary>
    /// der TitleScreen ist der Screen an den der Nutzer weitergeleitet wird,
    /// wenn das Intro beendet wurde.
    /// </summary>
    class Titlescreen : GameState
    {
        // die Textur für den Titelhintergrund
        private Texture2D titleTexture;

        // zur Entpllerung von gedrückten Tasten der Tastatur
        private KeyboardState oldKeyboardState;

        /// <summary>
        /// erstellt eine neue Instanz dieser Klasse.
        /// </summary>
        /// <param name="game">Spiel</param>
        /// <param name="gameStateManager">der ausführende GameStateManager</param>
        public Titlescreen(Game game, GameStateManager gameStateManager)
            : base(game, gameStateManager)
        {
            
        }

        
        /// <summary>
        /// initialisiere diesen Zustand und speichere den aktuellen Zustand der Tastatur
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            
            CurrentState = State.Active;

            oldKeyboardState = Keyboard.GetState();
        }

        /// <summary>
        /// läd alle Ressourcen für diesen Zustand
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();
            // Titletextur lada
            this.titleTexture = game.Content.Load<Texture2D>("titlescreen");
        }
        
        /// <summary>
        /// berechnet die Logik und wechselt, wenn ein Mausklick ausgelöst
        /// wurde zu einer weiteren Spielszene
        /// </summary>
        /// <param name="gameTime">enthält Zeitinformationen</param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // wenn ein Mausklick auf irgendeinen Cursor statt fand oder Escape gedrückt wird
            // wird ein neuer Menüzustand auf den Zustandsstack gelegt, der aktuelle wird gelöscht,
            // in den neuen wird gewechselt
            var keyboardState = Keyboard.GetState();

            // Entries in the cursor array may be null. Any click, or releasing Escape, opens the
            // menu.
            CursorInfo[] cursorInfos = cursor.getCursers();
            for (int i = 0; i < cursorInfos.Length; i++)
            {
                // Because && binds more tightly than ||, the Escape check is applied even when the
                // cursor entry is null.
                if ((cursorInfos[i] != null) && cursorInfos[i].IsClicked ||
                    (keyboardState.IsKeyUp(Keys.Escape) && oldKeyboardState.IsKeyDown(Keys.Escape)))
                {
                    Menu menu = new Menu(game, gameStateManager);
                    gameStateManager.AddGameState(menu);
                    this.DeleteScreen();
                    // The loop stops after the first hit, so only one Menu is created even when
                    // several cursors clicked.
                    break;
                }
            }

            // Updating the old state every frame makes Escape count only on its release.
            oldKeyboardState = keyboardState;
        }

        /// <summary>
        /// Zeichnet die Titletextur im Hintergrund
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            spriteBatch.Draw(titleTexture, Vector2.Zero, Color.White);
        }
    }
}
