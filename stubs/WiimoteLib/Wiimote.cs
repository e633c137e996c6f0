// Stand-in for WiimoteLib: no Wiimote can be paired here. With WIIMOTE_STANDIN=pointer the
// desktop pointer plays the Wiimote's first infrared dot and the left mouse button its A button.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WiimoteLib
{
    public enum InputReport { Buttons = 0x30, ButtonsAccel = 0x31, IRAccel = 0x33 }

    public class WiimoteNotFoundException : Exception
    {
        public WiimoteNotFoundException(string message) : base(message) { }
    }

    public struct IRSensor
    {
        public bool Found;
        public PointF Position;
        public Point RawPosition;
    }

    public struct IRState
    {
        public IRSensor[] IRSensors;
    }

    public struct ButtonState
    {
        public bool A;
    }

    public class WiimoteState
    {
        public IRState IRState;
        public ButtonState ButtonState;
    }

    public class Wiimote
    {
        public void Connect()
        {
            if (Environment.GetEnvironmentVariable("WIIMOTE_STANDIN") != "pointer")
                throw new WiimoteNotFoundException("No Wiimote found in HID device list.");
        }

        public void SetReportType(InputReport type, bool continuous) { }

        /// <summary>
        /// Each read samples the pointer: dot 0 where it stands on the primary screen, dots 1 to 3
        /// not found.
        /// </summary>
        public WiimoteState WiimoteState
        {
            get
            {
                Rectangle screen = Screen.PrimaryScreen.Bounds;
                Point pointer = Control.MousePosition;
                PointF position = new PointF((float)(pointer.X - screen.X) / screen.Width, (float)(pointer.Y - screen.Y) / screen.Height);
                WiimoteState state = new WiimoteState();
                state.IRState.IRSensors = new IRSensor[4];
                state.IRState.IRSensors[0].Found = screen.Contains(pointer);
                state.IRState.IRSensors[0].Position = position;
                state.IRState.IRSensors[0].RawPosition = new Point((int)(position.X * 1024), (int)(position.Y * 768));
                state.ButtonState.A = (Control.MouseButtons & MouseButtons.Left) != 0;
                return state;
            }
        }
    }
}
