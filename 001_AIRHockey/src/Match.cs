using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace A.IRHockey
{
    /// <summary>
    /// A match on the 1440x900 table: two mallets follow the Wiimote's IR dots 0 and 1, the puck
    /// spawns at the centre at each "GO!", and the first to 7 goals wins.
    /// </summary>
    public class Match : GameState
    {
        private const int MalletRadius = 50;
        private const int GoalsToWin = 7;
        private Texture2D puckTexture;
        private Texture2D malletTexture;
        private Puck puck;
        private Vector2[] mallets;
        private int[] goals;
        // Set while the winner is shown: the total milliseconds at which the next match begins.
        private int nextMatchTime;
        private StartAnimation startAnimation;
        private GoalAnimation goalAnimation;
        private WinnerAnimation winnerAnimation;

        public Match(SpriteBatch spriteBatch, ContentManager content, MyWiimote wm)
        {
            this.wm = wm;
            this.spriteBatch = spriteBatch;
            this.content = content;
            font = content.Load<SpriteFont>("font");
            puckTexture = content.Load<Texture2D>("gfx\\puck");
            malletTexture = content.Load<Texture2D>("gfx\\mallet");
            startAnimation = new StartAnimation(spriteBatch, font);
            goalAnimation = new GoalAnimation(spriteBatch, font);
            winnerAnimation = new WinnerAnimation(spriteBatch, font);
            mallets = new Vector2[2];
            oldKeyboardState = Keyboard.GetState();
            nextGameState = this;
            exitGame = false;
        }

        public override void Update(GameTime gameTime)
        {
            keyboardState = Keyboard.GetState();
            // Keys act on release.
            if (oldKeyboardState.IsKeyDown(Keys.Escape) && keyboardState.IsKeyUp(Keys.Escape))
            {
                nextGameState = new Credits(spriteBatch, content, wm);
            }
            if (oldKeyboardState.IsKeyDown(Keys.D) && keyboardState.IsKeyUp(Keys.D))
            {
                nextGameState = new ShowDots(spriteBatch, content, wm);
            }
            oldKeyboardState = keyboardState;

            int now = (int)gameTime.TotalGameTime.TotalMilliseconds;
            // A match begins on the first frame and once the winner has been shown.
            if (puck == null || (nextMatchTime != 0 && now > nextMatchTime))
            {
                goals = new int[2];
                nextMatchTime = 0;
                startAnimation.PlayStartAnimation(gameTime);
                puck = new Puck(puckTexture, new Vector2(720, 450), now + 3000, content);
            }

            // InGoal1 is the left goal, a point for player 2; InGoal2 the right, for player 1.
            if (puck.IsInGoal != PuckState.NotInGoal && nextMatchTime == 0)
            {
                int player = puck.IsInGoal == PuckState.InGoal1 ? 2 : 1;
                goals[player - 1]++;
                if (goals[player - 1] == GoalsToWin)
                {
                    winnerAnimation.PlayWinnerAnimation(gameTime, "Player " + player);
                    nextMatchTime = now + 10000;
                }
                else
                {
                    goalAnimation.PlayGoalAnimation(gameTime, player.ToString());
                    puck = new Puck(puckTexture, new Vector2(720, 450), now + 3000, content);
                }
            }

            float deltaTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            for (int i = 0; i < 2; i++)
            {
                if (!wm.DotAvailable(i))
                    continue;
                Vector2 dot = wm.GetDot(i);
                Vector2 motion = dot - mallets[i];
                mallets[i] = dot;
                // A mallet touching the puck gives it its own motion; the post rule then sends the
                // puck away from the mallet, which needs a speed and a direction to aim.
                if ((puck.Center - dot).Length() < puck.Radius + MalletRadius && deltaTime > 0)
                {
                    puck.Speed += motion / deltaTime;
                    if (puck.Speed != Vector2.Zero && puck.Center != dot)
                        puck.CheckGoalPostCollision(dot, MalletRadius);
                }
            }

            puck.Update(gameTime);
            startAnimation.Update(gameTime);
            goalAnimation.Update(gameTime);
            winnerAnimation.Update(gameTime);
        }

        public override void Render(GameTime gameTime)
        {
            puck.Render(spriteBatch, gameTime);
            for (int i = 0; i < 2; i++)
            {
                if (wm.DotAvailable(i))
                    spriteBatch.Draw(malletTexture, mallets[i], null, i == 0 ? Color.Red : Color.Blue, 0, new Vector2(MalletRadius, MalletRadius), 1.0f, SpriteEffects.None, 0);
            }
            startAnimation.Render(gameTime);
            goalAnimation.Render(gameTime);
            winnerAnimation.Render(gameTime);
        }

        public override GameState GetNextGamestate()
        {
            return nextGameState;
        }
    }
}
