/*
 * Shows a half-transparent full-screen pause overlay holding a continue button, an eleven-step
 * volume selector and a menu button. PushToCanvas attaches it to the canvas, saves the focused
 * control, stops gamepad vibration, marks the game paused and sets game time scale to zero.
 * PopFromCanvas undoes each of these and moves the screen back to the root folder. Continue and
 * menu handlers pop the screen first and only then notify the current level, if there is one.
 * Every input handler ignores zero values, and the most recently constructed instance is exposed
 * statically.
 */
using GarageGames.Torque.Core;
using GarageGames.Torque.Fx;
using GarageGames.Torque.GUI;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.Platform;
using GarageGames.Torque.Sim;
using GarageGames.Torque.XNA;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

using TorqueCombat;
using TorqueCombat.GUI;
using TorqueCombat.Level;

namespace TorqueCombat.Canvas
{
    class PauseMenuGUI : GUIControl, IGUIScreen
    {
        /// <summary>
        /// Overwritten by each constructor call, so Instance refers to the last screen built.
        /// </summary>
        private static PauseMenuGUI _instance;
        public static PauseMenuGUI Instance { get { return _instance; } }

        /// <summary>
        /// Stays null until _createPauseMenuGUI has run; the volume handlers and PushToCanvas check
        /// for that.
        /// </summary>
        private GUIBitmapChoice _volumeChoice = null;

        /// <summary>
        /// Set in PushToCanvas and cleared in PopFromCanvas once focus has been handed back to it.
        /// </summary>
        private GUIControl _prevFocusControl;
        
        public PauseMenuGUI()
        {
            // The controls are built before the instance is published, so Instance never points at
            // an empty screen.
            _createPauseMenuGUI();

            _instance = this;
        }

        #region IGUIScreen Members

        public void PushToCanvas()
        {
            GamepadVibrationComponent.PauseVibration = true;

            // set our volume
            if (_volumeChoice != null)
            {
                // The game volume is used as an index into the eleven items, 0 to 10, the same
                // scale the volume handlers write back.
                _volumeChoice.SelectedItem = MyGame.Instance.CurrentSoundVolume;
            }

            // This must be read before SetFocusControl(this) below, or the saved control would be
            // this screen itself.
            _prevFocusControl = GUICanvas.Instance.GetFocusControl();

            // Moving the screen under the canvas is what shows it; PopFromCanvas tests for this
            // folder to see whether the screen is pushed.
            Folder = GUICanvas.Instance;
            GUICanvas.Instance.SetFocusControl(this);

            MyGame.Instance.GamePaused = true;

            // A scale of zero freezes game time while the menu is up; PopFromCanvas sets it back
            // to 1.
            TorqueEngineComponent.Instance.GameTimeScale = 0;
        }

        public void PopFromCanvas()
        {
            Assert.Fatal(Folder != TorqueObjectDatabase.Instance.RootFolder,
                "PauseMenuGUI.PopFromCanvas(): Pause menu not pushed");
            // If the screen was never pushed, time scale, pause flag and focus are left alone, so
            // a second pop changes nothing but the vibration flag below.
            if (Folder != TorqueObjectDatabase.Instance.RootFolder)
            {
                Folder = TorqueObjectDatabase.Instance.RootFolder;

                // Focus is cleared first so that, with no saved control, nothing on the hidden
                // screen keeps focus.
                GUICanvas.Instance.ClearFocusControl();

                TorqueEngineComponent.Instance.GameTimeScale = 1;

                MyGame.Instance.GamePaused = false;

                // Restores focus only when something was focused at push time, then drops the
                // reference so a later pop cannot reuse it.
                if (_prevFocusControl != null)
                {
                    GUICanvas.Instance.SetFocusControl(_prevFocusControl);
                    _prevFocusControl = null;
                }
            }

            // Runs even when the screen was not pushed, so vibration always resumes.
            GamepadVibrationComponent.PauseVibration = false;
        }

        #endregion

