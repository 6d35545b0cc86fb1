// Stand-in for the engine's platform input: reads MonoGame's keyboard and pads each update and
// turns changes into press (1) and release (0) events for the input manager.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Sim;

namespace GarageGames.Torque.Platform
{
    /// <summary>
    /// Each Poll compares the keyboard and each of the four pads with their states from the
    /// previous Poll. A held key or button therefore gives one press event and one release event.
    /// Keys use device 0, and pad N uses device N + 1.
    /// </summary>
    internal class InputDevices
    {
        // Pad buttons and the codes the game binds them under.
        private static readonly KeyValuePair<Buttons, int>[] _padCodes =
        {
            new KeyValuePair<Buttons, int>(Buttons.DPadUp, 1),
            new KeyValuePair<Buttons, int>(Buttons.DPadDown, 2),
            new KeyValuePair<Buttons, int>(Buttons.DPadLeft, 4),
            new KeyValuePair<Buttons, int>(Buttons.DPadRight, 8),
            new KeyValuePair<Buttons, int>(Buttons.Start, 16),
            new KeyValuePair<Buttons, int>(Buttons.Back, 32),
            new KeyValuePair<Buttons, int>(Buttons.A, 1024),
            new KeyValuePair<Buttons, int>(Buttons.B, 2048),
            new KeyValuePair<Buttons, int>(Buttons.X, 16384),
            new KeyValuePair<Buttons, int>(Buttons.Y, 32768),
            new KeyValuePair<Buttons, int>(Buttons.LeftShoulder, 262144),
            new KeyValuePair<Buttons, int>(Buttons.RightShoulder, 524288),
        };

        private KeyboardState _keyboard;
        private GamePadState[] _pads = new GamePadState[4];

        internal void Poll()
        {
            InputManager input = InputManager.Instance;
            KeyboardState keyboard = Keyboard.GetState();
            foreach (Keys key in keyboard.GetPressedKeys())
                if (_keyboard.IsKeyUp(key))
                    input.ProcessEvent(0, (int)key, 1);
            foreach (Keys key in _keyboard.GetPressedKeys())
                if (keyboard.IsKeyUp(key))
                    input.ProcessEvent(0, (int)key, 0);
            _keyboard = keyboard;

            for (int pad = 0; pad < 4; pad++)
            {
                GamePadState state = GamePad.GetState((PlayerIndex)pad);
                foreach (KeyValuePair<Buttons, int> button in _padCodes)
                    if (state.IsButtonDown(button.Key) != _pads[pad].IsButtonDown(button.Key))
                        input.ProcessEvent(pad + 1, button.Value, state.IsButtonDown(button.Key) ? 1 : 0);
                _pads[pad] = state;
            }
        }
    }
}

namespace GarageGames.Torque.Fx
{
    /// <summary>Keys take the values of the keys they name; pad codes those of the pad buttons.</summary>
    public enum InputEventCode
    {
        Key_UP = Keys.Up,
        Key_DOWN = Keys.Down,
        Key_LEFT = Keys.Left,
        Key_RIGHT = Keys.Right,
        Key_ESC = Keys.Escape,
        Key_RETURN = Keys.Enter,
        Key_A = 1024,
        Key_START = 16,
        Key_LEFTSHOULDER = 262144,
        Key_RIGHTSHOULDER = 524288,
        Key_DPAD_LEFT = 4,
        Key_DPAD_RIGHT = 8,
    }
}
