/*
 * Updates every state that is not Inactive, hidden ones included, then removes the Deleted ones
 * and calls their stateFinished. Draw goes through the list in order, so later states cover
 * earlier ones. AddGameState initializes a state before adding it, and that step takes the cursor
 * and the sprite batch from the game's services.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace A.IR_Connect4.GameStates
{
    /// <summary>
    /// Runs the stack of game states: the newest lies on top and is drawn last.
    /// </summary>
    class GameStateManager : DrawableGameComponent
    {
        List<GameState> gameStates = new List<GameState>();

        public bool GameRunning { get; private set; }

        public GameStateManager(Game game)
            : base(game)
        {
            GameRunning = true;
        }

        public void AddGameState(GameState gameState)
        {
            gameState.Initialize();
            gameStates.Add(gameState);
        }

        public override void Update(GameTime gameTime)
        {
            // States add states while they update, so a copy is walked.
            foreach (GameState gameState in gameStates.ToArray())
            {
                if (gameState.CurrentState != GameState.State.Inactive)
                    gameState.Update(gameTime);
            }

            // Removal waits until every state has updated. Each callback runs after its state is
            // removed, so a state it adds lands on top and is first updated in the next frame.
            List<GameState> deletedStates = gameStates.FindAll(state => state.CurrentState == GameState.State.Deleted);
            foreach (GameState gameState in deletedStates)
            {
                gameStates.Remove(gameState);
                if (gameState.stateFinished != null)
                    gameState.stateFinished(gameState);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameState gameState in gameStates)
            {
                if (gameState.CurrentState != GameState.State.Hidden && gameState.CurrentState != GameState.State.Deleted)
                    gameState.Draw(gameTime);
            }
        }

        /// <summary>
        /// ends the program
        /// </summary>
        public void ExitGame()
        {
            // GameRunning turns false as soon as this is called, before the game loop stops.
            GameRunning = false;
            Game.Exit();
        }
    }
}
