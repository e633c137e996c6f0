/*
 * A single red or yellow chip drawn from a shared sprite sheet. Each Update moves it in one of
 * three modes, in priority order: stuck to a cursor while that cursor stays clicked, following a
 * pair of time-keyed curves once a start time is set, or otherwise falling under constant gravity.
 * IsFree is true only in the falling mode. Initialize fetches the SpriteBatch and ICursors
 * services and zeroes position and velocity, so a position set before Initialize is lost.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace A.IR_Connect4.Logic
{
   class Chip : DrawableGameComponent
   {
      #region fields

      protected Texture2D chipTexture;
      /// <summary>
      /// Source rectangle on the "chips" texture, chosen by colour in the constructor.
      /// </summary>
      protected Rectangle texturePosition;
      protected Color chipColor;

      protected Vector2 position;
      protected Vector2 velocity;

      protected bool isAttached = false;
      /// <summary>
      /// Used as an index into the cursor array, matching the CursorDevice values (Mouse is 0).
      /// </summary>
      protected Input.CursorDevice attachedDevice;

      protected bool followsTrajectory = false;

      protected Curve trajectoryX;
      protected Curve trajectoryY;

      protected ChipStack owner;

      protected SpriteBatch spriteBatch;
      protected Input.ICursors cursors;

      #endregion

      #region properties

      public Vector2 Position
      {
         set
         {
            this.position = value;
         }
         get
         {
            return position;
         }
      }

      public Vector2 PositionCenter
      {
         get
         {
            // Offsets the top-left by 59 on both axes: a chip at (100, 200) has its centre at
            // (159, 259).
            return new Vector2(position.X + 59, position.Y + 59);
         }
         set
         {
         }
      }
      public Color Color
      {
         get
         {
            return chipColor;
         }
         set
         {
         }
      }
      #endregion

      public Chip(Game game, ChipStack owner, Color chipColor)
     : base(game)
      {
         this.chipColor = chipColor;
         this.owner = owner;
         // Colours are compared exactly; any colour other than red or yellow throws.
         if (this.chipColor.Equals(Color.Red))
            this.texturePosition = new Rectangle(0, 42, 117, 100);
         else if(this.chipColor.Equals(Color.Yellow) )
            this.texturePosition = new Rectangle(120, 42, 117, 100);
         else
            throw new Exception("IllegalArgument chipColor: Only red and yellow are allowed");
      }

      public void setPosition(Vector2 position, bool attach, Input.CursorDevice attachedDevice)
      {
         this.position = position;
         this.isAttached = attach;
         this.attachedDevice = attachedDevice;
      }
      /// <summary>
      /// Assigning curves does not start motion; startTrajectory must also be called, or Update
      /// skips the trajectory branch.
      /// </summary>
      public void assignTrajectory(bool trajectoryAssigned, Curve trajectoryX, Curve trajectoryY)
      {
         this.trajectoryX = trajectoryX;
         this.trajectoryY = trajectoryY;
         this.followsTrajectory = trajectoryAssigned;
      }

      /// <summary>
      /// -1 means no trajectory has been started.
      /// </summary>
      float trajectoryStartTime = -1;
      public void startTrajectory(float currentTime)
      {
         this.trajectoryStartTime = currentTime;
      }

      public override void Initialize()
      {
         spriteBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
         cursors = (Input.ICursors)Game.Services.GetService(typeof(Input.ICursors));

         position = Vector2.Zero;
         velocity = Vector2.Zero;

         base.Initialize();
      }

      public void DeleteChip()
      {
         owner.ChipDeleted();
      }

      protected override void LoadContent()
      {
         base.LoadContent();

         // load the texture
         chipTexture = Game.Content.Load<Texture2D>("chips");
      }

      public override void Update(GameTime gameTime)
      {
         float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

         Input.CursorInfo[] cursorInfo = cursors.getCursers();


         if (this.isAttached)
         {
            // The chip is offset by (-50, -30) from the cursor: a cursor at (400, 300) places it
            // at (350, 270). Once the cursor is no longer clicked, it is detached and falls from
            // there.
            position = cursorInfo[(int)this.attachedDevice].CursorPosition;

            position.X -= 50;
            position.Y -= 30;

            if (!cursorInfo[(int)this.attachedDevice].IsClicked)
               this.isAttached = false;
         }
         // Check if chip have to follow trajectory
         else if (this.followsTrajectory && this.trajectoryStartTime != -1)
         {
            // Both curves are evaluated at the seconds elapsed since the start time.
            this.position.X = trajectoryX.Evaluate((float)gameTime.TotalGameTime.TotalSeconds - trajectoryStartTime);
            this.position.Y = trajectoryY.Evaluate((float)gameTime.TotalGameTime.TotalSeconds - trajectoryStartTime);

            // Once time passes the last X key (2.8 s for the AI's curves), the chip leaves
            // trajectory mode and starts falling from where the curve ended.
            if (trajectoryX.Keys[trajectoryX.Keys.Count - 1].Position < gameTime.TotalGameTime.TotalSeconds - trajectoryStartTime)
               this.followsTrajectory = false;
         }
         else
         {
            // Gravity of 5000 units per second squared: one 1/60 s frame adds about 83.3 to
            // velocity.Y, and the new velocity then moves the position.
            velocity.Y += 5000f * elapsed;
            position += velocity * elapsed;
         }


         base.Update(gameTime);
      }

      public override void Draw(GameTime gameTime)
      {
         base.Draw(gameTime);
         // Draws the chip's sprite-sheet region, untinted, with its top-left at position.
         spriteBatch.Draw(chipTexture, this.position, this.texturePosition, Color.White);
      }

      public bool IsFree()
      {
         if (this.isAttached || this.followsTrajectory)
            return false;
         return true;
      }

   }
}
