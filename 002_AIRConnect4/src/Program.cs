namespace A.IR_Connect4
{
   static class Program
   {
      /// <summary>
      /// The main entry point for the application.
      /// </summary>
      static void Main( string[] args )
      {
         // Disposing the game when Run returns releases graphics and content resources.
         using ( var game = new AIRConnect4() )
            game.Run();
      }
   }
}
