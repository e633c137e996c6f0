using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using A.IR_Connect4.GUI;
using Microsoft.Xna.Framework.Input;
using A.IR_Connect4.Input;
using System.Globalization;
using System.Xml;

namespace A.IR_Connect4.GameStates
{
    /// <summary>
    /// dieser GameState repräsentiert den Menu-Screen, auf dem
    /// der Nutzer Einstellungen für das Spiel laden oder speichern kann
    /// und falls gewünscht das folgende Connect 4 Spiel starten kann.
    /// </summary>
    class Menu : GameState
    {
        // die Grafik des Hintergrunds
        private Texture2D backgroundTexture;

        // der Schrifttyp, der benutzt werden soll
        private SpriteFont font;

        // der Cursor der Vorherigen Spielezustände
        private CursorInfo[] oldCursors;
        
        // das GUIManager Objekt, welches die Elemente Managed
        private GUIManager guiManager;

        // Referenz auf "Start / Exit" Slider
        private HorizontalSlider startExitGame;
 
        // XML ElementTree der Datei
        private XmlDocument settingsFile;

        // zur Entpllerung von gedrückten Tasten der Tastatur
        private KeyboardState oldKeyboardState;

        // Escape, das schon beim Initialisieren gedrückt war, zählt erst nach dem Loslassen
        private bool escapeHeldAtStart;

        // name der Textur des Hintegrunds
        private string backgroundTextureName = "menuscreen_en";

        // aktueller AILevel
        private int aiLevel = 5;

        // man muss wissen, wer beginnt
        private Connect4.Beginer beginner = Connect4.Beginer.player1;

        // ergo muss der Spielmodus bekannt sein
        private Connect4.Opponent opponent = Connect4.Opponent.pc;

        // und die Sprache
        private Connect4.Language language = Connect4.Language.English;

        /// <summary>
        /// erzeugt ein neues Menou-Objekt
        /// </summary>
        /// <param name="game">Spiel zu dem der Zustand gehört</param>
        /// <param name="gameStateManager">der ausführende GameStateManager</param>
        public Menu(Game game, GameStateManager gameStateManager)
            : base(game, gameStateManager)
        {
            
        }

        /// <summary>
        /// initialisiert den Zustand. In dieser Methode wird das GUISystem aufgebaut
        /// und die Einstellungsdatei geholt.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            CurrentState = State.Active;

            font = (SpriteFont)game.Services.GetService(typeof(SpriteFont));

            // alten Cursor holen
            this.oldCursors = cursor.getCursers();

            guiManager = new GUIManager(game, cursor);
            // Slider arguments: position, length, a flag, number of latches and starting latch.
            // The AI slider has 10 latches starting at 5, the beginner slider 4, and the start
            // slider 3 with its rest position in the middle.
            VerticalSlider aiTrackBar = guiManager.CreateVerticalSlider(new Vector2(298, 110), 680, true, 10, 5);
            VerticalSlider beginerTrackBar = guiManager.CreateVerticalSlider(new Vector2(698, 110), 680, true, 4, 1);
            HorizontalSlider languageTrackBar = guiManager.CreateHorizontalSlider(new Vector2(1075, 138), 285, true, 2, 1);
            HorizontalSlider opponentTrackBar = guiManager.CreateHorizontalSlider(new Vector2(1075, 458), 285, true, 2, 1);
            HorizontalSlider startTrackGameBar = guiManager.CreateHorizontalSlider(new Vector2(1075, 758), 285, true, 3, 2);

            // Sprachauswahl
            CultureInfo ci = CultureInfo.CurrentCulture;
            // The starting language follows the system culture: German for "de", English
            // otherwise. Latch 1 means German and latch 2 means English.
            if (ci.TwoLetterISOLanguageName == "de")
            {
                languageTrackBar.setCurrentLatch(1);
                // das Deutsche
                backgroundTextureName = "menuscreen_de";
                language = Connect4.Language.German;
            }
            else
            {
                languageTrackBar.setCurrentLatch(2);
                backgroundTextureName = "menuscreen_en";
                language = Connect4.Language.English;
            }