        private void _createPauseMenuGUI()
        {
            // Device indices are looked up by name and used for every input binding below.
            int gamepad = InputManager.Instance.FindDevice("gamepad0");
            int keyboard = InputManager.Instance.FindDevice("keyboard");

            GUIStyle guiStyle = new GUIStyle();
            // Alpha 128 of 255 gives a roughly half-transparent black backdrop over the game.
            guiStyle.FillColor = new Color(0, 0, 0, 128);
            guiStyle.PreserveAspectRatio = true;
            guiStyle.Anchor = AnchorFlags.Fill;
            Style = guiStyle;

            Name = CanvasSM.PauseMenuGUIName;
            Layer = 1;
            // All positions below are given in this 1024 by 768 layout.
            Size = new SizeF(1024, 768);
            OnGUIResize = new OnResizeDelegate(CombatUtil.BackdropResized);
            Visible = true;
            // The screen starts in the root folder, off the canvas, until PushToCanvas moves it.
            Folder = TorqueObjectDatabase.Instance.RootFolder;
    
            // These screen-level bindings work whichever child has focus: up and down move focus,
            // and ESC or START continue the game.
            InputMap.BindAction(keyboard, (int)InputEventCode.Key_UP, new InputMap.ActionDelegate(_buttonNavigationPrev));
            InputMap.BindAction(keyboard, (int)InputEventCode.Key_DOWN, new InputMap.ActionDelegate(_buttonNavigationNext));
            InputMap.BindAction(keyboard, (int)InputEventCode.Key_ESC, new InputMap.ActionDelegate(_continueButton));
            InputMap.BindAction(gamepad, (int)InputEventCode.Key_START, new InputMap.ActionDelegate(_continueButton));

            // Controls are stacked downward from here: yPos grows by each control's height, so a
            // 60-pixel-tall continue button puts the volume selector at y 390.
            float xPos = 400;
            float yPos = 330;
    
            GUIBitmapButtonStyle normalStyle = new GUIBitmapButtonStyle();
            normalStyle.SizeToBitmap = true;
            normalStyle.Focusable = true;
            normalStyle.Anchor = AnchorFlags.None;
    			
            GUIBitmapButton gbb = new GUIBitmapButton();
            gbb.Style = normalStyle;
            gbb.Name = "PauseMenuContinueButton";
            gbb.NormalTexture = "data\\textures\\continue";
            gbb.SelectedTexture = "data\\textures\\continue_h";
            gbb.SetPosition(new Vector2(xPos, yPos));
            gbb.Visible = true;
            // Only the continue button focuses on wake, so the menu opens with it selected.
            gbb.FocusOnWake = true;
            gbb.Folder = this;
            // Bound on the button's own input map, while ESC and START above live on the screen's
            // map.
            gbb.InputMap.BindAction(gamepad, (int)InputEventCode.Key_A, new InputMap.ActionDelegate(_continueButton));
            gbb.InputMap.BindAction(keyboard, (int)InputEventCode.Key_RETURN, new InputMap.ActionDelegate(_continueButton));
            gbb.OnGUIGainFocus += _guiGainFocus;
            // Each child stores its starting size and position, truncated to int, in these four
            // cookies.
            gbb.SetCookie(GameData.Instance.GUIControlBaseWidthCookie, new TorqueCookie((int)gbb.Size.Width));
            gbb.SetCookie(GameData.Instance.GUIControlBaseHeightCookie, new TorqueCookie((int)gbb.Size.Height));
            gbb.SetCookie(GameData.Instance.GUIControlBaseXCookie, new TorqueCookie((int)gbb.Position.X));
            gbb.SetCookie(GameData.Instance.GUIControlBaseYCookie, new TorqueCookie((int)gbb.Position.Y));
            yPos += gbb.Size.Height;

            GUIBitmapChoiceStyle choiceStyle = new GUIBitmapChoiceStyle();
            choiceStyle.SizeToBitmap = true;
            // Wrapping is switched off for the volume steps.
            choiceStyle.CycleSelection = false;
            choiceStyle.Focusable = true;
            choiceStyle.Anchor = AnchorFlags.Top | AnchorFlags.Left;

            _volumeChoice = new GUIBitmapChoice();
            _volumeChoice.Style = choiceStyle;
            _volumeChoice.Name = "PauseMenuVolumeButton";
            // Eleven items with indices 0 to 10; each pairs a normal and a highlighted texture and
            // passes an empty third argument.
            _volumeChoice.AddItem("data\\textures\\volume0",  "data\\textures\\volume0_h",  "");
            _volumeChoice.AddItem("data\\textures\\volume1",  "data\\textures\\volume1_h",  "");
            _volumeChoice.AddItem("data\\textures\\volume2",  "data\\textures\\volume2_h",  "");
            _volumeChoice.AddItem("data\\textures\\volume3",  "data\\textures\\volume3_h",  "");
            _volumeChoice.AddItem("data\\textures\\volume4",  "data\\textures\\volume4_h",  "");
            _volumeChoice.AddItem("data\\textures\\volume5",  "data\\textures\\volume5_h",  "");
            _volumeChoice.AddItem("data\\textures\\volume6",  "data\\textures\\volume6_h",  "");
            _volumeChoice.AddItem("data\\textures\\volume7",  "data\\textures\\volume7_h",  "");
            _volumeChoice.AddItem("data\\textures\\volume8",  "data\\textures\\volume8_h",  "");
            _volumeChoice.AddItem("data\\textures\\volume9",  "data\\textures\\volume9_h",  "");
            _volumeChoice.AddItem("data\\textures\\volume10", "data\\textures\\volume10_h", "");
            // Index 10 is only the starting choice; PushToCanvas replaces it with the game volume
            // each time.
            _volumeChoice.SelectedItem = 10;
            _volumeChoice.SetPosition(new Vector2(xPos, yPos));
            _volumeChoice.Visible = true;
            _volumeChoice.FocusOnWake = false;
            _volumeChoice.Folder = this;
            // A, right shoulder, D-pad right, Return and Right step the volume up; the left
            // shoulder, D-pad left and Left step it down.
            _volumeChoice.InputMap.BindAction(gamepad, (int)InputEventCode.Key_A, new InputMap.ActionDelegate(_volumeNext));
            _volumeChoice.InputMap.BindAction(gamepad, (int)InputEventCode.Key_RIGHTSHOULDER, new InputMap.ActionDelegate(_volumeNext));
            _volumeChoice.InputMap.BindAction(gamepad, (int)InputEventCode.Key_DPAD_RIGHT, new InputMap.ActionDelegate(_volumeNext));
            _volumeChoice.InputMap.BindAction(gamepad, (int)InputEventCode.Key_LEFTSHOULDER, new InputMap.ActionDelegate(_volumePrev));
            _volumeChoice.InputMap.BindAction(gamepad, (int)InputEventCode.Key_DPAD_LEFT, new InputMap.ActionDelegate(_volumePrev));
            _volumeChoice.InputMap.BindAction(keyboard, (int)InputEventCode.Key_RETURN, new InputMap.ActionDelegate(_volumeNext));
            _volumeChoice.InputMap.BindAction(keyboard, (int)InputEventCode.Key_LEFT, new InputMap.ActionDelegate(_volumePrev));
            _volumeChoice.InputMap.BindAction(keyboard, (int)InputEventCode.Key_RIGHT, new InputMap.ActionDelegate(_volumeNext));
            _volumeChoice.OnGUIGainFocus +=_guiGainFocus;
            _volumeChoice.SetCookie(GameData.Instance.GUIControlBaseWidthCookie, new TorqueCookie((int)_volumeChoice.Size.Width));
            _volumeChoice.SetCookie(GameData.Instance.GUIControlBaseHeightCookie, new TorqueCookie((int)_volumeChoice.Size.Height));
            _volumeChoice.SetCookie(GameData.Instance.GUIControlBaseXCookie, new TorqueCookie((int)_volumeChoice.Position.X));
            _volumeChoice.SetCookie(GameData.Instance.GUIControlBaseYCookie, new TorqueCookie((int)_volumeChoice.Position.Y));
            yPos += _volumeChoice.Size.Height;

            // The variable is reused for the menu button, which shares normalStyle with the
            // continue button.
            gbb = new GUIBitmapButton();
            gbb.Style = normalStyle;
            gbb.Name = "PauseMenuMenuButton";
            gbb.NormalTexture = "data\\textures\\menu";
            gbb.SelectedTexture = "data\\textures\\menu_h";
            gbb.SetPosition(new Vector2(xPos, yPos));
            gbb.Visible = true;
            gbb.FocusOnWake = false;
            gbb.Folder = this;
            gbb.InputMap.BindAction(gamepad, (int)InputEventCode.Key_A, new InputMap.ActionDelegate(_menuButton));
            gbb.InputMap.BindAction(keyboard, (int)InputEventCode.Key_RETURN, new InputMap.ActionDelegate(_menuButton));
            gbb.OnGUIGainFocus +=_guiGainFocus;
            gbb.SetCookie(GameData.Instance.GUIControlBaseWidthCookie, new TorqueCookie((int)gbb.Size.Width));
            gbb.SetCookie(GameData.Instance.GUIControlBaseHeightCookie, new TorqueCookie((int)gbb.Size.Height));
            gbb.SetCookie(GameData.Instance.GUIControlBaseXCookie, new TorqueCookie((int)gbb.Position.X));
            gbb.SetCookie(GameData.Instance.GUIControlBaseYCookie, new TorqueCookie((int)gbb.Position.Y));
            yPos += gbb.Size.Height;

            GUIBitmapStyle bitmapStyle = new GUIBitmapStyle();
            bitmapStyle.SizeToBitmap = true;
            bitmapStyle.Anchor = AnchorFlags.None;
    			
            // A fixed image at 790, 601 with no input bindings or focus handler.
            GUIBitmap gb = new GUIBitmap();
            gb.Style = bitmapStyle;
            gb.Bitmap = @"data\textures\BackAndSelect";
            gb.SetPosition(new Vector2(790, 601));
            gb.Visible = true;
            gb.Folder = this;
            gb.SetCookie(GameData.Instance.GUIControlBaseWidthCookie, new TorqueCookie((int)gb.Size.Width));
            gb.SetCookie(GameData.Instance.GUIControlBaseHeightCookie, new TorqueCookie((int)gb.Size.Height));
            gb.SetCookie(GameData.Instance.GUIControlBaseXCookie, new TorqueCookie((int)gb.Position.X));
            gb.SetCookie(GameData.Instance.GUIControlBaseYCookie, new TorqueCookie((int)gb.Position.Y));

        }

