using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.GUI;
using GarageGames.Torque.T2D;
using TorqueCombat.Canvas;

namespace TorqueCombat.Level
{
    /// <summary>
    /// Implements a sumo game mode level
    /// </summary>
    class SumoLevel : LevelBase
    {
        #region Members
        // Represents the current phase of the level
        public enum GameState
        {
            Startup,
            Playing,
            EndGame,
            Done
        };

        #region Properties
        // The name of this level's GUI
        public static string GUIName
        {
            get { return "SumoSceneViewGUI"; }
        }

        // The instance of the singleton
        public static SumoLevel Instance
        {
            get { return _instance; }
        }
        #endregion

        // Whether each player is still inside the ring
        private bool[] _playerInRing = new bool[ 4 ];

        // The size of the ring the players must not leave
        private const float _ringSize = 350;   

        // Singleton instance
        private static SumoLevel _instance;

        // The GUI scene object
        private GUISceneview _sceneview;

        // The camera that is being used
        private T2DSceneCamera _sceneCam;

        // Visual assets
        private T2DSceneObject _background;

        // Game logic
        private PlayerGroup _playerGroup;
        // Where each player starts
        private Vector2[] _playerStartPositions = new Vector2[ 4 ];

        // How each player is rotated at the start
        private float[] _playerStartRotations = new float[ 4 ];

        // The sumo ring
        private T2DSceneObject _ringTrigger;

        // Used after the game to display who the winner is
        private T2DSceneObject _winnerText = null;   

        // Used after the game to prompt for a restart
        private T2DSceneObject _pressToContinue = null;   

        // Used after the game
        private InputMap _endGameInputMap = null;

        // The current state of the level
        private GameState _gameState;
        
        // Whether the level is currently active
        private bool _running = false;
        #endregion 

        /// <summary>
        /// Constructor
        /// </summary>
        public SumoLevel()
        {
            _instance = this;
        }

