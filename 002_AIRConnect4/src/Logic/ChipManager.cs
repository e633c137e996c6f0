using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace A.IR_Connect4.Logic
{
   /// <summary>
   /// Holds the chips that hang on a cursor or fly along a trajectory. A chip that comes free is
   /// offered to the playing field, which takes it over, or it goes back to its stack.
   /// </summary>
   class ChipManager : DrawableGameComponent
   {
      List<Chip> chips = new List<Chip>();
      PlayingField playingField;

      public ChipManager(Game game, PlayingField playingField)
     : base(game)
      {
         this.playingField = playingField;
      }

      public void CreateAttachedChip(Vector2 position, Input.CursorDevice device, ChipStack owner, Color color)
      {
         Chip chip = new Chip(Game, owner, color);
         chip.Initialize();
         chip.setPosition(position, true, device);
         chips.Add(chip);
      }

      public void CreateChipWithTrajectory(ChipStack owner, Color color, Curve trajectoryX, Curve trajectoryY, float startTime)
      {
         Chip chip = new Chip(Game, owner, color);
         chip.Initialize();
         chip.assignTrajectory(true, trajectoryX, trajectoryY);
         chip.startTrajectory(startTime);
         chips.Add(chip);
      }

      public override void Update(GameTime gameTime)
      {
         base.Update(gameTime);

         foreach (Chip chip in chips.ToArray())
         {
            chip.Update(gameTime);
            if (chip.IsFree())
            {
               // refused chips go back to their stack
               if (!playingField.throwInChip(chip))
                  chip.DeleteChip();
               chips.Remove(chip);
            }
         }
      }

      public override void Draw(GameTime gameTime)
      {
         base.Draw(gameTime);

         foreach (Chip chip in chips)
            chip.Draw(gameTime);
      }
   }
}
