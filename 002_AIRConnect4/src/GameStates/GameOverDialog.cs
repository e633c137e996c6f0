/*
 * An end-of-round dialog that shows a language-specific background image and a three-latch
 * horizontal slider managed by its own GUIManager. The dialog passes its Update and Draw on to
 * that manager. The slider's listener closes the dialog at latch 3; latch 1 also ends the Connect4
 * session through ExitGame, and latch 2, the starting position, does nothing.
 */
using System.Windows;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace A.IR_Connect4.GameStates
{
   class GameOverDialog : GameState
   {

      Texture2D dialogBackground;
      Vector2 size, position;



      GUI.GUIManager guiManager;

      Connect4 connect4Game;


      Connect4.Language language;



      public GameOverDialog(Game game, GameStateManager gameStateManager, Connect4.Language language, Connect4 connect4Game)
     : base(game, gameStateManager)
      {          
         this.connect4Game = connect4Game;
         this.language = language;         
      }


      public override void Initialize()
      {
         base.Initialize();


         size = new Vector2(600, 400);

         // Centres the 600-wide dialog horizontally in the 1440 units the global matrix scales, and
         // keeps it 20 units from the top: X is 720 - 300 = 420.
         position = new Vector2(1440 * 0.5f - size.X * 0.5f, 20);
         currentState = State.Active;
         // This manager is created here rather than registered with the game, so the slider runs
         // only through this dialog's Update and Draw.
         guiManager = new GUI.GUIManager(game, this.cursor);
         GUI.HorizontalSlider slider = new GUI.HorizontalSlider(game, this.cursor);

         // The offset is relative to the dialog's top-left corner: with the position (420, 20) the
         // slider lands at (446, 133).
         Vector2 sliderPosition = new Vector2(26, 113);

         slider.setPosition(position + sliderPosition);
         slider.setWidth(543);
            slider.setNumberOfLatchingPositions(3);
            // Starts on latch 2, which the listener ignores, so no action fires until the slider
            // is moved.
            slider.setCurrentLatch(2);

            slider.addSliderChangdListener(new GUI.GUIElement.SliderChanged(SliderListener));

            guiManager.AddElement(slider);
      }


      protected override void LoadContent()
      {
         base.LoadContent();



         if (language == Connect4.Language.German)
            dialogBackground = game.Content.Load<Texture2D>("gameover_de");
         else
            dialogBackground = game.Content.Load<Texture2D>("gameover_en");



      }


      public override void Update(GameTime gameTime)
      {
         base.Update(gameTime);

         guiManager.Update(gameTime);
      }


      public override void Draw(GameTime gameTime)
      {
         base.Draw(gameTime);
         // The dialog image is drawn before the slider.
         spriteBatch.Draw(dialogBackground, position, Color.White);
         guiManager.Draw(gameTime);
      }


      public void SliderListener(GUI.GUIElement sender, int latch, int sliderValue)
      {
         // Latch 3 only closes the dialog. In the latch 1 branch, ExitGame runs before
         // DeleteScreen, so if the game's finished callback then runs, it finds the session
         // Deleted and does not start a new round.
         if (latch == 3)
            DeleteScreen();
         else if (latch == 1)
         {
            connect4Game.ExitGame();
            DeleteScreen();
         }
      }


   }
}