        /// <summary>
        /// Loads level data only
        /// </summary>
        public override void LoadLevelData()
        {
            int gamepad0 = InputManager.Instance.FindDevice( "gamepad0" );
            int keyboardDevice = InputManager.Instance.FindDevice( "keyboard" );

            // Create and initialize the GUI scene
            GUIStyle style = new GUIStyle();
            style.PreserveAspectRatio = true;
            style.Anchor = AnchorFlags.Center | AnchorFlags.Bottom | AnchorFlags.Top | AnchorFlags.Left;

            _sceneview = new GUISceneview();

            _sceneview.Name = GUIName;
            _sceneview.Style = style;
            _sceneview.Size = new SizeF( 1024, 768 );
            _sceneview.FocusOnWake = true;
            _sceneview.InputMap.BindAction( gamepad0, (int) Buttons.Back, _BackToMenu );
            _sceneview.InputMap.BindAction( keyboardDevice, (int) Keys.Escape, _BackToMenu );

            // The player positions are setup to start with player 3 in the upper half of the ring and the spreading clockwise from there
            _playerStartPositions[ 0 ] = new Vector2(  85,   0 );   _playerStartRotations[ 0 ] = 180;
            _playerStartPositions[ 1 ] = new Vector2( -85,   0 );   _playerStartRotations[ 1 ] =   0;
            _playerStartPositions[ 2 ] = new Vector2(   0, -85 );   _playerStartRotations[ 2 ] =  90;
            _playerStartPositions[ 3 ] = new Vector2(   0,  85 );   _playerStartRotations[ 3 ] = -90;


            base.LoadLevelData();
        }

        
        /// <summary>
        /// Start the level up
        /// </summary>
        public override void StartLevel()
        {
            // Calling StartLevel twice would register a second ring, background and player group;
            // the guard returns early in builds where the assert does not stop execution.
            Assert.Fatal( !_running, @"SumoLevel.StartLevel() has already been called" );
            if( _running ) return;

            // Camera and background image
            _sceneCam = T2DSceneGraph.Instance.Camera as T2DSceneCamera;
            _sceneCam.CenterPosition = new Vector2( 0, 0 );
            _sceneCam.Extent = new Vector2( 512, 384 );

            // The background is cloned from a template so that unregistering it in EndLevel leaves
            // the shared template untouched for the next start.
            _background = (T2DSceneObject) GameData.Instance.GetSumoGround().Clone();
            TorqueObjectDatabase.Instance.Register( _background );

            // Create the background ring and detect players leaving it
            _ringTrigger = new T2DSceneObject();
            _ringTrigger.Position = new Vector2( 0, 0 );
            // The ring trigger is a square of 350 by 350 units centred on the origin, so a tank at
            // a start position (85 units out) begins well inside it.
            _ringTrigger.Size = new Vector2( _ringSize, _ringSize );

            T2DTriggerComponent triggerComp = new T2DTriggerComponent();
            triggerComp.CollidesWith = GameData.Instance.AllPlayersObjectType;
            T2DPolyImage ringTriggerImage = new T2DPolyImage();
            // The square size is filled by a 32-sided collision polygon, which approximates a
            // circular ring rather than a box.
            ringTriggerImage.CollisionPolyPrimitive = 32;
            triggerComp.InstallImage( ringTriggerImage );
            // Only leaving the ring is observed; re-entering never sets a player back to in-ring,
            // so a tank that leaves stays out until the next reset.
            triggerComp.OnLeave = _PlayerLeftRing;

            _ringTrigger.Components.AddComponent( triggerComp );
            TorqueObjectDatabase.Instance.Register( _ringTrigger );


            // Allocate the group that will contain all of the players
            _playerGroup = new PlayerGroup();
            TorqueObjectDatabase.Instance.Register( _playerGroup );
            // The player group must exist and be started before _ResetPlayers, which walks its
            // objects by index.
            _playerGroup.Startup( MyGame.Instance.NumMultiPlayers, MyGame.Instance.TankType, false );

            // Set the player tanks into action
            _ResetPlayers();

            // Use this player data to track the win/loss count per player for the stats display
            for( int i = 0; i < MyGame.Instance.NumMultiPlayers; i++ )
            {
                // The win counter is created at zero here so that _SetPlayerWon can read it later;
                // it is not cleared on a restart, so wins add up across rounds of one session.
                PlayerManager.Instance.GetPlayer( i ).SetData( "SumoLevelWon", 0 );
            }

            _running = true;
            // The state is set only after everything above succeeds; UpdateLevel does nothing
            // until _running is true.
            _gameState = GameState.Playing;

            base.StartLevel();
        }


        /// <summary>
        /// Shut the level down
        /// </summary>
        public override void EndLevel()
        {
            // Ending a level that was never started would dereference a null player group; the
            // guard returns early when asserts do not stop execution.
            Assert.Fatal( _running, @"SumoLevel.StartLevel() has not been called prior to shutdown" );
            if( !_running ) return;

            // Destroy the players group
            _playerGroup.Shutdown();
            // Shutdown runs before Unregister so the group can release its players while it is
            // still registered.
            TorqueObjectDatabase.Instance.Unregister( _playerGroup );
            _playerGroup = null;
            
            // Destroy the sumo ring
            TorqueObjectDatabase.Instance.Unregister( _ringTrigger );

            // Destroy the background
            TorqueObjectDatabase.Instance.Unregister( _background );

            // Winner text, prompt and the pushed input map are removed here too, because the level
            // can be left from the end-of-round screen.
            _ClearEndGameAssets();

            _running = false;
            _gameState = GameState.Done;


            base.EndLevel();
        }


