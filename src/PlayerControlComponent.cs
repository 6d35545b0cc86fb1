/*
 * Turns held input into tank motion and shots on each tick. On registering, it binds a keyboard
 * key set (for player numbers 0 and 1 only) and the gamepad matching the player number to lambdas
 * that store each action's latest value. It then pushes that input map and adds a tick callback.
 * While InputActive is set, ProcessTick sets angular velocity from left and right, sets or damps
 * linear velocity, and fires when the fire value is nonzero and the countdown has run out. _Fire
 * spawns projectiles from the template, triggers the muzzle effect, rumble and sound, and counts a
 * shot in PlayerManager.
 */
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Core;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;

namespace TorqueCombat
{
    /// <summary>
    /// Drives a human player's tank from its gamepad and keyboard keys each tick: turning, thrust
    /// and strafing, and firing the pistol or, while it has ammo, the shotgun. With its input off
    /// it does nothing.
    /// </summary>
    class PlayerControlComponent : TorqueComponent, ITickObject
    {
        private const float _projectileVelocity = 300.0f;
        private const float _shotgunSpread = 10.0f;
        /// <summary>
        /// This is the per-tick multiplier on velocity when there is no movement input: after three
        /// such ticks, speed is 0.9^3, about 0.73 of its start.
        /// </summary>
        private const float _damping = 0.9f;

        /// <summary>
        /// Set in _OnRegister, and ProcessTick uses it unchecked, so InputActive must not be set
        /// before the component registers.
        /// </summary>
        private T2DSceneObject _player;
        private int _playerNum;
        private bool _inputActive = false;
        private InputMap _inputMap;

        // held inputs: 1 while held, 0 once released
        private float _forward, _back, _left, _right, _strafeLeft, _strafeRight, _fire;
        private float _fireCountdown = 0.0f;

        /// <summary>
        /// This lists the weapon names the player has collected; firing reads only _weaponType, not
        /// this list.
        /// </summary>
        private ArrayList _availableWeapons = new ArrayList();
        private string _weaponType = "Pistol";
        private int _shotgunAmmo = 0;

        public PlayerControlComponent()
        {
            _availableWeapons.Add("Pistol");
        }

        /// <summary>
        /// The player's number, from 0; it picks the keys, the gamepad and the PlayerManager slot.
        /// </summary>
        public int PlayerNum
        {
            get { return _playerNum; }
            set { _playerNum = value; }
        }

        public bool InputActive
        {
            get { return _inputActive; }
            set { _inputActive = value; }
        }

        public int ShotgunAmmo
        {
            get { return _shotgunAmmo; }
            set { _shotgunAmmo = value; }
        }

        public ArrayList getavailableWeapons()
        {
            return _availableWeapons;
        }

        public void setavailableWeapons(string weapon)
        {
            _availableWeapons.Add(weapon);
        }

        /// <summary>
        /// Any name other than "Shotgun" fires as the pistol. Switching to the shotgun with 0 ammo
        /// still fires one spread of three, which takes ammo to -1 and reverts to the pistol.
        /// </summary>
        public void setweaponType(string weapon)
        {
            _weaponType = weapon;
        }

        public void ProcessTick(Move move, float elapsed)
        {
            if (!_inputActive)
                return;

            GameData data = GameData.Instance;
            // With each value at 0 or 1, right minus left is -1, 0 or 1, so holding both turn
            // inputs cancels the turn.
            _player.Physics.AngularVelocity = (_right - _left) * data.MaxPlayerAngularVelocity;

            // Rotation 0 faces -Y; strafing is across the heading.
            float radians = MathHelper.ToRadians(_player.Rotation);
            // At rotation 90, sin gives 1 and -cos gives 0, so heading is (1, 0); across is then
            // (0, 1), the heading turned a quarter.
            Vector2 heading = new Vector2((float)Math.Sin(radians), -(float)Math.Cos(radians));
            Vector2 across = new Vector2(-heading.Y, heading.X);
            float strafe = MyGame.Instance.AllowStrafing ? _strafeRight - _strafeLeft : 0.0f;

            // Forward and back held together cancel and count as no thrust, so the tank coasts
            // down under damping instead of stopping at once.
            if (_forward != _back || strafe != 0.0f)
            {
                Vector2 velocity = heading * (_forward - _back) * data.MaxPlayerVelocity
                                 + across * strafe * data.MaxPlayerStrafingVelocity;
                // Combined thrust and strafe are capped at MaxPlayerVelocity. For example, with
                // both maxima at 100, full thrust plus full strafe has length about 141 and is
                // scaled back to 100 in the same direction.
                if (velocity.Length() > data.MaxPlayerVelocity)
                    velocity = Vector2.Normalize(velocity) * data.MaxPlayerVelocity;
                // Velocity is set outright, not added to, so any other change to it lasts only
                // until the next tick with input.
                _player.Physics.Velocity = velocity;
            }
            else
            {
                _player.Physics.Velocity *= _damping;
            }

            // The countdown only runs while input is active, because the method returns early
            // otherwise.
            if (_fireCountdown > 0.0f)
                _fireCountdown -= elapsed;
            if (Epsilon.FloatIsNotZero(_fire) && _fireCountdown <= 0.0f)
            {
                _Fire();
                // The countdown is reset, not topped up, so any time by which it overshot zero is
                // lost; held fire gives at most one trigger per PlayerFireRate seconds.
                _fireCountdown = data.PlayerFireRate;
            }
        }

        /// <summary>
        /// Empty: nothing is interpolated between ticks.
        /// </summary>
        public void InterpolateTick(float k)
        {
        }

