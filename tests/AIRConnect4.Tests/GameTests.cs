/*
 * Plays Connect4 rounds through GameDriver and checks the results. Each test starts a game, moves
 * chips by dragging them from a stack or by inserting them straight into Board, then checks board
 * cells, whose turn AcceptedColor shows, stack counts and the stacked game states. Together the
 * tests cover the computer's reply, refused drops, a two-person round, both ends of the game-over
 * dialog, and Escape.
 */
using System.Linq;
using System.Windows.Forms;
using A.IR_Connect4.GameStates;
using A.IR_Connect4.Logic;
using Xunit;
using Color = Microsoft.Xna.Framework.Color;
using GamePoint = Microsoft.Xna.Framework.Vector2;
using Menu = A.IR_Connect4.GameStates.Menu;

namespace AIRConnect4.Tests
{
    public class GameTests
    {
        [Fact]
        public void Game_RedChipFallsToTheLowestFreeCellThenTheComputersChipFliesInAndLands()
        {
            using (var game = new GameDriver())
            {
                game.StartGame();
                // In an empty column the chip comes to rest in row 5, so getField(3, 5) holding 1
                // shows red reached the bottom.
                game.DropChip(GameDriver.RedStack, 3);
                Assert.Equal(1, game.Board.getField(3, 5));
                // The turn is yellow's while the computer's chip is still on its way, and it
                // returns to red only once ChipsOnBoard(2) counts that chip.
                Assert.Equal(Color.Yellow, game.Board.AcceptedColor);
                game.FramesUntil(() => game.ChipsOnBoard(2) == 1);
                Assert.Equal(Color.Red, game.Board.AcceptedColor);
                Assert.Equal(20, game.RemainingChips("yellowChipStack"));
            }
        }

        [Theory]
        [InlineData("off the board")]
        [InlineData("out of turn")]
        [InlineData("while its first chip falls into the last free cell")]
        public void Game_ChipLetGoWhereItIsRefusedGoesBackToItsStack(string refusal)
        {
            using (var game = new GameDriver())
            {
                game.StartGame();
                // Dropping red first hands the turn to yellow, so the red chip grabbed below is
                // out of turn.
                if (refusal == "out of turn")
                    game.DropChip(GameDriver.RedStack, 3);
                int remaining = game.RemainingChips("redChipStack");
                int redOnBoard = game.ChipsOnBoard(1);
                if (refusal.StartsWith("while"))
                {
                    // Five chips put straight into column 3 leave one free cell. The red chip
                    // dragged next takes that cell and is still falling when the second red chip
                    // is let go.
                    foreach (int player in new[] { 1, 2, 1, 2, 1 })
                        game.Board.insertChip(player, 3);
                    game.Drag(GameDriver.RedStack, GameDriver.AboveColumn(3));
                    // The dragged chip has left the stack for good. Column 3 now holds three
                    // inserted reds plus that chip, hence four more red chips on the board.
                    remaining--;
                    redOnBoard += 4;
                }
                game.Grab(GameDriver.RedStack);
                // Grabbing lifts one chip off the stack. After the refused drop and 60 frames it
                // must be back on the stack, with the board's red count unchanged.
                Assert.Equal(remaining - 1, game.RemainingChips("redChipStack"));
                game.LetGo(refusal == "off the board" ? new GamePoint(250, 120) : GameDriver.AboveColumn(3));
                game.Frames(60);
                Assert.Equal(remaining, game.RemainingChips("redChipStack"));
                Assert.Equal(redOnBoard, game.ChipsOnBoard(1));
            }
        }

        [Fact]
        public void Game_TwoPeopleDragRedAndYellowInTurn()
        {
            using (var game = new GameDriver())
            {
                game.StartGame(twoPeople: true);
                game.DropChip(GameDriver.RedStack, 3);
                game.DropChip(GameDriver.YellowStack, 4);
                Assert.Equal(1, game.Board.getField(3, 5));
                Assert.Equal(2, game.Board.getField(4, 5));
                Assert.Equal(Color.Red, game.Board.AcceptedColor);
            }
        }

        /// <summary>
        /// player1 and player2 fix who begins, changing hands the second round to player 2, and
        /// loser gives it to the player who did not win.
        /// </summary>
        [Theory]
        [InlineData("player1", 1, 1)]
        [InlineData("player2", 1, 2)]
        [InlineData("changing", 2, 2)]
        [InlineData("loser", 1, 2)]
        [InlineData("loser", 2, 1)]
        public void GameOver_FourInARowOpensTheDialogWhoseRightEndStartsTheNextRoundByTheBeginnerRule(
            string beginnerRule, int winner, int nextBeginner)
        {
            using (var game = new GameDriver(GameDriver.Settings("5", beginnerRule, "human")))
            {
                game.StartGame();
                game.WinWith(winner);
                Assert.Equal(GameState.State.Inactive, game.Connect4.CurrentState);
                Assert.Equal((1440 - 600) / 2f, game.DialogPosition.X);
                // The dialog's left edge sits at (1440 - 600) / 2 = 420. Dragging its handle 400
                // to the right starts a fresh active Connect4 with an empty board, whose beginner
                // AcceptedColor shows.
                game.Drag(game.DialogHandle, game.DialogHandle + new GamePoint(400, 0));
                Assert.IsType<Connect4>(game.Top);
                Assert.Equal(GameState.State.Active, game.Top.CurrentState);
                Assert.Equal(0, game.ChipsOnBoard());
                Assert.Equal(nextBeginner == 1 ? Color.Red : Color.Yellow, game.Board.AcceptedColor);
            }
        }

        [Theory]
        [InlineData("dialog left end")]
        [InlineData("escape")]
        public void GameOver_DialogsLeftEndOrEscapeEndsTheGameAndTheMenuComesBack(string input)
        {
            using (var game = new GameDriver())
            {
                game.StartGame();
                if (input == "escape")
                    game.Press(Keys.Escape);
                else
                {
                    game.WinWith(1);
                    game.Drag(game.DialogHandle, game.DialogHandle - new GamePoint(400, 0));
                }
                // Either input leaves the menu as the only, active state while GameRunning stays
                // true, unlike Escape on the menu itself, which ends the program.
                Assert.IsType<Menu>(Assert.Single(game.States));
                Assert.Equal(GameState.State.Active, game.Top.CurrentState);
                Assert.True(game.Manager.GameRunning);
            }
        }
    }
}
