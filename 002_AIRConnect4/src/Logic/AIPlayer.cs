using System;
using System.Collections.Generic;

namespace A.IR_Connect4.Logic
{
    /// <summary>
    /// AIPlayer ist die Implementierung eines Computergegners
    /// </summary>
    class AIPlayer : Player
    {
        // Zugriffsmethode
        public int Moves
        {
            get { return moves; }
            set { }
        }

        // rekursionszähler
        private int moves;

        // welcher der nächste ertrechnete Schritt ist
        private int nextMove = -1;

        // wie tief wird die Rekursionsstufe
        private int treeDepth = 5;

        // Rekursion aktiv ...
        private bool calculating;

        // das für die Berechnung kopierte Spielfeld
        private PlayingField playingField;

        // wartende Threads bzw. Tasks
        private IAsyncResult result;

        // AI Level wird mit Konstruktoraufrufzeitpunkt bestimmt
        /// <summary>
        /// erstellt ein neues AIPlayer-Objekt inkl. der Rekursionstiefe der AI.
        /// Die ID des Gegners wird aus der eigenen Spieler-ID bestimmt.
        /// </summary>
        /// <param name="playerID">die Spieler-ID des Spielers</param>
        /// <param name="aiStrength">der Rekursionsgrad der KI</param>
        public AIPlayer(int playerID, int aiStrength)
        {
            this.playerID = playerID;
            this.treeDepth = aiStrength;

            if (playerID == 1)
            {
                this.opponentID = 2;
            }
            else
            {
                this.opponentID = 1;
            }
        }
        
        /// <summary>
        /// bestimmt den Spielzug basierend auf dem aktuellen Spielfeld
        /// </summary>
        /// <param name="currentField"></param>
        public override int Move(PlayingField currentField)
        {
            // falls (noch) nicht kalkuliert wird
            // -> kopiere das momentrane Spielfeld
            // -> bilde thread wo kalkuliert wird, speicher in result
            if (!calculating)
            {
                calculating = true;
                // The search works on a copy, so the live field can be drawn and changed while it
                // runs.
                playingField = new PlayingField(currentField);
                AIDel worker = new AIDel(calculate);
                // Hinweis: Overhead des Garbage Collectors bei jedem Zeitschritt,
                // falls KI noch am Rechnen ist..., vorher prüfen
                result = worker.BeginInvoke(null, null);
            }

            // warten auf fertigung, falls fertig, NextMove zurückgeben
            if (result != null)
            {
                if (result.IsCompleted)
                {
                    calculating = false;
                    result = null;
                    return nextMove;
                }
            }
            return -1;
        }

        /// <summary>
        /// Hilfsmethode um NextMove zu berechnen, wird von Move() in einem thread 
        /// aufgerufen.
        /// </summary>
        private void calculate()
        {
            if (playingField == null) { return; }
            moves = 0;

            // The window bounds sit just outside the evaluation range, so any real score can
            // narrow them.
            int alpha = -20000001;
            int beta = 20000001;

            // nextMove stays -1 if no root move raises alpha, for example when the board is full.
            nextMove = -1;
            Maximize(treeDepth, treeDepth, playingField, alpha, beta);
        }

        /// <summary>
        /// Maximize() sucht den für den Spieler besten Zug (Alpha-Beta-Suche)
        /// </summary>
        /// <param name="levelsToGo">Levelparameter</param>
        /// <param name="board"></param>
        /// <param name="alpha"></param>
        /// <param name="beta"></param>
        /// <returns></returns>
        private int Maximize(int levelsToGo, int levels, PlayingField board, int alpha, int beta)
        {
            // untersuche, ob es Spielfallen gibt -> kein oder mehr als ein Feld frei
            List<int> AvailableFieldPos = board.getPossibleMoves();
            if (AvailableFieldPos.Count == 0)
            {
                // veröffentliche Ergebnis
                return board.Evaluate(playerID);
            }

            // uberprüfe verschiedene Spielmöglichkeiten, letztlich ist das Feld mit dem höchsten Wert
            // für den Spieler der sinnvollste Zug, hier kommt beugendes Min und proaktives Max zusammen
            foreach (int currentPos in AvailableFieldPos)
            {
                this.moves++;
                board.insertChip(playerID, currentPos);

                int score = -20000001;

                // At depth 1 a leaf is evaluated. Otherwise the search goes deeper only while
                // nobody has won yet.
                if (levelsToGo <= 1)
                {
                    score = board.Evaluate(playerID);
                }
                else if (board.checkWin() == 0)
                {
                    score = Minimize(levelsToGo - 1, levels, board, alpha, beta);
                }
                else
                {
                    score = board.Evaluate(playerID);
                    // A win found with more levels still to go is moved further from zero, so
                    // quicker wins and later losses are preferred. For example 1000 at levelsToGo
                    // 3 becomes 1003.
                    score = score + Math.Sign(score) * levelsToGo;
                }

                // versuche um Rekursion einzusparen den Zweig bei diesem Wert abzubrechen
                if (score >= beta)
                {
                    // Each insertChip is undone before returning, so the shared board is restored
                    // for the caller.
                    board.UndoMove(currentPos);
                    return beta;
                }

                // falls der Rückgabewert der Serie von rekursiven Tests bisher das gefundene
                // Maximum überschreitet speichere diesen, falls wir uns in der Wurzel befinden
                // ermittle den zugehörigen Zug, diesen werden wir schlussendlich wählen
                if (score > alpha)
                {
                    alpha = score;
                    // The move is recorded only at the root, where levelsToGo equals the total
                    // depth.
                    if (levelsToGo == levels)
                    {
                        nextMove = currentPos;
                    }
                }
                board.UndoMove(currentPos);
            }

            return alpha;
        }

        private int Minimize(int levelsToGo, int levels, PlayingField board, int alpha, int beta)
        {
            // uberprüfe ob Teilbaum hierunter schon fertig ist
            List<int> AvailableFieldPos = board.getPossibleMoves();
            if (AvailableFieldPos.Count == 0)
            {
                // veröffentliche Ergebnis
                return board.Evaluate(playerID);
            }

            // uberprüfe alle möglichen Entscheidungen, finde heraus welche davon
            // am schlechtesten ist für den Maximierer
            foreach (int currentPos in AvailableFieldPos)
            {
                this.moves++;
                board.insertChip(opponentID, currentPos);

                int score = -20000001;

                if (levelsToGo <= 1)
                {
                    // Scores are always taken from the AI player's view, so Minimize looks for the
                    // lowest of them.
                    score = board.Evaluate(playerID);
                }
                else if (board.checkWin() == 0)
                {
                    score = Maximize(levelsToGo - 1, levels, board, alpha, beta);
                }
                else
                {
                    score = board.Evaluate(playerID);
                    score = score + Math.Sign(score) * levelsToGo;
                }

                // vergleiche Score mit dem bisherigen Richtwert
                // falls es weniger Punkte sind, dann ist dies
                // zunächst der Momentan-Schlechteste anzunehmende
                if (score <= alpha)
                {
                    board.UndoMove(currentPos);
                    return alpha;
                }
                // verringere Beta-Wert
                if (score < beta)
                {
                    beta = score;
                    // This is only reached when Minimize is the root, which calculate never does.
                    if (levelsToGo == levels)
                    {
                        nextMove = currentPos;
                    }
                }
                board.UndoMove(currentPos);
            }
            return beta;
        }
        public delegate void AIDel();
    }
}
