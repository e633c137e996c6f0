using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace A.IR_Connect4.GameStates
{
    /// <summary>
    /// dieser GameState repräsentiert das Intro-Video des Spiels.
    /// </summary>
    class Intro : GameState
    {
        // Intro-Video
        Video intro;

        // Videoplayer-Instanz zum Abspielen des Videos
        VideoPlayer videoPlayer;

        // wurde das Video bereits gestartet?
        private bool videoStarted;

        /// <summary>
        /// erstellt eine neue Instanz der Klasse Intro
        /// </summary>
        /// <param name="game">das Spiel</param>
        /// <param name="gameStateManager">der ausführende GameStateManager</param>
        public Intro(Game game, GameStateManager gameStateManager)
            : base(game, gameStateManager)
        {
            videoPlayer = new VideoPlayer();
        }
        
        /// <summary>
        /// der Spielzustand wird aktiv
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            CurrentState = State.Active;

            // Maus ausblenden
            cursor.ShowCursor(false);
        }

        /// <summary>
        /// lädt das Intro-Video
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();
            this.intro = game.Content.Load<Video>("si_intro");
        }

        /// <summary>
        /// startet das Intro-Video des Spiels falls es noch nicht gestartet wurde.
        /// Falls das Video nicht mehr läuft wird zum TitleScreen gewechselt.
        /// </summary>
        /// <param name="gameTime">enthält Zeitangaben</param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // falls das Video noch nicht gestartet wurde, wird dies gemacht
            if (!videoStarted)
            {
                videoPlayer.Play(intro);
                videoStarted = true;
            }

            // Tastatureingaben abfragen
            var state = Keyboard.GetState();
            // falls Escape gedrückt wurde wird das Intro gestoppt
            if (state.IsKeyDown(Keys.Escape))
            {
                videoPlayer.Stop();
            }

            // falls das Intro-Video nicht mehr läuft, wird der TitleScreen-Zustand
            // aktiv gesetzt
            if (videoPlayer.State == MediaState.Stopped && this.videoStarted)
            {
                // erst wechseln, wenn Escape losgelassen wurde (kein Prellen)
                if (state.IsKeyUp(Keys.Escape))
                {
                    Titlescreen titlescreen = new Titlescreen(game, gameStateManager);
                    gameStateManager.AddGameState(titlescreen);

                    // der Mauszeiger wird wieder aktiv geschaltet
                    cursor.ShowCursor(true);

                    // der IntroModus wird entfernt
                    this.CurrentState = State.Deleted;
                }
            }
        }

        /// <summary>
        /// Videoplayer zeichnet das Intro
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // falls das Video läuft, dann wird es im Bildschirm hier gezeichnet
            if (videoPlayer.State == MediaState.Playing)
            {
                // The video is stretched to the 1440x900 design size, and the global matrix then
                // scales it to the screen.
                spriteBatch.Draw(videoPlayer.GetTexture(), new Rectangle(0, 0, 1440, 900), Color.White);
            }
        }
    }
}
