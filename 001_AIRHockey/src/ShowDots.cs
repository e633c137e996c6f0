/*
 * Diagnostic screen for infrared points. Render prints an instruction line and draws the dot
 * texture at GetDotNotStretched(i) for each index 0–3 whose DotAvailable(i) is true, coloured red,
 * blue, green and yellow in that order. Update does nothing and GetNextGamestate always returns
 * this, so the screen never hands over by itself; all live data comes from the MyWiimote passed
 * in.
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
    public class ShowDots : GameState
    {
        private Texture2D dot;

        public ShowDots(SpriteBatch spriteBatch, ContentManager content, MyWiimote wm)
        {
            this.wm = wm;
            this.spriteBatch = spriteBatch;
            this.content = content;
            dot = content.Load<Texture2D>("gfx//dot");
            font = content.Load<SpriteFont>("font");
            oldKeyboardState = Keyboard.GetState();
            nextGameState = this;
            exitGame = false;
        }

        public override void Update(GameTime gameTime)
        {

        }

        public override void Render(GameTime gameTime)
        {
            spriteBatch.DrawString(font, "This screen shows every detected IR light source. Use the screen to find disturbing IR sources.", new Vector2(40, 50), Color.Red);
            // Each of the four slots is checked on its own, so any subset can appear, and a colour
            // identifies the slot index rather than a particular light source.
            if (wm.DotAvailable(0))
            {
                spriteBatch.Draw(dot, wm.GetDotNotStretched(0), Color.Red);
            }
            if (wm.DotAvailable(1))
            {
                spriteBatch.Draw(dot, wm.GetDotNotStretched(1), Color.Blue);
            }
            if (wm.DotAvailable(2))
            {
                spriteBatch.Draw(dot, wm.GetDotNotStretched(2), Color.Green);
            }
            if (wm.DotAvailable(3))
            {
                spriteBatch.Draw(dot, wm.GetDotNotStretched(3), Color.Yellow);
            }

        }

        public override GameState GetNextGamestate()
        {
            return this;
        }
    }
}