        /// <summary>
        /// Updates the level based on game mechanics
        /// </summary>
        /// <param name="gameTime">Current game time</param>
        public override void UpdateLevel( GameTime gameTime )
        {
            Assert.Fatal( _running, @"SumoLevel.UpdateLevel() has been called prior to StartLevel()" );
            if( !_running ) return;

            // Run the game logic
            switch( _gameState )
            {
                // We are in the middle of playing, check win/lose conditions
                case GameState.Playing:
                {
                    int numPlayersInRing = 0;
                    // Only the first GetNumObjects entries are counted; the slots for absent
                    // players are still true from the reset but lie outside this range.
                    for( int i = 0; i < _playerGroup.GetNumObjects(); i++ )
                    {
                        if( _playerInRing[ i ] )
                        {
                            numPlayersInRing++;
                        }
                    }


                    // With one tank in the ring the round is won; with none, for example when the
                    // last two leave in the same frame, it is a draw.
                    if( numPlayersInRing <= 1 )
                    {
                        _gameState = GameState.EndGame;

                        // Determine who won, if any
                        if( numPlayersInRing == 0 )
                        {
                            _winnerText = (T2DSceneObject) GameData.Instance.GetNoWinnerText().Clone();
                        }
                        else
                        {
                            int winnerIndex = -1;
                            // With exactly one player in the ring, this loop finds that single
                            // index.
                            for( int i = 0; i < _playerGroup.GetNumObjects(); i++ )
                            {
                                if( _playerInRing[ i ] ) winnerIndex = i;
                            }

                            switch( winnerIndex )
                            {
                                case 0:
                                    _winnerText = (T2DSceneObject) GameData.Instance.GetPlayer1Winner().Clone();
                                    _SetPlayerWon( winnerIndex );
                                    break;
                                case 1:
                                    _winnerText = (T2DSceneObject) GameData.Instance.GetPlayer2Winner().Clone();
                                    _SetPlayerWon( winnerIndex );
                                    break;
                                case 2:
                                    _winnerText = (T2DSceneObject) GameData.Instance.GetPlayer3Winner().Clone();
                                    _SetPlayerWon( winnerIndex );
                                    break;
                                case 3:
                                    _winnerText = (T2DSceneObject) GameData.Instance.GetPlayer4Winner().Clone();
                                    _SetPlayerWon( winnerIndex );
                                    break;

                                // This case is only reached if the index falls outside 0 to 3, and
                                // then it is shown as no winner.
                                default:
                                   _winnerText = (T2DSceneObject) GameData.Instance.GetNoWinnerText().Clone(); 
                                   break;
                            }
                        }

                        // This state branch runs only once per round because the state changes to
                        // EndGame above, so the text objects are created and registered once.
                        TorqueObjectDatabase.Instance.Register( _winnerText );

                        // Also show them the continue text
                        _pressToContinue = (T2DSceneObject) GameData.Instance.GetPressToContinue().Clone();
                        // The prompt sits 80 units below the centre of the 512 by 384 camera view,
                        // under the winner text.
                        _pressToContinue.Position = new Vector2( 0, 80 );
                        TorqueObjectDatabase.Instance.Register( _pressToContinue );

                        
                        // Don't allow any further input in the players
                        for( int i = 0; i < _playerGroup.GetNumObjects(); i++ )
                        {
                            // Input is turned off for every player, including the winner, so
                            // nobody moves while the result is shown.
                            _playerGroup.SetPlayerActiveInput( i , false);
                        }

                        // Setup input to restart the game
                        int gamepad0 = InputManager.Instance.FindDevice( "gamepad0" );
                        int keyboardDevice = InputManager.Instance.FindDevice( "keyboard" );

                        _endGameInputMap = new InputMap();
                        _endGameInputMap.BindAction( gamepad0, (int) Buttons.Start, StartOverAction );
                        _endGameInputMap.BindAction( keyboardDevice, (int) Keys.Enter, StartOverAction );

                        // The map is pushed on top of the input stack so Start or Enter reaches
                        // StartOverAction; it is popped again in _ClearEndGameAssets.
                        InputManager.Instance.PushInputMap( _endGameInputMap );
                    }
                    break;
                }

                // We have a winner, don't update anything--display the winner and wait for the start button
                case GameState.EndGame:
                {
                    // Nothing is done here; the round leaves this state only through
                    // StartOverAction or by leaving the level.
                    break;
                }
            }
        }


        /// <summary>
        /// Draws the level
        /// </summary>
        /// <param name="gameTime">The current application time</param>
        public override void DrawLevel( GameTime gameTime )
        { }


        #region Overridable Callbacks
        public override void PauseMenuMenu()
        {
            base.PauseMenuMenu();

            // The pause menu's exit option returns to the multiplayer menu, not the main menu.
            CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.MultiplayerMenu;
            return;
        }
        #endregion