        /// <summary>
        /// Attached to all three interactive controls, so every focus change plays the same cue.
        /// </summary>
        private void _guiGainFocus(GUIControl ctrl)
        {
            GameData.Instance.SoundBank.PlayCue("mouseOver");
        }        

        private void _buttonNavigationPrev(float val)
        {
            // A zero value triggers nothing, so only non-zero input moves focus.
            if (Epsilon.FloatIsNotZero(val))
            {
                GUICanvas.Instance.FocusPrev(SearchPolicy.ToGroup);
            }
        }

        private void _buttonNavigationNext(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                GUICanvas.Instance.FocusNext(SearchPolicy.ToGroup);
            }
        }

        /// <summary>
        /// Shared by ESC, START and the continue button's own A and Return bindings.
        /// </summary>
        private void _continueButton(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                GameData.Instance.SoundBank.PlayCue("mouseDown");
                _PauseMenuContinue();
            }
        }

        private void _menuButton(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                GameData.Instance.SoundBank.PlayCue("mouseDown");
                _PauseMenuMenu();
            }
        }

        private void _volumeNext(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                if (_volumeChoice != null)
                {
                    // The new index is stored as the game volume only after the selector has
                    // moved, so the two stay equal.
                    _volumeChoice.NextItem();

                    MyGame.Instance.CurrentSoundVolume = _volumeChoice.SelectedItem;

                    GameData.Instance.SoundBank.PlayCue("volumeChange");
                }
            }
        }

        private void _volumePrev(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                if (_volumeChoice != null)
                {
                    _volumeChoice.PrevItem();

                    MyGame.Instance.CurrentSoundVolume = _volumeChoice.SelectedItem;

                    GameData.Instance.SoundBank.PlayCue("volumeChange");
                }
            }
        }

        /// <summary>
        /// Protected and virtual, so a subclass can change what continuing does.
        /// </summary>
        protected virtual void _PauseMenuContinue()
        {
            // pop the Canvas first to unpause the game so the 
            // second callback doesn't immediately pause the game
            PopFromCanvas();

            // With no current level the game is still unpaused, but nothing else is notified.
            if (LevelSM.Instance.CurrentLevel != null)
            {
                LevelSM.Instance.CurrentLevel.PauseMenuContinue();
            }
        }
    
        /// <summary>
        /// Same order as continue: unpause first, then let the level move to the menu.
        /// </summary>
        protected virtual void _PauseMenuMenu()
        {
            // pop the Canvas first to unpause the game so the 
            // second callback doesn't immediately pause the game
            PopFromCanvas();

            if (LevelSM.Instance.CurrentLevel != null)
            {
                LevelSM.Instance.CurrentLevel.PauseMenuMenu();
            }
        }

    }
}
