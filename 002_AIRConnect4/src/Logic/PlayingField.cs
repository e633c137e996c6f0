using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using System.Collections.Generic;

namespace A.IR_Connect4.Logic
{
    /// <summary>
    /// An instance of this class represents an 7x6 field that can be played on by setting chips in
    /// different columns. The object keeps track of the moves and can check if someone won or not.
    /// 
    /// @param game The instance of a Game class
    /// </summary>
    class PlayingField : DrawableGameComponent
    {
        /// <summary>
        /// Top-left draw position of the board texture. It is drawn last in Draw, so it covers the
        /// chips drawn before it.
        /// </summary>
        private readonly Vector2 position = new Vector2(350,200);
        /// <summary>
        /// Screen area used by throwInChip to decide whether a chip's centre is over the board
        /// horizontally and above its top edge.
        /// </summary>
        private readonly Rectangle playingFieldRect = new Rectangle(350, 200, 700, 650);
        private Texture2D playingFieldTexture;
        private Texture2D chipsTexture;
        /// <summary>
        /// Screen position of the top-left slot (column 0, row 0). Slot positions are this plus
        /// column and row multiples of rowColumnOffset.
        /// </summary>
        private readonly Vector2 cornerPosition = new Vector2(350, 210);
        /// <summary>
        /// Pixel distance between columns (X) and rows (Y). For example, column 2, row 5 is drawn
        /// at (350 + 2*96, 210 + 5*90) = (542, 660).
        /// </summary>
        private readonly Vector2 rowColumnOffset = new Vector2(96, 90);
        private Rectangle redChipPosition, yellowChipPosition;
        private SoundEffect tockSound;
        //9 = empty, 1 = red, 2 = yellow
        private int[,] playingField;
        private int moves;
        /// <summary>
        /// These stay -1 until a chip lands or insertChip succeeds. checkWin returns 0 while either
        /// is -1.
        /// </summary>
        private int lastInsertedColumn = -1;
        private int lastInsertedRow = -1;
        private Color acceptedColor = Color.White;
        /// <summary>
        /// Chips accepted by throwInChip that are still falling. Update moves each one into the
        /// grid once it passes its slot.
        /// </summary>
        private LinkedList<Chip> fallingChips = new LinkedList<Chip>();
        public int Moves
        {
            get { return moves; }
        }
        public Color AcceptedColor
        {
            get { return acceptedColor; }
            set { acceptedColor = value; }
        }
        private SpriteBatch spriteBatch;
        #region Creation/Game methods
        public PlayingField(Game game)
            : base(game)
        {
            // The grid is indexed [column, row]. Row 0 is the top and row 5 the bottom, and every
            // cell starts as 9 (empty).
            playingField = new int[7, 6];
            for (int i = 0; i < playingField.GetLength(0); i++)
            {
                for (int k = 0; k < playingField.GetLength(1); k++)
                {
                    playingField[i, k] = 9;
                }
            }
        }

        /// <summary>
        /// Copies only the cell values. Moves and the last inserted position keep their defaults,
        /// so checkWin on a new copy returns 0 until a chip is inserted into it.
        /// </summary>
        public PlayingField(PlayingField rhs) :
            base(rhs.Game)
        {
            playingField = new int[7, 6];
            for (int i = 0; i < playingField.GetLength(0); i++)
            {
                for (int k = 0; k < playingField.GetLength(1); k++)
                {
                    playingField[i, k] = rhs.playingField[i, k];
                }
            }
        }
        public void Clear()
        //clears the field
        {
            for (int i = 0; i < playingField.GetLength(0); i++)
                for (int k = 0; k < playingField.GetLength(1); k++)
                    playingField[i, k] = 9;
            moves = 0;
        }
        public override void Initialize()
        {
            // Relies on a SpriteBatch registered as a game service before Initialize runs. Draw
            // uses it without starting or ending a batch.
            spriteBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
            // Source rectangles of the red and yellow chip inside the chips texture.
            redChipPosition = new Rectangle(0, 42, 117, 100);
            yellowChipPosition = new Rectangle(120, 42, 117, 100);
            base.Initialize();
        }

