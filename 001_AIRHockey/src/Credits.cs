/*
 * Static credits screen in the game-state system. The constructor loads assets and records the
 * keyboard state, Update sets exitGame when Space or Escape is released, and Render draws the
 * image at the top-left corner. nextGameState is only ever set to this here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using WiimoteLib;


namespace A.IRHockey
{
    public class Credits : GameState
    {
        private Texture2D credits;

        public Credits(SpriteBatch spriteBatch, ContentManager content, MyWiimote wm)
        {
            this.wm = wm;
            this.spriteBatch = spriteBatch;
            this.content = content;
            font = content.Load<SpriteFont>("font");
            credits = content.Load<Texture2D>("gfx\\credits");
            oldKeyboardState = Keyboard.GetState();
            nextGameState = this;
            exitGame = false;
        }

        public override void Update(GameTime gameTime)
        {
            keyboardState = Keyboard.GetState();
            // A key counts on release: down in the previous state, up now. Since oldKeyboardState
            // is first read in the constructor, a key already held when the screen opens triggers
            // on release.
            if (oldKeyboardState.IsKeyDown(Keys.Space) && keyboardState.IsKeyUp(Keys.Space))
            {
                exitGame = true;
            }
            if (oldKeyboardState.IsKeyDown(Keys.Escape) && keyboardState.IsKeyUp(Keys.Escape))
            {
                exitGame = true;
            }
            oldKeyboardState = keyboardState;
        }

        public override void Render(GameTime gameTime)
        {
            spriteBatch.Draw(credits, new Vector2(0, 0), Color.White);
        }

        public override GameState GetNextGamestate()
        {
            return nextGameState;
        }
    }
}
