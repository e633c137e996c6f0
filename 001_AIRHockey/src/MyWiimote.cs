using Microsoft.Xna.Framework;
using WiimoteLib;


namespace A.IRHockey
{
    /// <summary>
    /// The Wiimote whose infrared camera sees the mallets' lights. Connecting throws when no
    /// Wiimote is paired, since the game cannot be played without one.
    /// </summary>
    public class MyWiimote
    {
        private Wiimote wiimote;

        public MyWiimote()
        {
            wiimote = new Wiimote();
            wiimote.Connect();
            wiimote.SetReportType(InputReport.IRAccel, true);
        }

        public bool DotAvailable(int i)
        {
            return wiimote.WiimoteState.IRState.IRSensors[i].Found;
        }

        /// <summary>
        /// The dot in the camera's own pixels (1024x768).
        /// </summary>
        public Vector2 GetDotNotStretched(int i)
        {
            System.Drawing.Point dot = wiimote.WiimoteState.IRState.IRSensors[i].RawPosition;
            return new Vector2(dot.X, dot.Y);
        }

        /// <summary>
        /// The dot stretched onto the 1440x900 table.
        /// </summary>
        public Vector2 GetDot(int i)
        {
            System.Drawing.PointF dot = wiimote.WiimoteState.IRState.IRSensors[i].Position;
            return new Vector2(dot.X * 1440, dot.Y * 900);
        }
    }
}
