/*
 * Draws a draggable handle on a vertical track and converts its pixel offset into a latch number
 * and a value. Each Update first releases a drag once the holding cursor stops clicking, then
 * moves a held handle with its cursor, then lets any clicking cursor over the handle grab it.
 * sliderPosition runs from 0 to size minus the handle height, and the latch and value methods
 * convert to and from that range.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using A.IR_Connect4.Input;

namespace A.IR_Connect4.GUI
{
    class VerticalSlider : GUIElement
    {
        bool isAttached;
        CursorDevice attachedToDevice;
        /// <summary>
        /// Distance from the handle's top to the grab point, so a dragged handle keeps that offset
        /// instead of jumping its top to the cursor.
        /// </summary>
        int clickOffsetY;

        Rectangle railTop;
        Rectangle railBottom;
        Rectangle railMiddle;
        Rectangle slider;
        /// <summary>
        /// Screen-space hit area for the handle; Update refreshes its Y from sliderPosition before
        /// each test.
        /// </summary>
        Rectangle sliderRect = new Rectangle();
        Rectangle marker;

        public VerticalSlider(Game game, ICursors cursors) : base(game, cursors)
        {
            railTop = new Rectangle(0, 9, 5, 50);
            railBottom = new Rectangle(0, 78, 5, 50);
            railMiddle = new Rectangle(0, 39, 5, 50);
            slider = new Rectangle(36, 30, 60, 60);
            marker = new Rectangle(25, 102, 13, 4);
            calcSliderRect();
        }

        public void setHeight(int height)
        {
            // Negative heights are ignored and the old size is kept.
            if (height >= 0)
            {
                size = height;
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            CursorInfo[] cursorsInfo = cursors.getCursers();
            // Handle cursor information.
            if (isAttached && !cursorsInfo[(int)attachedToDevice].IsClicked)
            {
                isAttached = false;
                // The snap runs before sliderChanged, so listeners receive the snapped latch and
                // value.
                if (snapToLatches)
                    snapToLatch();

                if (sliderChanged != null)
                    sliderChanged(this, getCurrentLatch(), getSliderValue());
            }
            if (isAttached)
            {
                int offsetY = (int) cursorsInfo[(int)attachedToDevice].CursorPosition.Y - (int) originPosition.Y - clickOffsetY;
                // With size 300 and a 60 px handle, positions are clamped to 0..240.
                sliderPosition = (int) MathHelper.Clamp(offsetY, 0, size - slider.Height);
            }
            foreach (CursorInfo curInfo in cursorsInfo)
            {
                if (curInfo != null)
                {
                    sliderRect.Y = (int) (originPosition.Y + sliderPosition);
                    // If several cursors click the handle in one frame, the last one in the array
                    // ends up holding it.
                    if (curInfo.IsClicked && sliderRect.Contains((int) curInfo.CursorPosition.X, (int) curInfo.CursorPosition.Y))
                    {
                        isAttached = true;
                        attachedToDevice = curInfo.Device;
                        clickOffsetY = (int) curInfo.CursorPosition.Y - sliderRect.Y;
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // Shifts left by half the width so the handle is centred on originPosition.X.
            int sliderOriginX = (int) (- 0.5f * slider.Width);
            int sliderOriginY = sliderPosition;
            spriteBatch.Draw(guiTexture, originPosition + new Vector2(sliderOriginX, sliderOriginY), slider, Color.White);
        }

        public override int getCurrentLatch()
        {
            // With size 300, 5 latches and a 60 px handle the spacing is 60: position 0 gives 1.5,
            // so latch 1; 120 gives 3.5, latch 3; 240 gives 5.5, latch 5.
            float yPos = sliderPosition + 0.5f * slider.Height;
            float latchOffset = size / latchingPositions;
            yPos -= 0.5f * latchOffset;
            float latch = yPos / latchOffset + 1.5f;
            return (int) latch;
        }

        public override void setCurrentLatch(int latch)
        {
            // Out-of-range latches are clamped; the middle ones spread evenly, so latch 3 of 5
            // over 240 px of travel gives 120.
            if (latch > latchingPositions)
            {
                latch = latchingPositions;
            }
            else if (latch < 1)
            {
                latch = 1;
            }
            if (latch == 1)
            {
                sliderPosition = 0;
            }
            else if (latch == latchingPositions)
            {
                sliderPosition = size - slider.Height;
            }
            else
            {
                float latchFloat = latch;
                float latchPositionsFloat = latchingPositions;
                sliderPosition = (int) (((latchFloat - 1.0f)/(latchPositionsFloat -1.0f))* (size - slider.Height));
            }
        }

        public override int getSliderValue()
        {
            // Maps the position linearly onto minValue..maxValue. For example, min 0, max 100,
            // size 300, a 60 px handle and position 120 give 50.
            int value = minValue + sliderPosition * (maxValue - minValue) / (size - slider.Height);
            return value;
        }

        public override void setSliderValue(int value)
        {
            // Values outside minValue..maxValue leave the position unchanged; otherwise 50 of
            // 0..100 over 240 px of travel gives 120.
            if (value >= minValue && value <= maxValue)
                sliderPosition = (size - slider.Height) * (value - minValue) / (maxValue - minValue);
        }

        protected override void snapToLatch()
        {
            // Moves the handle exactly onto the nearest latch.
            int latch = getCurrentLatch();
            setCurrentLatch(latch);
        }

        protected override void calcSliderRect()
        {
            sliderRect.X = (int) (originPosition.X - 0.5f * slider.Width);
            sliderRect.Y = (int) originPosition.Y;
            sliderRect.Width = slider.Width;
            sliderRect.Height = slider.Height;
        }
    }
}
