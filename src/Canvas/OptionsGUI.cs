/*
 * Builds the options screen: a backdrop holding three stacked bitmap choice controls for
 * vibration, strafing and sound volume, plus a help image. Each choice keeps its selection as an
 * item index, and the public properties translate those indices. For the two toggles, index 0
 * means enabled; for volume, the index from 0 to 10 is the level itself. Up and Down move focus,
 * the focused choice steps with Left, Right and its other bound inputs, and Back, Start or Escape
 * sets CanvasSM's next state to the main menu. Only the volume handlers write the selection to
 * MyGame.Instance.CurrentSoundVolume as it changes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GarageGames.Torque.Core;
using GarageGames.Torque.GUI;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.Rendering;
using GarageGames.Torque.Sim;
using TorqueCombat.GUI;

namespace TorqueCombat.Canvas
{
    /// <summary>
    /// Settings screen that other code reads and writes through the three properties below. The
    /// selected items of the controls are the only storage for these settings; the class keeps no
    /// separate copy.
    /// </summary>
    public class OptionsGUI : GUIBitmap, IGUIScreen
    {
        /// <summary>
        /// The three choice fields are assigned while the constructor runs, before any property can
        /// be reached from outside.
        /// </summary>
        GUIBitmapChoice _vibrationChoice;
        GUIBitmapChoice _strafingChoice;
        GUIBitmapChoice _volumeChoice;
        /// <summary>
        /// True only when item 0, the On texture, is selected; item 1 or any other index reads as
        /// false. Setting true selects item 0, and setting false selects item 1.
        /// </summary>
        public bool AllowVibrationChoice
        {
            get
            {
                if (_vibrationChoice.SelectedItem == 0)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value)
                    _vibrationChoice.SelectedItem = 0;
                else
                    _vibrationChoice.SelectedItem = 1;
            }
        }
        /// <summary>
        /// Same mapping as AllowVibrationChoice: item 0 is On, and any other index reads as off.
        /// </summary>
        public bool AllowStrafingChoice
        {
            get
            {
                if (_strafingChoice.SelectedItem == 0)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value)
                    _strafingChoice.SelectedItem = 0;
                else
                    _strafingChoice.SelectedItem = 1;
            }
        }
        /// <summary>
        /// Returns the raw item index. The setter assigns first and then clamps to the range 0 to
        /// 10, so 14 ends as 10 and -2 ends as 0. Setting this property only moves the control and
        /// does not update MyGame.Instance.CurrentSoundVolume; only the volume handlers do that.
        /// </summary>
        public int SoundVolumeChoice
        {
            get
            {
                return _volumeChoice.SelectedItem;
            }
            set
            {
                _volumeChoice.SelectedItem = value;
                _volumeChoice.SelectedItem = MathHelper.Clamp(_volumeChoice.SelectedItem, 0, 10);
            }
        }

        /// <summary>
        /// The constructor builds every control at once, so the properties are usable as soon as
        /// construction returns.
        /// </summary>
        public OptionsGUI() : base()
        {
            _createOptionsGUI();
        }

        private void _createOptionsGUI()
        {
            InputManager inputManager = InputManager.Instance;
            int gamepad0 = inputManager.FindDevice("gamepad0");
            int keyboard0 = inputManager.FindDevice("keyboard");

            // As on the main menu, the backdrop keeps an explicit 1024x768 size with its aspect
            // ratio preserved, and resizing is left to CombatUtil.BackdropResized.
            GUIBitmapStyle guiStyle = new GUIBitmapStyle();
            guiStyle.SizeToBitmap = false;
            guiStyle.PreserveAspectRatio = true;
            this.Name = CanvasSM.OptionsMenuGUIName;
            this.Style = guiStyle;
            this.Bitmap = "data\\textures\\StandInTitleNoText";
            this.Size = new SizeF(1024.0f, 768.0f);
            this.OnGUIResize = CombatUtil.BackdropResized;

            // Screen-level bindings act whichever choice has focus. Up and Down move focus, and
            // gamepad Back, gamepad Start or keyboard Escape all return to the main menu.
            this.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Up, _buttonNavigationPrev);
            this.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Down, _buttonNavigationNext);
            this.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.Back, _backToMainMenu);
            this.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.Start, _backToMainMenu);
            this.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Escape, _backToMainMenu);

            // The options column starts at x 400, further left than the main menu's, and stacks
            // downward from y 330 by each control's height.
            float x = 400.0f;
            float y = 330.0f;

            // Shared by the two On/Off toggles. CycleSelection is set here but turned off in the
            // volume style, so only the toggles get the library's cycling behaviour.
            GUIBitmapChoiceStyle choiceStyle = new GUIBitmapChoiceStyle();
            choiceStyle.SizeToBitmap = true;
            choiceStyle.CycleSelection = true;
            choiceStyle.Focusable = true;
            choiceStyle.Anchor = AnchorFlags.None;

            _vibrationChoice = new GUIBitmapChoice();
            _vibrationChoice.Style = choiceStyle;
            _vibrationChoice.Name = "OptionsMenuVibrationChoice";
            // Item order matters: AllowVibrationChoice treats index 0 as On and index 1 as Off.
            // Each item gives a normal texture and a highlighted texture.
            _vibrationChoice.AddItem("data\\textures\\vibrationOn", "data\\textures\\vibrationOn_h", "");
            _vibrationChoice.AddItem("data\\textures\\vibrationOff", "data\\textures\\vibrationOff_h", "");
            _vibrationChoice.SelectedItem = 0;
            _vibrationChoice.SetPosition(new Vector2(x, y));
            _vibrationChoice.Visible = true;
            _vibrationChoice.FocusOnWake = true;

            _vibrationChoice.Folder = this;

            // Forward steps come from gamepad a, Right and A, and from keyboard Enter and Right.
            // Backward steps come from gamepad Left and x, and from keyboard Left. These are bound
            // on the control, so they act only while it has focus.
            _vibrationChoice.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.a, _vibrationNext);
            _vibrationChoice.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.Right, _vibrationNext);
            _vibrationChoice.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.A, _vibrationNext);
            _vibrationChoice.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.Left, _vibrationPrev);
            _vibrationChoice.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.x, _vibrationPrev);
            _vibrationChoice.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Enter, _vibrationNext);
            _vibrationChoice.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Left, _vibrationPrev);
            _vibrationChoice.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Right, _vibrationNext);

            _vibrationChoice.OnGUIGainFocus += this._guiGainFocus;

            // The cookies record each control's width, height, X and Y after SetPosition,
            // truncated to int.
            GameData Cookies = GameData.Instance;
            _vibrationChoice.SetCookie(Cookies.GUIControlBaseWidthCookie, new TorqueCookie((int)(_vibrationChoice.Size.Width)));
            _vibrationChoice.SetCookie(Cookies.GUIControlBaseHeightCookie, new TorqueCookie((int)(_vibrationChoice.Size.Height)));
            _vibrationChoice.SetCookie(Cookies.GUIControlBaseXCookie, new TorqueCookie((int)(_vibrationChoice.Position.X)));
            _vibrationChoice.SetCookie(Cookies.GUIControlBaseYCookie, new TorqueCookie((int)(_vibrationChoice.Position.Y)));

            // The next control goes directly beneath this one; for example, a 50-unit-tall control
            // moves y from 330 to 380.
            y += _vibrationChoice.Size.Height;

            _strafingChoice = new GUIBitmapChoice();
            _strafingChoice.Style = choiceStyle;
            _strafingChoice.Name = "OptionsMenuStrafingChoice";
            _strafingChoice.AddItem("data\\textures\\strafingOn", "data\\textures\\strafingOn_h", "");
            _strafingChoice.AddItem("data\\textures\\strafingOff", "data\\textures\\strafingOff_h", "");
            _strafingChoice.SelectedItem = 0;
            _strafingChoice.SetPosition(new Vector2(x, y));
            _strafingChoice.Visible = true;
            _strafingChoice.FocusOnWake = true;

            _strafingChoice.Folder = this;

            // Same input layout as the vibration choice, routed to the strafing handlers.
            _strafingChoice.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.a, _strafingNext);
            _strafingChoice.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.Right, _strafingNext);
            _strafingChoice.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.A, _strafingNext);
            _strafingChoice.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.Left, _strafingPrev);
            _strafingChoice.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.x, _strafingPrev);
            _strafingChoice.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Enter, _strafingNext);
            _strafingChoice.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Left, _strafingPrev);
            _strafingChoice.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Right, _strafingNext);

            _strafingChoice.OnGUIGainFocus += this._guiGainFocus;

            _strafingChoice.SetCookie(Cookies.GUIControlBaseWidthCookie, new TorqueCookie((int)(_strafingChoice.Size.Width)));
            _strafingChoice.SetCookie(Cookies.GUIControlBaseHeightCookie, new TorqueCookie((int)(_strafingChoice.Size.Height)));
            _strafingChoice.SetCookie(Cookies.GUIControlBaseXCookie, new TorqueCookie((int)(_strafingChoice.Position.X)));
            _strafingChoice.SetCookie(Cookies.GUIControlBaseYCookie, new TorqueCookie((int)(_strafingChoice.Position.Y)));

            y += _strafingChoice.Size.Height;

            // Volume has its own style so that it can turn CycleSelection off while the toggles
            // keep it on.
            GUIBitmapChoiceStyle volumeStyle = new GUIBitmapChoiceStyle();
            volumeStyle.SizeToBitmap = true;
            volumeStyle.CycleSelection = false;
            volumeStyle.Focusable = true;
            volumeStyle.Anchor = AnchorFlags.None;
            _volumeChoice = new GUIBitmapChoice();
            _volumeChoice.Style = volumeStyle;
            _volumeChoice.Name = "OptionsMenuVolumeChoice";
            // Eleven items, indices 0 to 10, added in level order. This count matches the 0 to 10
            // clamp in SoundVolumeChoice.
            _volumeChoice.AddItem("data\\textures\\volume0", "data\\textures\\volume0_h", "");
            _volumeChoice.AddItem("data\\textures\\volume1", "data\\textures\\volume1_h", "");
            _volumeChoice.AddItem("data\\textures\\volume2", "data\\textures\\volume2_h", "");
            _volumeChoice.AddItem("data\\textures\\volume3", "data\\textures\\volume3_h", "");
            _volumeChoice.AddItem("data\\textures\\volume4", "data\\textures\\volume4_h", "");
            _volumeChoice.AddItem("data\\textures\\volume5", "data\\textures\\volume5_h", "");
            _volumeChoice.AddItem("data\\textures\\volume6", "data\\textures\\volume6_h", "");
            _volumeChoice.AddItem("data\\textures\\volume7", "data\\textures\\volume7_h", "");
            _volumeChoice.AddItem("data\\textures\\volume8", "data\\textures\\volume8_h", "");
            _volumeChoice.AddItem("data\\textures\\volume9", "data\\textures\\volume9_h", "");
            _volumeChoice.AddItem("data\\textures\\volume10", "data\\textures\\volume10_h", "");
            // Starts at the top index, 10. This sets only the control; the game's volume is not
            // assigned here.
            _volumeChoice.SelectedItem = 10;
            _volumeChoice.SetPosition(new Vector2(x, y));
            _volumeChoice.Visible = true;
            _volumeChoice.FocusOnWake = true;

            _volumeChoice.Folder = this;

            // Same inputs as the toggles, but these handlers also push the new index to the game
            // volume.
            _volumeChoice.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.a, _volumeNext);
            _volumeChoice.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.Right, _volumeNext);
            _volumeChoice.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.A, _volumeNext);
            _volumeChoice.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.Left, _volumePrev);
            _volumeChoice.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.x, _volumePrev);
            _volumeChoice.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Enter, _volumeNext);
            _volumeChoice.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Left, _volumePrev);
            _volumeChoice.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Right, _volumeNext);

            _volumeChoice.OnGUIGainFocus += this._guiGainFocus;
            _volumeChoice.SetCookie(Cookies.GUIControlBaseWidthCookie, new TorqueCookie((int)(_volumeChoice.Size.Width)));
            _volumeChoice.SetCookie(Cookies.GUIControlBaseHeightCookie, new TorqueCookie((int)(_volumeChoice.Size.Height)));
            _volumeChoice.SetCookie(Cookies.GUIControlBaseXCookie, new TorqueCookie((int)(_volumeChoice.Position.X)));
            _volumeChoice.SetCookie(Cookies.GUIControlBaseYCookie, new TorqueCookie((int)(_volumeChoice.Position.Y)));

            y += _volumeChoice.Size.Height;

            // Help image placed at a fixed point rather than below the choices, so its position
            // does not use y.
            GUIBitmapStyle backHelpStyle = new GUIBitmapStyle();
            backHelpStyle.SizeToBitmap = true;
            backHelpStyle.Anchor = AnchorFlags.None;

            GUIBitmap backHelp = new GUIBitmap();
            backHelp.Style = backHelpStyle;
            backHelp.Bitmap = "data\\textures\\BackAndSelect";
            backHelp.SetPosition(new Vector2(790.0f, 601.0f));
            backHelp.Visible = true;
            backHelp.Folder = this;
            backHelp.SetCookie(Cookies.GUIControlBaseWidthCookie, new TorqueCookie((int)(backHelp.Size.Width)));
            backHelp.SetCookie(Cookies.GUIControlBaseHeightCookie, new TorqueCookie((int)(backHelp.Size.Height)));
            backHelp.SetCookie(Cookies.GUIControlBaseXCookie, new TorqueCookie((int)(backHelp.Position.X)));
            backHelp.SetCookie(Cookies.GUIControlBaseYCookie, new TorqueCookie((int)(backHelp.Position.Y)));
        }

        /// <summary>
        /// Shared focus handler. It ignores the control argument and plays mouseOver whenever any
        /// choice gains focus.
        /// </summary>
        private void _guiGainFocus(GUIControl ctrl)
        {
            GameData.Instance.SoundBank.PlayCue("mouseOver");
        }
        /// <summary>
        /// Focus moves through the canvas singleton across children and siblings. Zero input values
        /// are ignored here and in every handler below.
        /// </summary>
        private void _buttonNavigationPrev(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                GUICanvas.Instance.FocusPrev(SearchPolicy.ChildrenAndSiblings);
            }
        }

        private void _buttonNavigationNext(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                GUICanvas.Instance.FocusNext(SearchPolicy.ChildrenAndSiblings);
            }
        }
        /// <summary>
        /// Only sets CanvasSM's next state to Menu and plays a cue. The chosen options stay in the
        /// controls, where the properties read them.
        /// </summary>
        private void _backToMainMenu(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.Menu;
                GameData.Instance.SoundBank.PlayCue("mouseDown");
            }
        }
        /// <summary>
        /// Steps the vibration choice forward one item and plays mouseDown. With only two items,
        /// this moves between On (0) and Off (1).
        /// </summary>
        private void _vibrationNext(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                _vibrationChoice.NextItem();
                GameData.Instance.SoundBank.PlayCue("mouseDown");
            }
        }
        /// <summary>
        /// Steps the vibration choice back one item and plays the same cue.
        /// </summary>
        private void _vibrationPrev(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                _vibrationChoice.PrevItem();
                GameData.Instance.SoundBank.PlayCue("mouseDown");
            }
        }
        /// <summary>
        /// Steps the strafing choice forward one item, in the same way as the vibration handler.
        /// </summary>
        private void _strafingNext(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                _strafingChoice.NextItem();
                GameData.Instance.SoundBank.PlayCue("mouseDown");
            }
        }
        /// <summary>
        /// Steps the strafing choice back one item.
        /// </summary>
        private void _strafingPrev(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                _strafingChoice.PrevItem();
                GameData.Instance.SoundBank.PlayCue("mouseDown");
            }
        }
        /// <summary>
        /// Steps the volume up one item, then copies the new index straight into
        /// MyGame.Instance.CurrentSoundVolume, so the level changes as soon as the input acts; for
        /// example, 7 becomes 8. The volumeChange cue is played after the new level is assigned.
        /// </summary>
        private void _volumeNext(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                _volumeChoice.NextItem();
                MyGame.Instance.CurrentSoundVolume = _volumeChoice.SelectedItem;
                GameData.Instance.SoundBank.PlayCue("volumeChange");
            }
        }
        /// <summary>
        /// Mirror of _volumeNext: it steps down one item (for example, 3 to 2) before updating the
        /// game volume and playing the cue.
        /// </summary>
        private void _volumePrev(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                _volumeChoice.PrevItem();
                MyGame.Instance.CurrentSoundVolume = _volumeChoice.SelectedItem;
                GameData.Instance.SoundBank.PlayCue("volumeChange");
            }
        }
    }
}
