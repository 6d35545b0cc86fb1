using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using TorqueCombat.Level;



namespace TorqueCombat
{
    /// <summary>
    /// Registers itself as its owner's collision handler; a bomber enemy that touches a player
    /// shakes the camera, costs that player health or energy, and is then removed.
    /// </summary>
    class AICollisionComponent : TorqueComponent    {

        #region Private Members
        private bool isCollided = false;
        Vector2 arbPos = new Vector2(150, 150);
        const float _soundTimeStep = 50.0f;
        const float _soundTimeStepVariance = 150.0f;
        private float _nextSoftSoundPlayTime = 0.0f;
        private float _nextHardSoundPlayTime = 0.0f;
        private TorqueObjectType _collidesWith;
        private T2DSceneObject _sceneObj;
        private float _playerCountdownToFire = 0;
        private float _speed = 5.0f;     // pixels per frame
        private float _damping = 0.9f;   // 0-1
        private float _angularDamping = 0.9f;   // 0-1
  private int _playerHealth = 3;
       
        #endregion

        #region Public Members
        public TorqueObjectType CollidesWith
        {
            get { return _collidesWith; }
            set { _collidesWith = value; }
        }

        public int PlayerHealth
        {
          get { return _playerHealth; }
          set { _playerHealth = value; }
        }
        #endregion

        public void setisCollided(bool collided)
      {
        isCollided = collided;    
      }

  #region Collision Handling
    /// <summary>
    /// Called by Torque when a collision with another object occurs.
    /// </summary>
    /// <param name="ourObject">Us.</param>
    /// <param name="theirObject">Other object we are colliding with.</param>
    /// <param name="info">Info about the collision that occurred.</param>
    /// <param name="resolve">Delegate to call to resolve physics.</param>
    /// <param name="physicsMaterial">Bounce/Friction.</param>
    public void OnCollision(
      T2DSceneObject ourObject,
      T2DSceneObject theirObject,
      T2DCollisionInfo info,
      ref T2DResolveCollisionDelegate resolve,
      ref T2DCollisionMaterial physicsMaterial )
    {
      
      // Quick exit for marked ones (deleted and invalid).
      if ( ourObject.MarkForDelete ||
        !theirObject.TestObjectType( _collidesWith ) )
      {
        return;
      }

      // Only static sprites are treated as players; other scene object types that match
      // CollidesWith are ignored.
      T2DStaticSprite staticSprite = theirObject as T2DStaticSprite;
      if (staticSprite != null)
      {
        // The component is cloned before reading AIType, so only its values are used here; nothing
        // done to the clone touches the enemy's own component.
        AIPlayerControlComponent enemyBehavior = (AIPlayerControlComponent)ourObject.Components.FindComponent<AIPlayerControlComponent>().Clone();
        if (enemyBehavior.AIType == AIType.BomberEnemy)
          {
            SinglePlayerLevel.Instance.SetCameraShake(true);
            PlayerCollisionComponent playerTakesDamage = new PlayerCollisionComponent();
            playerTakesDamage = theirObject.Components.FindComponent<PlayerCollisionComponent>();
            // Only objects named exactly "Player1" or "Player2" take damage; any other static
            // sprite matching CollidesWith still shakes the camera and kills the bomber.
            if (theirObject.Name == "Player1") playerTakesDamage.Player1Health -= 1;
            else if (theirObject.Name == "Player2")
            {
              if(playerTakesDamage.PlayerEnergy > 0)
              {
                 playerTakesDamage.PlayerEnergy -= 1;
                 playerTakesDamage.SinceHit = 30.0f;
              }
              else
              {
                 playerTakesDamage.Player2Health -= 1;
                 playerTakesDamage.SinceHit = 15.0f;
              }
            }
            // Each player's own health is tested only for that player, so other sprites, which
            // carry no PlayerCollisionComponent, are never tested.
            if (theirObject.Name == "Player1" && playerTakesDamage.Player1Health <= 0)
            {
              T2DAnimatedSprite bloodSpill = new T2DAnimatedSprite();
              bloodSpill = (T2DAnimatedSprite)GameData.Instance.GetBloodTemplate().Clone();
              bloodSpill.Position = theirObject.Position;
              TorqueObjectDatabase.Instance.Register(bloodSpill);
              // Marked for delete before unregistering so that later collisions in this pass hit
              // the MarkForDelete early exit in OnCollision.
              theirObject.MarkForDelete = true;
              GameData.Instance.SoundBank.PlayCue("death1"); 
              TorqueObjectDatabase.Instance.Unregister(theirObject);
            }
            else
            {
              if (theirObject.Name == "Player2" && playerTakesDamage.Player2Health <= 0) {
                T2DAnimatedSprite bloodSpill = new T2DAnimatedSprite();
                bloodSpill = (T2DAnimatedSprite)GameData.Instance.GetBloodTemplate().Clone();
                bloodSpill.Position = theirObject.Position;
                TorqueObjectDatabase.Instance.Register(bloodSpill);
                theirObject.MarkForDelete = true;
                GameData.Instance.SoundBank.PlayCue("death1"); 
                TorqueObjectDatabase.Instance.Unregister(theirObject);
              }
            }
            // Setting this to zero just before the test means a bomber always dies on its first
            // valid player contact, whatever PlayerHealth held.
            PlayerHealth = 0;
            if (PlayerHealth <= 0)
            {
              T2DAnimatedSprite bloodSpill = new T2DAnimatedSprite();
              bloodSpill = (T2DAnimatedSprite)GameData.Instance.GetBloodTemplate().Clone();
              bloodSpill.Position = ourObject.Position;
              TorqueObjectDatabase.Instance.Register(bloodSpill);
              // Once marked, any further collisions this bomber receives return at the top of
              // OnCollision, so one bomber deals damage at most once.
              ourObject.MarkForDelete = true;
              GameData.Instance.SoundBank.PlayCue("death1"); 
              TorqueObjectDatabase.Instance.Unregister(ourObject);
            }
          }
          }
  }
    #endregion
    #region Clone and Attacking/statechanging
    /// <summary>
    /// Sets the owner's AIPlayerControlComponent timer to 20; the owner must carry that component.
    /// </summary>
    public void attackPlayer(T2DSceneObject ourObject)
    {
      AIPlayerControlComponent aiControl = ourObject.Components.FindComponent<AIPlayerControlComponent>();
      aiControl.setTime(20.0f);
    }

