/*
 * Holds what every slider shares: the cursor source, the handle's origin, track length and
 * position, the latch settings, a value range of 0 to 100 unless changed, and the listeners.
 * Subclasses turn these into hit tests and into conversions between position, latch and value.
 * Initialize takes the sprite batch from the game's services and LoadContent loads the "gui"
 * texture, so both must be available before the slider is drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using A.IR_Connect4.Input;

namespace A.IR_Connect4.GUI
{
   /// <summary>
   /// Base of the sliders run by the GUIManager. A slider's handle moves over size pixels from
   /// originPosition; latches are evenly spread stops on that way.
   /// </summary>
   abstract class GUIElement : DrawableGameComponent
   {
      /// <summary>
      /// Listeners get the slider, the latch under the handle and the slider's value;
      /// HorizontalSlider calls them when a dragged handle is let go, after any snapping.
      /// </summary>
      public delegate void SliderChanged(GUIElement sender, int latch, int sliderValue);

      protected ICursors cursors;
      protected SpriteBatch spriteBatch;
      protected Texture2D guiTexture;

      protected Vector2 originPosition;
      protected int size;
      protected int sliderPosition;
      protected bool snapToLatches;
      protected int latchingPositions;
      protected int minValue = 0;
      protected int maxValue = 100;
      /// <summary>
      /// Multicast, and null until a listener is added, which is why callers test it before
      /// invoking it.
      /// </summary>
      protected SliderChanged sliderChanged;

      public GUIElement(Game game, ICursors cursors)
     : base(game)
      {
         this.cursors = cursors;
      }

      public override void Initialize()
      {
         spriteBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
         base.Initialize();
      }

      protected override void LoadContent()
      {
         base.LoadContent();
         guiTexture = Game.Content.Load<Texture2D>("gui");
      }

      public void setPosition(Vector2 position)
      {
         originPosition = position;
         calcSliderRect();
      }

      public void enableSnapToLatches(bool enable)
      {
         snapToLatches = enable;
      }

      public void setNumberOfLatchingPositions(int latchingPositions)
      {
         this.latchingPositions = latchingPositions;
      }

      public void addSliderChangdListener(SliderChanged listener)
      {
         sliderChanged += listener;
      }

      public abstract int getCurrentLatch();
      public abstract void setCurrentLatch(int latch);
      public abstract int getSliderValue();
      public abstract void setSliderValue(int value);
      protected abstract void snapToLatch();
      protected abstract void calcSliderRect();
   }
}
