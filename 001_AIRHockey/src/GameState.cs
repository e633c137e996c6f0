using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace A.IRHockey
{
    /// <summary>
    /// A screen of the game. The game loop updates and renders the current state, then switches to
    /// GetNextGamestate(), or ends the program once exitGame is set.
    /// </summary>
    public abstract class GameState
    {
        protected MyWiimote wm;
        protected SpriteBatch spriteBatch;
        protected ContentManager content;
        protected SpriteFont font;
        protected KeyboardState oldKeyboardState;
        protected KeyboardState keyboardState;
        protected GameState nextGameState;
        protected bool exitGame;

        public bool ExitGame
        {
            get { return exitGame; }
        }

        public abstract void Update(GameTime gameTime);

        public abstract void Render(GameTime gameTime);

        public abstract GameState GetNextGamestate();
    }
}
