/*
 * Three timed text overlays for a 1440×900 screen: a 3-2-1-GO countdown, a goal announcement, and
 * a winner banner with a countdown to the next game. Each class works the same way. A Play… call
 * stores the current total game time as startTime and sets isActive. Update, called every frame,
 * derives the text, colour, scale, rotation and position from the milliseconds elapsed since
 * startTime, and Render draws those values with the SpriteBatch given to the constructor, so
 * Update should run before Render. Update switches an overlay off once its duration passes (4 s, 4
 * s and 10 s), after which Render draws nothing; Render only issues DrawString calls, so the batch
 * must already be begun.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.Timers;

namespace A.IRHockey
{
    /// <summary>
    /// Countdown overlay that shows 3, 2, 1 and GO! for about a second each, each label shrinking
    /// from 20× to 1× its font size while its alpha rises.
    /// </summary>
    class StartAnimation
    {
        private SpriteFont font;
        private SpriteBatch spriteBatch;
        /// <summary>
        /// Scale passed to DrawString, and also used to centre the text, since the drawn size is
        /// the measured size times stretch.
        /// </summary>
        private float stretch;
        private float rotation;
        /// <summary>
        /// Total game time in whole milliseconds at the last PlayStartAnimation; every timing in
        /// Update is relative to it.
        /// </summary>
        private int startTime;
        private bool isActive;
        private Color color;
        private Vector2 position;
        private string stringToDraw;
        public StartAnimation(SpriteBatch spriteBatch, SpriteFont font)
        {
            this.spriteBatch = spriteBatch;
            this.font = font;
            isActive = false;
            stretch = 10;
            rotation = 0;
            color = new Color();
            position = Vector2.Zero;
            stringToDraw = "";
        }

        public void Update(GameTime gameTime)
        {
            // The switch-off check comes before the active block, so after 4000 ms the fields keep
            // their last values and only Render stops drawing. Before the first
            // PlayStartAnimation, startTime is 0 and isActive stays false.
            if (gameTime.TotalGameTime.TotalMilliseconds - startTime > 4000) { isActive = false; }

            if (isActive)
            {
                float scaler = 1;
                // Integer division of elapsed time minus 50 ms picks the step: 0–1049 ms gives 3
                // (−50/1000 truncates to 0), 1050–2049 gives 2, 2050–3049 gives 1, and from 3050
                // ms it is 0, which shows GO!. Each label change therefore lags the second
                // boundary by 50 ms.
                int textAt = 3 - (int)(gameTime.TotalGameTime.TotalMilliseconds - startTime - 50) / 1000;
                if (textAt > 0)
                {
                    stringToDraw = textAt.ToString();
                }
                else
                {
                    stringToDraw = "GO!";
                }
                // scaler is the fraction of the current second, near 0 at its start and near 1 at
                // its end; e.g. elapsed 1500 ms gives 1490 > 1000, so scaler is 500/1000 = 0.5.
                // The tests are shifted by 10 ms, so elapsed 1005 ms still falls to the last
                // branch and gives 1.005.
                if (gameTime.TotalGameTime.TotalMilliseconds - startTime - 10 > 4000)
                {
                    scaler = (float)(gameTime.TotalGameTime.TotalMilliseconds - startTime - 4000) / 1000;
                }
                else if (gameTime.TotalGameTime.TotalMilliseconds - startTime - 10 > 3000)
                {
                    scaler = (float)(gameTime.TotalGameTime.TotalMilliseconds - startTime - 3000) / 1000;
                }
                else if (gameTime.TotalGameTime.TotalMilliseconds - startTime - 10 > 2000)
                {
                    scaler = (float)(gameTime.TotalGameTime.TotalMilliseconds - startTime - 2000) / 1000;
                }
                else if (gameTime.TotalGameTime.TotalMilliseconds - startTime - 10 > 1000)
                {
                    scaler = (float)(gameTime.TotalGameTime.TotalMilliseconds - startTime - 1000) / 1000;
                }
                else
                {
                    scaler = (float)(gameTime.TotalGameTime.TotalMilliseconds - startTime) / 1000;
                }

                // Each frame starts from black and sets channels by step: 3 is (255,0,0), 2 is
                // (255,165,0), 1 is (255,222,0) and GO! is (0,120,20).
                color.R = 0;
                color.G = 0;
                color.B = 0;
                if (textAt == 3) { color.R = 255; }
                else if (textAt == 2) { color.R = 255; color.G = 165; }
                else if (textAt == 1) { color.R = 255; color.G = 222; }
                else { color.G = 120; color.B = 20; }
                // The inner cast truncates 255*scaler to a byte; subtracting 255 and casting back
                // wraps modulo 256 in the default unchecked context, so alpha is one more than
                // that value: scaler 0 gives 1, scaler 0.5 gives 127 then 128, and scaler 1 gives
                // 255 then 0.
                color.A = (byte)((byte)(255 * scaler) - 255);

                // Scale falls linearly from 20 at scaler 0 to 1 at scaler 1, e.g. 10.5 at scaler
                // 0.5.
                stretch = 20 - 19 * scaler;
                // With a zero origin, the top-left corner is placed half the scaled text size up
                // and left of (720, 450), which keeps the text centred as stretch changes.
                position = new Vector2(1440 / 2, 900 / 2) - 0.5f * font.MeasureString(stringToDraw) * stretch;
            }
        }

        public void Render(GameTime gameTime)
        {
            if (isActive)
            {
                // rotation is only set in the constructor of this class, so the countdown is
                // always drawn upright.
                spriteBatch.DrawString(font, stringToDraw, position, color, rotation, Vector2.Zero, stretch, SpriteEffects.None, 0.0f);
            }
        }

        /// <summary>
        /// Calling this while already active restarts the countdown from 3.
        /// </summary>
        public void PlayStartAnimation(GameTime gameTime)
        {
            isActive = true;
            startTime = (int)gameTime.TotalGameTime.TotalMilliseconds;
        }

    }








    /// <summary>
    /// Goal overlay on the same 4-second timeline as StartAnimation, showing GOAL!, FOR, PLAYER
    /// plus the given player text, then GO!, with the first three in blue.
    /// </summary>
    class GoalAnimation
    {
        private SpriteFont font;
        private SpriteBatch spriteBatch;
        private float stretch;
        private float rotation;
        private int startTime;
        private bool isActive;
        private Color color;
        private Vector2 position;
        private string stringToDraw;
        /// <summary>
        /// Text appended after PLAYER in the third step; set by PlayGoalAnimation.
        /// </summary>
        private string player;
        public GoalAnimation(SpriteBatch spriteBatch, SpriteFont font)
        {
            this.spriteBatch = spriteBatch;
            this.font = font;
            isActive = false;
            stretch = 10;
            rotation = 0;
            color = new Color();
            position = Vector2.Zero;
            stringToDraw = "";
            player = "";
        }

        public void Update(GameTime gameTime)
        {
            if (gameTime.TotalGameTime.TotalMilliseconds - startTime > 4000) { isActive = false; }

            if (isActive)
            {
                float scaler = 1;
                // Same step calculation as the countdown: 0–1049 ms is step 3, 1050–2049 step 2,
                // 2050–3049 step 1, then step 0 until the overlay ends at 4000 ms.
                int textAt = 3 - (int)(gameTime.TotalGameTime.TotalMilliseconds - startTime - 50) / 1000;
                if (textAt == 3)
                {
                    stringToDraw = "GOAL!";
                }
                else if (textAt == 2)
                {
                    stringToDraw = "FOR";
                }
                else if (textAt == 1)
                {
                    stringToDraw = "PLAYER " + player;
                }
                else
                {
                    stringToDraw = "GO!";
                }
                if (gameTime.TotalGameTime.TotalMilliseconds - startTime - 10 > 4000)
                {
                    scaler = (float)(gameTime.TotalGameTime.TotalMilliseconds - startTime - 4000) / 1000;
                }
                else if (gameTime.TotalGameTime.TotalMilliseconds - startTime - 10 > 3000)
                {
                    scaler = (float)(gameTime.TotalGameTime.TotalMilliseconds - startTime - 3000) / 1000;
                }
                else if (gameTime.TotalGameTime.TotalMilliseconds - startTime - 10 > 2000)
                {
                    scaler = (float)(gameTime.TotalGameTime.TotalMilliseconds - startTime - 2000) / 1000;
                }
                else if (gameTime.TotalGameTime.TotalMilliseconds - startTime - 10 > 1000)
                {
                    scaler = (float)(gameTime.TotalGameTime.TotalMilliseconds - startTime - 1000) / 1000;
                }
                else
                {
                    scaler = (float)(gameTime.TotalGameTime.TotalMilliseconds - startTime) / 1000;
                }

                color.R = 0;
                color.G = 0;
                color.B = 200;
                if (textAt == 0) { color.G = 120; color.B = 20; color.R = 0; }
                // Same wrapping byte arithmetic as in StartAnimation: alpha is one more than
                // 255*scaler truncated, wrapping to 0 at scaler 1.
                color.A = (byte)((byte)(255 * scaler) - 255);

                // The word steps shrink gently from 5× to 3× (4× at scaler 0.5), while GO! uses
                // the countdown's 20× to 1× shrink.
                if (textAt == 0) { stretch = 20 - 19 * scaler; } else { stretch = 5 - (2f * scaler); }
                position = new Vector2(1440 / 2, 900 / 2) - 0.5f * font.MeasureString(stringToDraw) * stretch;
            }
        }

        public void Render(GameTime gameTime)
        {
            if (isActive)
            {
                spriteBatch.DrawString(font, stringToDraw, position, color, rotation, Vector2.Zero, stretch, SpriteEffects.None, 0.0f);
            }
        }

        /// <summary>
        /// playerString is read only during the PLAYER step, so it can be any text.
        /// </summary>
        public void PlayGoalAnimation(GameTime gameTime, string playerString)
        {
            isActive = true;
            startTime = (int)gameTime.TotalGameTime.TotalMilliseconds;
            player = playerString;
        }

    }

    /// <summary>
    /// Winner banner shown for 10 seconds: the text pulses in size and rocks about the screen
    /// centre, and in the second half a red line counts down the seconds to the next game.
    /// </summary>
    class WinnerAnimation
    {
        private SpriteFont font;
        private SpriteBatch spriteBatch;
        private float stretch;
        private float rotation;
        private int startTime;
        private bool isActive;
        private Color color;
        private Vector2 position;
        private string stringToDraw;
        private string timeToNextGame;
        public WinnerAnimation(SpriteBatch spriteBatch, SpriteFont font)
        {
            this.spriteBatch = spriteBatch;
            this.font = font;
            isActive = false;
            stretch = 10;
            rotation = 0;
            // Fixed colour (247,186,0); unlike the other overlays, Update never changes it.
            color = new Color(247, 186, 0);
            position = Vector2.Zero;
            stringToDraw = "";
            timeToNextGame = "";
        }

        public void Update(GameTime gameTime)
        {
            if (gameTime.TotalGameTime.TotalMilliseconds - startTime > 10000) { isActive = false; }

            if (isActive)
            {
                // scaler runs from 0 to 1 across the 10 seconds; e.g. 2500 ms gives 0.25.
                float scaler = (float)(gameTime.TotalGameTime.TotalMilliseconds - startTime) / 10000;
                // Scale oscillates between 1 and 3.5 (2.25 ± 1.25) with 4.1 cycles over the 10 s,
                // and rotation swings ±0.2π radians (±36°) with 4.8 cycles, so the two motions
                // drift out of step.
                stretch = (float)(2.25 + 1.25 * Math.Sin(2 * Math.PI * scaler * 4.1f));
                rotation = (float)(0.2 * Math.PI * Math.Sin(2 * Math.PI * scaler * 4.8f));
                
                // The count drops below 6 once more than 5000 ms have passed, so the message shows
                // 5 down to 1; e.g. 7300 ms gives scaler 0.73, 11 − 7.3 = 3.7, truncated to 3.
                int seconds = (int)(11 - scaler * 10);
                if (seconds < 6)
                {
                    timeToNextGame = "Next game begins in " + seconds + " seconds...";
                }
                else
                {
                    timeToNextGame = "";
                }
            }
        }

        public void Render(GameTime gameTime)
        {
            if (isActive)
            {
                // An origin of half the measured size makes scaling and rotation pivot around the
                // text's middle, placed at (720, 450).
                spriteBatch.DrawString(font, stringToDraw, new Vector2(1440 / 2, 900 / 2), color, rotation, 0.5f * font.MeasureString(stringToDraw), stretch, SpriteEffects.None, 0.0f);

                // The countdown line is drawn at scale 1 and centred horizontally by hand at y =
                // 820.
                int left = 1440 / 2 - (int)(font.MeasureString(timeToNextGame).X * 0.5f);

                spriteBatch.DrawString(font, timeToNextGame, new Vector2(left, 820), Color.Red);
            }
        }

        /// <summary>
        /// winner is used verbatim before " wins!".
        /// </summary>
        public void PlayWinnerAnimation(GameTime gameTime, string winner)
        {
            isActive = true;
            startTime = (int)gameTime.TotalGameTime.TotalMilliseconds;
            stringToDraw = winner + " wins!";
        }

    }
}