            // The content is loaded only after the language has been picked, because the
            // background texture name depends on it.
            LoadContent();


            // Referenz auf Slider um start der Applikation zu erkennen
            startExitGame = startTrackGameBar;

            // Slider Ereignisfunktionen bekannt machen
            startTrackGameBar.addSliderChangdListener(new GUIElement.SliderChanged(startGame));
            aiTrackBar.addSliderChangdListener(new GUIElement.SliderChanged(aiLevelChanged));
            beginerTrackBar.addSliderChangdListener(new GUIElement.SliderChanged(beginerChanged));
            opponentTrackBar.addSliderChangdListener(new GUIElement.SliderChanged(opponentChanged));
            languageTrackBar.addSliderChangdListener(new GUIElement.SliderChanged(languageChanged));

            settingsFile = new System.Xml.XmlDocument();
            // With no XmlResolver set, no external resources are fetched while settings.xml is
            // loaded.
            settingsFile.XmlResolver = null;
            try
            {
                // Einstellungsdatei laden
                settingsFile.Load("settings.xml");

                // Werte aktuallisieren
                XmlNode aiNode = settingsFile.DocumentElement.SelectSingleNode("aiLevel");
                // A missing node causes a NullReferenceException and bad text a FormatException;
                // like a value outside 1..10, both end up in the catch block and reset the
                // settings.
                int tmpAi = Convert.ToInt32(aiNode.InnerText);
                if (tmpAi > 0 && tmpAi <= 10)
                {
                    aiLevel = tmpAi;
                    aiTrackBar.setCurrentLatch(aiLevel);
                }
                else
                {
                    throw new System.Xml.XmlException("Invalid Value: " + tmpAi + " in <aiLevel>. Value must be 1 <= value <= 10");
                }

                // wer beginnt
                XmlNode beginnerNode = settingsFile.DocumentElement.SelectSingleNode("beginner");
                // The enum value is used directly as the latch index, so the numeric values of
                // Beginer and Opponent have to match the slider latches, which start at 1.
                this.beginner = (Connect4.Beginer)(Enum.Parse(typeof(Connect4.Beginer), beginnerNode.InnerText));
                beginerTrackBar.setCurrentLatch((int)this.beginner);

                // für welchen Spiel
                XmlNode opponentNode = settingsFile.DocumentElement.SelectSingleNode("opponent");
                this.opponent = (Connect4.Opponent)Enum.Parse(typeof(Connect4.Opponent), opponentNode.InnerText);
                opponentTrackBar.setCurrentLatch((int)this.opponent);
            }
            catch (Exception exc) // Datei existiert nicht, oder ist corrupted -> Leere XML Datei erstellen
            {
                try
                {
                    // Einstellungen rekonstruieren
                    Console.Write(exc.Message);
                    Console.Write(exc.StackTrace);
                    // The fallback starts from AI level 5, loser begins and the PC as opponent.
                    // Fields parsed before the failure are overwritten with these values.
                    aiLevel = 5;
                    aiTrackBar.setCurrentLatch(aiLevel);
                    this.beginner = Connect4.Beginer.loser;
                    beginerTrackBar.setCurrentLatch((int)this.beginner);
                    this.opponent = Connect4.Opponent.pc;
                    opponentTrackBar.setCurrentLatch((int)this.opponent);

                    // leere XML Datei erstellen
                    settingsFile.RemoveAll();

                    // die neuen Nodes
                    XmlNode xmldeclarationNode = settingsFile.CreateXmlDeclaration("1.0", "", "");
                    settingsFile.AppendChild(xmldeclarationNode);

                    // ein Blatt erstellen
                    XmlNode rootNode = settingsFile.CreateElement("a.irconnect4");

                    // alle Nodes ans Blatt anbinden
                    rootNode.AppendChild(settingsFile.CreateElement("aiLevel"));
                    rootNode.AppendChild(settingsFile.CreateElement("beginner"));
                    rootNode.AppendChild(settingsFile.CreateElement("opponent"));

                    // mp3 hat default Wert
                    XmlNode path = settingsFile.CreateElement("mp3path");
                    path.InnerText = "mp3";
                    rootNode.AppendChild(path);

                    // Blatt in die XmlDocument schreiben
                    settingsFile.AppendChild(rootNode);
                }
                catch (Exception)
                {
                }
            }
            // The keyboard state is captured at initialisation, and an Escape still held from the
            // title screen is ignored until it is released, so it does not count as a new press.
            oldKeyboardState = Keyboard.GetState();
            escapeHeldAtStart = oldKeyboardState.IsKeyDown(Keys.Escape);
        }

