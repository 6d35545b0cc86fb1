// Stand-in for the engine's GUI: controls are folders of child controls; the canvas holds the
// content control, the focus and what is added to it, and in place of drawing walks what is
// shown each frame for the console picture. Plain: only what the game calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.Rendering;
using GarageGames.Torque.SceneGraph;
using GarageGames.Torque.Sim;

namespace GarageGames.Torque.GUI
{
    /// <summary>
    /// Controls form a tree through their folder children, and the canvas holds one content control
    /// and one focus control. Each Render walks the visible content tree depth first and then the
    /// canvas's own children, adding bitmap names and texts to ConsolePicture before EndFrame.
    /// SetContentControl sizes the new screen to the canvas, resets a splash's timer and clears the
    /// focus, then gives focus to the first FocusOnWake control found depth first. Focus moves in a
    /// cycle among the visible, focusable siblings of the focused control, or among the content's
    /// children when nothing has focus. The search policy argument is ignored in this stub. For
    /// example, with three candidates and focus on the last, the next index is (2 + 1 + 3) % 3 = 0.
    /// A splash fires OnFadeFinished once, and only while it is the content control, when the
    /// seconds passed to Update add up to its fade in, wait and fade out.
    /// </summary>
    [Flags]
    public enum AnchorFlags
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8,
        Center = 16,
        All = Top | Bottom | Left | Right,
        Fill = All,
    }

    /// <summary>Every policy cycles through the focusable controls of the group that holds the focus.</summary>
    public enum SearchPolicy { ChildrenAndSiblings, ToGroup, Linear }

    public delegate void OnResizeDelegate(GUIControl control, Vector2 newPosition, SizeF newSize);
    public delegate void OnGainFocusDelegate(GUIControl control);
    public delegate void OnSplashFinished();

    public interface IGUIScreen { }

    public class GUIStyle
    {
        public bool IsOpaque { get; set; }
        public Color FillColor { get; set; }
        public bool PreserveAspectRatio { get; set; }
        public AnchorFlags Anchor { get; set; }
        public bool Focusable { get; set; }
    }

    public class GUIBitmapStyle : GUIStyle
    {
        /// <summary>No file is read, so a control sized to its bitmap keeps the size it has.</summary>
        public bool SizeToBitmap { get; set; }
        public bool Relative { get; set; }
    }

    public class GUIBitmapBorderStyle : GUIStyle
    {
        public string Bitmap { get; set; }
        public bool AutoSkin { get; set; }
    }

    public class GUITextStyle : GUIStyle
    {
        public bool SizeToText { get; set; }
        public string FontType { get; set; }
    }

    public class GUISplashStyle : GUIStyle
    {
        public float FadeInSec { get; set; }
        public float FadeOutSec { get; set; }
        public float FadeWaitSec { get; set; }
        public string Bitmap { get; set; }
    }

    public class GUIControl : TorqueFolder
    {
        private InputMap _inputMap;

        /// <summary>A control registers itself, so it is found by name from the start.</summary>
        public GUIControl()
        {
            Visible = true;
            TorqueObjectDatabase.Instance.Register(this);
        }

        public GUIStyle Style { get; set; }
        public Vector2 Position { get; set; }
        public SizeF Size { get; set; }
        public bool Visible { get; set; }
        public bool FocusOnWake { get; set; }
        public int Layer { get; set; }
        public OnGainFocusDelegate OnGUIGainFocus { get; set; }
        public OnResizeDelegate OnGUIResize { get; set; }

        public InputMap InputMap
        {
            get
            {
                if (_inputMap == null) _inputMap = new InputMap();
                return _inputMap;
            }
        }

        protected RectangleF _bounds { get { return new RectangleF(Position, Size); } }

        public void SetPosition(Vector2 position) { Position = position; }

        public virtual void Resize(Vector2 newPosition, SizeF newSize)
        {
            Position = newPosition;
            Size = newSize;
            if (OnGUIResize != null)
                OnGUIResize(this, newPosition, newSize);
        }

        public virtual void OnRender(Vector2 offset, RectangleF updateRect)
        {
            _RenderChildControls(offset, updateRect);
        }

        protected void _RenderChildControls(Vector2 offset, RectangleF updateRect)
        {
            foreach (TorqueObject obj in _objects.ToArray())
            {
                GUIControl child = obj as GUIControl;
                if (child != null && child.Visible)
                    child.OnRender(offset + child.Position, updateRect);
            }
        }
    }

    public class GUIBitmap : GUIControl
    {
        public string Bitmap { get; set; }

        public override void OnRender(Vector2 offset, RectangleF updateRect)
        {
            ConsolePicture.Add(Bitmap);
            base.OnRender(offset, updateRect);
        }
    }

    public class GUIBitmapBorder : GUIControl
    {
        public override void OnRender(Vector2 offset, RectangleF updateRect)
        {
            GUIBitmapBorderStyle style = Style as GUIBitmapBorderStyle;
            if (style != null)
                ConsolePicture.Add(style.Bitmap);
            base.OnRender(offset, updateRect);
        }
    }

    public class GUIText : GUIControl
    {
        public string Text { get; set; }

        public override void OnRender(Vector2 offset, RectangleF updateRect)
        {
            ConsolePicture.Add(Text);
            base.OnRender(offset, updateRect);
        }
    }

    /// <summary>Shows its bitmap and calls OnFadeFinished once its fade in, wait and fade out are over.</summary>
    public class GUISplash : GUIControl
    {
        private float _shownSec;
        private bool _finished;

        public OnSplashFinished OnFadeFinished { get; set; }

        internal void _Wake()
        {
            _shownSec = 0;
            _finished = false;
        }

        internal void _Advance(float elapsed)
        {
            GUISplashStyle style = Style as GUISplashStyle;
            _shownSec += elapsed;
            if (!_finished && style != null && _shownSec >= style.FadeInSec + style.FadeWaitSec + style.FadeOutSec)
            {
                _finished = true;
                if (OnFadeFinished != null)
                    OnFadeFinished();
            }
        }

        public override void OnRender(Vector2 offset, RectangleF updateRect)
        {
            GUISplashStyle style = Style as GUISplashStyle;
            if (style != null)
                ConsolePicture.Add(style.Bitmap);
            base.OnRender(offset, updateRect);
        }
    }

    /// <summary>Shows the scene through its camera; the scene itself adds nothing to the picture.</summary>
    public class GUISceneview : GUIControl
    {
        public ISceneCamera Camera { get; set; }
    }

    public class GUICanvas : GUIControl
    {
        public enum SafeAreas { Disabled, TV, Computer, Overscan, Title }

        private static GUICanvas _instance;
        public static GUICanvas Instance { get { return _instance; } }

        private GUIControl _content;
        private GUIControl _focus;

        public GUICanvas()
        {
            _instance = this;
            Name = "Canvas";
            Size = new SizeF(1024, 768);
        }

        public SafeAreas SafeAreaRendering { get; set; }
        public GUIControl LetterBoxControl { get; set; }
        internal GUIControl ContentControl { get { return _content; } }

        public void SetContentControl(string name)
        {
            GUIControl control = TorqueObjectDatabase.Instance.FindObject(name) as GUIControl;
            if (control != null)
                SetContentControl(control);
        }

        /// <summary>Sizes the screen to the canvas and wakes it: its FocusOnWake control gets focus.</summary>
        public void SetContentControl(GUIControl control)
        {
            _content = control;
            _focus = null;
            control.Resize(Vector2.Zero, Size);
            if (control is GUISplash)
                ((GUISplash)control)._Wake();
            GUIControl wake = _FindFocusOnWake(control);
            if (wake != null)
                SetFocusControl(wake);
        }

        public GUIControl GetFocusControl() { return _focus; }

        public void ClearFocusControl() { _focus = null; }

        /// <summary>A container that cannot take focus hands it to its FocusOnWake child.</summary>
        public void SetFocusControl(GUIControl control)
        {
            if (!_IsFocusable(control))
            {
                foreach (TorqueObject obj in control._objects)
                {
                    GUIControl wake = _FindFocusOnWake(obj as GUIControl);
                    if (wake != null)
                    {
                        control = wake;
                        break;
                    }
                }
            }
            if (control == _focus) return;
            _focus = control;
            if (control.OnGUIGainFocus != null)
                control.OnGUIGainFocus(control);
        }

        public void FocusNext(SearchPolicy policy) { _MoveFocus(1); }
        public void FocusPrev(SearchPolicy policy) { _MoveFocus(-1); }

        private void _MoveFocus(int step)
        {
            GUIControl group = (_focus != null ? _focus.Folder as GUIControl : null) ?? _content;
            if (group == null) return;
            List<GUIControl> candidates = new List<GUIControl>();
            foreach (TorqueObject obj in group._objects)
            {
                GUIControl control = obj as GUIControl;
                if (control != null && control.Visible && _IsFocusable(control))
                    candidates.Add(control);
            }
            if (candidates.Count == 0) return;
            int index = candidates.IndexOf(_focus);
            if (index < 0)
                index = step > 0 ? 0 : candidates.Count - 1;
            else
                index = (index + step + candidates.Count) % candidates.Count;
            SetFocusControl(candidates[index]);
        }

        private static bool _IsFocusable(GUIControl control)
        {
            return control.Style != null && control.Style.Focusable;
        }

        private static GUIControl _FindFocusOnWake(GUIControl control)
        {
            if (control == null) return null;
            if (control.FocusOnWake) return control;
            foreach (TorqueObject obj in control._objects)
            {
                GUIControl found = _FindFocusOnWake(obj as GUIControl);
                if (found != null) return found;
            }
            return null;
        }

        internal void Update(float elapsed)
        {
            if (_content is GUISplash)
                ((GUISplash)_content)._Advance(elapsed);
        }

        /// <summary>Walks what is shown: the content control, then the controls added to the canvas.</summary>
        internal void Render()
        {
            if (_content != null && _content.Visible)
                _content.OnRender(_content.Position, _bounds);
            _RenderChildControls(Vector2.Zero, _bounds);
            ConsolePicture.EndFrame();
        }
    }

    public static class GUIUtil
    {
        /// <summary>Creates every screen class of the namespace, so each is found by name.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitGUIScreens(string nameSpace)
        {
            foreach (Type type in Assembly.GetCallingAssembly().GetTypes())
                if (type.Namespace == nameSpace && !type.IsAbstract && typeof(IGUIScreen).IsAssignableFrom(type))
                    Activator.CreateInstance(type, true);
        }
    }
}

namespace GarageGames.Torque.SceneGraph
{
    /// <summary>What a scene view looks through.</summary>
    public interface ISceneCamera { }
}
