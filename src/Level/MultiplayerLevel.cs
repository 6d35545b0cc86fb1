/*
 * Runs one timed multiplayer match loop. LoadLevelData must come first: it builds the scene view,
 * the centred match timer, the player start poses and the barrier folder, which StartLevel and
 * _StartMatch rely on. StartLevel sets the camera, clones the background, lays out barriers,
 * starts the player group and begins a match. UpdateLevel then counts the clock down while the
 * game is playing and unpaused. At zero, _EndMatch freezes input, reads each player's hits and
 * shots, sorts the ranks and shows the end-match panel. It also pushes an input map whose confirm
 * button calls StartOverAction, which clears those assets and restarts the match. EndLevel tears
 * everything down in reverse.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using GarageGames.Torque.GUI;
using GarageGames.Torque.Serialization;
using GarageGames.Torque.MathUtil;
using TorqueCombat.GUI;
using TorqueCombat.Canvas;

namespace TorqueCombat.Level
{
    internal class MultiplayerLevel : LevelBase
    {
        #region members
        /// <summary>
        /// _StartMatch sets Playing, _EndMatch sets EndGame and EndLevel sets Done; only Playing
        /// lets UpdateLevel advance the clock.
        /// </summary>
        public enum GameState
        {
            Startup,
            Playing,
            EndGame,
            Done
        }
        

        /// <summary>
        /// Each construction overwrites this, so Instance returns the most recently built level.
        /// </summary>
        private static MultiplayerLevel _instance = null;

        // Always 4:3 aspect ratio
        private float _camWidth = 1024;
        /// <summary>
        /// These numbers are used both for the camera extent and for the out-of-bounds barrier ring
        /// in _SetupBarriers.
        /// </summary>
        private float _camHeight = 768;

        // Scene
        GUISceneview _sceneview = null;
        private GUIText _matchTime = null;
        GUIBitmapBorder _matchTimeBorder = null;
        T2DSceneCamera _sceneCam;
        T2DSceneObject _background = null;
        PlayerGroup _playerGroup = null;
        TorqueFolder _barrierGroup = null;
        /// <summary>
        /// Both start arrays are indexed by the player object's index in _playerGroup, as used in
        /// _ResetPlayers.
        /// </summary>
        Vector2[] _playerStartPositions = new Vector2[4];
        float[] _playerStartRotations = new float[4];
        T2DSceneObject _winnerText = null;
        T2DSceneObject _pressToContinue = null;
        /// <summary>
        /// Non-null only between _EndMatch pushing it and _ClearEndGameAssets popping it.
        /// </summary>
        InputMap _endGameInputMap = null;
        MultiplayerEndMatchGUI _endMatchGUI = null;

        // Game context
        TimeSpan _currentGameTime;
        TimeSpan _matchLength = new TimeSpan(0, 1, 0); //< Match length, set default, but we set actual length when level starts.
        /// <summary>
        /// _StartMatch fills this in player order, but _EndMatch sorts it in place, so afterwards
        /// the index is the rank and PlayerNum holds the player identity.
        /// </summary>
        PlayerScore[] _playerScores = new PlayerScore[4];
        GameState _gameState;
        /// <summary>
        /// Guards the StartLevel / UpdateLevel / EndLevel pairing so each runs only in the matching
        /// state.
        /// </summary>
        bool _running = false;
        #endregion
        #region properties
        public static string GUIName
        {
            get { return "MultiplayerSceneViewGUI"; }
        }
        public static MultiplayerLevel Instance
        {
            get { return _instance; }
        }
        #endregion
        public MultiplayerLevel()
        {
            _instance = this;
        }
        /// <summary>
        /// Load data needed for level, GUI, Scene 
        /// </summary>
        public override void LoadLevelData()
        {

            int xinputGamepad = InputManager.Instance.FindDevice("gamepad0");
            int keyboard = InputManager.Instance.FindDevice("keyboard");

            //Initialize GUI and construct Sceneview
            GUIStyle Style = new GUIStyle();
            Style.PreserveAspectRatio = true;
            Style.Anchor = AnchorFlags.All;
            _sceneview = new GUISceneview();
            _sceneview.Name = MultiplayerLevel.GUIName;
            _sceneview.Style = Style;
            _sceneview.Size = new SizeF(1024, 768);
            // When the scene view is resized the match timer is re-centred against the new parent
            // size.
            _sceneview.OnGUIResize = _BackdropResized;
            _sceneview.FocusOnWake = true;
            // Gamepad Button4 or Escape both lead to _BackToMenu, which reacts only to a nonzero
            // value.
            _sceneview.InputMap.BindAction(xinputGamepad, (int)TorqueJoystickButton.Button4, new InputMap.ActionDelegate(_BackToMenu));
            _sceneview.InputMap.BindAction(keyboard, (int)TorqueKey.Escape, new InputMap.ActionDelegate(_BackToMenu));

            // Create Match time display
            GUIBitmapBorderStyle borderStyle = new GUIBitmapBorderStyle();
            borderStyle.AutoSkin = true;
            borderStyle.Bitmap = "data\\textures\\TranslucentBackground";

            _matchTimeBorder = new GUIBitmapBorder();
            _matchTimeBorder.Style = borderStyle;
            _matchTimeBorder.Visible = true;
            _matchTimeBorder.Folder = _sceneview;

            GUITextStyle textStyle = new GUITextStyle();
            // With SizeToText the text control takes its size from its string, and
            // _RepositionMatchTime reads that size.
            textStyle.SizeToText = true;
            textStyle.FontType = "arial22";
            _matchTime = new GUIText();
            _matchTime.Style = textStyle;
            _matchTime.Text = "0:00";
            _matchTime.Visible = true;
            _matchTime.Folder = _sceneview;

            // This must follow parenting both controls to the scene view, because the
            // repositioning reads the parent size through Folder.
            _RepositionMatchTime();

            // Calculate where the players will be starting
            _playerStartPositions[0].X = 230; _playerStartPositions[0].Y = 0;  _playerStartRotations[0] = 180;
            _playerStartPositions[1].X = -230; _playerStartPositions[1].Y = 0; _playerStartRotations[1] = 0;
            _playerStartPositions[2].X = 0; _playerStartPositions[2].Y = -90; _playerStartRotations[2] = 90;
            _playerStartPositions[3].X = 0; _playerStartPositions[3].Y = 90; _playerStartRotations[3] = -90;

            // The barrier folder is created only here and is emptied, not replaced, by
            // _CleanUpBarriers, so it is reused by every StartLevel.
            _barrierGroup = new TorqueFolder();
            TorqueObjectDatabase.Instance.Register(_barrierGroup);

            base.LoadLevelData();
        }
        public override void StartLevel()
        {
            Assert.Fatal(!_running, "MultiplayerLevel.StartLevel() has already been called");
            if (_running)
                return;

            // MatchLength is read as whole minutes.
            _matchLength = new TimeSpan(0, MyGame.Instance.MatchLength, 0);

            // Set up camera
            _sceneCam = T2DSceneGraph.Instance.Camera as T2DSceneCamera;
            _sceneCam.CenterPosition = new Vector2(0, 0);
            // The camera is centred on the origin, so all barrier and start positions are relative
            // to the screen centre.
            _sceneCam.Extent = new Vector2(_camWidth, _camHeight);

            // Create background
            _background = (T2DSceneObject)GameData.Instance.GetBattleground(0).Clone();
            TorqueObjectDatabase.Instance.Register(_background);

            _SetupBarriers();


            // Create and Startup the player Group
            _playerGroup = new PlayerGroup();
            TorqueObjectDatabase.Instance.Register(_playerGroup);
            _playerGroup.Startup(MyGame.Instance.NumMultiPlayers, MyGame.Instance.TankType, true);

            // Start a new match
            _StartMatch();

            _running = true;

            base.StartLevel();
        }
        public override void EndLevel()
        {
            Assert.Fatal(_running, "MultiplayerLevel.StartLevel() has not been called prior to shutdown");
            if (!_running)
                return;

            // Teardown reverses StartLevel: players, then barriers, then background, then any
            // end-match panel and input map.
            _playerGroup.Shutdown();
            TorqueObjectDatabase.Instance.Unregister(_playerGroup);
            _playerGroup = null;

            _CleanUpBarriers();

            TorqueObjectDatabase.Instance.Unregister(_background);
            _background = null;

            // This also pops the end-game input map if the level ends while the results are
            // showing.
            _ClearEndGameAssets();


            _running = false;
            _gameState = GameState.Done;

            base.EndLevel();
        }
        public override void UpdateLevel(GameTime gameTime)
        {
            Assert.Fatal(_running, "MultiplayerLevel.UpdateLevel() has been called prior to StartLevel()");
            if (!_running)
                return;

            // The clock stops once the state leaves Playing, so _EndMatch fires only once per
            // match.
            if (_gameState != GameState.Playing || MyGame.Instance.GamePaused)
                return;

            
                _currentGameTime -= gameTime.ElapsedGameTime;
                if (_currentGameTime <= TimeSpan.Zero)
                {
                    _EndMatch();
                }
                else
                {
                    // Seconds are truncated, so 90.5 seconds remaining shows as 1:30.
                    _matchTime.Text = string.Format("{0}:{1:00}", _currentGameTime.Minutes, _currentGameTime.Seconds);
                }
    
        }
        public override void DrawLevel(GameTime gameTime)
        {
        }

        public override void  PauseMenuMenu()
        {
            base.PauseMenuMenu();
            // After the base handling, the next canvas is set to the multiplayer menu.
            CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.MultiplayerMenu;
        }

        public void StartOverAction(float val)
        {
            // A nonzero value means the bound button or key was pressed. Clearing pops this same
            // input map, so further presses do not reach it until the next match ends.
            if (Epsilon.FloatIsNotZero(val))
            {
                //- clean up end game assets
                _ClearEndGameAssets();

                //- call _StartMatch()
                _StartMatch();
            }
        }

        #region private methods

        void _StartMatch()
        {
            // Resets the clock, the display, the player poses and input, then all four score slots
            // regardless of player count.
            _currentGameTime = _matchLength;
            _matchTime.Text = string.Format("{0}:{1:00}", _currentGameTime.Minutes, _currentGameTime.Seconds);
            _ResetPlayers();

            for(int idx = 0; idx < 4; ++idx)
            {
                // Setting PlayerNum = idx undoes the previous match's sort, which _EndMatch relies
                // on when it reads player idx into slot idx.
                _playerScores[idx].PlayerNum = idx;
                _playerScores[idx].Score = 0;
                _playerScores[idx].HealthPoints = 100;
                _playerScores[idx].HitRatio = 0.0f;
            }

            _gameState = GameState.Playing;
        }
        
        void _EndMatch()
        {
            PlayerScore tmp;

            // The state is changed first so UpdateLevel stops counting down.
            _gameState = GameState.EndGame;

            //update time
            _matchTime.Text = "0:00";

            // Input is disabled for every player object, not just the active player count.
            for (int idx = 0; idx < _playerGroup.GetNumObjects(); ++idx)
            {
                _playerGroup.SetPlayerActiveInput(idx, false);
            }
            int score;
            int attempts;

            for (int idx = 0; idx < MyGame.Instance.NumMultiPlayers; ++idx)
            {
                //- gather score info
                PlayerManager.Instance.GetPlayer(idx).GetData("hits", out score);
                _playerScores[idx].Score = score;

                PlayerManager.Instance.GetPlayer(idx).GetData("shotsFired", out attempts);
                // The hit ratio is hits divided by shots: 6 hits from 8 shots gives 0.75, and zero
                // shots gives 0 rather than dividing by zero.
                if (attempts != 0)
                    _playerScores[idx].HitRatio = (float)score / (float)attempts;
                else
                    _playerScores[idx].HitRatio = 0.0f;
            }

            //- sort score info
            for (int idx = 0; idx < MyGame.Instance.NumMultiPlayers; ++idx)
            {
                // Exchange sort into descending score, with ties broken by the higher hit ratio.
                // Example: scores 3, 5, 5 with ratios 0.5, 0.4, 0.6 end as 5 (0.6), 5 (0.4), 3.
                for (int i = idx + 1; i < MyGame.Instance.NumMultiPlayers; i++)
                {
                    if (_playerScores[idx].Score < _playerScores[i].Score)
                    {
                        tmp = _playerScores[idx];
                        _playerScores[idx] = _playerScores[i];
                        _playerScores[i] = tmp;
                    }
                    else
                    {
                        if (_playerScores[idx].Score == _playerScores[i].Score)
                        {
                            if (_playerScores[idx].HitRatio < _playerScores[i].HitRatio)
                            {
                                tmp = _playerScores[idx];
                                _playerScores[idx] = _playerScores[i];
                                _playerScores[i] = tmp;
                            }
                        }
                    }
                }
            }

            //show the scoreboard over the level
            _endMatchGUI = new MultiplayerEndMatchGUI();
            // Rank idx of the panel gets the sorted entry idx.
            for (int idx = 0; idx < MyGame.Instance.NumMultiPlayers; ++idx)
                _endMatchGUI.SetRankPlayer(idx, _playerScores[idx].PlayerNum, _playerScores[idx].Score, _playerScores[idx].HitRatio);
            _endMatchGUI.Folder = _sceneview;

            //push input map
            int xinputGamepad = InputManager.Instance.FindDevice("gamepad0");
            int keyboard = InputManager.Instance.FindDevice("keyboard");

            //Create InputMap
            _endGameInputMap = new InputMap();
            // Gamepad Button1 or Enter restarts the match through StartOverAction.
            _endGameInputMap.BindAction(xinputGamepad, (int)TorqueJoystickButton.Button1, new InputMap.ActionDelegate(StartOverAction));
            _endGameInputMap.BindAction(keyboard, (int)TorqueKey.Enter, new InputMap.ActionDelegate(StartOverAction));

            //Start using the new InputMap
            InputManager.Instance.PushInputMap(_endGameInputMap);
        }
        void _BackToMenu(float val)
        {
            // Only a nonzero value, as from a press, switches to the multiplayer menu.
            if (Epsilon.FloatIsNotZero(val))
            {
                CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.MultiplayerMenu;
            }
        }

        void _ResetPlayers()
        {
            for (int idx = 0; idx < _playerGroup.GetNumObjects(); ++idx)
            {
                _playerGroup.SetPlayerActiveInput(idx, true);

                T2DSceneObject player = (T2DSceneObject)_playerGroup.GetObject(idx);
                // The object index selects the start pose, so at most four slots are defined.
                player.Position = _playerStartPositions[idx];
                player.Rotation = _playerStartRotations[idx];
            }

            // Called after repositioning and re-enabling every player.
            _playerGroup.ResetPlayersScores();
        }

        void _SetupBarriers()
        {
            // Fixed interior layout: at x ±185 a vertical piece at y 0 flanked by small vertical
            // pieces at y ±60, small horizontal pieces at (±20, ±130) and a horizontal piece at
            // the origin.
            T2DStaticSprite barrier;

            // Start in center
            barrier = (T2DStaticSprite)GameData.Instance.
                GetBarrierVerticalTemplate(true).Clone();
            barrier.Position = new Vector2(185, 0);
            TorqueObjectDatabase.Instance.Register(barrier);
            barrier.Folder = _barrierGroup;

            // 2nd section down
            barrier = (T2DStaticSprite)GameData.Instance.
                GetBarrierSmallVerticalTemplate().Clone();
            barrier.Position = new Vector2(185, 60);
            TorqueObjectDatabase.Instance.Register(barrier);
            barrier.Folder = _barrierGroup;

            // 3rd section up
            barrier = (T2DStaticSprite)GameData.Instance.
                GetBarrierSmallVerticalTemplate().Clone();
            barrier.Position = new Vector2(185, -60);
            TorqueObjectDatabase.Instance.Register(barrier);
            barrier.Folder = _barrierGroup;

            // Start in center
            barrier = (T2DStaticSprite)GameData.Instance.
                GetBarrierVerticalTemplate(true).Clone();
            barrier.Position = new Vector2(-185, 0);
            TorqueObjectDatabase.Instance.Register(barrier);
            barrier.Folder = _barrierGroup;

            // 2nd section down
            barrier = (T2DStaticSprite)GameData.Instance.
                GetBarrierSmallVerticalTemplate().Clone();
            barrier.Position = new Vector2(-185, 60);
            TorqueObjectDatabase.Instance.Register(barrier);
            barrier.Folder = _barrierGroup;

            // 3rd section up
            barrier = (T2DStaticSprite)GameData.Instance.
                GetBarrierSmallVerticalTemplate().Clone();
            barrier.Position = new Vector2(-185, -60);
            TorqueObjectDatabase.Instance.Register(barrier);
            barrier.Folder = _barrierGroup;


            barrier = (T2DStaticSprite)GameData.Instance.
                GetBarrierSmallHorizontalTemplate().Clone();
            barrier.Position = new Vector2(20, -130);
            TorqueObjectDatabase.Instance.Register(barrier);
            barrier.Folder = _barrierGroup;

            barrier = (T2DStaticSprite)GameData.Instance.
                GetBarrierSmallHorizontalTemplate().Clone();
            barrier.Position = new Vector2(-20, -130);
            TorqueObjectDatabase.Instance.Register(barrier);
            barrier.Folder = _barrierGroup;

            barrier = (T2DStaticSprite)GameData.Instance.
                GetBarrierSmallHorizontalTemplate().Clone();
            barrier.Position = new Vector2(20, 130);
            TorqueObjectDatabase.Instance.Register(barrier);
            barrier.Folder = _barrierGroup;

            barrier = (T2DStaticSprite)GameData.Instance.
                GetBarrierSmallHorizontalTemplate().Clone();
            barrier.Position = new Vector2(-20, 130);
            TorqueObjectDatabase.Instance.Register(barrier);
            barrier.Folder = _barrierGroup;

            barrier = (T2DStaticSprite)GameData.Instance.
                GetBarrierHorizontalTemplate(true).Clone();
            barrier.Position = new Vector2(0, 0);
            TorqueObjectDatabase.Instance.Register(barrier);
            barrier.Folder = _barrierGroup;

            // Top and bottom ring: xDistance = (1024 × 0.85 − 80) / 2 = 395.2, yDistance = 326.4
            // and step 112.9. That gives columns from −395.2 to 395.2, and the accumulated float
            // step decides whether the last one at the limit is placed.
            float xDistance = (_camWidth * 0.85f - 80) * 0.5f;
            float yDistance = (_camHeight * 0.85f) * 0.5f;
            float boxSize = xDistance * 2 / 7;
            
            // Put OOB barriers at the top and bottom
            for (float x = -xDistance; x <= xDistance; x += boxSize)
            {
                barrier = (T2DStaticSprite)GameData.Instance.
                    GetBarrierOOBTopTemplate().Clone();
                barrier.Position = new Vector2(x, -yDistance);
                TorqueObjectDatabase.Instance.Register(barrier);
                barrier.Folder = _barrierGroup;

                barrier = (T2DStaticSprite)GameData.Instance.
                    GetBarrierOOBBottomTemplate().Clone();
                barrier.Position = new Vector2(x, yDistance);
                TorqueObjectDatabase.Instance.Register(barrier);
                barrier.Folder = _barrierGroup;
            }

            // Now the sides
            xDistance = (_camWidth * 0.85f) * 0.5f;
            yDistance = (_camHeight * 0.85f - 80) * 0.5f;
            boxSize = yDistance * 2 / 5;
            for (float y = -yDistance; y <= yDistance; y += boxSize)
            {
                barrier = (T2DStaticSprite)GameData.Instance.
                    GetBarrierOOBLeftTemplate().Clone();
                barrier.Position = new Vector2(-xDistance, y);
                TorqueObjectDatabase.Instance.Register(barrier);
                barrier.Folder = _barrierGroup;

                barrier = (T2DStaticSprite)GameData.Instance.
                    GetBarrierOOBRightTemplate().Clone();
                barrier.Position = new Vector2(xDistance, y);
                TorqueObjectDatabase.Instance.Register(barrier);
                barrier.Folder = _barrierGroup;
            }
        }

        void _CleanUpBarriers()
        {
            // The loop relies on Unregister taking each object out of _barrierGroup; otherwise the
            // count would never drop.
            while (_barrierGroup.GetNumObjects() > 0)
            {
                TorqueObjectDatabase.Instance.Unregister(_barrierGroup.GetObject(0));
            }          
        }
  
        /// <summary>
        /// Clear the end game GUI and Scene
        /// </summary>
        void _ClearEndGameAssets()
        {
            //Remove End Level Assets
            if (_pressToContinue != null)
            {
                T2DSceneGraph.Instance.RemoveObject(_pressToContinue);
                _pressToContinue = null;
            }

            if (_winnerText != null)
            {
                T2DSceneGraph.Instance.RemoveObject(_winnerText);
                _winnerText = null;
            }

            if (_endGameInputMap != null)
            {
                // Pops exactly the map pushed by _EndMatch.
                InputManager.Instance.PopInputMap(_endGameInputMap);
                _endGameInputMap = null;
            }

            if (_endMatchGUI != null)
            {
                TorqueObjectDatabase.Instance.Unregister(_endMatchGUI);
                _endMatchGUI = null;
            }

        }
      
        #region Sceneview Resize Functions

        private void _BackdropResized(GUIControl backdrop, Vector2 newPosition, SizeF newSize)
        {
            _RepositionMatchTime();
        }

        private void _RepositionMatchTime()
        {
            float topOffset = 20;

            GUIControl parent = _matchTime.Folder as GUIControl;
            // The timer is centred horizontally, 20 from the top.
            _matchTime.Position = new Vector2((parent.Size.X - _matchTime.Size.X) / 2, topOffset);

            // The border is 60 wider and 20 taller than the text and centred on it. For 50×26 text
            // in a 1024-wide parent the text sits at x 487, and the border is 110×46 at x 457, y
            // 10.
            _matchTimeBorder.Size = new SizeF(_matchTime.Size.Width + 60, _matchTime.Size.Height + 20);
            _matchTimeBorder.Position = new Vector2((parent.Size.X - _matchTimeBorder.Size.X) / 2, topOffset + (_matchTime.Size.Height - _matchTimeBorder.Size.Height) / 2);

        }

        #endregion
        #endregion
    }
}
