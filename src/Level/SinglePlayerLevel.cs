/*
 * Builds, runs and tears down a single-player level on the Torque 2D scene graph. LoadLevelData
 * creates the scene view, its input bindings and the HUD pieces once. StartLevel then places the
 * camera, clones the backdrop and the level's background, starts the player and AI groups, and
 * reads Levels/mapN.txt to place barriers, pickups, enemies and player start points before it
 * starts the music. Each UpdateLevel call resizes the HUD bars, keeps the camera mounted on a
 * player and applies any pending shake; while the state is Playing, it also respawns a lost player
 * and checks for the lose splash or the level-3 win screen. EndLevel undoes what StartLevel built,
 * nextLevel pairs the two to load the next map, and the static Instance lets other code reach the
 * groups and start a shake.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using GarageGames.Torque.Core;
using GarageGames.Torque.GUI;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.RenderManager;
using GarageGames.Torque.SceneGraph;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using GarageGames.Torque.XGraphics;
using GarageGames.Torque.Materials;
using System.IO;
using TorqueCombat;
using TorqueCombat.Canvas;
#endregion

namespace TorqueCombat.Level
{
    /// <summary>
    /// One level object serves every map: nextLevel reuses it by ending and restarting it with a
    /// higher level number, so the fields below are rebuilt by StartLevel rather than by the
    /// constructor.
    /// </summary>
    class SinglePlayerLevel : LevelBase
    {
        // This is a singleton, of sorts.
        protected static SinglePlayerLevel _instance;

        /// <summary>
        /// The full-screen GUI control the level renders through. It is created in LoadLevelData,
        /// named GUIName, and carries the Back and Pause bindings.
        /// </summary>
        GUISceneview _sceneview;
        /// <summary>
        /// The scene graph's camera. StartLevel fetches and places it, _CameraTrack mounts it on a
        /// player, and its position anchors the splash and win overlays.
        /// </summary>
        T2DSceneCamera _sceneCam;

        /// <summary>
        /// The clone for the current level number; it is swapped whenever nextLevel restarts the
        /// level.
        /// </summary>
        T2DSceneObject _background;
        /// <summary>
        /// A large clone of battleground 4, sized 6000 by 2000, that sits behind every level.
        /// </summary>
        T2DSceneObject _backdrop;
        /// <summary>
        /// The lose overlay. It stays null until every player object is gone, which keeps it from
        /// being created twice, and StartLevel sets it back to null.
        /// </summary>
        T2DSceneObject _splash;
        T2DSceneObject _trackplayer;

        /// <summary>
        /// Human players. StartLevel creates two, and the map file only moves objects that already
        /// exist at indices 0 and 1.
        /// </summary>
        PlayerGroup _playerGroup;
        /// <summary>
        /// Enemies. The group starts with none, and _SetupBarriers fills it from the map file.
        /// </summary>
        AIGroup _aiPlayerGroup;

        /// <summary>
        /// Registered once in LoadLevelData and reused for every level. Barriers and pickups from
        /// the map file are placed in it so that _CleanUpBarriers can remove them all together.
        /// </summary>
        TorqueFolder _barrierGroup;

        GUIText _P1HP;
        GUIText _P2HP;

        GameState _gameState;
        WaveBank _waveBank;
        SoundBank _soundBank;
        Cue _menuMusic;
        AudioCategory _defaultAudio;

        protected Vector2[] _aiPlayerStartPositions = new Vector2[6];
        protected float[] _aiPlayerStartRotations = new float[6];

        protected Vector2[] _PowerUpStartPositions = new Vector2[1];
        protected float[] _PowerupStartRotations = new float[1];

        protected int x = 90;
        protected int y = 90;

        // counters
        protected int _levelnumber = 1;
        /// <summary>
        /// The number of UpdateLevel calls left in the current shake. SetCameraShake sets it to 20,
        /// and UpdateLevel counts it down to 0.
        /// </summary>
        protected int _camerashaketime = 0;
        protected bool _camerashake = false;
        protected bool _running = false;
        /// <summary>
        /// The number of UpdateLevel calls to wait before a missing player is recreated. Both
        /// respawn cases in _checkLevel share it, and it goes back to 300 only after a spawn.
        /// </summary>
        protected float _playerCountdownToSpawn = 300.0f;
        protected float _CountdownToSplash = 800.0f;

        // Hud elements
        T2DStaticSprite _life1;
        T2DStaticSprite _life2;
        T2DStaticSprite _energyBar;

        // Projectile templates
        T2DSceneObject _projectileTemplate;
        T2DStaticSprite _healthPack;
        T2DStaticSprite _levelChange;
        T2DStaticSprite _shotgun;
        TorqueFolder _projFolder;

        #region Properties
        /// <summary>
        /// Determines what level to load.
        /// </summary>
        public int LevelNumber
        {
            // The value is read only when StartLevel runs. It picks both the background clone and
            // the map file, so Levels/map<value>.txt must exist for that number.
            get { return _levelnumber; }
            // No range check is made here. nextLevel keeps its own increments at 4 or below.
            set { _levelnumber = value; }
        }

        /// <summary>
        /// The name of the SinglePlayerLevel object
        /// </summary>
        public static string GUIName
        {
            // Also used as the scene view's Name in LoadLevelData.
            get { return "SinglePlayerSceneViewGUI"; }
        }

        /// <summary>
        /// The singleton instance of SinglePlayerLevel
        /// </summary>
        public static SinglePlayerLevel Instance
        {
            // Holds the most recently constructed level, or null before any is constructed.
            get { return _instance; }
        }
        #endregion

        #region Public
        public SinglePlayerLevel()
        {
            // Each new instance replaces the static reference, so Instance always points at the
            // last level created.
            _instance = this;
        }

        /// <summary>
        /// Starts a shake of 20 updates. Calling it again mid-shake restarts the count at 20 rather
        /// than adding to it.
        /// </summary>
        public void SetCameraShake(bool shake)
        {
            _camerashake = shake;
            _camerashaketime = 20;
        }

        public PlayerGroup getPlayerGroup()
        {
            return _playerGroup;
        }

        public AIGroup getAIPlayerGroup()
        {
            return _aiPlayerGroup;
        }
        #endregion

        #region LevelBase overloads

        /// <summary>
        /// Pre-loads data used by this level.
        /// </summary>
        public override void LoadLevelData()
        {
            // The device indices are looked up by name so that Back on the first gamepad and Pause
            // on the keyboard can both be bound to the same callback.
            int gamepad = InputManager.Instance.FindDevice("gamepad0");
            int keyboard = InputManager.Instance.FindDevice("keyboard");

            GUIStyle GUIStyle = new GUIStyle();
            GUIStyle.PreserveAspectRatio = true;
            GUIStyle.Anchor = AnchorFlags.All;

            // The scene view is 1600 by 1200 and anchored on all sides with its aspect ratio kept,
            // so it scales with the window without stretching.
            _sceneview = new GUISceneview();
            _sceneview.Name = GUIName;
            _sceneview.Style = GUIStyle;
            _sceneview.Size = new SizeF(1600f, 1200f);
            _sceneview.Camera = _sceneCam;
            _sceneview.FocusOnWake = true;
            // Both bindings lead to _BackToMenu, which switches to the menu canvas only for a
            // nonzero input value.
            _sceneview.InputMap.BindAction(gamepad,
                (int)GamePadActions.Back, _BackToMenu);
            _sceneview.InputMap.BindAction(keyboard,
                (int)KeyboardActions.Pause, _BackToMenu);
            // The folder is registered here, before any level starts, so _SetupBarriers can place
            // objects in it on the first StartLevel.
            _barrierGroup = new TorqueFolder();
            TorqueObjectDatabase.Instance.Register(_barrierGroup);

            GUITextStyle SmallCenterJustifiedTextStyle = new GUITextStyle();
            SmallCenterJustifiedTextStyle.SizeToText = true;
            SmallCenterJustifiedTextStyle.FontType = "arial14";

            // The two labels are parented to the scene view through Folder. They sit at fixed GUI
            // offsets near the top, while the bars themselves are scene sprites that hudUpdate
            // moves each frame.
            _P1HP = new GUIText();
            _P1HP.Style = SmallCenterJustifiedTextStyle;
            _P1HP.Text = "Player 1 Health" ;
            _P1HP.Position = new Vector2(0f, 20f);
            _P1HP.Visible = true;
            _P1HP.Folder = _sceneview;

            _P2HP = new GUIText();
            _P2HP.Style = SmallCenterJustifiedTextStyle;
            _P2HP.Text = "Player 2 Health" ;
            _P2HP.Position = new Vector2(850f, 20f);
            _P2HP.Visible = true;
            _P2HP.Folder = _sceneview;

            // Load the health bar sprites
            _life1 = (T2DStaticSprite)GameData.Instance.GetHealthTemplate().Clone();
            // All three bars clone the health template with collisions off, so they never take
            // part in gameplay hits. hudUpdate later changes their width to show each value.
            _life1.Size = new Vector2(100f, 50f);
            _life1.CollisionsEnabled = false;
            TorqueObjectDatabase.Instance.Register(_life1);
            _life2 = (T2DStaticSprite)GameData.Instance.GetHealthTemplate().Clone();
            _life2.Size = new Vector2(100f, 50f);
            _life2.CollisionsEnabled = false;
            TorqueObjectDatabase.Instance.Register(_life2);
            _energyBar = (T2DStaticSprite)GameData.Instance.GetHealthTemplate().Clone();
            _energyBar.Size = new Vector2(100f, 50f);
            _energyBar.CollisionsEnabled = false;
            TorqueObjectDatabase.Instance.Register(_energyBar);

            // The base call comes last, after this level's GUI and HUD objects exist.
            base.LoadLevelData();
        }

        /// <summary>
        /// Starts existance of this level.
        /// </summary>
        public override void StartLevel()
        {
            // The return guard on the next line keeps a second call from building a second set of
            // groups and barriers if the assertion does not stop execution.
            Assert.Fatal(_running == false, "SinglePlayerLevel.StartLevel() has already been called");
            if (_running == true) return;

            // initialize camera and set background to null
            _sceneCam = T2DSceneGraph.Instance.Camera as T2DSceneCamera;
            // The view is centred on the origin with a 1280 by 960 extent until _CameraTrack
            // mounts the camera on a player.
            _sceneCam.CenterPosition = new Vector2(0.0f, 0.0f);
            _sceneCam.Extent = new Vector2(1280f, 960f);
            _splash = null;

            // load backdrop
            _backdrop = (T2DSceneObject)GameData.Instance.GetBattleground(4).Clone();
            // Battleground 4 serves as the shared backdrop. It is separate from the per-level
            // background, which is chosen by _levelnumber.
            _backdrop.Size = new Vector2(6000f, 2000f);
            TorqueObjectDatabase.Instance.Register(_backdrop);

            // load the background based on the level number
            _background = (T2DSceneObject)GameData.Instance.GetBattleground(_levelnumber).Clone();
            TorqueObjectDatabase.Instance.Register(_background);

            // create the player object group and load all player objects
            _playerGroup = new PlayerGroup();
            TorqueObjectDatabase.Instance.Register(_playerGroup);
            // Two players are created here, before _SetupBarriers runs, because the Player1 and
            // Player2 map lines only reposition group objects 0 and 1 that already exist.
            _playerGroup.Startup(2, MyGame.TankTypes.Light, false);

            // create the AI of the player group and load all ai objects
            _aiPlayerGroup = new AIGroup();
            TorqueObjectDatabase.Instance.Register(_aiPlayerGroup);
            // With a count of 0, no enemies exist until the map file's enemy lines call
            // ExplicitCreate.
            _aiPlayerGroup.Startup(0, MyGame.TankTypes.Light, false);

            // set up boundaries for the level and the players
            _SetupBarriers();
            _ResetPlayers();

            // Setup complete
            _running = true;
            _gameState = GameState.Playing;
            // The wave and sound banks are loaded only on the first start and are kept across
            // EndLevel and nextLevel restarts.
            if (this._soundBank == null)
            {
                this._waveBank = new WaveBank(MyGame.Instance.Engine.SFXDevice, "data\\sounds\\TorqueCombat.xwb");
                this._soundBank = new SoundBank(MyGame.Instance.Engine.SFXDevice, "data\\sounds\\TorqueCombat.xsb");
            }
            this._defaultAudio = MyGame.Instance.Engine.SFXDevice.GetCategory("Default");

            // play background music
            if (this._menuMusic == null || !this._menuMusic.IsPlaying)
            {
                this._menuMusic = this._soundBank.GetCue("music1");
                this._menuMusic.Play();
            }

            base.StartLevel();
        }

        /// <summary>
        /// End existence of this level.
        /// </summary>
        public override void EndLevel()
        {
            // The guard after the assertion makes a call before StartLevel do nothing instead of
            // failing on null groups.
            Assert.Fatal(_running == true, "SinglePlayerLevel.StartLevel() has not been called prior to shutdown");
            if (_running == false) return;
            // The groups are shut down before being unregistered. The HUD sprites and any win or
            // lose overlays are not unregistered here.
            _playerGroup.Shutdown();
            TorqueObjectDatabase.Instance.Unregister(_playerGroup);
            _playerGroup = null;
            _aiPlayerGroup.Shutdown();
            TorqueObjectDatabase.Instance.Unregister(_aiPlayerGroup);
            _aiPlayerGroup = null;
            _CleanUpBarriers();
            // The music is stopped with AsAuthored, so it ends as set in the sound project. The
            // cue is then dropped so the next StartLevel plays a new one.
            _menuMusic.Stop(AudioStopOptions.AsAuthored);
            _menuMusic = null;
            TorqueObjectDatabase.Instance.Unregister(_background);
            _background = null;
            TorqueObjectDatabase.Instance.Unregister(_backdrop);
            _backdrop = null;
            // _running is cleared before the base call, so a following StartLevel passes its
            // assertion.
            _running = false;
            _gameState = GameState.Done;

            base.EndLevel();
        }

        /// <summary>
        /// Moves through levels 1 to 4. Example: from level 2 it sets 3, tears down and rebuilds,
        /// which loads map3 and background 3. At level 4 the call does nothing.
        /// </summary>
        public void nextLevel()
        {
            if (_levelnumber < 4)
            {
                _levelnumber++;
                // The order matters: EndLevel needs _running true and StartLevel needs it false,
                // so ending first satisfies both assertions.
                this.EndLevel();
                this.StartLevel();
            }
        }

        public override void UpdateLevel(GameTime gameTime)
        {
            // The guard on the next line turns an update before StartLevel into a no-op.
            Assert.Fatal(_running, "SinglePlayerLevel.UpdateLevel() has been called prior to StartLevel()");
            if (_running == false) return;

            // update the hud
            hudUpdate();

            // track the camera
            _CameraTrack();

            // The mounted camera follows the player's position but not its rotation.
            _sceneCam.TrackMountRotation = false;

            // camera shake
            if (_camerashaketime > 0)
            {
                _CameraShake();
                _camerashaketime--;
            }

            // stop there if the game state is not Playing
            if (_gameState != GameState.Playing)
                return;

            // check if level is won and win or lose
            _checkLevel();
        }

        public override void DrawLevel(GameTime gameTime)
        {

        }

        /// <summary>
        /// The base handling runs first, and then the canvas state machine is told to go to the
        /// menu.
        /// </summary>
        public override void PauseMenuMenu()
        {
            base.PauseMenuMenu();
            CanvasSM.Instance.NextCanvasState =
                CanvasSM.CanvasStates.Menu;
        }

        /// <summary>
        /// Callback to exit the main menu.
        /// </summary>
        /// <param name="val"></param>
        void _BackToMenu(float val)
        {
            // Input callbacks receive the input value. A zero value, such as a button release, is
            // ignored, so the menu is requested only on a nonzero value.
            if (Epsilon.FloatIsNotZero(val))
            {
                CanvasSM.Instance.NextCanvasState = 
                    CanvasSM.CanvasStates.Menu;
            }
        }
        #endregion

        /// <summary>
        /// StartLevel sets Playing, a level-3 win sets EndGame, and EndLevel sets Done.
        /// </summary>
        public enum GameState
        {
            Startup,
            Playing,
            EndGame,
            Done,
        };

        /// <summary>
        /// Reset the players
        /// </summary>
        void _ResetPlayers()
        {
            // Input is turned on for each existing player object. Null slots are skipped.
            for (int i = 0; i < _playerGroup.GetNumObjects(); i++)
            {
                T2DSceneObject playerObject = (T2DSceneObject)_playerGroup.GetObject(i);
                if (playerObject != null)
                {
                    _playerGroup.SetPlayerActiveInput(i, true);
                }
            }

            // Scores are cleared for both groups on every start, so advancing with nextLevel also
            // starts from zero.
            _playerGroup.ResetPlayersScores();
            _aiPlayerGroup.ResetPlayersScores();

            for (int i = 0; i < _aiPlayerGroup.GetNumObjects(); i++)
            {
                T2DSceneObject playerObject = (T2DSceneObject)_aiPlayerGroup.GetObject(i);

            }
        }

        /// <summary>
        /// main game loop logic
        /// </summary>
        void _checkLevel()
        {
            // respawn player 1 or 2
            if (_playerGroup.FindObject("Player1", false) == null && _playerGroup.FindObject("Player2", false) != null)
            {
                if (_playerCountdownToSpawn > 0.0f)
                {
                    _playerCountdownToSpawn--;
                }
                if (_playerCountdownToSpawn <= 0.0f)
                {
                    T2DSceneObject tanky = (T2DSceneObject)_playerGroup.FindObject("Player2", false);
                    Vector2 tankypos = tanky.Position;
                    // The first argument selects slot 0, the surviving tank's index comes from
                    // GetPlayerIndex, and its position is rounded to whole numbers for the new
                    // player. Input is then enabled for all players and the counter is reset.
                    Instance._playerGroup.ExplicitCreate(0, _playerGroup.GetPlayerIndex(tanky), MyGame.TankTypes.Light, false, Convert.ToInt32(tankypos.X) + 10, Convert.ToInt32(tankypos.Y));
                    _playerGroup.SetAllPlayerInput(true);

                    _playerCountdownToSpawn = 300.0f;
                }
            }

            // This mirrors the case above for Player2 missing while Player1 is alive, and
            // recreates slot 1 beside Player1. If both players are gone, neither case applies and
            // the splash below handles it.
            if (_playerGroup.FindObject("Player2", false) == null && _playerGroup.FindObject("Player1", false) != null)
            {
                if (_playerCountdownToSpawn > 0.0f)
                {
                    _playerCountdownToSpawn--;
                }
                if (_playerCountdownToSpawn <= 0.0f)
                {
                    T2DSceneObject tanky = (T2DSceneObject)_playerGroup.FindObject("Player1", false);
                    Vector2 tankypos = tanky.Position;
                    Instance._playerGroup.ExplicitCreate(1, _playerGroup.GetPlayerIndex (tanky), MyGame.TankTypes.Light, false, Convert.ToInt32(tankypos.X) + 10, Convert.ToInt32(tankypos.Y));
                    _playerGroup.SetAllPlayerInput(true);

                    _playerCountdownToSpawn = 300.0f;
                }
            }

            // With no player objects left, the lose splash is shown once. It is placed at the
            // camera's current position on layer 2, sized 800 by 600.
            if (_playerGroup.GetNumObjects() <= 0)
            {
                GUITextStyle SmallCenterJustifiedTextStyle = new GUITextStyle();
                SmallCenterJustifiedTextStyle.SizeToText = true;
                SmallCenterJustifiedTextStyle.FontType = "arial22";
                if (_splash == null)
                {
                    _splash = (T2DSceneObject)GameData.Instance.GetBattleground(5).Clone();
                    _splash.Size = new Vector2(800f, 600f);
                    _splash.Layer = 2;
                    _splash.Position = _sceneCam.Position;
                    TorqueObjectDatabase.Instance.Register(_splash);
                }
            }

            // Win screen shows only on level 3 once the "Chromoth" enemy is gone. The level then
            // ends its game, so these checks stop and the overlay is registered once.
            if (_aiPlayerGroup.FindObject("Chromoth", false) == null)
            {
                if (_levelnumber == 3)
                {
                    T2DSceneObject won = new T2DSceneObject();
                    won = (T2DSceneObject)GameData.Instance.GetBattleground(6).Clone();
                    won.Size = new Vector2(1024f, 768f);
                    won.Layer = 2;
                    won.Position = _sceneCam.Position;
                    TorqueObjectDatabase.Instance.Register(won);
                    _gameState = GameState.EndGame;
                }
            }
        }

        /// <summary>
        /// This method sets up barriers that indicate where players are moving and what is the level boundaries
        /// </summary>
        void _SetupBarriers()
        {
            // Reads the level's map file one line at a time. Each line holds comma-separated
            // fields: a tag, then an x and a y. TransBoundary lines also carry a width and a
            // height.
            T2DStaticSprite barrier = new T2DStaticSprite();
            T2DStaticSprite transparentbarrier = new T2DStaticSprite();

            // Example: level 2 reads Levels/map2.txt. File.OpenText throws if that file is
            // missing.
            string level = "Levels/map" + Convert.ToString(_levelnumber) + ".txt";
            StreamReader reader = File.OpenText(level);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Every tag is tested with its own if, so an unknown tag or an empty line matches
                // nothing and is skipped. A matching line with too few fields throws from
                // GetValue, and a field that is not a number throws from Convert.ToInt32.
                string[] readin = line.Split(',');
                
                // Tag what kind of barrier, position, add in to list
                if ((string)readin.GetValue(0) == "LHorizontalB")
                {
                    barrier = (T2DStaticSprite)GameData.Instance.GetBarrierHorizontalTemplate(true).Clone();
                    // Every map coordinate is shifted by (-2048, -584) into scene space. For
                    // example, "LHorizontalB,100,200" places the barrier at (-1948, -384).
                    barrier.Position =
                    new Vector2(Convert.ToInt32(readin.GetValue(1)) - 2048,
                                Convert.ToInt32(readin.GetValue(2)) - 584);
                    TorqueObjectDatabase.Instance.Register(barrier);
                    barrier.Folder = _barrierGroup;
                }
                if ((string)readin.GetValue(0) == "TransBoundary")
                {
                    // An invisible barrier takes its size from fields 3 and 4. For example,
                    // "TransBoundary,0,0,400,20" gives a 400 by 20 box at (-2048, -584).
                    transparentbarrier = (T2DStaticSprite)GameData.Instance.GetBarrierHorizontalTemplate(false).Clone();
                    transparentbarrier.Size = new Vector2(Convert.ToInt32(readin.GetValue(3)),
                                                          Convert.ToInt32(readin.GetValue(4)));
                    transparentbarrier.Visible = false;
                    transparentbarrier.Position =
                    new Vector2(Convert.ToInt32(readin.GetValue(1)) - 2048,
                                Convert.ToInt32(readin.GetValue(2)) - 584);
                    TorqueObjectDatabase.Instance.Register(transparentbarrier);
                    transparentbarrier.Folder = _barrierGroup;
                }
                if ((string)readin.GetValue(0) == "LVerticalB")
                {
                    barrier = (T2DStaticSprite)GameData.Instance.GetBarrierVerticalTemplate(true).Clone();
                    barrier.Position =
                    new Vector2(Convert.ToInt32(readin.GetValue(1)) - 2048,
                                Convert.ToInt32(readin.GetValue(2)) - 584);
                    TorqueObjectDatabase.Instance.Register(barrier);
                    barrier.Folder = _barrierGroup;
                }
                if ((string)readin.GetValue(0) == "SHorizontalB")
                {
                    barrier = (T2DStaticSprite)GameData.Instance.GetBarrierSmallHorizontalTemplate().Clone();
                    barrier.Position =
                    new Vector2(Convert.ToInt32(readin.GetValue(1)) - 2048,
                                Convert.ToInt32(readin.GetValue(2)) - 584);
                    TorqueObjectDatabase.Instance.Register(barrier);
                    barrier.Folder = _barrierGroup;
                }
                if ((string)readin.GetValue(0) == "SVerticalB")
                {
                    barrier = (T2DStaticSprite)GameData.Instance.GetBarrierSmallVerticalTemplate().Clone();
                    barrier.Position =
                    new Vector2(Convert.ToInt32(readin.GetValue(1)) - 2048,
                                Convert.ToInt32(readin.GetValue(2)) - 584);
                    TorqueObjectDatabase.Instance.Register(barrier);
                    barrier.Folder = _barrierGroup;
                }
                if ((string)readin.GetValue(0) == "BBRight")
                {
                    barrier = (T2DStaticSprite)GameData.Instance.GetBarrierOOBRightTemplate().Clone();
                    barrier.Position =
                    new Vector2(Convert.ToInt32(readin.GetValue(1)) - 2048,
                                Convert.ToInt32(readin.GetValue(2)) - 584);
                    TorqueObjectDatabase.Instance.Register(barrier);
                    barrier.Folder = _barrierGroup;
                }
                if ((string)readin.GetValue(0) == "BBLeft")
                {
                    barrier = (T2DStaticSprite)GameData.Instance.GetBarrierOOBLeftTemplate().Clone();
                    barrier.Position =
                    new Vector2(Convert.ToInt32(readin.GetValue(1)) - 2048,
                                Convert.ToInt32(readin.GetValue(2)) - 584);
                    TorqueObjectDatabase.Instance.Register(barrier);
                    barrier.Folder = _barrierGroup;
                }
                if ((string)readin.GetValue(0) == "BBTop")
                {
                    barrier = (T2DStaticSprite)GameData.Instance.GetBarrierOOBTopTemplate().Clone();
                    barrier.Position =
                    new Vector2(Convert.ToInt32(readin.GetValue(1)) - 2048,
                                Convert.ToInt32(readin.GetValue(2)) - 584);
                    TorqueObjectDatabase.Instance.Register(barrier);
                    barrier.Folder = _barrierGroup;
                }
                if ((string)readin.GetValue(0) == "BBBottom")
                {
                    barrier = (T2DStaticSprite)GameData.Instance.GetBarrierOOBBottomTemplate().Clone();
                    barrier.Position =
                    new Vector2(Convert.ToInt32(readin.GetValue(1)) - 2048,
                                Convert.ToInt32(readin.GetValue(2)) - 584);
                    TorqueObjectDatabase.Instance.Register(barrier);
                    barrier.Folder = _barrierGroup;
                }
                if ((string)readin.GetValue(0) == "HealthPack")
                {
                    // Each HealthPack line creates and registers a pickup named "HealthPack"
                    // inside the barrier folder, so _CleanUpBarriers removes it too. The field
                    // keeps only the last one read.
                    _healthPack = (T2DStaticSprite)GameData.Instance.GetHealthPackTemplate().Clone();
                    _healthPack.Size = new Vector2(50f, 50f);
                    _healthPack.Name = "HealthPack";
                    _healthPack.Position =
                    new Vector2(Convert.ToInt32(readin.GetValue(1)) - 2048,
                                Convert.ToInt32(readin.GetValue(2)) - 584);
                    _healthPack.Folder = _barrierGroup;
                    TorqueObjectDatabase.Instance.Register(_healthPack);
                }
                if ((string)readin.GetValue(0) == "LevelEnder")
                {
                    // The level-change trigger reuses the health pack template, enlarged to 200 by
                    // 200 and hidden, and is told apart by the name "LevelChange".
                    _levelChange = (T2DStaticSprite)GameData.Instance.GetHealthPackTemplate().Clone();
                    _levelChange.Size = new Vector2(200f, 200f);
                    _levelChange.Visible = false;
                    _levelChange.Name = "LevelChange";
                    _levelChange.Position =
                    new Vector2(Convert.ToInt32(readin.GetValue(1)) - 2048,
                                Convert.ToInt32(readin.GetValue(2)) - 584);
                    _levelChange.Folder = _barrierGroup;
                    TorqueObjectDatabase.Instance.Register(_levelChange);
                }
                if ((string)readin.GetValue(0) == "Shotgun")
                {
                    // Shotgun pickups follow the same pattern with the gun-upgrade template at 100
                    // by 100. The field again keeps only the last one.
                    _shotgun = (T2DStaticSprite)GameData.Instance.GetGunUpgradeTemplate().Clone();
                    _shotgun.Size = new Vector2(100f, 100f);
                    _shotgun.Name = "Shotgun";
                    _shotgun.Position =
                    new Vector2(Convert.ToInt32(readin.GetValue(1)) - 2048,
                                Convert.ToInt32(readin.GetValue(2)) - 584);
                    _shotgun.Folder = _barrierGroup;
                    TorqueObjectDatabase.Instance.Register(_shotgun);
                }

                // AI - Set enemies
                if ((string)readin.GetValue(0) == "Chromoth")
                {
                    // Enemy tags map to the ExplicitCreate kind numbers 0 to 5, each called with
                    // -1 as the second argument and the shifted map position. Chromoth uses kind
                    // 5, and _checkLevel watches for it on level 3.
                    _aiPlayerGroup.ExplicitCreate(5, -1, MyGame.TankTypes.Light, false, Convert.ToInt32(readin.GetValue(1)) - 2048, Convert.ToInt32(readin.GetValue(2)) - 584);
                }
                if ((string)readin.GetValue(0) == "Spider0")
                {
                    _aiPlayerGroup.ExplicitCreate(0, -1, MyGame.TankTypes.Light, false, Convert.ToInt32(readin.GetValue(1)) - 2048, Convert.ToInt32(readin.GetValue(2)) - 584); 
                }
                if ((string)readin.GetValue(0) == "ShootingOcto1")
                {
                    _aiPlayerGroup.ExplicitCreate(1, -1, MyGame.TankTypes.Light, false, Convert.ToInt32(readin.GetValue(1)) - 2048, Convert.ToInt32(readin.GetValue(2)) - 584); 
                }
                if ((string)readin.GetValue(0) == "Tank2")
                {
                    _aiPlayerGroup.ExplicitCreate(2, -1, MyGame.TankTypes.Light, false, Convert.ToInt32(readin.GetValue(1)) - 2048, Convert.ToInt32(readin.GetValue(2)) - 584); 
                }
                if ((string)readin.GetValue(0) == "Spider3")
                {
                    _aiPlayerGroup.ExplicitCreate(3, -1, MyGame.TankTypes.Light, false, Convert.ToInt32(readin.GetValue(1)) - 2048, Convert.ToInt32(readin.GetValue(2)) - 584); 
                }
                if ((string)readin.GetValue(0) == "MeleeOcto4")
                {
                    _aiPlayerGroup.ExplicitCreate(4, -1, MyGame.TankTypes.Light, false, Convert.ToInt32(readin.GetValue(1)) - 2048, Convert.ToInt32(readin.GetValue(2)) - 584); 
                }

                // Player positioning and Enemy positioning
                if ((string)readin.GetValue(0) == "Player1")
                {
                    // Player lines move an existing player to the shifted position and face it at
                    // rotation 0. If the map has no such line, the player keeps the position it
                    // was given at startup.
                    T2DSceneObject player1 = (T2DSceneObject)_playerGroup.GetObject(0);
                    if (player1 != null)
                    {
                        player1.Position = new Vector2(Convert.ToInt32(readin.GetValue(1)) - 2048,
                            Convert.ToInt32(readin.GetValue(2)) - 584);
                        player1.Rotation = 0.0f;
                    }
                }
                if ((string)readin.GetValue(0) == "Player2")
                {
                    T2DSceneObject player2 = (T2DSceneObject)_playerGroup.GetObject(1);
                    if (player2 != null)
                    {
                        player2.Position = new Vector2(Convert.ToInt32(readin.GetValue(1)) - 2048,
                            Convert.ToInt32(readin.GetValue(2)) - 584);
                        player2.Rotation = 0.0f;
                    }
                }
            }

            // The reader is closed only after the whole file has been read. An exception thrown
            // while parsing leaves this line unreached.
            reader.Close();
        }

        /// <summary>
        /// This method cleans up all boundaries of the level
        /// </summary>
        void _CleanUpBarriers()
        {
            // Always removes the first object in the folder and loops until the count is zero, so
            // the loop ends only if unregistering an object also takes it out of _barrierGroup.
            while (_barrierGroup.GetNumObjects() > 0)
            {
                TorqueObjectDatabase.Instance.Unregister(_barrierGroup.GetObject(0));
            }
        }

        /// <summary>
        /// This method controls the camera shake for hit or getting a powerup
        /// </summary>
        void _CameraShake()
        {
            // A new Random is created on each call, and each Next(10) gives an offset from 0 to 9.
            Random randNum = new Random();
            T2DSceneCamera cam = T2DSceneGraph.Instance.Camera as T2DSceneCamera;

            // The step depends on the count. Even counts push the camera by 0 to 9 on each axis,
            // multiples of 3 pull it back by 0 to 9, and multiples of 6 do both. From 20 down to
            // 1, steps 18, 12 and 6 push and pull, while steps such as 19 or 7 leave the camera
            // still.
            if ((_camerashaketime % 2) == 0)
            {
                cam.Position = new Vector2(cam.Position.X + randNum.Next(10), 
                                            cam.Position.Y + randNum.Next(10));
            }

            if ((_camerashaketime % 3) == 0) // shift back
            {
                cam.Position = new Vector2(cam.Position.X - randNum.Next(10), 
                                            cam.Position.Y - randNum.Next(10));
            }
            if (_camerashaketime < 1) // end the shake
            {
                _camerashake = false;
            }
        }

        /// <summary>
        /// This method controls the camera object being tracked
        /// </summary>
        void _CameraTrack()
        {
            // Nothing happens while the camera is already mounted. A mount made here stays in
            // place until something dismounts it.
            if (_sceneCam.IsMounted == false)
            {
                T2DSceneCamera cam = T2DSceneGraph.Instance.Camera as T2DSceneCamera;
                if (Instance.getPlayerGroup().FindObject("Player1", false) != null)
                {
                    // When Player1 exists, the camera mounts on group object 0 at its "barreltip"
                    // link point, without tracking its rotation.
                    T2DSceneObject player = (T2DSceneObject)_playerGroup.GetObject(0);
                    _sceneCam.Mount(player, "barreltip", false);
                }
                else if (Instance.getPlayerGroup().FindObject("Player1", false) == null && Instance.getPlayerGroup().FindObject("Player2", false) != null)
                {
                    // When only Player2 remains, the camera is dismounted and then mounted on
                    // whatever the group holds at index 0.
                    _sceneCam.Dismount();
                    T2DSceneObject player = (T2DSceneObject)_playerGroup.GetObject(0);
                    _sceneCam.Mount(player, "barreltip", false);
                }
            }
        }

        void hudUpdate()
        {
            // The bars are placed relative to the camera's SceneMax corner, so they move with the
            // view. Bar 1 sits 1200 units left of the right edge, and bar 2 and the energy bar sit
            // 50 units left of it, 900 and 850 units below the top.
            T2DSceneCamera cam = T2DSceneGraph.Instance.Camera as T2DSceneCamera;
            float maxX = cam.SceneMax.X;
            float maxY = cam.SceneMax.Y;

            // Update the location
            _life1.Position = new Vector2(maxX - 1200f, maxY - 900f);
            _life2.Position = new Vector2(maxX - 50f, maxY - 900f);
            _energyBar.Position = new Vector2(maxX - 50f, maxY - 850f);

            // Update the health values
            if (Instance.getPlayerGroup().FindObject("Player1", false) != null)
            {
                // The bar width is 10 times (health - 1). For example, a health of 11 gives a
                // 100-unit bar, and a health of 1 gives 0. A missing Player1 hides the bar by
                // setting its size to zero.
                _life1.Size = new Vector2(10 * (_playerGroup.FindObject("Player1", false).Components.FindComponent<PlayerCollisionComponent>().Player1Health - 1), 50f);
            }
            else
            {
                _life1.Size = new Vector2(0f, 0f);
            }

            // Bar 2 shows Player2's health whether or not Player1 is alive. When Player2 is
            // missing, the final else below sets both this bar and the energy bar to zero size.
            if (Instance.getPlayerGroup().FindObject("Player1", false) != null && Instance.getPlayerGroup().FindObject("Player2", false) != null)
            {
                _life2.Size = new Vector2(10 * (_playerGroup.FindObject("Player2", false).Components.FindComponent<PlayerCollisionComponent>().Player2Health - 1), 50f);
            }
            else
            {
                if (Instance.getPlayerGroup().FindObject("Player1", false) == null && Instance.getPlayerGroup().FindObject("Player2", false) != null)
                {
                    _life2.Size = new Vector2(10 * (_playerGroup.FindObject("Player2", false).Components.FindComponent<PlayerCollisionComponent>().Player2Health - 1), 50f);
                }
            }

            if (Instance.getPlayerGroup().FindObject("Player1", false) != null && Instance.getPlayerGroup().FindObject("Player2", false) != null)
            {
                // The energy bar is 10 times (energy - 1) wide. Each update lowers SinceHit by
                // 0.1; once it is at or below zero and energy is under 10, energy rises by 0.1 per
                // update. For example, energy 5 reaches 10 after about 50 updates.
                _energyBar.Size = new Vector2(10f * (_playerGroup.FindObject("Player2", false).Components.FindComponent<PlayerCollisionComponent>().PlayerEnergy - 1f), 50f);
                _playerGroup.FindObject("Player2", false).Components.FindComponent<PlayerCollisionComponent>().SinceHit -= 0.1f;
                // With both players present, the energy cap check reads the energy of group object
                // 1.
                if (_playerGroup.FindObject("Player2", false).Components.FindComponent<PlayerCollisionComponent>().SinceHit <= 0 && _playerGroup.GetObject(1).Components.FindComponent<PlayerCollisionComponent>().PlayerEnergy < 10)
                    _playerGroup.FindObject("Player2", false).Components.FindComponent<PlayerCollisionComponent>().PlayerEnergy += 0.1f;
            }
            else
            {
                if (Instance.getPlayerGroup().FindObject("Player1", false) == null && Instance.getPlayerGroup().FindObject("Player2", false) != null)
                {
                    _energyBar.Size = new Vector2(10f * (_playerGroup.FindObject("Player2", false).Components.FindComponent<PlayerCollisionComponent>().PlayerEnergy - 1f), 50f);
                    _playerGroup.FindObject("Player2", false).Components.FindComponent<PlayerCollisionComponent>().SinceHit -= 0.1f;
                    // With only Player2 present, the energy cap check reads the energy of group
                    // object 0.
                    if (_playerGroup.FindObject("Player2", false).Components.FindComponent<PlayerCollisionComponent>().SinceHit <= 0 && _playerGroup.GetObject(0).Components.FindComponent<PlayerCollisionComponent>().PlayerEnergy < 10)
                        _playerGroup.FindObject("Player2", false).Components.FindComponent<PlayerCollisionComponent>().PlayerEnergy += 0.1f;
                }
                else
                {
                    // With no Player2, the energy bar and bar 2 are set to zero size so that
                    // neither shows.
                    _energyBar.Size = new Vector2(0f, 0f);
                    _life2.Size = new Vector2(0f, 0f);
                }
            }
        }
    }
}
