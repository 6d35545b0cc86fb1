/*
 * Drives one enemy's behaviour on each tick and spawns its projectiles. Every tick picks the
 * nearer live human player as the target. While a countdown set from outside is positive, the
 * enemy charges that target. Otherwise it runs the movement and firing pattern chosen by AIType.
 * _Fire clones projectile templates, aims them along the enemy's rotation, gives them a velocity
 * and registers them. Unless the AI type is 3, it also pushes the enemy backwards. Velocity is
 * damped at the end of every tick, whichever branch ran.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using GarageGames.Torque.Materials;
using GarageGames.Torque.Util;
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using GarageGames.Torque.MathUtil;
using TorqueCombat.Level;

namespace TorqueCombat
{
    /// <summary>
    /// Added to an enemy sprite, it registers a tick callback when it is registered with that
    /// sprite. ProjectileTemplate must be set before the first shot, because _Fire clones it.
    /// </summary>
    class AIPlayerControlComponent : TorqueComponent, ITickObject
    {
        /// <summary>
        /// Source of the random rotations used by AI type 1.
        /// </summary>
        private Random gen = new Random();
        private Vector2 arbPos = new Vector2(15f, 15f);
        private T2DSceneObject proj = null;

        private const int _maxProjectileSounds = 20;
        private float _damping = 0.9f;
        private float _angularDamping = 0.9f;
        private float _projectileVelocity = 300.0f;
        private float _speed = 10.0f;
        private float _projectileKickback = 5000.0f;

        private Cue[] _projectileSounds = new Cue[_maxProjectileSounds];
        private int _nextFreeProjectileSound = 0;
        /// <summary>
        /// Seconds left in the charge phase, set through setTime. While it is positive, the normal
        /// AI patterns are skipped.
        /// </summary>
        float _playerCountdownToNormalAI = 0f;
        /// <summary>
        /// Wander timer for AI type 4. It runs from 5 down to 0 while heading to one point, then
        /// down to -5 while heading to another, and then resets to 2.
        /// </summary>
        float _aiWanderTime = 5f;
        Vector2 farAway = new Vector2(100000000000, 1000000000000000);
        bool isEngaged = false;

        #region Tickability

        private int _aiType;
        private T2DSceneObject closestPlayerOld;
        private Vector2 newVec;
        private T2DSceneObject _projectileTemplate;
        private T2DSceneObject _player;
        private T2DSceneObject closestPlayer;
        private TorqueObjectType _projectileDoNotHitType;
        private float _playerCountdownToFire;

        public int AIType
        {
            get { return _aiType; }
            set { this._aiType = value; }
        }

        public T2DSceneObject ProjectileTemplate
        {
            get { return _projectileTemplate; }
            set { _projectileTemplate = value; }
        }

        public T2DSceneObject getClosestPlayer()
        {
            return closestPlayerOld;
        }

        public void setClosestPlayer(T2DSceneObject closest)
        {
            closestPlayerOld = closest;
        }

        public void setTime(float ctdwn)
        {
            _playerCountdownToNormalAI = ctdwn;
        }

        /// <summary>
        /// Picks a target, runs either the charge phase or the AIType pattern, then damps velocity.
        /// The steering calls add to velocity rather than set it, so movement builds up over ticks.
        /// </summary>
        public void ProcessTick(Move move, float elapsed)
        {
            // Targets are looked up by name in the level's player group. When both players exist,
            // index 0 and index 1 are compared by distance.
            if (SinglePlayerLevel.Instance.getPlayerGroup().FindObject("Player1", false) != null && SinglePlayerLevel.Instance.getPlayerGroup().FindObject("Player2", false) != null)
            {
                T2DSceneObject player1 = (T2DSceneObject)SinglePlayerLevel.Instance.getPlayerGroup().GetObject(0);
                T2DSceneObject player2 = (T2DSceneObject)SinglePlayerLevel.Instance.getPlayerGroup().GetObject(1);
                float distance1 = Vector2.Distance(_player.Position, player1.Position);
                float distance2 = Vector2.Distance(_player.Position, player2.Position);
                if (distance1 < distance2)
                {
                    closestPlayer = player1;
                }
                else
                {
                    closestPlayer = player2;
                }
            }
            else if (SinglePlayerLevel.Instance.getPlayerGroup().FindObject("Player1", false) != null && SinglePlayerLevel.Instance.getPlayerGroup().FindObject("Player2", false) == null)
            {
                T2DSceneObject player1 = (T2DSceneObject)SinglePlayerLevel.Instance.getPlayerGroup().GetObject(0);
                closestPlayer = player1;
            }
            else if (SinglePlayerLevel.Instance.getPlayerGroup().FindObject("Player1", false) == null && SinglePlayerLevel.Instance.getPlayerGroup().FindObject("Player2", false) != null)
            {
                T2DSceneObject player2 = (T2DSceneObject)SinglePlayerLevel.Instance.getPlayerGroup().GetObject(0);
                closestPlayer = player2;
            }
            else if (SinglePlayerLevel.Instance.getPlayerGroup().FindObject("Player1", false) == null && SinglePlayerLevel.Instance.getPlayerGroup().FindObject("Player2", false) == null)
            {
                // With no human player left, the enemy targets itself, which makes distance zero.
                closestPlayer = _player;
            }

            setClosestPlayer(closestPlayer);
            // attackAngle and distance are computed once and shared by every branch below.
            float attackAngle = T2DVectorUtil.AngleFromTarget(_player.Position, closestPlayer.Position);
            float distance = Vector2.Distance(_player.Position, closestPlayer.Position);
            
            // In the charge phase the enemy faces and accelerates toward the target, at 30 for
            // type 3 and _speed otherwise. The phase ends early once the target is within 300.
            if (_playerCountdownToNormalAI > 0)
            {
                _playerCountdownToNormalAI -= elapsed;
                if (closestPlayer != null)
                {
                    _player.Rotation = T2DVectorUtil.AngleFromTarget(_player.Position, closestPlayer.Position);
                    if (this._aiType == 3)
                        _player.Physics.Velocity += T2DVectorUtil.VelocityFromTarget(_player.Position, closestPlayer.Position, 30.0f);
                    else
                    {
                        _player.Physics.Velocity += T2DVectorUtil.VelocityFromTarget(_player.Position, closestPlayer.Position, _speed);
                    }
                    if (distance <= 300)
                        _playerCountdownToNormalAI = 0;
                }
            }

            // The check follows the charge block, so a charge that ends this tick hands over to
            // the normal pattern in the same tick.
            if (_playerCountdownToNormalAI <= 0)
            {
                if (_playerCountdownToFire > 0)
                {
                    _playerCountdownToFire -= elapsed;
                }

                switch (this._aiType)
                {
                    case 0:
                        if (closestPlayer != null)
                        {
                            // Type 0 fires every 0.8 s within 300 of the target. Only between 100
                            // and 300 does it also accelerate toward the target.
                            if (distance < 100)
                            {
                                _player.Rotation = attackAngle;
                                _player.Physics.Velocity += T2DVectorUtil.VelocityFromTarget(_player.Position, _player.Position, _speed);
                                if (_playerCountdownToFire > 0)
                                {
                                    // The cooldown was already reduced above, so in this band it
                                    // drains by twice the elapsed time. A reset of 0.8 clears
                                    // after about 0.4 s of ticks.
                                    _playerCountdownToFire -= elapsed;
                                }
                                if (_playerCountdownToFire <= 0)
                                {
                                    _Fire(1, "normal", "normal");
                                    _playerCountdownToFire = 0.8f;
                                }
                            }
                            if (distance < 300 && distance > 100)
                            {
                                _player.Rotation = attackAngle;
                                _player.Physics.Velocity += T2DVectorUtil.VelocityFromTarget(_player.Position, closestPlayer.Position, _speed);
                                if (_playerCountdownToFire > 0)
                                {
                                    _playerCountdownToFire -= elapsed;
                                }
                                if (_playerCountdownToFire <= 0)
                                {
                                    _Fire(1, "normal", "normal");
                                    _playerCountdownToFire = 0.8f;
                                }
                            }
                        }
                        break;
                    case 1:
                        if (closestPlayer != null)
                        {
                            if (distance <= 200)
                            {
                                // gen.Next() returns a non-negative int, used as a random heading
                                // in degrees. Type 1 spins randomly and fires every 0.1 s within
                                // 200, and only drifts toward the target between 200 and 300.
                                _player.Rotation = gen.Next();
                                _player.Physics.Velocity += T2DVectorUtil.VelocityFromTarget(_player.Position, _player.Position, _speed);
                                if (_playerCountdownToFire > 0)
                                {
                                    _playerCountdownToFire -= elapsed;
                                }
                                if (_playerCountdownToFire <= 0)
                                {
                                    _Fire(1, "normal", "normal");
                                    _playerCountdownToFire = 0.1f;
                                }
                            }
                            if (distance < 300 && distance > 200)
                            {
                                _player.Rotation = gen.Next();
                                _player.Physics.Velocity += T2DVectorUtil.VelocityFromTarget(_player.Position, closestPlayer.Position, _speed);
                            }
                        }
                        break;
                    case 2:
                        _player.Rotation = attackAngle;
                        if (distance < 200)
                        {
                            _player.Physics.Velocity += T2DVectorUtil.VelocityFromTarget(_player.Position, closestPlayer.Position, 15.0f);
                        }
                        else
                        {
                            _player.Physics.Velocity += T2DVectorUtil.VelocityFromTarget(_player.Position, closestPlayer.Position, _speed);
                        }
                        break;
                    // Type 3 fires a four-shot spray every 0.3 s whenever the target is within
                    // 450.
                    case 3:
                        if (closestPlayer != null)
                        {
                            if (distance < 450)
                            {
                                isEngaged = true;
                                _player.Rotation = attackAngle;
                                _player.Physics.Velocity += T2DVectorUtil.VelocityFromTarget(_player.Position, _player.Position, _speed);
                                if (_playerCountdownToFire > 0)
                                {
                                    _playerCountdownToFire -= elapsed;
                                }
                                if (_playerCountdownToFire <= 0)
                                {
                                    _Fire(-2, "spray", "chromoth");
                                    _playerCountdownToFire = 0.3f;
                                }
                            }
                        }
                        break;
                    // Type 4 chases at 20 within 200 and at _speed within 500. Beyond 500 it
                    // wanders between two points.
                    case 4:
                        _player.Rotation = attackAngle;
                        if (distance < 200)
                        {
                            _player.Physics.Velocity += T2DVectorUtil.VelocityFromTarget(_player.Position, closestPlayer.Position, 20f);
                        }
                        else if (distance < 500)
                        {
                            _player.Physics.Velocity += T2DVectorUtil.VelocityFromTarget(_player.Position, closestPlayer.Position, _speed);
                        }
                        else
                        {
                            // The fixed seed makes a and b the same two points on every tick.
                            Random rand = new Random(100);
                            Vector2 a = new Vector2(rand.Next(), rand.Next());
                            Vector2 b = new Vector2(rand.Next(), rand.Next());
                            // Timer trace: 5 s heading to a, then until -5 heading to b, then
                            // reset to 2. Later cycles spend 2 s toward a and 5 s toward b.
                            if (_aiWanderTime > 0)
                            {
                                float angle = T2DVectorUtil.AngleFromTarget(_player.Position, a);
                                _player.Rotation = angle;
                                _player.Physics.Velocity += T2DVectorUtil.VelocityFromTarget(_player.Position, a, _speed);
                                _aiWanderTime -= elapsed;
                            }
                            if (_aiWanderTime <= 0)
                            {
                                float angle = T2DVectorUtil.AngleFromTarget(_player.Position, b);
                                _player.Rotation = angle;
                                _player.Physics.Velocity += T2DVectorUtil.VelocityFromTarget(_player.Position, b, _speed);
                                _aiWanderTime -= elapsed;
                                if (_aiWanderTime <= -5)
                                    _aiWanderTime = 2;
                            }
                        }
                        break;
                }
            }
            // Damp angular & linear velocity
            _player.Physics.AngularVelocity *= _angularDamping;
            // Multiplying by 0.9 each tick caps the build-up. If the same step is added every
            // tick, velocity settles where v = 0.9(v + step), which is 9 times the step.
            _player.Physics.VelocityX *= _damping;
            _player.Physics.VelocityY *= _damping;
        }

        public void InterpolateTick(float k)
        {
        }
        #endregion

        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
            AIPlayerControlComponent aipcObj = (AIPlayerControlComponent) obj;

        }

        /// <summary>
        /// Owners that are not scene objects are refused, so _player is never left as a non-scene
        /// object. The tick callback starts ProcessTick for this owner.
        /// </summary>
        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner) || !(base.Owner is T2DSceneObject))
                return false;

            _player = base.Owner as T2DSceneObject;

            // We need processing for player move selection
            ProcessList.Instance.AddTickCallback(base.Owner, this, 0.2f);

            return true;
        }

        /// <summary>
        /// shell is the first loop index, and the loop runs up to 1. A shell of 1 spawns one
        /// projectile; a shell of -2 spawns four, for i = -2, -1, 0 and 1.
        /// </summary>
        private void _Fire(int shell, string solution, string shellType)
        {
            for (int i = shell; i < 2; i++)
            {


                // Spawn the projectile
                if (shellType == "normal") proj = (T2DSceneObject)_projectileTemplate.Clone();
                else if (shellType == "chromoth") proj = (T2DSceneObject)GameData.Instance.GetChromothProjectileTemplate().Clone();
                // A spray adds i * 10 degrees, so the four shots leave at -20, -10, 0 and +10
                // degrees from the enemy's heading.
                if (solution == "normal") proj.Rotation = _player.Rotation;
                else if (solution == "spray") proj.Rotation = (_player.Rotation + (i * 10));
                // Links the projectile's combustion back to this enemy when the template carries
                // that component.
                CombustibleComponent cc = proj.Components.FindComponent<CombustibleComponent>();
                if (cc != null)
                {
                    cc.ParentObject = _player;
                    cc.ParentSoundIndex = _nextFreeProjectileSound;
                }
                proj.Collision.CollidesWith -= _projectileDoNotHitType;
                // Projectiles from enemies can hit AI-typed objects as well as whatever the
                // template already collides with.
                proj.Collision.CollidesWith += GameData.Instance.AIPlayerObjectType;
                // Offsets the spawn point 32.5 units ahead of the body along its rotation. At
                // rotation 0 the point is straight up, at negative Y.
                Vector2 spawnPosition = new Vector2(0, -32.5f);
                Rotation2D rotation = new Rotation2D(MathHelper.ToRadians(_player.Rotation));
                spawnPosition = rotation.Rotate(spawnPosition);
                proj.Position = _player.Position + spawnPosition;
                Vector2 Velocity;
                // This works out to (sin r, -cos r) * 300. At rotation 0 the projectile moves at
                // (0, -300), the same direction as the spawn offset.
                Velocity.X = (float)Math.Sin(MathHelper.ToRadians(-proj.Rotation)) * -_projectileVelocity;
                Velocity.Y = (float)Math.Cos(MathHelper.ToRadians(proj.Rotation)) * -_projectileVelocity;

                proj.Physics.Velocity = Velocity;
                base.Owner.Manager.Register(proj);


                // The kickback works out to (-sin r, cos r) * 5000, opposite to the shot. At
                // rotation 0 it is (0, +5000). Type 3 gets no recoil.
                if (_aiType != 3)
                {
                    Vector2 velocity;
                    velocity.X = (float)Math.Sin(MathHelper.ToRadians(-_player.Rotation + 180)) * -_projectileKickback;
                    velocity.Y = (float)Math.Cos(MathHelper.ToRadians(_player.Rotation - 180)) * -_projectileKickback;
                    _player.Physics.ApplyImpulse(velocity);
                }

                if (_player is T2DStaticSprite)
                {
                    GamepadVibrationComponent gvc = _player.Components.FindComponent<GamepadVibrationComponent>();
                    if (gvc != null)
                    {
                        gvc.SetHighSpeedVibration(0.1f, 0.5f);
                    }
                }

                // A muzzle effect plays only if a particle effect is mounted at the barreltip
                // link.
                T2DParticleEffect pe = _player.GetMountedObject("barreltip") as T2DParticleEffect;

                if (pe != null)
                {
                    pe.PlayEffect(false);
                }

                // The cue plays once per projectile, so a spray plays it four times.
                GameData.Instance.SoundBank.PlayCue("lasrhit3");
            }
        }
    }
}
