/*
 * Checks the rules on bare PlayingField boards built by BoardAfter from a move string: win
 * detection, which thrown chips are taken and undoing moves. The computer's chosen column comes
 * from GameDriver.ComputerMove, and the sliders are checked for mapping latches to values and
 * back.
 */
using System.Linq;
using A.IR_Connect4.GUI;
using A.IR_Connect4.Logic;
using Xunit;
using Color = Microsoft.Xna.Framework.Color;
using GamePoint = Microsoft.Xna.Framework.Vector2;

namespace AIRConnect4.Tests
{
    public class RuleTests
    {
        /// <summary>A board after moves such as "R3 Y4": R or Y, then the column.</summary>
        static PlayingField BoardAfter(string moves)
        {
            // The cast picks the constructor that takes a Game, so the board is built with no game
            // behind it.
            var board = new PlayingField((Microsoft.Xna.Framework.Game)null);
            foreach (string move in moves.Split(' '))
                board.insertChip(move[0] == 'R' ? 1 : 2, move[1] - '0');
            return board;
        }

        /// <summary>
        /// checkWin returns the player with four in a row, or 0. The diagonal cases stack other
        /// chips first so each line's chips land at rising heights, and the last case has four reds
        /// with column 3 empty.
        /// </summary>
        [Theory]
        [InlineData("R0 R1 R3 R2", 1)]                    // horizontal
        [InlineData("Y3 Y4 Y5 Y6", 2)]                    // horizontal
        [InlineData("R2 R2 R2 R2", 1)]                    // vertical
        [InlineData("R5 Y5 Y5 Y5 Y5", 2)]                 // vertical
        [InlineData("R0 Y1 R1 Y2 Y2 R2 Y3 Y3 Y3 R3", 1)]  // rising diagonal
        [InlineData("Y0 R2 R2 Y2 R3 R3 R3 Y3 R1 Y1", 2)]  // rising diagonal
        [InlineData("R3 Y2 R2 Y1 Y1 R1 Y0 Y0 Y0 R0", 1)]  // falling diagonal
        [InlineData("Y6 R5 Y5 R3 R3 R3 Y3 R4 R4 Y4", 2)]  // falling diagonal
        [InlineData("R0 R1 R2 R4", 0)]                    // gap in the row
        public void PlayingField_CheckWinFindsFourInARowInEveryDirectionForBothColours(string moves, int winner)
        {
            Assert.Equal(winner, BoardAfter(moves).checkWin());
        }

        [Theory]
        [InlineData("red", 494, 150, false, true)]      // accepted
        [InlineData("yellow", 494, 150, false, false)]  // wrong colour
        [InlineData("red", 340, 150, false, false)]     // left of the board
        [InlineData("red", 1040, 150, false, false)]    // right of the last column
        [InlineData("red", 1060, 150, false, false)]    // right of the board
        [InlineData("red", 494, 201, false, false)]     // below the top edge
        [InlineData("red", 494, 150, true, false)]      // full column
        public void PlayingField_ThrowInChipTakesOnlyTheAcceptedColourAboveAColumnWithRoom(
            string color, float centreX, float centreY, bool columnFull, bool accepted)
        {
            // For the full-column case six chips fill column 1; otherwise a single yellow chip
            // sits in column 6.
            PlayingField board = BoardAfter(columnFull ? "R1 Y1 R1 Y1 R1 Y1" : "Y6");
            board.AcceptedColor = Color.Red;
            var chip = new Chip(null, null, color == "red" ? Color.Red : Color.Yellow);
            // Position is the chip's top-left corner, so it is set 59 left of and above the centre
            // each case names.
            chip.Position = new GamePoint(centreX - 59, centreY - 59);
            Assert.Equal(accepted, board.throwInChip(chip));
        }

        [Fact]
        public void PlayingField_UndoMoveTakesTheTopChipAndLeavesAnEmptyColumnAlone()
        {
            PlayingField board = BoardAfter("R2 Y2");
            // Undoing column 2 removes the yellow chip on top, leaving 9, the value of an empty
            // cell, at row 4 and red at row 5. Undoing the empty column 0 changes nothing.
            board.UndoMove(2);
            board.UndoMove(0);
            Assert.Equal(9, board.getField(2, 4));
            Assert.Equal(1, board.getField(2, 5));
            Assert.Equal(9, board.getField(0, 5));
        }

        [Theory]
        [InlineData("Y0 Y1 Y2 R0 R1 R6", 3)]  // win
        [InlineData("R4 R4 R4 Y0 Y6 Y3", 4)]  // block
        [InlineData("Y0 Y1 Y2 R6 R6 R6", 3)]  // win rather than block
        public void AIPlayer_TakesAnImmediateWinAndBlocksAnImmediateLoss(string moves, int column)
        {
            // The computer plays yellow at level 5. It completes yellow's row at 3, blocks red's
            // three-high stack at 4, and in the last case takes its own win at 3 rather than
            // blocking red's stack in column 6.
            Assert.Equal(column, GameDriver.ComputerMove(BoardAfter(moves), 5));
        }

        [Theory]
        [InlineData(true, 680, 10)]  // menu AI level
        [InlineData(false, 285, 3)]  // menu start
        public void Sliders_ReadBackEveryLatchTheyAreSetTo(bool vertical, int length, int latches)
        {
            GUIElement element;
            if (vertical)
            {
                var verticalSlider = new VerticalSlider(null, null);
                verticalSlider.setHeight(length);
                element = verticalSlider;
            }
            else
            {
                var horizontalSlider = new HorizontalSlider(null, null);
                horizontalSlider.setWidth(length);
                element = horizontalSlider;
            }
            // Each latch from 1 to the count is set in turn and must read back as the same latch.
            element.setNumberOfLatchingPositions(latches);
            foreach (int latch in Enumerable.Range(1, latches))
            {
                element.setCurrentLatch(latch);
                Assert.Equal(latch, element.getCurrentLatch());
            }
            // The end of the handle's travel is the greatest value, and that value puts it there.
            Assert.Equal(100, element.getSliderValue());
            element.setSliderValue(100);
            Assert.Equal(latches, element.getCurrentLatch());
        }
    }
}
