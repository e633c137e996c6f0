namespace A.IR_Connect4.Logic
{
    /// <summary>
    /// Player ist die Basis eines Spielers, der selbst Züge bestimmt
    /// </summary>
    abstract class Player
    {
        // die eigene Spieler-ID und die des Gegners (1 = rot, 2 = gelb)
        protected int playerID;
        protected int opponentID;

        /// <summary>
        /// bestimmt die Spalte des nächsten Zuges, -1 solange keine feststeht
        /// </summary>
        public abstract int Move(PlayingField currentField);
    }
}
