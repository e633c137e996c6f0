using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using A.IR_Connect4.Input;

namespace A.IR_Connect4.Logic
{
    /// <summary>
    /// enthält alle Informationen eines Chipstapel-Objekttyps, der im Connect 4 Szenario
    /// benötigt wird. Ein ChipStapel entspricht einem Spieler (dessen Chipfarbe
    /// ergo sein Name ist) und registriert sich bei demJenigen Cursorobjekt
    /// für Mauslöschungen und Mauspositionenaktuallisierungen, welches jeweils
    /// seibem Farben entspricht (Spielerfarbe).
    /// </summary>
    class ChipStack : DrawableGameComponent, ICursorObserver
    {
        // Texturen
        private Texture2D lyingChipTexture;

        // Umfeld des Cursors in dem die Maus überprüft werden kann. Dies muss grundsätzlich
        // mit der Rahmentextur des Chipstapels übereinstimmen.
        private Rectangle boundingBox;          // Hinweis: textur soll in Idealfall innerhalb dieser Box enthalten sein

        // welcher Abschnitt der ChipStackFrame soll verwendet werden
        private Rectangle textureSource;

        // Position des Abschnittes in der ChipStackFrame in Bildschirmkoordinaten
        private Vector2 position;

        // Farbe des Chipstapels und ob er gesperrt ist
        private Color color;
        private bool isLocked;

        // Cursorobjekt
        private ICursors cursors;

        // SpriteBatch Objekt des Spiels (Game)
        private SpriteBatch spriteBatch;

        // der zugehörige ChipManager
        private ChipManager chipManager;

        // Audio Effekte
        private SoundEffect popSound;

        // Zugriffsmethoden
        public bool IsLocked
        {
            get { return isLocked; }
            set { }
        }

        // der Anzahlder übrigen Chips
        private int remainingChips = 21;

        /// <summary>
        /// erzeugt einen neuen ChipStack. Im Hintergrund wir der boundingBox-Rahmen erstellt
        /// gemäß der Positionsangabe. Die Texturabgrenzung wird mit der color-Angabe bestimmt.
        /// </summary>
        /// <param name="game">das zentrale Game</param>
        /// <param name="chipManager">die Instanz des zuständigen Chipmanager</param>
        /// <param name="position">wo befindet sich der ChipStack auf dem Bildschirm</param>
        /// <param name="color">welche Farben hat dieser ChipStack</param>
        public ChipStack(Game game, ChipManager chipManager, 
            Vector2 position, Color color)
            : base(game)
        {
            // bounding box erstellen (links, oben)
            this.boundingBox = new Rectangle((int)position.X, (int)position.Y+100, 120, 360);
            this.position = position;
            this.color = color;
            this.chipManager = chipManager;

            // Only red and yellow are accepted, because Initialize picks the texture region by
            // exactly these two colours.
            if (color.Equals(Color.Red) || color.Equals(Color.Yellow))
            {
                this.color = color;
            }
            else
            {
                throw new Exception("ChipStack#Constructor: IllegalArgument " +
                    "color: Only red and yellow are allowed");
            }
        }

        /// <summary>
        /// initialisiert den Chipstapel
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Cursor holen, referenz wird für diesen ChipStapel gespeichert
            cursors = (ICursors)Game.Services.GetService(typeof(ICursors));
            // Ereignis des Cursors abonnieren
            cursors.RegisterObserver(this);

