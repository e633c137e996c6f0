using Microsoft.Xna.Framework;

namespace A.IR_Connect4.Input
{
   /// <summary>
   /// The values double as indexes into the array returned by getCursers: 0 is the mouse and 1 is
   /// the Wiimote.
   /// </summary>
   public enum CursorDevice { Mouse = 0, Wiimote };


   public interface ICursorObserver
   {
      ///<summary> Observer method, which is called when the cursor is over an object/rectangle</summary>
      void CursorOver(CursorDevice senderDevice);

      /// <summary> This method is called, when the objects is no longer focused by the mouse/Wiimote</summary>
      void CursorOutside(CursorDevice senderDevice);

      /// <summary> This method is called, when the mouse is pressed on the focused object. </summary>
      void CursorPressed(CursorDevice senderDevice);

      /// <summary> This method is called, when the object gets click by the mouse. </summary>
      void CursorClick(CursorDevice senderDevice);

      /// <summary> This method is called, when the left mouse button/Wiimote A-button is released over the object. </summary>
      void CursorReleased(CursorDevice senderDevice);

      /// <summary> This method returns the client's bounding box. </summary>
      /// <returns> Returns a Rectangle, which is the clients bounding box. </returns>
      Rectangle getClientBoundingBox();

   }




   public interface ICursors
   {

      /// <summary>
      /// Returns one entry per CursorDevice. Callers check entries for null before use.
      /// </summary>
      CursorInfo[] getCursers();

      void Initialize();

      void Update(GameTime gameTime);

      void Draw(GameTime gameTime);

      /// <summary>
      /// Registered observers receive over, outside, press, click and release events for their
      /// bounding boxes.
      /// </summary>
      void RegisterObserver(ICursorObserver observer);

      void RemoveObserver(ICursorObserver observer);

      void ShowCursor(bool showCursor);

   }
}
