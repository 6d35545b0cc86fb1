/*
 * Builds and tears down the computer-controlled enemies as one group. Each enemy is a clone of the
 * shared player template. The clone gets AI movement and collision components, a per-kind material
 * and behaviour chosen by its player number, and optional world limits taken from the camera
 * bounds. It is then registered in the object database and placed in this group. Startup must run
 * before Shutdown; Shutdown unregisters every member before the base shutdown runs.
 */
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.Materials;
using GarageGames.Torque.Sim;
using GarageGames.Torque.GUI;
using GarageGames.Torque.T2D;
using GarageGames.Torque.SceneGraph;

namespace TorqueCombat
{
    class AIGroup : PlayerCollectionBase
    {
        public AIGroup()
        {
        }

        /// <summary>
        /// Creates a single enemy outside the Startup loop, so a level can pick one kind and a
        /// spawn point. playerNum selects the kind through the switch in _CreatePlayer, and -1 is
        /// always passed as the gamepad. The gamepadDevice argument is not forwarded.
        /// </summary>
        public void ExplicitCreate(int playerNum, int gamepadDevice, 
            MyGame.TankTypes tankType, bool allowWorldLimits, int posx, int posy)
        {
            int objIndex = _CreatePlayer(playerNum, -1, tankType, allowWorldLimits);
            // objIndex is the group index returned by _CreatePlayer, so the cast reaches the newly
            // registered sprite.
            T2DSceneObject tempObj = (T2DSceneObject) GetObject(objIndex);
            tempObj.Position = new Vector2(posx, posy);
        }

        public override void Startup(int numPlayers, MyGame.TankTypes tankType, bool allowWorldLimits)
        {
            // Assert.Fatal reports a second call, and the return that follows still ignores the
            // call when the assert does not stop execution.
            Assert.Fatal(!IsRunning, "AIGroup.Startup() has already been called");
            if (IsRunning) return;

            // Create players
            for (int i = 0; i < numPlayers; i++)
            {
                // The loop index doubles as playerNum, so numPlayers of 3 creates kinds 0, 1 and
                // 2.
                _CreatePlayer(i, -1, tankType, allowWorldLimits);
            }

            // Let base handle common startup
            base.Startup(numPlayers, tankType, allowWorldLimits);
        }

        public override void Shutdown()
        {
            Assert.Fatal(IsRunning, "AIGroup.Startup() has not been called prior to shutdown");
            if (!IsRunning) return;

            // Remove all ships from the database.
            while (GetNumObjects() > 0)
            {
                // Index 0 is taken on every pass, so the loop ends only once unregistering removes
                // that object from this group.
                TorqueObjectDatabase.Instance.Unregister(GetObject(0));
            }

            // Let base handle common shutdown
            base.Shutdown();
        }

        public void ResetPlayersScores()
        {
            for (int i = 0; i < GetNumObjects(); i++)
            {
                _ResetPlayerScore(i);
            }
        }

