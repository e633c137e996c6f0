/*
 * Keeps a list of GUI elements that share one cursor source, initializes each one as it is added,
 * and passes every Update and Draw call on to all of them. The two slider factories configure a
 * new slider and register it through AddElement before returning it, so the caller gets a live,
 * initialized element to which it can attach listeners.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace A.IR_Connect4.GUI
{
   class GUIManager : DrawableGameComponent
   {
      /// <summary>
      /// Elements are updated and drawn in the order they were added.
      /// </summary>
      List<GUIElement> listOfElements = new List<GUIElement>();
      Input.ICursors cursors;



      public GUIManager(Game game, Input.ICursors cursors)
     : base(game)
      {
         this.cursors = cursors;
      }

      public void AddElement(GUIElement element)
      {
         listOfElements.Add(element);
         // Initialize runs at once, so a newly added element is ready before the manager's next
         // Update.
         element.Initialize();
      }

      public bool RemoveElement(GUIElement element)
      {
         // Returns false when the element was not in the list; removing an element does not
         // deinitialize it.
         return listOfElements.Remove(element);
      }

      public HorizontalSlider CreateHorizontalSlider(Vector2 position, int width, bool enableLatching, int latchingPositions, int startLatch)
      {
         HorizontalSlider slider = new HorizontalSlider(this.Game, this.cursors);
         slider.setPosition(position);
         slider.setWidth(width);
         slider.enableSnapToLatches(enableLatching);
         slider.setNumberOfLatchingPositions(latchingPositions);
         slider.setCurrentLatch(startLatch);

         this.AddElement(slider);
         return slider;
      }

      public VerticalSlider CreateVerticalSlider(Vector2 position, int height, bool enableLatching, int latchingPositions, int startLatch)
      {
         VerticalSlider slider = new VerticalSlider(this.Game, this.cursors);
         slider.setPosition(position);
         slider.setHeight(height);
         slider.enableSnapToLatches(enableLatching);
         slider.setNumberOfLatchingPositions(latchingPositions);
         slider.setCurrentLatch(startLatch);

         this.AddElement(slider);
         return slider;
      }


      public override void Update(GameTime gameTime)
      {
         base.Update(gameTime);

         foreach (GUIElement element in this.listOfElements)
            element.Update(gameTime);
      }

      public override void Draw(GameTime gameTime)
      {
         base.Draw(gameTime);

         foreach (GUIElement element in this.listOfElements)
            element.Draw(gameTime);
      }
   }
}