            // SpriteBatch Instanz holen
            spriteBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));

            // die Texturquelle auswählen, anhand der Übergabe in der color variablen
            if (color.Equals(Color.Red))
            {
                // chips.png holds the two chip images side by side: red at x=0 and yellow at
                // x=120, each 117x40.
                textureSource = new Rectangle(0, 0, 117, 40);
            }
            else if (color.Equals(Color.Yellow))
            {
                textureSource = new Rectangle(120, 0, 117, 40);
            }
            else
            {
                throw new Exception("ChipStack#Initialize: IllegalArgument " +
                    "color: Only red and yellow are allowed");
            }
        }

        /// <summary>
        /// entfernt diesen Chipstapel-Observer bei dem ihm zugehörigen Cursorinterface
        /// </summary>
        public void Deinitialize()
        {
            this.cursors.RemoveObserver(this);
        }

        /// <summary>
        /// läd alle benötigten Texturen und Sounds für das Objekt
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();
            // die Textur "chips.png" wird geladen
            this.lyingChipTexture = Game.Content.Load<Texture2D>("chips");
            // popSound laden
            this.popSound = Game.Content.Load<SoundEffect>("pop");
        }

        /// <summary>
        /// berechnet x- und y-position des obersten ChipStackChips eines ChipStacks im
        /// Game Screen.
        /// </summary>
        /// <returns>ein Vektor mit x- und y-position des Chips</returns>
        public Vector2 getTopmostChipsPosition()
        {
            float x = position.X;
            // Draw stacks the chips 13 pixels apart from Y+420, so this is the place just above
            // the top chip: with 20 chips left, y = Y+420-260 = Y+160.
            float y = position.Y + 420 - 13*remainingChips;
            return new Vector2(x, y);
        }

        /// <summary>
        /// Klick mit dem Mausbutton - es soll ein neuer Chip vom Typ abgelöst
        /// werden.
        /// </summary>
        /// <param name="senderDevice">der MausCursor welcher die Aktion auslöst</param>
        public void CursorClick(CursorDevice senderDevice)
        {
            // A click only takes a chip when the stack is unlocked and not empty. The new chip is
            // attached to the cursor that clicked.
            if (!this.isLocked && this.remainingChips>0)
            {
                // The cursor array is indexed by the CursorDevice value, so the enum order must
                // match the array order.
                CursorInfo[] cursorPos = cursors.getCursers();
                // rufe den ChipManager auf, um einen neuen Chip an den ersten Chipcursor zu erstellen
                this.chipManager.CreateAttachedChip(
                    cursorPos[(int)senderDevice].CursorPosition, 
                    senderDevice, this, this.color);

                // interne variable verringern in der Anzahl der noch vorhandenen Chips
                this.RemoveChip();
            }
        }

        /// <summary>
        /// Logik: nichts
        /// </summary>
        /// <param name="senderDevice">der MausCursor welcher die Aktion auslöst</param>
        public void CursorOutside(CursorDevice senderDevice) { }

        public void CursorOver(CursorDevice senderDevice) { }

        public void CursorPressed(CursorDevice senderDevice) { }

        public void CursorReleased(CursorDevice senderDevice) { }

        /// <summary>
        /// liefert die bounding box mit der die Maus interagiert
        /// </summary>
        /// <returns></returns>
        public Rectangle getClientBoundingBox()
        {
            return this.boundingBox;
        }

        /// <summary>
        /// zeichnet die Chipstacks mit allen Chips, bzw. den
        /// verbleibenden Chips.
        /// </summary>
        /// <param name="gameTime">Time Objekt enthält Zeitinformationen</param>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // y-Position des untersten Chips
            int iChipPos = (int)position.Y + 420;

            // Chips zeichenen
            for (int i = 0; i < this.remainingChips; i++)
            {
                spriteBatch.Draw(this.lyingChipTexture, new Vector2(position.X, iChipPos - i*13), 
                    textureSource, Color.White);
            }
        }

        #region Zugriffsmethoden

        /// <summary>
        /// bei einer Chipremoving wird die Anzahl der remainingChips aktuallisiert,
        /// beispielsweise falls der letzte Spielzug undo() ausgeführt wurde
        /// </summary>
        internal void ChipDeleted()
        {
            // This has no upper bound; callers must match each ChipDeleted with an earlier removal
            // to stay at 21 or below.
            this.remainingChips++;
        }

        /// <summary>
        /// ein Chipstapel kann gesperrt / entsperrt werden
        /// </summary>
        /// <param name="lockStack">lock oder unlock</param>
        public void lockStack(bool lockStack)
        {
            this.isLocked = lockStack;
        }

        /// <summary>
        /// setzt die Anzahl der remainingChips auf den Ausgangswert zurück
        /// </summary>
        public void Reset()
        {
            // 21 chips per player fill the 42 cells of a standard board.
            this.remainingChips = 21;
        }

        /// <summary>
        /// entfernt einen Chip aus dem Chipstapel und spielt einen Ton ab
        /// </summary>
        public void RemoveChip()
        {
            // At zero chips nothing happens and no sound plays.
            if (this.remainingChips > 0)
            {
                this.remainingChips--;
                this.popSound.Play();
            }
        }

        #endregion Zugriffsmethoden

        // Ende der Klasse ChipStack
    }
}
