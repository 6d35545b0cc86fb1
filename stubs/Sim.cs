// Stand-in for the engine's simulation layer: input maps and their dispatch, and the process
// list that ticks and animates registered objects. Plain: only what the game calls.
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Core;
using GarageGames.Torque.GUI;

namespace GarageGames.Torque.Sim
{
    public enum TorqueKey
    {
        Escape = Keys.Escape,
        Enter = Keys.Enter,
    }

    /// <summary>Buttons 1 to 4 are a pad's A, B, X and Y.</summary>
    public enum TorqueJoystickButton
    {
        Button1 = 1024,
        Button2 = 2048,
        Button3 = 16384,
        Button4 = 32768,
    }

    public class InputMap
    {
        public delegate void ActionDelegate(float val);

        private static InputMap _global = new InputMap();
        public static InputMap Global { get { return _global; } }

        private Dictionary<long, ActionDelegate> _actions = new Dictionary<long, ActionDelegate>();

        public void BindAction(int device, int code, ActionDelegate action)
        {
            _actions[((long)device << 32) | (uint)code] = action;
        }

        /// <summary>Fires the action bound to the device and code; false where there is none.</summary>
        internal bool Fire(int device, int code, float value)
        {
            ActionDelegate action;
            if (!_actions.TryGetValue(((long)device << 32) | (uint)code, out action))
                return false;
            action(value);
            return true;
        }
    }

    public class InputManager
    {
        private static InputManager _instance;
        public static InputManager Instance { get { return _instance; } }

        private List<InputMap> _pushed = new List<InputMap>();

        public InputManager() { _instance = this; }

        /// <summary>"keyboard" is device 0 and "gamepad0".."gamepad3" are 1 to 4.</summary>
        public int FindDevice(string name)
        {
            if (name == "keyboard") return 0;
            for (int pad = 0; pad < 4; pad++)
                if (name == "gamepad" + pad) return pad + 1;
            return -1;
        }

        public void PushInputMap(InputMap map) { _pushed.Add(map); }
        public void PopInputMap(InputMap map) { _pushed.Remove(map); }

        /// <summary>
        /// Hands one event (value 1 for a press, 0 for a release) to the first map that binds its
        /// device and code: the focused control and its parents (with no focus, the content
        /// control), then the pushed maps, newest first, then the global map.
        /// </summary>
        public void ProcessEvent(int device, int code, float value)
        {
            GUICanvas canvas = GUICanvas.Instance;
            GUIControl control = canvas.GetFocusControl() ?? canvas.ContentControl;
            for (; control != null; control = control.Folder as GUIControl)
                if (control.InputMap.Fire(device, code, value))
                    return;
            for (int i = _pushed.Count - 1; i >= 0; i--)
                if (_pushed[i].Fire(device, code, value))
                    return;
            InputMap.Global.Fire(device, code, value);
        }
    }

    public class Move { }

    public interface ITickObject
    {
        void ProcessTick(Move move, float elapsed);
        void InterpolateTick(float k);
    }

    public interface IAnimatedObject
    {
        void UpdateAnimation(float elapsed);
    }

    /// <summary>Ticks and animates the objects that asked for it, while they stay registered.</summary>
    public class ProcessList
    {
        private static ProcessList _instance;
        public static ProcessList Instance { get { return _instance; } }

        private List<KeyValuePair<TorqueObject, ITickObject>> _ticks = new List<KeyValuePair<TorqueObject, ITickObject>>();
        private List<KeyValuePair<TorqueObject, IAnimatedObject>> _animations = new List<KeyValuePair<TorqueObject, IAnimatedObject>>();

        public ProcessList() { _instance = this; }

        public void AddTickCallback(TorqueObject obj, ITickObject tickObject, float priority)
        {
            _ticks.Add(new KeyValuePair<TorqueObject, ITickObject>(obj, tickObject));
        }

        public void AddAnimationCallback(TorqueObject obj, IAnimatedObject animatedObject)
        {
            _animations.Add(new KeyValuePair<TorqueObject, IAnimatedObject>(obj, animatedObject));
        }

        internal void Tick(float elapsed)
        {
            _ticks.RemoveAll(entry => !entry.Key.IsRegistered);
            foreach (KeyValuePair<TorqueObject, ITickObject> entry in _ticks.ToArray())
                if (entry.Key.IsRegistered)
                    entry.Value.ProcessTick(null, elapsed);
        }

        internal void Animate(float elapsed)
        {
            _animations.RemoveAll(entry => !entry.Key.IsRegistered);
            foreach (KeyValuePair<TorqueObject, IAnimatedObject> entry in _animations.ToArray())
                if (entry.Key.IsRegistered)
                    entry.Value.UpdateAnimation(elapsed);
        }
    }
}
