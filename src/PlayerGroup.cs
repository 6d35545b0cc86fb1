/*
 * Creates, holds and removes the human players as a folder. Startup creates one player per number
 * from 0, and ExplicitCreate creates a single one at a given place. Both go through _CreatePlayer,
 * which registers the clone, moves it into this folder and returns its index. Shutdown unregisters
 * every member. The input and score helpers walk the members by folder index, and the score reset
 * uses that index as the player number.
 */
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;

namespace TorqueCombat
{
    /// <summary>
    /// Folder of human players. Each player is a clone of the player template named "Player1" to
    /// "Player4", given its player object type, control, collision, vibration and shadow
    /// components, then registered in the object database.
    /// </summary>
    class PlayerGroup : PlayerCollectionBase
    {
        public PlayerGroup()
        {
        }

        /// <summary>
        /// Creates one player and places it at (posx, posy). As for the enemies, the gamepad
        /// follows from playerNum.
        /// </summary>
        public void ExplicitCreate(int playerNum, int gamepadDevice,
            MyGame.TankTypes tankType, bool allowWorldLimits, int posx, int posy)
        {
            // -1 is passed for gamepadDevice because _CreatePlayer never reads it.
            int objIndex = _CreatePlayer(playerNum, -1, tankType, allowWorldLimits);
            // The returned index is the player's place in this folder, so the new player is
            // fetched from there to be moved.
            T2DSceneObject tempObj = (T2DSceneObject)GetObject(objIndex);
            tempObj.Position = new Vector2(posx, posy);
        }

        public override void Startup(int numPlayers, MyGame.TankTypes tankType, bool allowWorldLimits)
        {
            // In case the assert does not halt, the next line still returns on a second call.
            Assert.Fatal(!IsRunning, "PlayerGroup.Startup() has already been called");
            if (IsRunning) return;

            for (int i = 0; i < numPlayers; i++)
            {
                _CreatePlayer(i, -1, tankType, allowWorldLimits);
            }

            base.Startup(numPlayers, tankType, allowWorldLimits);
        }

        public override void Shutdown()
        {
            Assert.Fatal(IsRunning, "PlayerGroup.Startup() has not been called prior to shutdown");
            if (!IsRunning) return;

            // This loop relies on Unregister taking each object out of the folder; index 0 is then
            // the next remaining player, until none is left.
            while (GetNumObjects() > 0)
            {
                TorqueObjectDatabase.Instance.Unregister(GetObject(0));
            }

            base.Shutdown();
        }

        public void SetPlayerActiveInput(int index, bool active)
        {
            TorqueObject player = GetObject(index);
            if (player != null)
            {
                // The component is used without a null check, so every member needs a
                // PlayerControlComponent, as _CreatePlayer gives each one. An index with no player
                // is skipped.
                player.Components.FindComponent<PlayerControlComponent>().InputActive = active;
            }
        }

        public void SetAllPlayerInput(bool active)
        {
            for (int i = 0; i < GetNumObjects(); i++)
            {
                SetPlayerActiveInput(i, active);
            }
        }

        /// <summary>
        /// Zeroes the hits and shots each player has in the PlayerManager.
        /// </summary>
        public void ResetPlayersScores()
        {
            // Folder index i is used as player number i, which matches when the players were made
            // in order from 0, as Startup makes them.
            for (int i = 0; i < GetNumObjects(); i++)
            {
                PlayerData player = PlayerManager.Instance.GetPlayer(i);
                player.SetData("hits", 0);
                player.SetData("shotsFired", 0);
            }
        }

        protected override int _CreatePlayer(int playerNum, int gamepadDevice,
            MyGame.TankTypes tankType, bool allowWorldLimits)
        {
            T2DStaticSprite player = (T2DStaticSprite)GameData.Instance.GetPlayerTemplate().Clone();
            // Numbers 0 to 3 become Player1 to Player4. A higher number gets a name such as
            // Player5 but no player object type from the switch.
            player.Name = "Player" + (playerNum + 1);
            switch (playerNum)
            {
                case 0:
                    // += adds the numbered player's type to the types copied from the template
                    // rather than replacing them.
                    player.ObjectType += GameData.Instance.Player1ObjectType;
                    break;
                case 1:
                    player.ObjectType += GameData.Instance.Player2ObjectType;
                    break;
                case 2:
                    player.ObjectType += GameData.Instance.Player3ObjectType;
                    break;
                case 3:
                    player.ObjectType += GameData.Instance.Player4ObjectType;
                    break;
            }

            // A heavy tank is harder to push about; nothing else differs.
            if (tankType == MyGame.TankTypes.Heavy)
            {
                player.Physics.Mass *= 2;
            }

            PlayerControlComponent pc = new PlayerControlComponent();
            pc.PlayerNum = playerNum;
            player.Components.AddComponent(pc);
            player.Components.AddComponent(new PlayerCollisionComponent());
            GamepadVibrationComponent vibration = new GamepadVibrationComponent();
            // Number 0 casts to PlayerIndex.One and 3 to PlayerIndex.Four, matching the four named
            // players.
            vibration.Gamepad = (PlayerIndex)playerNum;
            player.Components.AddComponent(vibration);
            player.Components.AddComponent(_BuildTankShadow());

            if (allowWorldLimits)
            {
                T2DSceneCamera camera = ((T2DSceneCamera)T2DSceneGraph.Instance.Camera);
                // The limits are copied from the camera's scene bounds at creation time; a later
                // camera change does not move them.
                player.WorldLimit.MoveLimitMax =
                    new Vector2(camera.SceneMax.X, camera.SceneMax.Y);
                player.WorldLimit.MoveLimitMin =
                    new Vector2(camera.SceneMin.X, camera.SceneMin.Y);
            }
            else
            {
                player.WorldLimit.OnWorldLimit = null;
            }

            TorqueObjectDatabase.Instance.Register(player);
            player.Folder = this;

            return GetPlayerIndex(player);
        }
    }
}