        /// <summary>
        /// The pistol fires one shot; the shotgun a spread of three for one ammo, and it gives way
        /// to the pistol once its ammo is gone.
        /// </summary>
        private void _Fire()
        {
            // A spread of 0 gives the single shot i = 0. A spread of 1 gives i = -1, 0 and 1,
            // turned -10, 0 and +10 degrees from the tank's heading.
            int spread = 0;
            if (_weaponType == "Shotgun")
            {
                spread = 1;
                _shotgunAmmo--;
                if (_shotgunAmmo <= 0)
                    _weaponType = "Pistol";
            }

            for (int i = -spread; i <= spread; i++)
            {
                // CopyTo of CombustibleComponent does not carry ParentObject, so the shooter is
                // set on each clone here.
                T2DSceneObject proj = (T2DSceneObject)GameData.Instance.GetProjectileTemplate().Clone();
                proj.Rotation = _player.Rotation + i * _shotgunSpread;
                CombustibleComponent cc = proj.Components.FindComponent<CombustibleComponent>();
                if (cc != null)
                    cc.ParentObject = _player;

                // From the nose, as the enemies fire.
                Rotation2D rotation = new Rotation2D(MathHelper.ToRadians(_player.Rotation));
                // Every shot of a spread starts at the same point, 32.5 units ahead of the tank's
                // centre along its heading; only their directions differ.
                proj.Position = _player.Position + rotation.Rotate(new Vector2(0, -32.5f));
                float radians = MathHelper.ToRadians(proj.Rotation);
                // Velocity follows each shot's own rotation, so spread shots diverge at speed 300.
                proj.Physics.Velocity = new Vector2((float)Math.Sin(radians), -(float)Math.Cos(radians)) * _projectileVelocity;
                Owner.Manager.Register(proj);
            }

            // The muzzle effect is optional: a tank with no particle effect mounted at barreltip
            // skips it.
            T2DParticleEffect pe = _player.GetMountedObject("barreltip") as T2DParticleEffect;
            if (pe != null)
                pe.PlayEffect(false);

            // A rumble of 0.1 for 0.5 s, which GamepadVibrationComponent skips while vibration is
            // not allowed or is paused.
            GamepadVibrationComponent gvc = _player.Components.FindComponent<GamepadVibrationComponent>();
            if (gvc != null)
                gvc.SetHighSpeedVibration(0.1f, 0.5f);

            GameData.Instance.SoundBank.PlayCue("lasrhit3");

            int shotsFired;
            PlayerData playerData = PlayerManager.Instance.GetPlayer(_playerNum);
            playerData.GetData("shotsFired", out shotsFired);
            // One shot is counted per trigger, even when the shotgun launched three projectiles.
            playerData.SetData("shotsFired", shotsFired + 1);
        }

        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner) || !(Owner is T2DSceneObject))
                return false;

            _player = Owner as T2DSceneObject;
            ProcessList.Instance.AddTickCallback(Owner, this, 0.2f);

            // Player 1 drives with W/S, A/D, Q/E and Space, player 2 with the arrows, comma,
            // period and right Control; each also answers the gamepad of its number.
            int keyboard = InputManager.Instance.FindDevice("keyboard");
            // The device name is built from the number, so player 0 answers gamepad0 and player 1
            // answers gamepad1.
            int gamepad = InputManager.Instance.FindDevice("gamepad" + _playerNum);
            _inputMap = new InputMap();
            // Player numbers 2 and up get no keyboard keys, only their gamepad.
            if (_playerNum == 0)
                _BindKeys(keyboard, Keys.W, Keys.S, Keys.A, Keys.D, Keys.Q, Keys.E, Keys.Space);
            else if (_playerNum == 1)
                _BindKeys(keyboard, Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.OemComma, Keys.OemPeriod, Keys.RightControl);
            // Gamepad and keyboard write the same fields, so whichever device reported last sets
            // each value.
            _inputMap.BindAction(gamepad, (int)Buttons.DPadUp, val => _forward = val);
            _inputMap.BindAction(gamepad, (int)Buttons.DPadDown, val => _back = val);
            _inputMap.BindAction(gamepad, (int)MyInputMapTypes.Left, val => _left = val);
            _inputMap.BindAction(gamepad, (int)MyInputMapTypes.Right, val => _right = val);
            _inputMap.BindAction(gamepad, (int)MyInputMapTypes.x, val => _strafeLeft = val);
            _inputMap.BindAction(gamepad, (int)MyInputMapTypes.A, val => _strafeRight = val);
            _inputMap.BindAction(gamepad, (int)MyInputMapTypes.a, val => _fire = val);
            // The map pushed here is popped in _OnUnregister; the push and pop must stay paired.
            InputManager.Instance.PushInputMap(_inputMap);

            return true;
        }

        protected override void _OnUnregister()
        {
            InputManager.Instance.PopInputMap(_inputMap);
        }

        /// <summary>
        /// Binds one keyboard layout's seven actions to the same fields the gamepad bindings use.
        /// </summary>
        private void _BindKeys(int keyboard, Keys forward, Keys back, Keys left, Keys right, Keys strafeLeft, Keys strafeRight, Keys fire)
        {
            _inputMap.BindAction(keyboard, (int)forward, val => _forward = val);
            _inputMap.BindAction(keyboard, (int)back, val => _back = val);
            _inputMap.BindAction(keyboard, (int)left, val => _left = val);
            _inputMap.BindAction(keyboard, (int)right, val => _right = val);
            _inputMap.BindAction(keyboard, (int)strafeLeft, val => _strafeLeft = val);
            _inputMap.BindAction(keyboard, (int)strafeRight, val => _strafeRight = val);
            _inputMap.BindAction(keyboard, (int)fire, val => _fire = val);
        }
    }
}
