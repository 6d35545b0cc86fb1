/*
 * Runs one gamepad's high-speed motor for a set time and then stops it. SetHighSpeedVibration
 * starts the motor and a countdown. UpdateAnimation, called each frame once the component
 * registers for animation callbacks, counts down and stops the motor at zero. Unregistering stops
 * a motor that is still running. The two static flags are shared by every instance and only gate
 * starting.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;

namespace TorqueCombat
{
    /// <summary>
    /// Rumbles its player's gamepad. Nothing rumbles while vibration is not allowed (the options
    /// screen) or is paused (the pause menu).
    /// </summary>
    class GamepadVibrationComponent : TorqueComponent, IAnimatedObject
    {
        private static bool _allowVibration = true;
        private static bool _pauseVibration = false;

        private PlayerIndex _gamepad;
        private float _vibrationTime = 0.0f;

        public static bool AllowVibration
        {
            get { return _allowVibration; }
            set { _allowVibration = value; }
        }

        public static bool PauseVibration
        {
            get { return _pauseVibration; }
            set { _pauseVibration = value; }
        }

        public PlayerIndex Gamepad
        {
            get { return _gamepad; }
            set { _gamepad = value; }
        }

        /// <summary>
        /// Runs the high-speed motor at amount (0 to 1) for the given seconds.
        /// </summary>
        public void SetHighSpeedVibration(float amount, float seconds)
        {
            if (_allowVibration && !_pauseVibration)
            {
                // Only the right, high-frequency motor is driven. A new call replaces the
                // remaining time rather than adding to it: 0.5 s started with 0.2 s left runs for
                // 0.5 s.
                GamePad.SetVibration(_gamepad, 0.0f, amount);
                _vibrationTime = seconds;
            }
        }

        public void UpdateAnimation(float elapsed)
        {
            // Clearing AllowVibration or setting PauseVibration does not stop a buzz already
            // running; it ends when its time runs out.
            if (_vibrationTime > 0.0f)
            {
                _vibrationTime -= elapsed;
                // The motor stops on the first frame the countdown reaches or passes zero. A 0.5 s
                // buzz with 0.2 s frames goes 0.3, 0.1, -0.1 and stops on the third frame.
                if (_vibrationTime <= 0.0f)
                    GamePad.SetVibration(_gamepad, 0.0f, 0.0f);
            }
        }

        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner))
                return false;

            ProcessList.Instance.AddAnimationCallback(Owner, this);
            return true;
        }

        protected override void _OnUnregister()
        {
            if (_vibrationTime > 0.0f)
                GamePad.SetVibration(_gamepad, 0.0f, 0.0f);
        }
    }
}
