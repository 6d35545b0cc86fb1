/*
 * Handles pickups for a scene object: registering the component turns on collisions and sends them
 * to OnCollision. When the other object has the type set in CollidesWith, the powerup's own name
 * decides the effect. A health pack adds 2 health to the matching player, and a shotgun gives the
 * weapon with 15 ammo if the player does not already have it. A level change object advances the
 * single-player level. CopyTo passes the collision settings on to cloned components.
 */
using System;
using System.Collections.Generic;
using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
namespace TorqueCombat
{
    #region PowerupControlCompnent
    class PowerupControlComponent : TorqueComponent
    {

            T2DSceneObject _parentObj = null;
            /// <summary>
            /// Object type the other party must have for a collision to count as a pickup; set
            /// through CollidesWith or copied by CopyTo.
            /// </summary>
            TorqueObjectType _collidesWith = null;
            T2DSceneObject _sceneObj = null;
            int _projectileSoundRef = -1;
            bool _destroyOnCollision;
            String weapon;


            public PowerupControlComponent()
            {
               
            }

            public TorqueObjectType CollidesWith
            {
                get { return _collidesWith; }
                set { _collidesWith = value; }
            }

            public bool DestroyOnCollision
            {
                get { return _destroyOnCollision; }
                set { _destroyOnCollision = value; }
            }

            public T2DSceneObject ParentObject
            {
                get { return _parentObj; }
                set { _parentObj = value; }
            }

            public int ParentSoundIndex
            {
                get { return _projectileSoundRef; }
                set { _projectileSoundRef = value; }
            }


            public void OnCollision(T2DSceneObject ourObject, T2DSceneObject theirObject, T2DCollisionInfo info, ref T2DResolveCollisionDelegate resolve, ref T2DCollisionMaterial physicsMaterial)
            {
                // Collisions with objects of any other type are ignored, so a powerup is left
                // untouched by things that are not players.
                if (theirObject.TestObjectType(_collidesWith))
                {
                    // The effect is chosen by matching this object's name against fixed strings,
                    // so powerup templates must use exactly these names.
                    if (ourObject.Name == "HealthPack")
                    {
                        T2DStaticSprite theirSprite = theirObject as T2DStaticSprite;
                        // A health pack is only used when the other object is a static sprite.
                        if (theirSprite != null)
                        {
                            PlayerCollisionComponent playerCollision = new PlayerCollisionComponent();
                            playerCollision = theirObject.Components.FindComponent<PlayerCollisionComponent>();
                            if (playerCollision != null)
                            {
                                // The player's name picks which health counter to raise, so
                                // Player2 at 5 health ends at 7. A player with any other name
                                // gains nothing, but the pack is still consumed.
                                if (theirObject.Name == "Player1")
                                    playerCollision.Player1Health += 2;
                                else if (theirObject.Name == "Player2")
                                    playerCollision.Player2Health += 2;
                            }
                            ourObject.MarkForDelete = true;
                            //This object is no longer needed - remove it from the world.
                            TorqueObjectDatabase.Instance.Unregister(ourObject);
                          }

                    }
                        else if (ourObject.Name == "Shotgun")
                        {
                            PlayerControlComponent playerControl = new PlayerControlComponent();
                            playerControl = theirObject.Components.FindComponent<PlayerControlComponent>();
                            // The shotgun is only picked up by an object that has a
                            // PlayerControlComponent; otherwise it stays in the world.
                            if (playerControl != null)
                            {
                                weapon = "Shotgun";
                                System.Collections.ArrayList availableWeapons = playerControl.getavailableWeapons();
                                // A player who already has the shotgun gets no more ammo, but the
                                // pickup is still removed below.
                                if (!availableWeapons.Contains("Shotgun"))
                                {
                                    playerControl.setavailableWeapons("Shotgun");
                                    playerControl.setweaponType("Shotgun");
                                    playerControl.ShotgunAmmo = 15;
                                    
                                }
                                 
                                ourObject.MarkForDelete = true;
                                //This object is no longer needed - remove it from the world.
                                TorqueObjectDatabase.Instance.Unregister(ourObject);
                            }
                          }

                        else if (ourObject.Name == "LevelChange")
                        {
                            
                            // The level-change object is not removed here, so every matching
                            // collision calls nextLevel.
                            TorqueCombat.Level.SinglePlayerLevel.Instance.nextLevel();

                        }
                    }

            }

         

            /// <summary>
            /// Only the collision type and the destroy flag are copied to the clone; the parent
            /// object and sound index are not.
            /// </summary>
            public override void CopyTo(TorqueComponent obj)
            {
                base.CopyTo(obj);

                PowerupControlComponent targetObj = (PowerupControlComponent)obj;

                targetObj.CollidesWith = CollidesWith;
                targetObj.DestroyOnCollision = DestroyOnCollision;
            }
        
       protected override bool _OnRegister(TorqueObject owner)
        {
            // Registration fails unless the owner is a T2D scene object, because the collision
            // setup below needs one.
            if (!base._OnRegister(owner) || !(base.Owner is T2DSceneObject))
                return false;

            _sceneObj = Owner as T2DSceneObject;

            _sceneObj.CollisionsEnabled = true;  // Make sure collisions are enabled
            // Sends the owner's collisions to OnCollision, replacing any collision delegate that
            // was set before.
            _sceneObj.Collision.OnCollision = new T2DOnCollisionDelegate(OnCollision);

            return true;
        }

        #endregion
    }

}
