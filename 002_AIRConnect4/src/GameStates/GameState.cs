using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using A.IR_Connect4.Input;

namespace A.IR_Connect4.GameStates
{
    /// <summary>
    /// Base of every screen that the GameStateManager runs. A state is updated unless it is
    /// Inactive, drawn unless it is Hidden or Deleted, and removed once it is Deleted.
    /// </summary>
    abstract class GameState : DrawableGameComponent
    {
        public enum State { Active, Inactive, Hidden, Deleted };

        public delegate void StateFinished(GameState sender);

        protected Game game;
        protected GameStateManager gameStateManager;
        protected ICursors cursor;
        protected SpriteBatch spriteBatch;
        protected State currentState;

        // called by the manager once this state has been removed
        internal StateFinished stateFinished;

        public State CurrentState
        {
            get { return currentState; }
            set { currentState = value; }
        }

        public GameState(Game game, GameStateManager gameStateManager)
            : base(game)
        {
            this.game = game;
            this.gameStateManager = gameStateManager;
        }

        /// <summary>
        /// takes the cursor and the SpriteBatch from the game's services, then loads the content
        /// </summary>
        public override void Initialize()
        {
            cursor = (ICursors)game.Services.GetService(typeof(ICursors));
            spriteBatch = (SpriteBatch)game.Services.GetService(typeof(SpriteBatch));
            base.Initialize();
        }

        public void RegisterStateFinishedDelegate(StateFinished stateFinished)
        {
            this.stateFinished += stateFinished;
        }

        public void DeleteScreen()
        {
            currentState = State.Deleted;
        }
    }
}