        /// <summary>
        /// Returns the new enemy's index in this group.
        /// </summary>
        protected override int _CreatePlayer(int playerNum, int gamepadDevice,
            MyGame.TankTypes tankType, bool allowWorldLimits)
        {
            // Currently, gamepadDevice is not used.

            T2DStaticSprite player = (T2DStaticSprite)GameData.Instance.GetPlayerTemplate().Clone();
            // Adding the AI object type to the template's types lets collision masks, such as the
            // one projectiles use, single out AI enemies.
            player.ObjectType = player.ObjectType + GameData.Instance.AIPlayerObjectType;
            player.Physics.RotationScale = 0.6f;
            player.Physics.Mass = 500f;

            // Player movement behavior
            int startingHealth;
            AIPlayerControlComponent pc = new AIPlayerControlComponent();
            pc.ProjectileTemplate = GameData.Instance.GetProjectileTemplate();
            player.Components.AddComponent(pc);

            // Collide with small and tall barriers.
            AICollisionComponent pcc = new AICollisionComponent();
            // Object types combine with +, so this mask covers both barrier kinds.
            pcc.CollidesWith = GameData.Instance.SmallBarrierObjectType +
                                GameData.Instance.TallBarrierObjectType;
            player.Components.AddComponent(pcc);

            // A playerNum outside 0–6 keeps the template's material and leaves the control
            // component's AIType at its default of 0.
            switch (playerNum)
            {
                case 0:
                    player.Material = GameData.Instance.GetAlien1MaterialTemplate();
                    pc.AIType = 0;
                    startingHealth = 10;
                    break;
                case 1:
                    player.Material = GameData.Instance.GetAlien2MaterialTemplate();
                    pc.AIType = 1;
                    startingHealth = 10;
                    break;
                case 2:
                    player.Material = GameData.Instance.GetAlien3MaterialTemplate();
                    pc.AIType = 0;
                    break;
                case 3:
                    player.Material = GameData.Instance.GetAlien1MaterialTemplate();
                    pc.AIType = 0;
                    break;
                case 4:
                    player.Material = GameData.Instance.GetAlien2MaterialTemplate();
                    pc.AIType = 2;
                    break;
                case 5:
                        // Cases 5 and 6 mount an animated sprite on the static body.
                        // TrackMountRotation makes the animation turn with the body, and
                        // AnimationCycle loops the animation.
                        player.Name = "Chromoth";
                        player.Material = GameData.Instance.GetAnimChromothMaterialTemplate();
                        player.Visible = true;
                        player.ObjectType += GameData.Instance.AIPlayerObjectType;
                        

                        T2DAnimatedSprite spriteanim =
                            (T2DAnimatedSprite) GameData.Instance.GetAnimatedChromothTemplate().Clone();
                        spriteanim.Mount(player, "AnimatedMarinelink", true);
                        spriteanim.SnapToMount();

                        spriteanim.Visible = true;
                        spriteanim.AnimationData.AnimationCycle = true;
                        spriteanim.TrackMountRotation = true;

                        pc.AIType = 3;
                        pcc.PlayerHealth = 60;
                    break;
                case 6:
                        player.Name = "BlastBeetle";
                        player.Material = GameData.Instance.GetAnimBeetleMaterialTemplate();
                        player.Visible = true;
                        player.ObjectType += GameData.Instance.AIPlayerObjectType;

                        T2DAnimatedSprite spriteanimb =
                            (T2DAnimatedSprite)GameData.Instance.GetAnimatedBeetleTemplate().Clone();
                        spriteanimb.Mount(player, "AnimatedMarinelink", true);
                        spriteanimb.SnapToMount();

                        spriteanimb.Visible = true;
                        spriteanimb.AnimationData.AnimationCycle = true;
                        spriteanimb.TrackMountRotation = true;

                        pc.AIType = AIType.BomberEnemy;
                        pcc.PlayerHealth = 10;
                    break;
            }

            // With limits on, the enemy is confined to the camera's SceneMin–SceneMax rectangle.
            if (allowWorldLimits)
            {
                // If we should be confined to the ideal world size, set the limit
                T2DSceneCamera camera = ((T2DSceneCamera)T2DSceneGraph.Instance.Camera);
                player.WorldLimit.MoveLimitMax =
                    new Vector2(camera.SceneMax.X, camera.SceneMax.Y);
                player.WorldLimit.MoveLimitMin =
                    new Vector2(camera.SceneMin.X, camera.SceneMin.Y);
            }
            else
            {
                // Otherwise, clear out the world limit impact event
                player.WorldLimit.OnWorldLimit = null;
            }

            // Registering comes before setting Folder. Setting Folder adds the object to this
            // group, which GetPlayerIndex needs in order to find it.
            TorqueObjectDatabase.Instance.Register(player);
            player.Folder = this;

            return GetPlayerIndex(player);
        }

        protected void _ResetPlayerScore(int playerNum)
        {
        }
    }
}
