/*
 * Simulates and draws one air-hockey puck on a 1440×900 table. Each frame, Update activates the
 * puck once total game time passes timeToSpawn, with a whistle. It then applies time-based
 * friction and a speed cap, moves the puck, and bounces it off the rails outside the goal mouths
 * (y 231–667) and off four round posts; it marks a goal once the puck has fully left the left or
 * right edge. Collisions only set sound flags, which the next Render call plays or drops, so
 * Render must follow Update. After a goal, movement, drawing and the guarded Position and Speed
 * setters all stop.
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


namespace A.IRHockey
{
    /// <summary>
    /// InGoal1 means the puck left past the left edge (x below −radius); InGoal2 means it left past
    /// the right edge.
    /// </summary>
    public enum PuckState
    {
        NotInGoal,
        InGoal1,
        InGoal2,
    }
    public class Puck
    {
        private Texture2D puckTexture;
        private int radius;
        private Vector2 position;
        private Vector2 center;
        private Vector2 speed;
        private float rotation;
        private float rotationSign;
        /// <summary>
        /// Set when a goal is detected and not cleared anywhere in this class, so a scored puck
        /// stays frozen and hidden.
        /// </summary>
        private PuckState isInGoal;
        private SoundEffect tock;
        private bool playTock;
        private SoundEffect tockBande;
        private SoundEffect whistle;
        private bool playTockBande;
        /// <summary>
        /// Total game time in ms of the last sound played; both impact sounds share it, so two
        /// sounds are always at least 150 ms apart.
        /// </summary>
        private int soundCounter;
        /// <summary>
        /// Absolute total game time in ms after which the puck is active; it is compared with
        /// TotalGameTime, not with time since construction.
        /// </summary>
        private int timeToSpawn;
        private bool isActive;

        public Vector2 Center
        {
            get { return center; }
        }

        public int Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            // Writes are silently ignored before spawn or after a goal; SetSpeed and AddSpeed
            // below have no such guard.
            set { if (isInGoal == PuckState.NotInGoal && isActive) position = value; }
        }

        public Vector2 Speed
        {
            get { return speed; }
            set { if (isInGoal == PuckState.NotInGoal && isActive)speed = value; }
        }

        public PuckState IsInGoal
        {
            get { return isInGoal; }
        }

        public Puck(Texture2D texture, Vector2 position, int timeToSpawn, ContentManager content)
        {
            puckTexture = texture;
            radius = 45;
            this.position = position;
            center = new Vector2(position.X, position.Y);
            speed = Vector2.Zero;
            rotation = 0;
            rotationSign = 1;
            isInGoal = PuckState.NotInGoal;
            tock = content.Load<SoundEffect>(@"sfx\tock");
            tockBande = content.Load<SoundEffect>(@"sfx\tockbande");
            whistle = content.Load<SoundEffect>(@"sfx\whistle");
            soundCounter = 0;
            playTock = false;
            playTockBande = false;
            this.timeToSpawn = timeToSpawn;
            isActive = false;
        }

        public void Update(GameTime gameTime)
        {
            bool wasActive = isActive;
            // Recomputed every frame from the clock, so the whistle fires only on the frame where
            // activity flips from false to true.
            isActive = gameTime.TotalGameTime.TotalMilliseconds - timeToSpawn > 0;
            if (!wasActive && isActive) whistle.Play();

            if (isInGoal == PuckState.NotInGoal && isActive)
            {
                float deltaTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                // Raising the factor to the frame's milliseconds makes the slowdown independent of
                // frame rate: over 1000 ms speed is multiplied by about 0.4966, roughly halving
                // each second however many frames that takes.
                speed *= (float)Math.Pow(0.9993f, deltaTime);// fraction is how smoothly the puck slows down

                // Speed is in pixels per millisecond, so the cap of 4.5 is 4500 pixels per second;
                // the direction is kept.
                if (speed.Length() > 4.5f)
                {
                    speed = Vector2.Normalize(speed) * 4.5f;
                }
                position += speed * deltaTime;

                if (position.X < radius)
                {
                    // Between y 231 and 667 the rail is open, so the puck passes toward the goal
                    // instead of bouncing.
                    if (position.Y < 231 || position.Y > 667)
                    {
                        position.X = radius;
                        speed.X = -speed.X;
                        PlayTockBande();
                        rotationSign = -rotationSign;
                    }
                }
                if (position.X > 1440 - radius)
                {
                    if (position.Y < 231 || position.Y > 667)
                    {
                        position.X = 1440 - radius;
                        speed.X = -speed.X;
                        PlayTockBande();
                        rotationSign = -rotationSign;
                    }
                }
                // Top and bottom rails have no opening; the puck is clamped back inside and its
                // vertical speed mirrored.
                if (position.Y - radius < 0)
                {
                    position.Y = radius;
                    speed.Y = -speed.Y;
                    PlayTockBande();
                    rotationSign = -rotationSign;
                }
                if (position.Y > 900 - radius)
                {
                    position.Y = 900 - radius;
                    speed.Y = -speed.Y;
                    PlayTockBande();
                    rotationSign = -rotationSign;
                }
                // Because the rail clamps above run first, the puck can only get more than one
                // radius past an edge while inside the open goal mouth.
                if (position.X < -radius)
                {
                    isInGoal = PuckState.InGoal1;
                }
                else if (position.X > 1440 + radius)
                {
                    isInGoal = PuckState.InGoal2;
                }

                // check collisions with goal posts
                CheckGoalPostCollision(new Vector2(6, 235), 27);
                // Posts are circles of radius 27 near both ends of each goal mouth, so the puck
                // rebounds off the mouth edges.
                CheckGoalPostCollision(new Vector2(6, 671), 27);

                CheckGoalPostCollision(new Vector2(1433, 235), 27);
                CheckGoalPostCollision(new Vector2(1433, 671), 27);


                // Spin grows with speed and frame time, and its direction flips on every rail
                // bounce but not on post hits.
                rotation += speed.Length() * 0.01f * deltaTime * rotationSign;




                // C# % keeps the sign, so the angle stays between −2π and 2π.
                rotation = rotation % (2 * (float)Math.PI);



                // center is copied from position only here, so the post checks above measure from
                // the position at the end of the previous step.
                center.X = position.X; center.Y = position.Y;
            }
        }

        public void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (isInGoal == PuckState.NotInGoal && isActive)
            {
                // An origin of (radius, radius) in texture pixels is both the rotation pivot and
                // the point placed at position, matching the rail checks that treat position as
                // the middle.
                spriteBatch.Draw(puckTexture, position, null, Color.White, rotation, new Vector2(radius, radius), 1.0f, SpriteEffects.None, 0);

                // At most one sound per call, with tock taking precedence; a request within 150 ms
                // of the last sound is lost, because both flags are cleared below.
                if (playTock && gameTime.TotalGameTime.TotalMilliseconds - soundCounter > 150)
                {
                    tock.Play();
                    soundCounter = (int)gameTime.TotalGameTime.TotalMilliseconds;
                    playTock = false;
                }
                else if (playTockBande && gameTime.TotalGameTime.TotalMilliseconds - soundCounter > 150)
                {
                    tockBande.Play();
                    soundCounter = (int)gameTime.TotalGameTime.TotalMilliseconds;
                    playTockBande = false;
                }
            }
            // Clearing unconditionally means sounds are never carried over to later frames, and
            // any requested while inactive or in goal are discarded.
            playTock = false;
            playTockBande = false;
        }

        public void SetSpeed(float speedX, float speedY)
        {
            speed.X = speedX;
            speed.Y = speedY;
        }

        public void SetSpeed(Vector2 speed)
        {
            this.speed = speed;
        }

        public void AddSpeed(Vector2 speed)
        {
            this.speed += speed;
        }

        /// <summary>
        /// On overlap, the speed is turned to point straight away from the post, keeping its
        /// length, and the puck is pushed out along that direction by the overlap plus one pixel;
        /// e.g. radius 45 plus post 27 is 72, so at distance 70 the push is 3 pixels. The speed
        /// goes through the guarded Speed setter.
        /// </summary>
        public void CheckGoalPostCollision(Vector2 PostPosition, int PostRadius)
        {
            Vector2 distance = center - PostPosition;
            if (distance.LengthSquared() < (radius + PostRadius) * (radius + PostRadius))
            {
                Speed = Speed.Length() * Vector2.Normalize(distance);
                position += Vector2.Normalize(Speed) * (radius + PostRadius - distance.Length() + 1);
                PlayTock();
            }
        }

        public void PlayTock()
        {
            playTock = true;
        }

        public void PlayTockBande()
        {
            playTockBande = true;
        }

    }
}
