using Microsoft.Xna.Framework;
using WiimoteLib;

namespace A.IR_Connect4.Input
{
    /// <summary>
    /// Cursor des Wiimotes: der erste Infrarotpunkt ist die Position, der A-Knopf der Klick.
    /// Observer und Zeichnen teilt er mit dem MouseCursor.
    /// </summary>
    class WiimoteCursor : MouseCursor
    {
        private Wiimote wiimote = new Wiimote();

        public WiimoteCursor(Game game)
            : base(game, true)
        {
            cursorInfo.Device = CursorDevice.Wiimote;
        }

        /// <summary>
        /// verbindet das Wiimote; scheitert das, fällt das Spiel auf die Maus zurück
        /// </summary>
        public override void Initialize()
        {
            wiimote.Connect();
            wiimote.SetReportType(InputReport.IRAccel, true);
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            WiimoteState state = wiimote.WiimoteState;
            System.Drawing.PointF position = state.IRState.IRSensors[0].Position;
            setCursor(new Vector2(position.X * 1440, position.Y * 900), state.ButtonState.A);
        }
    }
}
