using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;


namespace TorqueCombat.Level
{
    /// <summary>
    /// The singleton that owns the active level and passes update and draw calls to it; at most one
    /// level is current at a time.
    /// </summary>
    class LevelSM
    {
        #region Properties
        /// <summary>
        /// Returns the instance to the singleton
        /// </summary>
        public static LevelSM Instance
        {
            get
            {
                if( _levelSM == null )
                {
                    _levelSM = new LevelSM();
                }

                return _levelSM;
            }
        }

        /// <summary>
        /// Returns the current level
        /// </summary>
        public LevelBase CurrentLevel
        {
            get { return _currentLevel; }
        }
        #endregion
        

        // Singleton instance
        private static LevelSM _levelSM = null;
        
        // The current level
        private LevelBase _currentLevel = null;


        /// <summary>
        /// Constructor
        /// </summary>
        private LevelSM()
        {
            // The private constructor is reached only through Instance, so assigning here matches
            // what the getter does.
            _levelSM = this;
        }


        public void LoadLevels()
        {
            CombatUtil.InitLevels( "TorqueCombat.Level" );
        }


        /// <summary>
        /// Starts the singleplayer level
        /// </summary>
        public void StartSinglePlayerLevel()
        {
            // The previous level must be ended through EndCurrentLevel first, otherwise it would
            // never get EndLevel and would leave its objects registered.
            Assert.Fatal( _currentLevel == null, @"LevelSM.StartSinglePlayerLevel(): Previous level has not yet ended." );

            _currentLevel = SinglePlayerLevel.Instance;
            _currentLevel.StartLevel();
        }


        /// <summary>
        /// Starts the multiplayer level
        /// </summary>
        public void StartMultiPlayerLevel()
        {
            Assert.Fatal( _currentLevel == null, @"LevelSM.StartMultiPlayerLevel(): Previous level has not yet ended." );

            // For a game type with no case here, _currentLevel stays null and no level starts;
            // Update and Draw then do nothing.
            switch( MyGame.Instance.GameType )
            {
                case MyGame.GameTypes.Assault:
                {
                    _currentLevel = MultiplayerLevel.Instance;
                    break;
                }

                case MyGame.GameTypes.Sumo:
                {
                    _currentLevel = SumoLevel.Instance;
                    break;
                }
            }

            if( _currentLevel != null )
            {
                _currentLevel.StartLevel();
            }
        }

        
        /// <summary>
        /// Ends the current level
        /// </summary>
        public void EndCurrentLevel()
        {
            if( _currentLevel != null )
            {
                _currentLevel.EndLevel();
                // Clearing the reference is what lets the Start methods' asserts pass next time.
                _currentLevel = null;
            }
        }


        /// <summary>
        /// Updates the current level
        /// </summary>
        /// <param name="gameTime">XNA time structure</param>
        public void Update( GameTime gameTime )
        {
            if( _currentLevel != null )
            {
                _currentLevel.UpdateLevel( gameTime );
            }
        }


        /// <summary>
        /// Draws the current level
        /// </summary>
        /// <param name="gameTime">XNA time structure</param>
        public void Draw( GameTime gameTime )
        {
            if( _currentLevel != null )
            {
                _currentLevel.DrawLevel( gameTime );
            }
        }
    }
}
