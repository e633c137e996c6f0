using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace A.IRHockey
{
    /// <summary>
    /// The game on a 1440x900 table: it runs the current GameState, the match first.
    /// </summary>
    public class AIRHockey : Game
    {
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private MyWiimote wm;
        private GameState gameState;

        public AIRHockey()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1440;
            graphics.PreferredBackBufferHeight = 900;
            Content.RootDirectory = "Content";
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            wm = new MyWiimote();
            gameState = new Match(spriteBatch, Content, wm);
        }

        /// <summary>
        /// Updates the current state, then ends the program or moves on to the state it names.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            gameState.Update(gameTime);
            if (gameState.ExitGame)
                Exit();
            else
                gameState = gameState.GetNextGamestate();
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            gameState.Render(gameTime);
            spriteBatch.End();
        }
    }
}
