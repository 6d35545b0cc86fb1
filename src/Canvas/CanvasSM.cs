/*
 * Maps the game's logical screen state onto the GUI control the canvas shows, through a lazily
 * created singleton. Callers request a screen by setting NextCanvasState, and nothing changes
 * until the next Update. That Update runs the exit step for the state being left and then the
 * entry step for the requested one. Exit steps copy choices from the options and multiplayer
 * screens into the game settings, or end a running level. Entry steps copy those settings back
 * into the screens, switch menu music, start levels and pick the focused main-menu button.
 * MyGame.Update skips the level update on any frame where a transition ran.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.XNA;
using GarageGames.Torque.GUI;
using TorqueCombat.Level;
#endregion

namespace TorqueCombat.Canvas
{
    // This class handles translation of the logical "game state" into "what GUI to display"
    public class CanvasSM
    {
        /// <summary>
        /// Backing field for the singleton; the constructor also assigns it, so both paths leave
        /// the same single instance here.
        /// </summary>
        static CanvasSM _canvasSM = null;
        public static CanvasSM Instance
        {
            get
            {
                // Created on first access; the constructor is private, so this getter is the only
                // way an instance comes to exist.
                if (_canvasSM == null)
                {
                    _canvasSM = new CanvasSM();
                }
                return _canvasSM;
            }
        }
        
        // These are controls that are in the TorqueObjectDatabase
        public static string SplashScreenGUIName { get { return "SplashScreenGUI"; } }
        public static string MainMenuGUIName { get { return "MainMenuGUI"; } }
        public static string MultiplayerMenuGUIName { get { return "MultiplayerMenuGUI"; } }
        public static string OptionsMenuGUIName { get { return "OptionsMenuGUI"; } }
        public static string HelpMenuGUIName { get { return "HelpMenuGUI"; } }
        public static string PauseMenuGUIName { get { return "PauseMenuGUI"; } }

        // These are the "logical" values for the CanvasSM
        public enum CanvasStates
        {
            /// <summary>
            /// NotStarted is only the initial current state; no entry or exit case handles it.
            /// </summary>
            NotStarted = 0,
            SplashScreen,
            Menu,
            OptionsMenu,
            HelpMenu,
            MultiplayerMenu,
            BattlegroundSingle,
            BattlegroundMulti,
        };
        /// <summary>
        /// Starting with current NotStarted and next SplashScreen makes the very first Update
        /// perform a transition, which shows the splash screen.
        /// </summary>
        CanvasStates _canvasCurrentState = CanvasStates.NotStarted;
        CanvasStates _canvasNextState = CanvasStates.SplashScreen;
        /// <summary>
        /// Write-only request that takes effect on the next Update. Setting it several times
        /// between updates keeps only the last value, and setting it to the current state causes no
        /// transition.
        /// </summary>
        public CanvasStates NextCanvasState { set { _canvasNextState = value; } }


        CanvasSM()
        {
            _canvasSM = this;
        }


        /// <summary>
        /// Passes this namespace's name to the engine's GUI setup; MyGame.BeginRun calls it once,
        /// before LevelSM.LoadLevels.
        /// </summary>
        public void CreateGUI()
        {
            GUIUtil.InitGUIScreens("TorqueCombat.Canvas");
        }


        /// <summary>
        /// Returns true when a transition ran this frame. Exit runs before entry so the screen
        /// being left can write its choices into the game settings before the next screen reads
        /// them. For example, going from OptionsMenu to Menu stores the chosen volume before the
        /// main menu appears.
        /// </summary>
        public bool Update(GameTime gameTime)
        {
            if (_canvasCurrentState != _canvasNextState)
            {
                _ExitPreviousCanvasState();
                _EnterNextCanvasState();
                return true;
            }
            return false;
        }



        /// <summary>
        /// Shows the requested screen and only afterwards records it as current, so throughout the
        /// switch _canvasCurrentState still names the screen being left. If a looked-up control is
        /// not found, the canvas is left as it was, but the state still advances.
        /// </summary>
        private void _EnterNextCanvasState()
        {
            switch (_canvasNextState)
            {
                case CanvasStates.SplashScreen:
                    GameData.Instance.StopMenuMusic();
                    GUICanvas.Instance.SetContentControl(SplashScreenGUIName);
                    break;

                case CanvasStates.Menu:
                {
                    GameData.Instance.StartMenuMusic();
                    GUIControl mainMenuControl = (GUIControl)TorqueObjectDatabase.Instance.FindObject(MainMenuGUIName);
                    if (mainMenuControl != null)
                    {
                        GUICanvas.Instance.SetContentControl(mainMenuControl);
                        // Picks which main-menu button gets focus from the screen just left; for
                        // example, returning from HelpMenu focuses MainMenuHelpButton. Coming from
                        // SplashScreen or NotStarted matches no case, so focus is left to the
                        // canvas.
                        switch (_canvasCurrentState)
                        {
                            case CanvasStates.BattlegroundSingle:
                                {
                                    GUIControl control = (GUIControl)TorqueObjectDatabase.Instance.FindObject("MainMenuSinglePlayerButton");
                                    if (control != null)
                                    {
                                        GUICanvas.Instance.SetFocusControl(control);
                                    }
                                }
                                break;

                            case CanvasStates.MultiplayerMenu:
                                {
                                    GUIControl control = (GUIControl)TorqueObjectDatabase.Instance.FindObject("MainMenuMultiplayerButton");
                                    if (control != null)
                                    {
                                        GUICanvas.Instance.SetFocusControl(control);
                                    }
                                }
                                break;

                            // Both multiplayer paths, the setup menu and a finished multiplayer
                            // match, return focus to the same button.
                            case CanvasStates.BattlegroundMulti:
                                {
                                    GUIControl control = (GUIControl)TorqueObjectDatabase.Instance.FindObject("MainMenuMultiplayerButton");
                                    if (control != null)
                                    {
                                        GUICanvas.Instance.SetFocusControl(control);
                                    }
                                }
                                break;

                            case CanvasStates.OptionsMenu:
                                {
                                    GUIControl control = (GUIControl)TorqueObjectDatabase.Instance.FindObject("MainMenuOptionsButton");
                                    if (control != null)
                                    {
                                        GUICanvas.Instance.SetFocusControl(control);
                                    }
                                }
                                break;

                            case CanvasStates.HelpMenu:
                                {
                                    GUIControl control = (GUIControl)TorqueObjectDatabase.Instance.FindObject("MainMenuHelpButton");
                                    if (control != null)
                                    {
                                        GUICanvas.Instance.SetFocusControl(control);
                                    }
                                }
                                break;
                        }   // switch (_canvasCurrentState)
                    }   // if (mainMenuControl != null)
                }
                break;

                case CanvasStates.OptionsMenu:
                {
                    GameData.Instance.StartMenuMusic();

                    OptionsGUI optionsMenu = (OptionsGUI)TorqueObjectDatabase.Instance.FindObject(OptionsMenuGUIName);
                    // Loads the current settings into the screen's choices before showing it, so
                    // the screen opens on the live values; the exit step copies them back.
                    if (optionsMenu != null)
                    {
                        optionsMenu.AllowVibrationChoice = GamepadVibrationComponent.AllowVibration;
                        optionsMenu.AllowStrafingChoice = MyGame.Instance.AllowStrafing;
                        optionsMenu.SoundVolumeChoice = MyGame.Instance.CurrentSoundVolume;

                        GUICanvas.Instance.SetContentControl(optionsMenu);
                    }
                }
                break;

                case CanvasStates.HelpMenu:
                    GameData.Instance.StartMenuMusic();
                    GUICanvas.Instance.SetContentControl(HelpMenuGUIName);
                    break;
                    
                case CanvasStates.MultiplayerMenu:
                {
                    GameData.Instance.StartMenuMusic();

                    MultiplayerMenuGUI multiplayerMenu = (MultiplayerMenuGUI)TorqueObjectDatabase.Instance.FindObject(MultiplayerMenuGUIName);
                    if (multiplayerMenu != null)
                    {
                        // Converts enums to the screen's choice indexes: Assault 0, Sumo 1, and
                        // Light 0, Heavy 1. The exit step applies the reverse mapping, so both
                        // must change together.
                        switch (MyGame.Instance.GameType)
                        {
                            case MyGame.GameTypes.Assault:
                                multiplayerMenu.GameTypeChoice = 0;
                                break;
                            case MyGame.GameTypes.Sumo:
                                multiplayerMenu.GameTypeChoice = 1;
                                break;
                        }
                        multiplayerMenu.MatchLengthChoice = MyGame.Instance.MatchLength;
                        multiplayerMenu.NumPlayersChoice = MyGame.Instance.NumMultiPlayers;
                        switch (MyGame.Instance.TankType)
                        {
                            case MyGame.TankTypes.Light:
                                multiplayerMenu.TankTypeChoice = 0;
                                break;
                            case MyGame.TankTypes.Heavy:
                                multiplayerMenu.TankTypeChoice = 1;
                                break;
                        }
                        GUICanvas.Instance.SetContentControl(multiplayerMenu);
                    }
                }
                break;
                    
                // The level GUI is made the content before the level starts, and menu music stops
                // after it.
                case CanvasStates.BattlegroundSingle:
                    GUICanvas.Instance.SetContentControl(SinglePlayerLevel.GUIName);
                    LevelSM.Instance.StartSinglePlayerLevel();
                    GameData.Instance.StopMenuMusic();
                    break;

                case CanvasStates.BattlegroundMulti:
                {
                    // Game type picks the level GUI: Assault uses the multiplayer level and Sumo
                    // the sumo level; LevelSM starts the match in either case.
                    switch (MyGame.Instance.GameType)
                    {
                        case MyGame.GameTypes.Assault:
                            GUICanvas.Instance.SetContentControl(MultiplayerLevel.GUIName);
                            break;
                        case MyGame.GameTypes.Sumo:
                            GUICanvas.Instance.SetContentControl(SumoLevel.GUIName);
                            break;
                    }
                    LevelSM.Instance.StartMultiPlayerLevel();
                    GameData.Instance.StopMenuMusic();
                }
                break;

            }
            _canvasCurrentState = _canvasNextState;
        }
        /// <summary>
        /// Runs cleanup for the state being left. Splash, Menu and Help need none. The options and
        /// multiplayer screens write their choices into the game settings, and leaving either
        /// battleground ends the running level.
        /// </summary>
        private void _ExitPreviousCanvasState()
        {
            switch (_canvasCurrentState)
            {
                case CanvasStates.SplashScreen:
                    break;

                case CanvasStates.Menu:
                    break;

                case CanvasStates.OptionsMenu:
                {
                    OptionsGUI optionsMenu = (OptionsGUI)TorqueObjectDatabase.Instance.FindObject(OptionsMenuGUIName);
                    if (optionsMenu != null)
                    {
                        // Assigning CurrentSoundVolume clamps it to 0..10 and sets GameData's
                        // volume to a tenth of it; for example, 7 becomes 0.7.
                        GamepadVibrationComponent.AllowVibration = optionsMenu.AllowVibrationChoice;
                        MyGame.Instance.AllowStrafing = optionsMenu.AllowStrafingChoice;
                        MyGame.Instance.CurrentSoundVolume = optionsMenu.SoundVolumeChoice;
                    }
                }
                break;

                case CanvasStates.HelpMenu:
                    break;

                case CanvasStates.MultiplayerMenu:
                {
                    MultiplayerMenuGUI multiplayerMenu = (MultiplayerMenuGUI)TorqueObjectDatabase.Instance.FindObject(MultiplayerMenuGUIName);
                    if (multiplayerMenu != null)
                    {
                        // Any index other than 0 or 1 leaves the current game type unchanged; the
                        // tank type below behaves the same way.
                        switch (multiplayerMenu.GameTypeChoice)
                        {
                            case 0:
                                MyGame.Instance.GameType = MyGame.GameTypes.Assault;
                                break;
                            case 1:
                                MyGame.Instance.GameType = MyGame.GameTypes.Sumo;
                                break;
                        }
                        MyGame.Instance.MatchLength = multiplayerMenu.MatchLengthChoice;
                        MyGame.Instance.NumMultiPlayers = multiplayerMenu.NumPlayersChoice;
                        switch (multiplayerMenu.TankTypeChoice)
                        {
                            case 0:
                                MyGame.Instance.TankType = MyGame.TankTypes.Light;
                                break;
                            case 1:
                                MyGame.Instance.TankType = MyGame.TankTypes.Heavy;
                                break;
                        }
                    }
                }
                break;

                // Both battleground states share one exit, so the level started on entry is ended
                // before the next screen's entry step runs.
                case CanvasStates.BattlegroundSingle:
                case CanvasStates.BattlegroundMulti:
                    LevelSM.Instance.EndCurrentLevel();
                    break;
            }
        }

    }   // class CanvasSM
}   // namespace