        protected override void LoadContent()
        {
            playingFieldTexture = Game.Content.Load<Texture2D>("playingfield");
            chipsTexture = Game.Content.Load<Texture2D>("chips");
            tockSound = Game.Content.Load<SoundEffect>("tock");
            base.LoadContent();
        }
        /// <summary>
        /// Updates the state of a PlayingField object. Checks if a falling chip has landed.
        /// </summary>
        /// <param name="gameTime">A gameTime instance as specified in the DrawableGameComponent class</param>
        public override void Update(GameTime gameTime)
        {
            // Removing a chip from fallingChips inside the foreach makes the next enumeration step
            // throw InvalidOperationException. The catch ends the pass, so any later chips are
            // checked on the next frame.
            try
            {
                foreach (Chip chip in fallingChips)
                {
                    chip.Update(gameTime);
                    // The column comes from the chip's centre X. For example, X = 550 gives (550 -
                    // 350) / 96 = 2.08, which truncates to column 2.
                    int columnOfPhysicsField = (int)((chip.PositionCenter.X - cornerPosition.X) / rowColumnOffset.X);
                    int firstEmptyRow = getFirstEmptyRow(columnOfPhysicsField);
                    // A chip has landed once its centre passes below the top of the lowest empty
                    // slot in that column. It is only then written into the grid.
                    if (chip.PositionCenter.Y > cornerPosition.Y + firstEmptyRow * rowColumnOffset.Y)
                    {
                        if (chip.Color.Equals(Color.Red))
                        {
                            playingField[columnOfPhysicsField, firstEmptyRow] = 1;
                            // The turn passes only when a chip lands, so a second chip of the same
                            // colour is refused while one is still falling.
                            acceptedColor = Color.Yellow;
                        }
                        else if (chip.Color.Equals(Color.Yellow))
                        {
                            playingField[columnOfPhysicsField, firstEmptyRow] = 2;
                            acceptedColor = Color.Red;
                        }
                        tockSound.Play();
                        fallingChips.Remove(chip);
                        lastInsertedColumn = columnOfPhysicsField;
                        lastInsertedRow = firstEmptyRow;
                    }
                }
            }
            catch (InvalidOperationException)
            {
                //did not drop a falling chip, sometimes "fallingChips" gets changed, while foreach-loop running
            }
            base.Update(gameTime);
        }


        /// <summary>
        /// Draws the objects in a PlayingField object.
        /// </summary>
        /// <param name="gameTime">A gameTime instance as specified in the DrawableGameComponent class</param>
        public override void Draw(GameTime gameTime)
        {
            foreach (Chip chip in fallingChips)
            {
                chip.Draw(gameTime);
            }
            // Chips are drawn before the board texture so the board is drawn over them.
            for (int column = 0; column < playingField.GetLength(0); column++)
            {
                for (int row = 0; row < playingField.GetLength(1); row++)
                {
                    if (playingField[column, row] == 1)
                    {
                        Vector2 chipPos = new Vector2(cornerPosition.X + column * rowColumnOffset.X, cornerPosition.Y + row * rowColumnOffset.Y);
                        spriteBatch.Draw(chipsTexture, chipPos, redChipPosition, Color.White);
                    }
                    else if (playingField[column, row] == 2)
                    {
                        Vector2 chipPos = new Vector2(cornerPosition.X + column * rowColumnOffset.X, cornerPosition.Y + row * rowColumnOffset.Y);

                        spriteBatch.Draw(chipsTexture, chipPos, yellowChipPosition, Color.White);
                    }
                }
            }
            spriteBatch.Draw(playingFieldTexture, position, Color.White);
            base.Draw(gameTime);
        }
        #endregion
        #region Private checking methods
        /// <summary>
        /// Returns the point a chip starts falling from: 1 px right of the column's left edge and
        /// 150 px above the grid. For column 2 this is (543, 60).
        /// </summary>
        public Vector2 getPositionAboveColumn(int column)
        {
            if (column >= 0 && column <= 6)
            {
                float newX = cornerPosition.X + 1 + rowColumnOffset.X * column;
                float newY = cornerPosition.Y -150;
                return new Vector2(newX, newY);
            }
            else
            {
                throw new System.ArgumentOutOfRangeException("column", "Column must between 0 <= column <= 6");
            }
        }

