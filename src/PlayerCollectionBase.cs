using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;


namespace TorqueCombat
{
    /// <summary>
    /// The base for player groups; subclasses create the tanks, and this class gives index-based
    /// lookups over the folder's objects.
    /// </summary>
    class PlayerCollectionBase : TorqueFolder
    {
        #region Properties
        public bool IsRunning
        {
            get { return _running; }
        }
        #endregion


        // Whether the collection is currently running
        protected bool _running = false;


        public PlayerCollectionBase()
        { }


        /// <summary>
        /// Sets up the collection
        /// </summary>
        /// <param name="numPlayers">The number of players to setup</param>
        /// <param name="tankType">The type of tank to use</param>
        /// <param name="allowWorldLimits">Whether to care about collisions against the world walls</param>
        public virtual void Startup( int numPlayers, MyGame.TankTypes tankType, bool allowWorldLimits )
        {
            _running = true;
        }


        /// <summary>
        /// Destroys the collection
        /// </summary>
        public virtual void Shutdown()
        {
            _running = false;
        }


        /// <summary>
        /// Returns the player index for a given object
        /// </summary>
        /// <param name="player">The object we want to find the index of</param>
        /// <returns>The index number associated with the player</returns>
        public int GetPlayerIndex( TorqueObject player )
        {
            // An object that is not in the folder, or a null one, gives -1; callers must check for
            // it before using the result as an index.
            int playerIndex = -1;
            for( int i = 0; i < GetNumObjects(); i++ )
            {
                if( player == GetObject( i ) )
                {
                    playerIndex = i;
                    break;
                }
            }

            return playerIndex;
        }
        

        #region Getters
        /// <summary>
        /// Returns a player's position
        /// </summary>
        /// <param name="playerNum">The player index whose position we want to retreive</param>
        /// <returns>The world position of the player</returns>
        public Vector2 GetPlayerPosition( int playerNum )
        {
            Assert.Fatal( playerNum >= 0 && playerNum < GetNumObjects(), @"BasePlayerCollection.GetPlayersPosition() given invalid player number" );
            // An out-of-range index returns the origin instead of throwing, for builds where the
            // assert does not stop execution.
            if( playerNum < 0 || playerNum >= GetNumObjects() )
            {
                return Vector2.Zero;
            }

            
            // This assumes every object in the folder is a T2DStaticSprite; any other type would
            // throw an invalid cast.
            T2DStaticSprite tank = ( T2DStaticSprite ) GetObject( playerNum );
            return tank.Position;
        }


        /// <summary>
        /// Returns a player's rotation
        /// </summary>
        /// <param name="playerNum">The player index whose position we want to retreive</param>
        /// <returns>The player's current rotation</returns>
        public float GetPlayerRotation( int playerNum )
        {
            Assert.Fatal( playerNum >= 0 && playerNum < GetNumObjects(), @"BasePlayerCollection.GetPlayerRotation() given invalid player number" );
            // Out of range gives a rotation of 0.
            if( playerNum < 0 || playerNum >= GetNumObjects() )
            {
                return 0;
            }


            T2DStaticSprite tank = ( T2DStaticSprite ) GetObject( playerNum );
            return tank.Rotation;
        }
        #endregion


        #region Helpers 
        /// <summary>
        /// Creates a player tank object
        /// </summary>
        /// <param name="playerNum">The index of the player</param>
        /// <param name="gamepadDevice">Which gamepad device is used to control the tank</param>
        /// <param name="tankType">Which tank type the player will be</param>
        /// <param name="allowWorldLimits">Whether to make the player obey the world limits and bounces against them</param>
        /// <returns>Returns -1 for failure, success index of created player tank, zero based</returns>
        virtual protected int _CreatePlayer( int playerNum, int gamepadDevice, MyGame.TankTypes tankType, bool allowWorldLimits )
        {
            // The base creates no tank and reports failure with -1; subclasses override this.
            return -1;
        }


        /// <summary>
        /// Creates a shadow for the player
        /// </summary>
        /// <returns>A player shadow logic component</returns>
        virtual protected PlayerShadowComponent _BuildTankShadow()
        {
            T2DStaticSprite shadowSprite = ( T2DStaticSprite ) GameData.Instance.GetPlayerShadowTemplate().Clone();
            // The shadow sprite is a registered clone; whoever gets the component owns it and must
            // unregister it.
            TorqueObjectDatabase.Instance.Register( shadowSprite );

            PlayerShadowComponent shadowComponent = new PlayerShadowComponent();
            shadowComponent.ShadowSprite = shadowSprite;

            return shadowComponent;
        }
        #endregion
    }
}
