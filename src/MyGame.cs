#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Core;
using GarageGames.Torque.Serialization;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.T2D;
using GarageGames.Torque.GUI;
using GarageGames.Torque.Sim;
using GarageGames.Torque.XNA;
using TorqueCombat.Canvas;
using TorqueCombat.Level;
#endregion

namespace TorqueCombat
{
    public class MyGame : TorqueGame
    {
        private static T2DSceneObject _player;
        // Singleton:
        static MyGame _myGame;
        public static MyGame Instance { get { return _myGame; } }

        // These are the settings specified by the MultiplayerMenu GUI
        private int _numMultiPlayers = 2;
        /// <summary>
        /// Stored as given by the multiplayer menu; no range is enforced here.
        /// </summary>
        private int _matchLength = 3;

        public enum GameTypes
        {
            Assault = 0,
            Sumo,
        }
        private GameTypes _gameType = GameTypes.Assault;
        public GameTypes GameType
        {
            get { return _gameType; }
            set { _gameType = value; }
        }


        public enum TankTypes
        {
            Light = 0,
            Heavy,
        }
        private TankTypes _tankType = TankTypes.Light;
        public TankTypes TankType
        {
            get { return _tankType; }
            set { _tankType = value; }
        }

        private bool _allowStrafing = true;
        public bool AllowStrafing
        {
            get { return _allowStrafing; }
            set { _allowStrafing = value; }
        }
        public int NumMultiPlayers
        {
            get { return _numMultiPlayers; }
            set { _numMultiPlayers = value; }
        }
        public int MatchLength
        {
            get { return _matchLength; }
            set { _matchLength = value; }
        }

        private bool _gamePaused = false;
        public bool GamePaused
        {
            get { return _gamePaused; }
            set { _gamePaused = value; }
        }

        private int _currentSoundVolume = 10;
        public int CurrentSoundVolume
        {
            get { return _currentSoundVolume; }
            set
            {
                _currentSoundVolume = value;
                // Any value is clamped into 0..10 before it is stored, so a menu may send
                // out-of-range steps without harm.
                _currentSoundVolume = MathHelper.Clamp(_currentSoundVolume, 0, 10);

                // The engine volume is the step divided by ten, so step 7 becomes 0.7f and the
                // default 10 becomes full volume 1.0f.
                GameData.Instance.SoundVolume = _currentSoundVolume * 0.1f;
            }
        }
        private T2DSceneObject _life1;


        public MyGame()
        {
            // The constructor publishes this object as the single instance; Instance is null until
            // the game object has been constructed.
            _myGame = this;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }


        /// <summary>
        /// LoadGraphicsContent is called when the graphics device resources need to be loaded.
        /// This method is used to load all required content from disk.  It is possible that this
        /// will be called multiple times if the device requires resources to be loaded again,
        /// so it is important to ensure that we are not loading duplicate copies of resources.
        /// </summary>
        /// <param name="loadAllContent">
        /// Will be true if all resources should be loaded (i.e. the initial load and when the device is lost),
        /// or false if only the resources for the new backbuffer size should be loaded.
        /// if loadAllContent is true and unloadAllContent was not called, you *must* unload graphic content
        /// before reloading it.
        /// </param>
        protected override void LoadGraphicsContent(bool loadAllContent)
        {
            if (loadAllContent == true)
            {
            }
        }


        /// <summary>
        /// BeginRun is called once before the game loop begins.  This is where the
        /// managers should be instantiated and initialized along with any level/game
        /// content and other components that are required by the title.   BeginRun is
        /// called after the content and graphics devices are loaded.
        /// </summary>
        protected override void BeginRun()
        {
            base.BeginRun();

            Assert.Fatal(TorqueEngineComponent.Instance != null, "This game requires a Torque Engine Component");

            // Settings and audio load before any GUI is built, because entering the first screen
            // plays or stops menu music and the options screen reads the sound volume.
            GameData.Instance.LoadXMLData();

            GameData.Instance.LoadAudio();


            // Specify a black background to be rendered behind the canvas
            GUIStyle blackStyle = new GUIStyle();
            blackStyle.IsOpaque = true;
            blackStyle.FillColor = Color.Black;
            GUIControl backgroundControl = new GUIControl();
            backgroundControl.Style = blackStyle;
            // The letterbox control fills any area outside the canvas with opaque black.
            GUICanvas.Instance.LetterBoxControl = backgroundControl;

            // This call tells the CanvasSM singleton to build up the specified controls
            CanvasSM.Instance.CreateGUI();

            // This call tells the LevelSM singleton to load up the level data
            LevelSM.Instance.LoadLevels();

            // This runs after the levels are loaded, so the C binding exists from the first frame.
            _BuildSafeZoneGUI();
        }


