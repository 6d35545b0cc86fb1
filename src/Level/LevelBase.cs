/*
 * Base for game levels that loads its data on construction. On each start it gives the level its
 * own object folder in TorqueObjectDatabase and, if allowed, a pause input map. StartLevel
 * requires that LoadLevelData has marked the level loaded. EndLevel pops the pause map and
 * unregisters the folder, so a later StartLevel builds fresh ones. Subclasses supply per-frame
 * update and draw and may override the pause-menu hooks.
 */
#region Using Statements
using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Serialization;
#endregion

namespace TorqueCombat.Level
{
    internal abstract class LevelBase : IGameLevel
    {
        private TorqueFolder _levelFolder;

        private bool _levelLoaded = false;
        bool _allowPauseScreen = true;
        public bool AllowPauseScreen { get { return _allowPauseScreen; } set { _allowPauseScreen = value; } }


        InputMap _pauseGameInputMap = null;


        /// <summary>
        /// Calls the virtual LoadLevelData, so a subclass override runs before that subclass's own
        /// constructor body has executed.
        /// </summary>
        public LevelBase()
        {
            LoadLevelData();
        }

        // Base class virtual functions
        public virtual void LoadLevelData()
        {
            // Overrides must call this base version, or the assertion in StartLevel fails.
            _levelLoaded = true;
        }

        /// <summary>
        /// This function must be run after the LoadLevelData() call is finished, but before calls to Update()
        /// </summary>
        public virtual void StartLevel()
        {
            Assert.Fatal(_levelLoaded, "LevelBase.StartLevel(): Level not yet loaded");

            // Create a level-specific TorqueFolder:
            if (_levelFolder == null)
            {
                // A folder is created only when none is held, and EndLevel clears it, so each
                // start/end pair gets one new folder. The new folder is registered and made the
                // database's current folder.
                _levelFolder = new TorqueFolder();
                _levelFolder.Name = "TorqueCombat_levelFolder";

                TorqueObjectDatabase.Instance.Register(_levelFolder);
                TorqueObjectDatabase.Instance.CurrentFolder = _levelFolder;
            }


            // The pause map is pushed on every start that allows the pause screen; EndLevel pops
            // whatever map was pushed, even if the flag changed since.
            if (_allowPauseScreen == true)
            {
                int gamepad = InputManager.Instance.FindDevice("gamepad0");
                int keyboard = InputManager.Instance.FindDevice("keyboard");

                _pauseGameInputMap = new InputMap();
                // Gamepad Start and keyboard P both open the pause menu through the same handler.
                _pauseGameInputMap.BindAction(gamepad, (int)Microsoft.Xna.Framework.Input.Buttons.Start, this._ActivatePauseMenu);
                _pauseGameInputMap.BindAction(keyboard, (int)Microsoft.Xna.Framework.Input.Keys.P, this._ActivatePauseMenu);
                InputManager.Instance.PushInputMap(_pauseGameInputMap);
            }
        }

        // Base class virtual functions
        public virtual void EndLevel()
        {
            Assert.Fatal(_levelLoaded, "LevelBase.EndLevel(): Level not yet loaded");

            // The null checks let EndLevel run even when no pause map or folder exists.
            if (_pauseGameInputMap != null)
            {
                InputManager.Instance.PopInputMap(_pauseGameInputMap);
                _pauseGameInputMap = null;
            }

            if ((_levelFolder != null) && (_levelFolder.IsRegistered == true))
            {
                TorqueObjectDatabase.Instance.Unregister(_levelFolder);
                _levelFolder = null;
            }
        }

        public abstract void UpdateLevel(Microsoft.Xna.Framework.GameTime gameTime);
        public abstract void DrawLevel(Microsoft.Xna.Framework.GameTime gameTime);
       
        /// <summary>
        /// Empty hooks for subclasses to react to pause-menu choices.
        /// </summary>
        public virtual void PauseMenuContinue()
        {
        }
        public virtual void PauseMenuMenu()
        {
        }


        private void _ActivatePauseMenu(float val)
        {
            // Only a nonzero input value opens the pause menu; a zero value is ignored.
            if (GarageGames.Torque.MathUtil.Epsilon.FloatIsNotZero(val))
            {
                TorqueCombat.Canvas.PauseMenuGUI.Instance.PushToCanvas();
            }
        }
    }   // class LevelBase
}   // namespace
