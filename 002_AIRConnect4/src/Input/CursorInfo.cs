using Microsoft.Xna.Framework;

namespace A.IR_Connect4.Input
{
    /// <summary>
    /// lagert Informationen für Cursorinstanzen, Cursor können dadurch
    /// kopiert werden.
    /// </summary>
    public class CursorInfo
    {
        // Position des Cursors
        private Vector2 cursorPosition;

        // liegt ein Klick an
        private bool isClicked;

        // zugehöriges Eingabegerät
        private CursorDevice device;

        // Zugriffsmethoden
        public Vector2 CursorPosition 
        {
            get { return this.cursorPosition;}
            // Only X and Y are copied into the stored vector, so the caller's value and the stored
            // one stay separate.
            set
            { cursorPosition.X = value.X; 
              cursorPosition.Y = value.Y;}
        }
        public bool IsClicked 
        { 
            get { return this.isClicked;}
            set { isClicked = value; } 
        }
        public CursorDevice Device 
        {
            get { return this.device; }
            set { device = value; } 
        }

        /// <summary>
        /// Konstruktor mit Argumenten
        /// </summary>
        /// <param name="cursorPosition">Position des Cursors im Bildschirm</param>
        /// <param name="isClicked">ein Klick liegt an</param>
        public CursorInfo(Vector2 cursorPosition, bool isClicked)
        {
            this.cursorPosition = new Vector2(cursorPosition.X, cursorPosition.Y);
            this.isClicked = isClicked;
        }

        /// <summary>
        /// copy-Konstruktor
        /// </summary>
        /// <param name="rhs">die Quelle, wo der Cursor kopiert wird</param>
        public CursorInfo(CursorInfo rhs)
        {
            // The copy goes through the property setters, which copy position, click and device
            // together.
            this.CursorPosition = rhs.CursorPosition;
            this.IsClicked = rhs.IsClicked;
            this.Device = rhs.Device;
        }
    }
}