        private void _BuildSafeZoneGUI()
        {
            // Create the bindings for displaying the Safe Zone lines
            int keyboard = InputManager.Instance.FindDevice("keyboard");

            // C is bound on the global map, so the safe-zone cycle works in menus and in battle
            // alike.
            InputMap.Global.BindAction(keyboard, (int)Keys.C, _DisplaySafeZoneGUI);
        }
        private void _DisplaySafeZoneGUI(float val)
        {
            // The binding fires on both press and release; only a nonzero value (the press)
            // advances the cycle, so one key tap moves exactly one step.
            if (Epsilon.FloatIsNotZero(val))
            {
                // Cycles Disabled, TV, Computer, Overscan, Title and back to Disabled; a value not
                // listed here leaves the setting unchanged.
                switch (GUICanvas.Instance.SafeAreaRendering)
                {
                    case GUICanvas.SafeAreas.Disabled:
                        GUICanvas.Instance.SafeAreaRendering = GUICanvas.SafeAreas.TV;
                        break;

                    case GUICanvas.SafeAreas.TV:
                        GUICanvas.Instance.SafeAreaRendering = GUICanvas.SafeAreas.Computer;
                        break;

                    case GUICanvas.SafeAreas.Computer:
                        GUICanvas.Instance.SafeAreaRendering = GUICanvas.SafeAreas.Overscan;
                        break;

                    case GUICanvas.SafeAreas.Overscan:
                        GUICanvas.Instance.SafeAreaRendering = GUICanvas.SafeAreas.Title;
                        break;

                    case GUICanvas.SafeAreas.Title:
                        GUICanvas.Instance.SafeAreaRendering = GUICanvas.SafeAreas.Disabled;
                        break;

                }
            }
        }



        /// <summary>
        /// UnloadGraphicsContent is called once during shutdown to free up any graphics resources that we've
        /// loaded into memory this lets us unload those resources without unloading the entire game.
        /// This method is also called when the game's graphics device has been lost and needs to
        /// have its resources freed.
        /// </summary>
        /// <param name="unloadAllContent">
        /// Will be true when being called from shutdown, otherwise the device has been lost and only
        /// a portion of the content needs to be freed up.
        /// </param>
        protected override void UnloadGraphicsContent(bool unloadAllContent)
        {
            if (unloadAllContent == true)
            {
            }
        }


        /// <summary>
        /// Update is called once per frame, this is the game loop method for updating managers and making 
        /// internal adjustments to systems in the game.
        /// </summary>
        /// <param name="gameTime">provides snapshot timing values.</param>
		protected override void Update(GameTime gameTime)
        {
            // The canvas machine returns true on a frame where it changed screens; the level
            // update is skipped on that frame so a level that was just started or ended is not
            // also stepped.
            bool wentToGUI = CanvasSM.Instance.Update(gameTime);
            if (wentToGUI == false)
            {
                LevelSM.Instance.Update(gameTime);
            }

            // The base update runs on every frame, whether or not the screen changed.
            base.Update(gameTime);
        }


        /// <summary>
        /// Draw is called once per frame, this is the game loop method for rendering and drawing all
        /// objects (not handled by components.)
        /// </summary>
        /// <param name="gameTime">provides snapshot timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // The engine is told a draw is starting before the level draws, and the base draw runs
            // last so GUI components render over the level.
            TorqueEngineComponent.Instance.OnStartDraw();

            LevelSM.Instance.Draw(gameTime);

            base.Draw(gameTime);
        }
    }
}
