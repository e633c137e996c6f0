/*
 * Runs a Connect Four session: it builds a playing field, a chip manager and a red and a yellow
 * chip stack, and updates and draws them each frame. The field's AcceptedColor marks whose turn it
 * is, and against the PC two flags make the computer pick exactly one column per yellow turn, then
 * fly a yellow chip there along a curve. When checkWin reports a winner or the field is full, it
 * pushes a GameOverDialog and goes inactive. The dialog's callback clears the board and picks the
 * next round's first colour from the Beginer setting. Releasing Escape ends the session.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace A.IR_Connect4.GameStates
{
   class Connect4 : GameState
   {
      public enum Opponent { pc = 1, human = 2 };
      /// <summary>
      /// Chooses who starts each round: player1 is red, player2 is yellow, changing alternates, and
      /// loser gives the first move to the last round's loser.
      /// </summary>
      public enum Beginer { player1 = 1, player2 = 2, changing = 3, loser = 4 };
      public enum Language { English = 1, German = 2 };


      SpriteFont font;

      Texture2D background;

      /// <summary>
      /// Cursor info from the previous Update, swapped for the new array at the end of each Update.
      /// </summary>
      Input.CursorInfo[] oldCursors;

      /// <summary>
      /// Default only; the constructor overwrites it.
      /// </summary>
      int aiLevel = 5;
      Opponent opponent = Opponent.pc;
      Beginer beginer = Beginer.loser;
      Language language = Language.English;

      Logic.PlayingField playingField;
      Logic.ChipManager chipManager;
      Logic.ChipStack redChipStack;
      Logic.ChipStack yellowChipStack;
      /// <summary>
      /// True while the AI must not begin a new move. It is cleared when red's turn is seen, or
      /// when yellow starts a round, and set again as soon as a calculation is triggered.
      /// </summary>
      bool AIblocked = true;

      Logic.AIPlayer aiPlayer;
      /// <summary>
      /// Set at the start of a yellow turn. It stays true across frames while aiPlayer.Move returns
      /// -1 and is cleared only once a chip has been launched.
      /// </summary>
      bool AIIsCalculating = false;

      /// <summary>
      /// Colour that opened the current round, needed to alternate starters in changing mode and
      /// after a draw in loser mode.
      /// </summary>
      Color beginnerOfThatRound;


      //For dialog
      int winnerID;

      //KeyboardState
      KeyboardState oldKeyboardState;


      public Connect4(Game game, GameStateManager gameStateManager,
         Opponent opponent, Beginer beginer, Language language, int aiLevel)
     : base(game, gameStateManager)
      {
         playingField = new Logic.PlayingField(game);

         chipManager = new Logic.ChipManager(game, playingField);


         // Red stack on the left, yellow stack on the right.
         redChipStack = new Logic.ChipStack(game, chipManager,
            new Vector2(120, 300), Color.Red);
         yellowChipStack = new Logic.ChipStack(game, chipManager,
            new Vector2(1200, 300), Color.Yellow);

         this.opponent = opponent;
         this.beginer = beginer;
         this.language = language;
         this.aiLevel = aiLevel;


         aiPlayer = new Logic.AIPlayer(2, aiLevel);



      }



      public override void Initialize()
      {
         base.Initialize();

         this.currentState = State.Active;


         font = (SpriteFont)game.Services.GetService(typeof(SpriteFont));


         oldCursors = cursor.getCursers();


         // In the first round, changing and loser both open with red; only player2 opens with
         // yellow, and then the AI is unblocked at once so it can make the first move.
         if (beginer == Beginer.player1 || beginer == Beginer.loser || beginer == Beginer.changing)
         {
            playingField.AcceptedColor = Color.Red;
            beginnerOfThatRound = Color.Red;
         }
         else
         {
            playingField.AcceptedColor = Color.Yellow;
            beginnerOfThatRound = Color.Yellow;
            AIblocked = false;
         }


         // Against the PC the yellow stack is locked; the AI takes its chips through RemoveChip
         // instead.
         if (this.opponent == Opponent.pc)
            yellowChipStack.lockStack(true);



         // Seeds the previous keyboard state so that the first Update compares against real key
         // states.
         oldKeyboardState = Keyboard.GetState();



         playingField.Initialize();
         chipManager.Initialize();
         redChipStack.Initialize();
         yellowChipStack.Initialize();



      }


      protected override void LoadContent()
      {
         base.LoadContent();

         background = game.Content.Load<Texture2D>("background");
      }


      public override void Update(GameTime gameTime)
      {
         base.Update(gameTime);

         // After ExitGame has marked this state Deleted, nothing more is updated; the chip stacks
         // were deinitialized there.
         if (currentState == State.Deleted)
            return;

         Input.CursorInfo[] newCursors = this.cursor.getCursers();

         for (int i = 0; i < newCursors.Length; ++i)
         {
            if (newCursors[i] != null)
            {
               if (oldCursors[i] != null && oldCursors[i].IsClicked && newCursors[i].IsClicked)
               {
               }
            }
         }


         KeyboardState kbState = Keyboard.GetState();
         // Fires on release, meaning up now but down last frame, so one press exits once.
         if (kbState.IsKeyUp(Keys.Escape) && oldKeyboardState.IsKeyDown(Keys.Escape) == true)
            this.ExitGame();

         oldKeyboardState = kbState;


         //update:
         playingField.Update(gameTime);
         chipManager.Update(gameTime);
         redChipStack.Update(gameTime);
         yellowChipStack.Update(gameTime);



         //change blocked AI
         if (this.opponent == Opponent.pc)
         {
            // A red turn re-arms the AI, so the next switch to yellow starts one calculation.
            if (this.playingField.AcceptedColor == Color.Red)
               AIblocked = false;

            if (this.playingField.AcceptedColor == Color.Yellow && !AIblocked)
            {
               AIIsCalculating = true;
               AIblocked = true;
            }

            if (AIIsCalculating)
            {
               // Example path: a returned column of 3 pulls a chip from the yellow stack and
               // launches it above column 3. A return of -1 leaves AIIsCalculating set, so Move is
               // tried again next frame.
               int col = aiPlayer.Move(playingField);
               if (col != -1)
               {
                  yellowChipStack.RemoveChip();

                  // Separate X and Y curves, keyed in seconds after the chip's start time. They
                  // run from the top of the yellow stack at 0.5 s, through (800, 200) at 1.7 s, to
                  // above the column at 2.5 s, and hold there until 2.8 s.
                  Curve trajectoryX = new Curve();
                  Curve trajectoryY = new Curve();


                  // Constant pre-loop keeps the chip at the stack position for times before the
                  // first key at 0.5 s.
                  trajectoryX.PreLoop = CurveLoopType.Constant;
                  trajectoryY.PreLoop = CurveLoopType.Constant;

                  Vector2 chipStackPosition = yellowChipStack.getTopmostChipsPosition();


                  trajectoryX.Keys.Add(new CurveKey(0.5f, chipStackPosition.X));
                  trajectoryY.Keys.Add(new CurveKey(0.5f, chipStackPosition.Y));



                  trajectoryX.Keys.Add(new CurveKey(1.7f, 800));
                  trajectoryY.Keys.Add(new CurveKey(1.7f, 200));


                  Vector2 position = playingField.getPositionAboveColumn(col);
                  trajectoryX.Keys.Add(new CurveKey(2.5f, position.X));
                  trajectoryY.Keys.Add(new CurveKey(2.5f, position.Y));

                  // The repeated key holds the chip still above the column briefly before the
                  // trajectory ends and it drops.
                  trajectoryX.Keys.Add(new CurveKey(2.8f, position.X));
                  trajectoryY.Keys.Add(new CurveKey(2.8f, position.Y));



                  // Smooth tangents make the chip sweep through the keys instead of moving in
                  // straight segments.
                  trajectoryX.ComputeTangents(CurveTangent.Smooth);
                  trajectoryY.ComputeTangents(CurveTangent.Smooth);



                  // Passes the current total game time as the start, so the curve's time axis
                  // counts from this frame.
                  chipManager.CreateChipWithTrajectory(yellowChipStack, Color.Yellow, trajectoryX, trajectoryY, (float)gameTime.TotalGameTime.TotalSeconds);

                  AIIsCalculating = false;
               }
            }
         }


         //gameOverDialog



         if (playingField.checkWin() != 0 || playingField.isFieldFull())
         {
            this.winnerID = this.playingField.checkWin();


            // The dialog gets this session so it can call ExitGame, and the delegate routes its
            // finish back to gameOverDialogFinished.
            GameOverDialog gameOverDialog = new GameOverDialog(game, this.gameStateManager, this.language, this);
            gameOverDialog.Initialize();
            gameOverDialog.RegisterStateFinishedDelegate(new GameState.StateFinished(this.gameOverDialogFinished));
            this.gameStateManager.AddGameState(gameOverDialog);
            this.currentState = State.Inactive;
         }




         oldCursors = newCursors;
      }




      public void gameOverDialogFinished(GameState sender)
      {
         // If ExitGame already marked the session Deleted, the board is not reset and the state is
         // not reactivated.
         if (this.currentState == State.Deleted)
            return;
         this.currentState = State.Active;


         this.playingField.Clear();
         this.redChipStack.Reset();
         this.yellowChipStack.Reset();

         // Resets the AI gates so that no move from the finished round carries over.
         this.AIblocked = true;
         this.AIIsCalculating = false;


         if (this.beginer == Beginer.player1)
         {
            this.playingField.AcceptedColor = Color.Red;
            this.beginnerOfThatRound = Color.Red;
         }
         else if (this.beginer == Beginer.player2)
         {
            this.playingField.AcceptedColor = Color.Yellow;
            this.beginnerOfThatRound = Color.Yellow;
         }
         else if (this.beginer == Beginer.changing)
         {
            if (this.beginnerOfThatRound == Color.Red)
            {
               this.playingField.AcceptedColor = Color.Yellow;
               this.beginnerOfThatRound = Color.Yellow;
            }
            else
            {
               this.playingField.AcceptedColor = Color.Red;
               this.beginnerOfThatRound = Color.Red;
            }
         }
         else if (this.beginer == Beginer.loser)
         {
            // winnerID 1 is treated as red's win here: if red won, yellow opens the next round,
            // and a yellow win hands the start to red.
            if (this.winnerID == 1)
            {
               this.playingField.AcceptedColor = Color.Yellow;
               this.beginnerOfThatRound = Color.Yellow;
            }
            else if (this.winnerID == 2)
            {
               this.playingField.AcceptedColor = Color.Red;
               this.beginnerOfThatRound = Color.Red;
            }
            else // Tipie
            {
               if (this.beginnerOfThatRound == Color.Red)
               {
                  this.playingField.AcceptedColor = Color.Yellow;
                  this.beginnerOfThatRound = Color.Yellow;
               }
               else
               {
                  this.playingField.AcceptedColor = Color.Red;
                  this.beginnerOfThatRound = Color.Red;
               }
            }
         }

         // When yellow opens, the AI is unblocked so Update starts its move on the next frame;
         // Update only acts on this flag against the PC.
         if (this.playingField.AcceptedColor == Color.Yellow)
            AIblocked = false;
      }


      public void ExitGame()
      {
         // Marking the state Deleted makes later Update calls and the dialog callback return
         // early.
         DeleteScreen();

         this.currentState = State.Deleted;

         this.yellowChipStack.Deinitialize();
         this.redChipStack.Deinitialize();
      }


      public override void Draw(GameTime gameTime)
      {
         base.Draw(gameTime);


         //Draw Background
         spriteBatch.Draw(background, Vector2.Zero, Color.White);



         playingField.Draw(gameTime);
         redChipStack.Draw(gameTime);
         yellowChipStack.Draw(gameTime);
         // Chips are drawn after both stacks.
         chipManager.Draw(gameTime);

      }
   }
}
