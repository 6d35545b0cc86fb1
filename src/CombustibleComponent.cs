/*
 * Handles a projectile's collision with objects whose type is in CollidesWith. On a hit it plays a
 * clone of a particle template at the projectile, one for players and another for anything else.
 * It takes a point from an AI enemy, or, in the single-player level only, from a player, and
 * credits the hit to the shooter's PlayerManager record. With DestroyOnCollision it removes the
 * projectile. The handler is hooked up when the component registers on a scene object. The shooter
 * arrives through ParentObject, which each shot sets after cloning, because CopyTo carries only
 * the type filter and the destroy flag.
 */
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.T2D;
using TorqueCombat.Level;

namespace TorqueCombat
{
    /// <summary>
    /// A projectile's hit: a spark on a player or enemy and smoke on anything else, damage to
    /// what it hits, a hit counted for the shooter, and the projectile gone.
    /// </summary>
    class CombustibleComponent : TorqueComponent
    {
        T2DSceneObject _parentObj = null;
        TorqueObjectType _collidesWith = null;
        T2DSceneObject _sceneObj = null;
        int _projectileSoundRef = -1;
        bool _destroyOnCollision;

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

        /// <summary>
        /// The object that fired this projectile.
        /// </summary>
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
            // Once the projectile is marked for delete, later contacts are ignored, so with
            // DestroyOnCollision a shot hurts at most one object. Objects outside CollidesWith
            // pass through with no effect.
            if (ourObject.MarkForDelete || !theirObject.TestObjectType(_collidesWith))
                return;

            T2DParticleEffect effect;
            if (theirObject.TestObjectType(GameData.Instance.AllPlayersObjectType))
                effect = GameData.Instance.GetProjectileHitPlayerTemplate();
            else
                effect = GameData.Instance.GetProjectileHitOtherTemplate();
            if (effect != null)
            {
                // The template is cloned so that each hit gets its own effect; the template itself
                // is never moved or played.
                effect = (T2DParticleEffect)effect.Clone();
                effect.Position = ourObject.Position;
                TorqueObjectDatabase.Instance.Register(effect);
                effect.PlayEffect(true);
            }

            // an enemy loses one health point and dies at none
            AICollisionComponent enemy = theirObject.Components.FindComponent<AICollisionComponent>();
            if (enemy != null)
            {
                enemy.PlayerHealth -= 1;
                if (enemy.PlayerHealth <= 0)
                    _Kill(theirObject);
            }

            PlayerCollisionComponent player = theirObject.Components.FindComponent<PlayerCollisionComponent>();
            // A player's own shots never hurt it or count. A projectile with no ParentObject still
            // hurts a player, but nobody is credited.
            if (player != null && theirObject != _parentObj)
            {
                // a hit on another player counts for the shooter
                PlayerControlComponent shooter = _parentObj != null ? _parentObj.Components.FindComponent<PlayerControlComponent>() : null;
                if (shooter != null)
                {
                    int hits;
                    PlayerData shooterData = PlayerManager.Instance.GetPlayer(shooter.PlayerNum);
                    shooterData.GetData("hits", out hits);
                    shooterData.SetData("hits", hits + 1);
                }

                // Only the single-player level loses players; the match levels keep theirs.
                if (LevelSM.Instance.CurrentLevel == SinglePlayerLevel.Instance)
                {
                    SinglePlayerLevel.Instance.SetCameraShake(true);
                    // Player1 loses health directly. Player2 spends energy first: with energy 2,
                    // its next two hits bring energy to 1 and then 0, and the third costs health.
                    // A player with any other name only shakes the camera.
                    if (theirObject.Name == "Player1")
                        player.Player1Health -= 1;
                    else if (theirObject.Name == "Player2")
                    {
                        if (player.PlayerEnergy > 0)
                            player.PlayerEnergy -= 1;
                        else
                            player.Player2Health -= 1;
                        player.SinceHit = 15.0f;
                    }
                    // Every player's component holds both health counters, but only the one
                    // matching its name goes down, so this test in effect checks the hit player's
                    // own health.
                    if (player.Player1Health <= 0 || player.Player2Health <= 0)
                        _Kill(theirObject);
                }
            }

            // Without DestroyOnCollision the projectile keeps flying and can hit again.
            if (_destroyOnCollision)
            {
                ourObject.MarkForDelete = true;
                TorqueObjectDatabase.Instance.Unregister(ourObject);
            }
        }

        /// <summary>
        /// Leaves blood where the object was, plays the death cue and removes it.
        /// </summary>
        private void _Kill(T2DSceneObject victim)
        {
            // Each kill leaves a new registered blood sprite at the victim's position, marks and
            // unregisters the victim, and plays the death cue once.
            T2DAnimatedSprite bloodSpill = (T2DAnimatedSprite)GameData.Instance.GetBloodTemplate().Clone();
            bloodSpill.Position = victim.Position;
            TorqueObjectDatabase.Instance.Register(bloodSpill);
            victim.MarkForDelete = true;
            GameData.Instance.SoundBank.PlayCue("death1");
            TorqueObjectDatabase.Instance.Unregister(victim);
        }

        /// <summary>
        /// Only CollidesWith and DestroyOnCollision carry over; the shooter is set on each shot.
        /// </summary>
        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);

            // obj must be a CombustibleComponent; any other type throws InvalidCastException here.
            CombustibleComponent targetObj = (CombustibleComponent)obj;
            targetObj.CollidesWith = CollidesWith;
            targetObj.DestroyOnCollision = DestroyOnCollision;
        }

        protected override bool _OnRegister(TorqueObject owner)
        {
            // Registration fails on anything but a scene object, because the collision setup below
            // needs T2DSceneObject.
            if (!base._OnRegister(owner) || !(Owner is T2DSceneObject))
                return false;

            _sceneObj = Owner as T2DSceneObject;
            _sceneObj.CollisionsEnabled = true;
            // Assigning the delegate replaces whatever OnCollision handler the object had, so this
            // component becomes its object's collision handler.
            _sceneObj.Collision.OnCollision = new T2DOnCollisionDelegate(OnCollision);

            return true;
        }
    }
}