        /// <summary>
        /// läd alle benötigten Ressourcen für diesen Spielzustand
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();
            // die Textur für den Hintergrund holen
            backgroundTexture = game.Content.Load<Texture2D>(backgroundTextureName);
        }

        /// <summary>
        /// ruft die Update-Methoden aller Elemente auf, um die Logik jedes Elements anzustoßen.
        /// Des weiteren wird auf das Drücken von ESCAPE reagiert, dies beendet das Spiel.
        /// </summary>
        /// <param name="gameTime">enthält Zeitinformationen</param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // While a Connect4 game runs on top, the hidden menu ignores input and does not update
            // its GUI.
            if (CurrentState == State.Hidden)
            {
                return;
            }

            // falls Escape gedrückt wurde, soll das Spiel beendet werden
            var state = Keyboard.GetState();
            // The game exits when Escape is released, not when it is pressed, matching the release
            // test in the title screen.
            if (state.IsKeyUp(Keys.Escape) && oldKeyboardState.IsKeyDown(Keys.Escape) && !escapeHeldAtStart)
            {
                gameStateManager.ExitGame();
                DeleteScreen();
            }
            if (state.IsKeyUp(Keys.Escape))
                escapeHeldAtStart = false;
            oldKeyboardState = state;

            // alle GUI-Elemente updaten
            guiManager.Update(gameTime);

        }

        /// <summary>
        /// ein weiterer Spielzitand ist beendet wurden. Dieser Zustand
        /// wird dort kurz für die Anzeige von etwaigen Informationen
        /// angezeigt.
        /// </summary>
        /// <param name="sender"></param>
        private void gameFinished(GameState sender)
        {
            // When the game state finishes, this callback brings the menu back into view.
            CurrentState = GameState.State.Active;
        }

        /// <summary>
        /// zeichnet Hintergrund und Elemente
        /// </summary>
        /// <param name="gameTime">enthält Zeitinformationen</param>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            spriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);
            guiManager.Draw(gameTime);
        }

        /// <summary>
        /// startGame ist die Eventfunktion des Sliders zum Start des Spiels.
        /// Der Slider ruht im Mittelfeld, rechts davon ist der Slatch
        /// zum Start des Spiels und links der Slatch um die Applikation zu beenden.
        /// </summary>
        /// <param name="slider">das auslösende GUIElement, hier der Slider</param>
        /// <param name="latch">welcher der Slatches wurde aktiviert</param>
        /// <param name="sliderValue">an welcher Position der Slider plaziert ist</param>
        private void startGame(GUIElement slider, int latch, int sliderValue)
        {

            // letzte Einstellungen sofort sichern
            safeSettings();

            // Start Slatch rechts
            if (latch == 3)
            {
                // starte Spiel mit folgenden Parametern
                GameState connect4 = new Connect4(game, gameStateManager, opponent, beginner, language, aiLevel);
                connect4.RegisterStateFinishedDelegate(new GameState.StateFinished(gameFinished));
                gameStateManager.AddGameState(connect4);

                // der Menuzustand verschwindet
                CurrentState = State.Hidden;
            }
            // Exit Slatch links beendet die Applikation
            else if (latch == 1)
            {
                gameStateManager.ExitGame();
                DeleteScreen();
            }

            // den Slider wieder zurück in die Mitte setzen
            startExitGame.setCurrentLatch(2);
        }

        /// <summary>
        /// änder den Schwierigkeitsstufen der AI
        /// </summary>
        /// <param name="slider">das auslösende GUIElement, hier der Slider</param>
        /// <param name="latch">welcher der Slatches wurde aktiviert</param>
        /// <param name="sliderValue">an welcher Position der Slider plaziert ist</param>
        private void aiLevelChanged(GUIElement slider, int latch, int sliderValue)
        {
            // AI latches 1 to 10 are passed on unchanged as the AIPlayer search depth.
            aiLevel = latch;
        }

        /// <summary>
        /// änderung für den aktuellen Spielbeginner
        /// </summary>
        /// <param name="slider">das auslösende GUIElement, hier der Slider</param>
        /// <param name="latch">welcher der Slatches wurde aktiviert</param>
        /// <param name="sliderValue">an welcher Position der Slider plaziert ist</param>
        private void beginerChanged(GUIElement slider, int latch, int sliderValue)
        {
            switch (latch)
            {
                case 1:
                    this.beginner = Connect4.Beginer.player1; break;
                case 2:
                    beginner = Connect4.Beginer.player2;  break;
                case 3:
                    beginner = Connect4.Beginer.changing; break;
                case 4:
                    beginner = Connect4.Beginer.loser;    break;
            }
        }

        /// <summary>
        /// welche Partei des aktuellen Spiels ist die Humane
        /// </summary>
        /// <param name="slider">das auslösende GUIElement, hier der Slider</param>
        /// <param name="latch">welcher der Slatches wurde aktiviert</param>
        /// <param name="sliderValue">an welcher Position der Slider plaziert ist</param>
        private void opponentChanged(GUIElement slider, int latch, int sliderValue)
        {
            switch (latch)
            {
                case 1:
                    opponent = Connect4.Opponent.pc;    break;
                case 2:
                    opponent = Connect4.Opponent.human; break;
            }
        }

        /// <summary>
        /// ändert die Sprache des Spiels um
        /// </summary>
        /// <param name="slider">das auslösende GUIElement, hier der Slider</param>
        /// <param name="latch">welcher der Slatches wurde aktiviert</param>
        /// <param name="sliderValue">an welcher Position der Slider plaziert ist</param>
        private void languageChanged(GUIElement slider, int latch, int sliderValue)
        {
            switch (latch)
            {
                case 2:
                    backgroundTextureName = "menuscreen_en";
                    language = Connect4.Language.English;
                    break;
                case 1:
                    backgroundTextureName = "menuscreen_de"; 
                    language = Connect4.Language.German; 
                    break;
            }

            // Texturhintegrund neu laden
            backgroundTexture = game.Content.Load<Texture2D>(backgroundTextureName);
        }

        /// <summary>
        /// sichert die Konguration Im XML-Settingsfile
        /// </summary>
        private void safeSettings()
        {
            // Einstellungen schreiben
            try
            {
                settingsFile.DocumentElement.SelectSingleNode("aiLevel").InnerText = aiLevel.ToString();
                settingsFile.DocumentElement.SelectSingleNode("beginner").InnerText = beginner.ToString();
                settingsFile.DocumentElement.SelectSingleNode("opponent").InnerText = opponent.ToString();
                settingsFile.Save("settings.xml");
            }
            catch (Exception)
            {
                // Exception wieder auffangen, da es nicht wichtig ist,
                // ob die Einstellungen gespeichert wurden
            }

        }

        // Ende der Klasse Menu
    }
}
