/*
 * Lets any cursor drag the handle along the track. Update first detaches the handle once its
 * cursor stops clicking, snapping and notifying listeners at that moment. It then moves an
 * attached handle with that cursor, and finally attaches the handle to any clicked cursor inside
 * it. Latches and values are linear maps of sliderPosition.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using A.IR_Connect4.Input;

namespace A.IR_Connect4.GUI
{
    /// <summary>
    /// The horizontal twin of VerticalSlider: sliderPosition is the pixel offset of the handle's
    /// left edge right of originPosition, and ranges from 0 to size - slider.Width.
    /// </summary>
    class HorizontalSlider : GUIElement
    {
        bool isAttached;
        CursorDevice attachedToDevice;
        int clickOffsetX;

        Rectangle slider;
        Rectangle sliderRect = new Rectangle();

        public HorizontalSlider(Game game, ICursors cursors) : base(game, cursors)
        {
            // Source rectangle of the handle in the GUI texture.
            slider = new Rectangle(36, 30, 60, 60);
            // The origin is still zero here; setPosition runs calcSliderRect again.
            calcSliderRect();
        }

        public void setWidth(int width)
        {
            // Negative widths are ignored. getSliderValue divides by size minus the 60-pixel
            // handle, so the width must exceed 60 before values are read.
            if (width >= 0)
            {
                size = width;
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            CursorInfo[] cursorsInfo = cursors.getCursers();
            if (isAttached && !cursorsInfo[(int)attachedToDevice].IsClicked)
            {
                isAttached = false;
                if (snapToLatches)
                    snapToLatch();

                if (sliderChanged != null)
                    sliderChanged(this, getCurrentLatch(), getSliderValue());
            }
            if (isAttached)
            {
                // clickOffsetX keeps the grab point under the cursor: with origin 100, the handle
                // at 40 and a click at 170, the offset is 30, and a cursor at 250 then puts the
                // handle at 120.
                int offsetX = (int) cursorsInfo[(int)attachedToDevice].CursorPosition.X - (int) originPosition.X - clickOffsetX;
                sliderPosition = (int) MathHelper.Clamp(offsetX, 0, size - slider.Width);
            }
            foreach (CursorInfo curInfo in cursorsInfo)
            {
                // Entries for devices without a cursor are null. If several clicked cursors lie on
                // the handle, the last one in the array holds it.
                if (curInfo != null)
                {
                    // calcSliderRect only sets X to the origin, so the handle's offset is added
                    // before each hit test.
                    sliderRect.X = (int) (originPosition.X + sliderPosition);
                    if (curInfo.IsClicked && sliderRect.Contains((int) curInfo.CursorPosition.X, (int) curInfo.CursorPosition.Y))
                    {
                        isAttached = true;
                        attachedToDevice = curInfo.Device;
                        clickOffsetX = (int) curInfo.CursorPosition.X - sliderRect.X;
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            spriteBatch.Draw(guiTexture, originPosition + new Vector2(sliderPosition, (int) (- 0.5f * slider.Height)), slider, Color.White);
        }

        public override int getCurrentLatch()
        {
            float latchOffset = size / latchingPositions;
            // This is the number of the latchOffset-wide band under the handle's centre, plus one.
            // With size 660 and 4 latches the bands are 165 wide, and position 200 (centre 230)
            // gives latch 2.
            return (int) ((sliderPosition + 0.5f * slider.Width - 0.5f * latchOffset) / latchOffset + 1.5f);
        }

        public override void setCurrentLatch(int latch)
        {
            latch = (int) MathHelper.Clamp(latch, 1, latchingPositions);
            // Latch 1 sits at 0 and the last latch at size minus 60; size 660 with 4 latches gives
            // stops at 0, 200, 400 and 600.
            sliderPosition = (int) ((latch - 1.0f) / (latchingPositions - 1.0f) * (size - slider.Width));
        }

        public override int getSliderValue()
        {
            // Integer arithmetic truncates: with a range of 0 to 100 and size 660, position 300
            // gives 50.
            return minValue + sliderPosition * (maxValue - minValue) / (size - slider.Width);
        }

        public override void setSliderValue(int value)
        {
            if (value >= minValue && value <= maxValue)
                sliderPosition = (size - slider.Width) * (value - minValue) / (maxValue - minValue);
        }

        protected override void snapToLatch()
        {
            setCurrentLatch(getCurrentLatch());
        }

        protected override void calcSliderRect()
        {
            sliderRect.X = (int) originPosition.X;
            sliderRect.Y = (int) (originPosition.Y - 0.5f * slider.Height);
            sliderRect.Width = slider.Width;
            sliderRect.Height = slider.Height;
        }
    }
}