    /// <summary>
    /// Takes the values of this component, and trasfers them to the passed in object.
    /// </summary>
    /// <param name="obj">Object to copy values to.</param>
    public override void CopyTo(TorqueComponent obj)
    {
      base.CopyTo(obj);

      // Convert and copy our values.
      AICollisionComponent copyComponent = (AICollisionComponent)obj;
      // Only CollidesWith is copied; PlayerHealth and the other fields keep their initial values
      // in the copy.
      copyComponent.CollidesWith = CollidesWith;
    }
    #endregion
    #region Registration, Physics calcs and Instantiation
    /// <summary>
    /// Performs post-owner registration initialization.
    /// </summary>
    /// <param name="owner">Owner object (scene object).</param>
    /// <returns></returns>
    protected override bool _OnRegister(TorqueObject owner)
    {
      // Must be attached to a T2DSceneObject.
      if (!base._OnRegister(owner) ||
        !(Owner is T2DSceneObject))
      {
        // Refusing registration leaves the collision handler unset, so the component does nothing
        // on non-scene objects.
        return false;
      }

      // Quick def.
      _sceneObj = Owner as T2DSceneObject;

      // Enable collisions on object.
      _sceneObj.CollisionsEnabled = true;

      // Setup the collision handler for the object.
      _sceneObj.Collision.OnCollision = new T2DOnCollisionDelegate(OnCollision);

      // Finished.
      return true;
    }

    /// <summary>
    /// Performs a physics calculation based off of impact of objects.
    /// </summary>
    /// <param name="ourObject">Our physics object.</param>
    /// <param name="theirObject">Object we collided with.</param>
    /// <param name="info">Detailed information about the collision event.</param>
    Vector2 _CalculateImpactVelocity(
      T2DSceneObject ourObject,
      T2DSceneObject theirObject,
      T2DCollisionInfo info)
    {
      // Get basic positional differences.
      Vector2 ourPos = ourObject.Position;
      // A null other object is treated as fixed at the origin with no velocity, so the result is
      // simply the negated velocity of our contact point.
      Vector2 theirPos = (theirObject != null)
        ? theirObject.Position : Vector2.Zero;

      // Velocities, note rotation values are inverted due to left hand rule.
      Vector2 ourVel = ourObject.Physics.Velocity;
      Vector2 theirVel = Vector2.Zero;
      // Degrees from Torque are negated and converted to radians so the cross product below uses a
      // right-handed sense.
      float ourRotVel = MathHelper.ToRadians(-ourObject.Physics.AngularVelocity);
      float theirRotVel = 0;
      if (theirObject != null && theirObject.Physics != null)
      {
        theirVel = theirObject.Physics.Velocity;
        theirRotVel = MathHelper.ToRadians(-theirObject.Physics.AngularVelocity);
      }

      // Linear/Angular velocity to objects.
      Vector2 ourCollisionToCenter = info.Position - ourPos;
      Vector2 theirCollisionToCenter = info.Position - theirPos;

      // To get velocity at the location of the collision, the two vectors
      // above are rotated by 90 degrees, and then multiplied by the angular
      // velocity to give you the linear velocity (from center) at the
      // collision location.  See figure 1 wikipedia page.
      Vector2 ourRotVelCollisionToCenter =
        new Vector2(-ourCollisionToCenter.Y, ourCollisionToCenter.X);
      Vector2 theirRotVelCollisionToCenter =
        new Vector2(-theirCollisionToCenter.Y, theirCollisionToCenter.X);

      // Component velocities for our object.
      Vector2 ourCompVel = ourVel - ourRotVel * ourRotVelCollisionToCenter;
      Vector2 theirCompVel = theirVel - theirRotVel * theirRotVelCollisionToCenter;

      // And finally, give the true velocities involved.
      //
      // Collision Vector to be used in restitution calcs.
      Vector2 impactVelocity = theirCompVel - ourCompVel;

      return impactVelocity;
    }
    #endregion
    }
}