        /// <summary>
        /// A column is full exactly when its top cell (row 0) is occupied, because chips fill a
        /// column from row 5 upward.
        /// </summary>
        private bool isColumnFull(int column)
        //determines if a "col" of field is full
        {
            if (playingField[column, 0] == 9)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Determines if the playing field has no free space left.
        /// </summary>
        /// <returns>True if the field is full.</returns>
        public bool isFieldFull()
        //determines if the whole field is full
        {
            for (int col = 0; col < 7; col++)
            {
                for (int row = 0; row < 6; row++)
                {
                    if (playingField[col, row] == 9)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Determines the first empty space for a given column.
        /// </summary>
        /// <param name="column">The index of the column.</param>
        /// <returns>The index of the first row that has no chip.</returns>
        private int getFirstEmptyRow(int column)
        {
            if (column >= 0 && column <= 6)
            {
                for (int row = 5; row >= 0; row--)
                {
                    if (playingField[column, row] == 9)
                    {
                        return row;
                    }
                }
                return -1;
            }
            else
            {
                throw new System.ArgumentOutOfRangeException("column", "Column must be between 0 <= column <= 6, is: " + column);
            }

        }
        /// <summary>
        /// Wether or chip will be put in the play field or not.
        /// The conditions are: 
        /// - chips color is the same as accepted color.
        /// - chips x position is inside the playing field.
        /// - chips y position is above the top of the playing field.
        /// - the column (evaluated by the x position of the chip) is not full. 
        /// </summary>
        /// <param name="chip">The chip to be evaluated</param>
        /// <returns>True if the chip will be accepted, false otherwise.</returns>
        public bool throwInChip(Chip chip)
        {
            // The order of checks matters: colour (turn) first, then horizontal bounds, then
            // whether the chip is above the board, then the column.
            if (!acceptedColor.Equals(chip.Color))
            {
                return false;
            }
            else if (chip.PositionCenter.X < playingFieldRect.Left ||
                        chip.PositionCenter.X > playingFieldRect.Right)
            {
                return false;
            }
            else if (chip.PositionCenter.Y > playingFieldRect.Top)
            {
                return false;
            }
            // Positions near the right edge of playingFieldRect can give column 7. The range check
            // below rejects them.
            int column = (int)((chip.PositionCenter.X - cornerPosition.X) / rowColumnOffset.X);
            if (column < 0 || column > 6)
            {
                return false;
            }
            if (isColumnFull(column))
            {
                return false;
            }
            // Snaps the chip horizontally onto the column's left edge. Only Y changes while it
            // falls.
            chip.Position = new Vector2(cornerPosition.X + column * rowColumnOffset.X, chip.Position.Y);
            fallingChips.AddLast(chip);
            // No colour is accepted while the chip falls; Update passes the turn when it lands.
            acceptedColor = Color.White;
            return true;
        }

        #endregion
        /// <summary>
        /// Sets a value for the given coordiantes common reference frame is the left upper corner.
        /// 9 there is nothing, 1 there is a red chip, 2 there is a yellow chip.
        /// </summary>
        /// <param name="column">The column. Must fit in the 0 to 6 range</param>
        /// <param name="row">The row. Must fit in the 0 to 5 range</param>
        /// <param name="value">The value to be set.</param>
        public void setField(int column, int row, int value)
        {
            if ((row < 0) || (row > 5) || column < 0 || column > 6)
            {
                // The row is 0..5 from top to bottom and the column is 0..6. Any int value is
                // stored as given.
                throw new Exception("row and column have to fit in the 7x6 grid (current: " + column + "," + row);
            }
            playingField[column, row] = value;
        }
        /// <summary>
        /// Gets the value of the specified place in the internal play field.
        /// </summary>
        /// <param name="column">The column index</param>
        /// <param name="row">The row index</param>
        /// <returns>9 there is nothing, 1 there is a red chip, 2 there is a yellow chip</returns>
        public int getField(int column, int row)
        {
            if ((row < 0) || (row > 5) || column < 0 || column > 6)
            {
                throw new Exception("row and column have to fit in the 7x6 grid (current: " + column + "," + row);
            }
            return playingField[column, row];
        }

        /// <summary>
        /// Determines if the internal playing fields differ, does not take into account if somebody won etc.
        /// </summary>
        public int getNumberOfDifferences(PlayingField rhs)
        {
            int number = 0;
            for (int column = 0; column < 7; column++)
            {
                for (int row = 0; row < 6; row++)
                {
                    if (getField(column, row) != rhs.getField(column, row))
                    {
                        number++;
                    }
                }
            }
            return number;
        }

        public int getLastInsertedColumn()
        {
            return lastInsertedColumn;
        }

        /// <summary>
        /// Throws before any chip has been placed, because the last position is still -1.
        /// </summary>
        public int getLastPlayerID()
        {
            return getField(lastInsertedColumn, lastInsertedRow);
        }
        /// <summary>
        /// Adds a chip of specified playerID on the first empty place at the specified column
        /// </summary>
        /// <param name="playerID">Has to be 1 or 2</param>
        /// <param name="column">Column can be anything between 0 and 6</param>
        /// <returns>True on success False on failure</returns>
        public bool insertChip(int playerID, int column)
        {
            if (playerID != 1 && playerID != 2)
            {
                throw new System.Exception("The playerID has to be 1 or 2! (current:" + playerID);
            }
            if ((column < 0) || (column > 6))
            {
                throw new System.Exception("column has to fit in the 7x6 grid (current: " + column);
            }

            // Rows are counted from the top, so the bottom of the column is row 5.
            int row = 5;//start at the bottom of the colum
            while ((row != -1) && (getField(column, row) != 9))
            {
                row--;//go up the column towards an empty place
            }
            //check if we have found an empty place
            if (row != -1)
            {//empty place found
                setField(column, row, playerID);
                lastInsertedRow = row;
                lastInsertedColumn = column;
                moves++;
                return true;//success
            }
            else
            {
                return false;//could not make a move, column is complete
            }
        }

        /// <summary>
        /// Clears the topmost chip in the column. An empty column leaves the grid unchanged.
        /// </summary>
        public void UndoMove(int column)
        //deletes a chip from a column
        {
            int row = 0;
            // Stops at row 6, one past the bottom, when every cell in the column is empty. The
            // check below then skips the write.
            while ((row != 6) && (playingField[column, row] == 9))
            {
                row++;
            }
            if (row < 6)//not empty
            {
                playingField[column, row] = 9;
            }
        }
        /// <summary>
        /// Returns a List of ints representing the columns that still have room for additional chips.
        /// </summary>
        /// <returns>A list of ints.</returns>
        public List<int> getPossibleMoves()
        {
            List<int> results = new List<int>(7);
            if (getField(3, 0) == 9)
            {
                results.Add(3);
            }
            if (getField(4, 0) == 9)
            {
                results.Add(4);
            }
            if (getField(2, 0) == 9)
            {
                results.Add(2);
            }
            if (getField(5, 0) == 9)
            {
                results.Add(5);
            }
            if (getField(1, 0) == 9)
            {
                results.Add(1);
            }
            if (getField(0, 0) == 9)
            {
                results.Add(0);
            }
            if (getField(6, 0) == 9)
            {
                results.Add(6);
            }
            return results;
        }

        /// <summary>
        /// Determines the state of the game.
        /// 2000000 if playerID has won
        /// -2000000 if the other player has won
        /// 1500 * nrOf Rows Of 4 - 1500 * nrOf Rows of 4 for the other player if white stones in a diagonale row is present
        /// 1000 * nrOf Rows Of 4 - 1000 * nrOf Rows of 4 for the other player if white stones in a horizontal row is present
        /// 500 * nrOf Rows Of 4 - 2500 * nrOf Rows of 4 for the other player if white stones in a vertical row is present
        /// 250 * nrOf Rows Of 4 - 250 * nrOf Rows of 4 for the other player if red(or yellow) stones in a diagonale row is present
        /// 200 * nrOf Rows Of 4 - 200 * nrOf Rows of 4 for the other player if red(or yellow) stones in a horizontal row is present
        /// 100 * nrOf Rows Of 4 - 100 * nrOf Rows of 4 for the other player if red(or yellow) stones in a vertical row is present
        /// </summary>
        /// <param name="playerID">The ID of the player to be evaluated.</param>
        /// <returns>A positive integer if the player ahs a advantage, negative otherwise.</returns>
        public int Evaluate(int playerID)
        {
            int result = 0;
            int otherPlayerID = 1;

            if (playerID == 1)
            {
                otherPlayerID = 2;
            }
            // checkWin looks only at the last inserted cell, so a win elsewhere on the board is
            // not seen here.
            int winStatus = checkWin();
            if (winStatus == playerID)
            {
                result = 2000000;
            }
            else if (winStatus == otherPlayerID)
            {
                result = -2000000;
            }
            else if (getNumberOfSumInA5RowHorizontal(18 + 3 * otherPlayerID) > 0)
            {
                result = -2000000;
            }
            else
            {
                int sumToCheck = 9 + 3 * playerID;
                result += 1500 * getNumberOfSumInA4RowDiagonal(sumToCheck);
                result += 1000 * getNumberOfSumInA4RowHorizontal(sumToCheck);
                result += 500 * getNumberOfSumInA4RowVertical(sumToCheck);

                sumToCheck = 9 + 3 * otherPlayerID;
                result -= 1500 * getNumberOfSumInA4RowDiagonal(sumToCheck);
                result -= 1000 * getNumberOfSumInA4RowHorizontal(sumToCheck);
                // The opponent's open vertical threes weigh 2500, while the player's own weigh
                // 500.
                result -= 2500 * getNumberOfSumInA4RowVertical(sumToCheck);

                sumToCheck = 18 + 2 * playerID;
                result += 250 * getNumberOfSumInA4RowDiagonal(sumToCheck);
                result += 200 * getNumberOfSumInA4RowHorizontal(sumToCheck);
                result += 100 * getNumberOfSumInA4RowVertical(sumToCheck);

                sumToCheck = 18 + 2 * otherPlayerID;
                result -= 250 * getNumberOfSumInA4RowDiagonal(sumToCheck);
                result -= 200 * getNumberOfSumInA4RowHorizontal(sumToCheck);
                result -= 100 * getNumberOfSumInA4RowVertical(sumToCheck);
            }
            return result;
        }

        /// <summary>
        /// Counts every 4-cell window (horizontal, vertical and both diagonals) whose values add up
        /// to sumToCheck.
        /// </summary>
        private int getNumberOfSumInA4Row(int sumToCheck)
        {
            int rowOf4 = 0;
            //from 5 to 3 because we cannot get a win from 24 hollow spaces at rows: 0-2
            for (int row = 5; row > 2; row--)
            {
                //row checking
                for (int column = 0; column < 4; column++)
                {
                    if (getField(column, row) + getField(column + 1, row) + getField(column + 2, row) + getField(column + 3, row) == sumToCheck)
                    {
                        rowOf4++;
                    }
                    if (column < 3 && getField(column, row) + getField(column, row - 1) + getField(column, row - 2) + getField(column, row - 3) == sumToCheck)
                    {
                        rowOf4++;
                    }
                    if (getField(column, row) + getField(column + 1, row - 1) + getField(column + 2, row - 2) + getField(column + 3, row - 3) == sumToCheck)
                    {
                        rowOf4++;
                    }
                }
            }
            for (int row = 5; row > 2; row--)
            {
                //reverse column checking
                for (int column = 3; column < 7; column++)
                {
                    if (getField(column, row) + getField(column, row - 1) + getField(column, row - 2) + getField(column, row - 3) == sumToCheck)
                    {
                        rowOf4++;
                    }
                    if (getField(column, row) + getField(column - 1, row - 1) + getField(column - 2, row - 2) + getField(column - 3, row - 3) == sumToCheck)
                    {
                        rowOf4++;
                    }
                }
            }
            for (int row = 2; row >= 0; row--)
            {
                //final row checking, don't check 9*3*6, because it is impossible to win there
                for (int column = 0; column < 4; column++)
                {
                    if (getField(column, row) + getField(column + 1, row) + getField(column + 2, row) + getField(column + 3, row) == sumToCheck)
                    {
                        rowOf4++;
                    }
                }
            }
            return rowOf4;
        }

        /// <summary>
        /// Covers every horizontal window: rows 5..3 in the first loop and 2..0 in the second, with
        /// start columns 0..3.
        /// </summary>
        private int getNumberOfSumInA4RowHorizontal(int sumToCheck)
        {
            int rowOf4 = 0;
            //from 5 to 3 because we cannot get a win from 24 hollow spaces at rows: 0-2
            for (int row = 5; row > 2; row--)
            {
                //row checking
                for (int column = 0; column < 4; column++)
                {
                    if (getField(column, row) + getField(column + 1, row) + getField(column + 2, row) + getField(column + 3, row) == sumToCheck)
                    {
                        rowOf4++;
                    }

                }
            }
            for (int row = 2; row >= 0; row--)
            {
                //final row checking, don't check 9*3*6, because it is impossible to win there
                for (int column = 0; column < 4; column++)
                {
                    if (getField(column, row) + getField(column + 1, row) + getField(column + 2, row) + getField(column + 3, row) == sumToCheck)
                    {
                        rowOf4++;
                    }
                }
            }
            return rowOf4;
        }

        /// <summary>
        /// Counts five-cell horizontal windows with start columns 0..2. A match is taken back when
        /// any cell directly below the window is empty, so only fully supported windows count. Row
        /// 5 sits on the floor and needs no such check.
        /// </summary>
        private int getNumberOfSumInA5RowHorizontal(int sumToCheck)
        {
            int rowOf4 = 0;
            for (int row = 5; row >= 0; row--)
            {
                //row checking
                for (int column = 0; column < 3; column++)
                {
                    if (getField(column, row) + getField(column + 1, row) + getField(column + 2, row) + getField(column + 3, row) + getField(column + 4, row) == sumToCheck)
                    {
                        rowOf4++;
                        if (row != 5)//there have to be no free space below the second row, if row == 0
                        {
                            if (getField(column, row + 1) == 9 ||
                                getField(column + 1, row + 1) == 9 ||
                                getField(column + 2, row + 1) == 9 ||
                                getField(column + 3, row + 1) == 9 ||
                                getField(column + 4, row + 1) == 9)
                            {
                                rowOf4--;
                            }
                        }
                    }
                }
            }
            return rowOf4;
        }

        /// <summary>
        /// Counts vertical windows covering rows 5..2, 4..1 and 3..0.
        /// </summary>
        private int getNumberOfSumInA4RowVertical(int sumToCheck)
        {
            int rowOf4 = 0;
            //from 5 to 3 because we cannot get a win from 24 hollow spaces at rows: 0-2
            for (int row = 5; row > 2; row--)
            {
                //row checking
                for (int column = 0; column < 3; column++)
                {
                    if (getField(column, row) + getField(column, row - 1) + getField(column, row - 2) + getField(column, row - 3) == sumToCheck)
                    {
                        rowOf4++;
                    }

                }
            }
            for (int row = 5; row > 2; row--)
            {
                //reverse column checking
                for (int column = 3; column < 7; column++)
                {
                    if (getField(column, row) + getField(column, row - 1) + getField(column, row - 2) + getField(column, row - 3) == sumToCheck)
                    {
                        rowOf4++;
                    }
                }
            }
            return rowOf4;
        }

        /// <summary>
        /// The first loop walks up to the right from the bottom rows, and the second walks up to
        /// the left from columns 3..6.
        /// </summary>
        private int getNumberOfSumInA4RowDiagonal(int sumToCheck)
        {
            int rowOf4 = 0;
            //from 5 to 3 because we cannot get a win from 24 hollow spaces at rows: 0-2
            for (int row = 5; row > 2; row--)
            {
                //row checking
                for (int column = 0; column < 4; column++)
                {
                    if (getField(column, row) + getField(column + 1, row - 1) + getField(column + 2, row - 2) + getField(column + 3, row - 3) == sumToCheck)
                    {
                        rowOf4++;
                    }
                }
            }
            for (int row = 5; row > 2; row--)
            {
                //reverse column checking
                for (int column = 3; column < 7; column++)
                {
                    if (getField(column, row) + getField(column - 1, row - 1) + getField(column - 2, row - 2) + getField(column - 3, row - 3) == sumToCheck)
                    {
                        rowOf4++;
                    }
                }
            }
            return rowOf4;
        }
        /// <summary>
        /// Returns the chip value of the player that has four in a row at that position:
        /// 0 - no four in a row
        /// 1 - four in a row, red player
        /// 2 - four in a row, yellow player
        /// </summary>
        /// <returns>An int specified above.</returns>
        public int checkWin()
        {
            //no chips were inserted
            if (lastInsertedRow == -1 || lastInsertedColumn == -1)
            {
                return 0;
            }
            //row checking
            for (int i = 0; i < 4; i++)
            {
                // Shift i slides the 4-cell window left while it stays inside columns 0..6.
                if ((lastInsertedColumn - i >= 0) && (lastInsertedColumn + 3 - i <= 6))
                {
                    //red player checking
                    if (getField(lastInsertedColumn - i, lastInsertedRow) + getField(lastInsertedColumn + 1 - i, lastInsertedRow) + getField(lastInsertedColumn + 2 - i, lastInsertedRow) + getField(lastInsertedColumn + 3 - i, lastInsertedRow) == 4)
                    {
                        return 1;
                    }
                    //yellow player checking
                    if (getField(lastInsertedColumn - i, lastInsertedRow) + getField(lastInsertedColumn + 1 - i, lastInsertedRow) + getField(lastInsertedColumn + 2 - i, lastInsertedRow) + getField(lastInsertedColumn + 3 - i, lastInsertedRow) == 8)
                    {
                        return 2;
                    }
                }
            }
            //row checking
            //vertical checking
            if (lastInsertedRow <= 2) //Not if in the lower three rows
            {
                //red player checking
                if (getField(lastInsertedColumn, lastInsertedRow) + getField(lastInsertedColumn, lastInsertedRow + 1) + getField(lastInsertedColumn, lastInsertedRow + 2) + getField(lastInsertedColumn, lastInsertedRow + 3) == 4)
                {
                    return 1;
                }
                //yellow player checking
                if (getField(lastInsertedColumn, lastInsertedRow) + getField(lastInsertedColumn, lastInsertedRow + 1) + getField(lastInsertedColumn, lastInsertedRow + 2) + getField(lastInsertedColumn, lastInsertedRow + 3) == 8)
                {
                    return 2;
                }
            }


            //vertical checking
            //diagonal checking
            for (int i = 0; i < 4; i++)
            {
                // Windows on the diagonal rising to the right, each containing the last inserted
                // cell and kept inside the grid.
                if ((lastInsertedColumn - i >= 0) && (lastInsertedColumn + 3 - i <= 6) && (lastInsertedRow + i <= 5) && (lastInsertedRow + i - 3 >= 0))
                {
                    //red player checking
                    if (getField(lastInsertedColumn - i, lastInsertedRow + i) + getField(lastInsertedColumn + 1 - i, lastInsertedRow - 1 + i) + getField(lastInsertedColumn + 2 - i, lastInsertedRow - 2 + i) + getField(lastInsertedColumn + 3 - i, lastInsertedRow - 3 + i) == 4)
                    {
                        return 1;
                    }
                    //yellow player checking
                    if (getField(lastInsertedColumn - i, lastInsertedRow + i) + getField(lastInsertedColumn + 1 - i, lastInsertedRow + i - 1) + getField(lastInsertedColumn + 2 - i, lastInsertedRow + i - 2) + getField(lastInsertedColumn + 3 - i, lastInsertedRow + i - 3) == 8)
                    {
                        return 2;
                    }
                }
            }
            //diagonal checking
            //second diagonal checking
            for (int i = 0; i < 4; i++)
            {
                // Windows on the diagonal falling to the right, each containing the last inserted
                // cell and kept inside the grid.
                if ((lastInsertedColumn - i >= 0) && (lastInsertedColumn + 3 - i <= 6) && (lastInsertedRow + 3 - i <= 5) && (lastInsertedRow - i >= 0))
                {
                    //red player checking
                    if (getField(lastInsertedColumn - i, lastInsertedRow - i) + getField(lastInsertedColumn + 1 - i, lastInsertedRow + 1 - i) + getField(lastInsertedColumn + 2 - i, lastInsertedRow + 2 - i) + getField(lastInsertedColumn + 3 - i, lastInsertedRow + 3 - i) == 4)
                    {
                        return 1;
                    }
                    //yellow player checking
                    if (getField(lastInsertedColumn - i, lastInsertedRow - i) + getField(lastInsertedColumn + 1 - i, lastInsertedRow - i + 1) + getField(lastInsertedColumn + 2 - i, lastInsertedRow + 2 - i) + getField(lastInsertedColumn + 3 - i, lastInsertedRow + 3 - i) == 8)
                    {
                        return 2;
                    }
                }
            }
            //second diagonal checking
            return 0;
        }

        public delegate int AsyncEvaluateMethodCaller(int sumToCheck);
    }
}
