namespace A.IRHockey
{
   static class Program
   {
      /// <summary>
      /// The main entry point for the application.
      /// </summary>
      static void Main( string[] args )
      {
         using ( var game = new AIRHockey() )
            game.Run();
      }
   }
}