        #region Key state callbacks
        /// <summary>
        /// Called when the player wants to start the game over again
        /// </summary>
        /// <param name="val">Whether the input said they wanted to start over or not</param>
        public void StartOverAction( float val )
        {
            // The binding also fires on release with a value of zero; only a press restarts, so
            // one key press does not restart twice.
            if( Epsilon.FloatIsNotZero( val ) )
            {
                // Clean the level up and start it over again
                _ClearEndGameAssets();
                _ResetPlayers();
                _gameState = GameState.Playing;
            }
        }
        #endregion


        #region Helpers
        /// <summary>
        /// Called when the player wants to leave the session to the multiplayer menu
        /// </summary>
        /// <param name="val">Whether or not the input was pressed</param>
        private void _BackToMenu( float val )
        {
            // As with the restart action, a release reports zero and is ignored.
            if( Epsilon.FloatIsNotZero( val ) )
            {
                CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.MultiplayerMenu;
            }
        }


        /// <summary>
        /// Per player stat tracking
        /// </summary>
        /// <param name="playerIndex">The index corresponding to the player</param>
        private void _SetPlayerWon( int playerIndex )
        {
            int sumoLevelWins;
            // This relies on StartLevel having stored the "SumoLevelWon" value for this player.
            PlayerManager.Instance.GetPlayer( playerIndex ).GetData( "SumoLevelWon", out sumoLevelWins );
            sumoLevelWins++;
            PlayerManager.Instance.GetPlayer( playerIndex ).SetData( "SumoLevelWon", sumoLevelWins );
        }


        /// <summary>
        /// Resets the tanks to start positions, clears scores, and resets their states
        /// </summary>
        private void _ResetPlayers()
        {
            // Sets the players into their start positions and activates them
            for( int i = 0; i < _playerGroup.GetNumObjects(); i++ )
            {
                // Input is turned back on here because leaving the ring and the end of a round
                // both turn it off.
                _playerGroup.SetPlayerActiveInput( i, true );

                T2DSceneObject playerObj = ( T2DSceneObject ) _playerGroup.GetObject( i );

                // Velocity and spin are cleared before warping so a tank does not keep moving from
                // the momentum it had when it was pushed out.
                playerObj.Physics.Velocity = Vector2.Zero;
                playerObj.Physics.AngularVelocity = 0;
                playerObj.WarpToPosition( _playerStartPositions[ i ], _playerStartRotations[ i ] );
            }

            // Player scores are reset
            _playerGroup.ResetPlayersScores();

            // All players start inside the ring
            for( int i = 0; i < 4; i++ )
            {
                _playerInRing[ i ] = true;
            }
        }


        /// <summary>
        /// Clears GUI text, input, etc.
        /// </summary>
        private void _ClearEndGameAssets()
        {
            // Each step checks for null, so this is safe to call from EndLevel when no round has
            // ended and from a restart.
            if( _pressToContinue != null )
            {
                TorqueObjectDatabase.Instance.Unregister( _pressToContinue );
                _pressToContinue = null;
            }

            if( _winnerText != null )
            {
                TorqueObjectDatabase.Instance.Unregister( _winnerText );
                _winnerText = null;
            }

            if( _endGameInputMap != null )
            {
                InputManager.Instance.PopInputMap( _endGameInputMap );
                _endGameInputMap = null;
            }
        }
        #endregion


        #region Trigger Actions
        /// <summary>
        /// Called when a player has left the ring
        /// </summary>
        /// <param name="ourObject">The trigger object</param>
        /// <param name="theirObject">The object that sent the trigger</param>
        private void _PlayerLeftRing( T2DSceneObject ourObject, T2DSceneObject theirObject )
        {
            // The index is -1 for any object not in the player group, and that is ignored below.
            int playerIndex = _playerGroup.GetPlayerIndex( theirObject );

            if( playerIndex >= 0 )
            {
                _playerInRing[ playerIndex ] = false;
                // A tank that has left the ring loses input right away, even while the round goes
                // on.
                _playerGroup.SetPlayerActiveInput( playerIndex, false );
            }
        }
        #endregion
    }
}
