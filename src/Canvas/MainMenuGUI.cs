/*
 * Builds the title screen as a bitmap backdrop holding five stacked bitmap buttons and a help
 * image, then routes input to handlers that either request a new canvas state or exit the game.
 * The constructor does all setup in one pass. It binds keyboard Up, Down and Escape on the screen
 * itself, and binds gamepad a and keyboard Enter on each button to that button's own handler. Each
 * handler ignores a zero input value; on a nonzero value it sets CanvasSM.Instance.NextCanvasState
 * or calls MyGame.Instance.Exit, and plays a sound cue. Every control also stores its laid-out
 * size and position as integer cookies keyed by GameData.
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
    /// Title screen with single-player, multiplayer, options, help and quit buttons, laid out on a
    /// 1024x768 backdrop.
    /// Escape quits from anywhere on the screen.
    /// </summary>
    public class MainMenuGUI : GUIBitmap, IGUIScreen
    {
        /// <summary>
        /// All layout and input binding happens here, so the screen is complete as soon as it is
        /// constructed.
        /// </summary>
        public MainMenuGUI() : base()
        {
            // set up GUI for Menu
            _createMainMenuGUI();
        }

        #region private methods

        /// <summary>
        /// Create a main menu GUI, all the components of this GUI
        /// are relative to the creation canvas at 1024x768.
        /// </summary>
        private void _createMainMenuGUI()
        {
            // FindDevice returns integer device ids that every BindAction call below takes as its
            // first argument. The gamepad id is used for the a bindings, and the keyboard id for
            // Up, Down, Escape and Enter.
            InputManager inputManager = InputManager.Instance;
            int gamepad0 = inputManager.FindDevice("gamepad0");
            int keyboard0 = inputManager.FindDevice("keyboard");

            // SizeToBitmap is off so the backdrop keeps the explicit 1024x768 size set below
            // rather than its texture's size, with the aspect ratio preserved.
            GUIBitmapStyle guiStyle = new GUIBitmapStyle();
            guiStyle.SizeToBitmap = false;
            guiStyle.PreserveAspectRatio = true;
            this.Name = CanvasSM.MainMenuGUIName;
            this.Style = guiStyle;
            this.Bitmap = "data\\textures\\StandInTitle";
            this.Size = new SizeF(1024.0f, 768.0f);
            // Resizing of the backdrop is handed to the shared CombatUtil.BackdropResized callback
            // rather than handled in this class.
            this.OnGUIResize = CombatUtil.BackdropResized;

            // These bindings sit on the screen rather than on a button, so Up, Down and Escape act
            // whichever button has focus. Escape reaches the same quit handler as the Quit button.
            this.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Up, _mainMenuButtonNavigationPrev);
            this.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Down, _mainMenuButtonNavigationNext);
            this.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Escape, _mainMenuQuit);

            // Top-left of the button column in 1024x768 layout units. x stays fixed while y grows
            // by each button's height.
            float x = 700.0f;
            float y = 330.0f;

            // One style object is shared by all five buttons. SizeToBitmap makes each button take
            // its texture's size, which the y stacking below relies on. Focusable lets Up and Down
            // move focus between the buttons.
            GUIBitmapButtonStyle buttonStyle = new GUIBitmapButtonStyle();
            buttonStyle.SizeToBitmap = true;
            buttonStyle.Focusable = true;
            buttonStyle.Anchor = AnchorFlags.None;

            GUIBitmapButton button;
            button = new GUIBitmapButton();
            button.Style = buttonStyle;
            button.Name = "MainMenuSinglePlayerButton";
            button.NormalTexture = "data\\textures\\singleplayer";
            button.SelectedTexture = "data\\textures\\singleplayer_h";
            button.SetPosition(new Vector2(x, y));
            button.Visible = true;
            // Only this first button sets FocusOnWake, so it is the button that takes focus when
            // the screen wakes.
            button.FocusOnWake = true;
            button.Folder = this;

            // Gamepad a and keyboard Enter are bound on the button's own input map, so they start
            // single player only while this button has focus.
            button.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.a, _mainMenuSinglePlayer);
            button.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Enter, _mainMenuSinglePlayer);

            // Every button subscribes the same focus handler, so moving focus with Up or Down
            // plays the mouseOver cue.
            button.OnGUIGainFocus += this._guiGainFocus;

            GameData Cookies = GameData.Instance;
            // The cookies read Size and Position after SetPosition and cast them to int, so
            // fractional values are truncated; for example, 330.7 is stored as 330. Moving these
            // calls above SetPosition would record the control's earlier position.
            button.SetCookie(Cookies.GUIControlBaseWidthCookie, new TorqueCookie((int)(button.Size.Width)));
            button.SetCookie(Cookies.GUIControlBaseHeightCookie, new TorqueCookie((int)(button.Size.Height)));
            button.SetCookie(Cookies.GUIControlBaseXCookie, new TorqueCookie((int)(button.Position.X)));
            button.SetCookie(Cookies.GUIControlBaseYCookie, new TorqueCookie((int)(button.Position.Y)));

            // Each further button is placed directly under the previous button's texture.
            y += button.Size.Height;

            // Example of the stacking: with y starting at 330 and buttons 60 units tall, the five
            // buttons land at y = 330, 390, 450, 510 and 570.
            button = new GUIBitmapButton();
            button.Style = buttonStyle;
            button.Name = "MainMenuMultiplayerButton";
            button.NormalTexture = "data\\textures\\multiplayer";
            button.SelectedTexture = "data\\textures\\multiplayer_h";
            button.SetPosition(new Vector2(x, y));
            button.Visible = true;
            button.Folder = this;

            button.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.a, _mainMenuMultiPlayer);
            button.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Enter, _mainMenuMultiPlayer);

            button.OnGUIGainFocus += this._guiGainFocus;

            button.SetCookie(Cookies.GUIControlBaseWidthCookie, new TorqueCookie((int)(button.Size.Width)));
            button.SetCookie(Cookies.GUIControlBaseHeightCookie, new TorqueCookie((int)(button.Size.Height)));
            button.SetCookie(Cookies.GUIControlBaseXCookie, new TorqueCookie((int)(button.Position.X)));
            button.SetCookie(Cookies.GUIControlBaseYCookie, new TorqueCookie((int)(button.Position.Y)));

            y += button.Size.Height;

            button = new GUIBitmapButton();
            button.Style = buttonStyle;
            button.Name = "MainMenuOptionsButton";
            button.NormalTexture = "data\\textures\\options";
            button.SelectedTexture = "data\\textures\\options_h";
            button.SetPosition(new Vector2(x, y));
            button.Visible = true;
            button.Folder = this;

            button.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.a, _mainMenuOptions);
            button.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Enter, _mainMenuOptions);

            button.OnGUIGainFocus += this._guiGainFocus;

            button.SetCookie(Cookies.GUIControlBaseWidthCookie, new TorqueCookie((int)(button.Size.Width)));
            button.SetCookie(Cookies.GUIControlBaseHeightCookie, new TorqueCookie((int)(button.Size.Height)));
            button.SetCookie(Cookies.GUIControlBaseXCookie, new TorqueCookie((int)(button.Position.X)));
            button.SetCookie(Cookies.GUIControlBaseYCookie, new TorqueCookie((int)(button.Position.Y)));

            y += button.Size.Height;

            button = new GUIBitmapButton();
            button.Style = buttonStyle;
            button.Name = "MainMenuHelpButton";
            button.NormalTexture = "data\\textures\\help";
            button.SelectedTexture = "data\\textures\\help_h";
            button.SetPosition(new Vector2(x, y));
            button.Visible = true;
            button.Folder = this;

            button.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.a, _mainMenuHelp);
            button.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Enter, _mainMenuHelp);

            button.OnGUIGainFocus += this._guiGainFocus;

            button.SetCookie(Cookies.GUIControlBaseWidthCookie, new TorqueCookie((int)(button.Size.Width)));
            button.SetCookie(Cookies.GUIControlBaseHeightCookie, new TorqueCookie((int)(button.Size.Height)));
            button.SetCookie(Cookies.GUIControlBaseXCookie, new TorqueCookie((int)(button.Position.X)));
            button.SetCookie(Cookies.GUIControlBaseYCookie, new TorqueCookie((int)(button.Position.Y)));

            y += button.Size.Height;

            // The same button variable is reused for each control. The earlier buttons stay
            // reachable through Folder, which ties them to this screen.
            button = new GUIBitmapButton();
            button.Style = buttonStyle;
            button.NormalTexture = "data\\textures\\quit";
            button.SelectedTexture = "data\\textures\\quit_h";
            button.SetPosition(new Vector2(x, y));
            button.Visible = true;
            button.Folder = this;

            // The Quit button shares _mainMenuQuit with the screen-level Escape binding, so both
            // paths play the cue and exit in the same way.
            button.InputMap.BindAction(gamepad0, (int)MyInputMapTypes.a, _mainMenuQuit);
            button.InputMap.BindAction(keyboard0, (int)Microsoft.Xna.Framework.Input.Keys.Enter, _mainMenuQuit);

            button.OnGUIGainFocus += this._guiGainFocus;

            button.SetCookie(Cookies.GUIControlBaseWidthCookie, new TorqueCookie((int)(button.Size.Width)));
            button.SetCookie(Cookies.GUIControlBaseHeightCookie, new TorqueCookie((int)(button.Size.Height)));
            button.SetCookie(Cookies.GUIControlBaseXCookie, new TorqueCookie((int)(button.Position.X)));
            button.SetCookie(Cookies.GUIControlBaseYCookie, new TorqueCookie((int)(button.Position.Y)));

            y += button.Size.Height;

            // The help image gets its own style: it takes its bitmap's size, sets Relative to
            // false and is anchored to the bottom-right.
            GUIBitmapStyle selectHelpStyle = new GUIBitmapStyle();
            selectHelpStyle.SizeToBitmap = true;
            selectHelpStyle.Relative = false;
            selectHelpStyle.Anchor = AnchorFlags.Bottom | AnchorFlags.Right;

            GUIBitmap selectHelp = new GUIBitmap();
            selectHelp.Style = selectHelpStyle;
            selectHelp.Bitmap = "data\\textures\\SelectOnly";
            // Placed at a fixed point in the 1024x768 layout rather than below the buttons, so its
            // position does not depend on y.
            selectHelp.SetPosition(new Vector2(790.0f, 647.0f));
            selectHelp.Visible = true;
            selectHelp.Folder = this;
            selectHelp.SetCookie(Cookies.GUIControlBaseWidthCookie, new TorqueCookie((int)(selectHelp.Size.Width)));
            selectHelp.SetCookie(Cookies.GUIControlBaseHeightCookie, new TorqueCookie((int)(selectHelp.Size.Height)));
            selectHelp.SetCookie(Cookies.GUIControlBaseXCookie, new TorqueCookie((int)(selectHelp.Position.X)));
            selectHelp.SetCookie(Cookies.GUIControlBaseYCookie, new TorqueCookie((int)(selectHelp.Position.Y)));
        }

        /// <summary>
        /// Shared OnGUIGainFocus handler. The control argument is not used, so every button plays
        /// the same mouseOver cue.
        /// </summary>
        private void _guiGainFocus(GUIControl ctrl)
        {
            GameData.Instance.SoundBank.PlayCue("mouseOver");
        }

        /// <summary>
        /// Moves focus to the previous focusable control through the canvas singleton, searching
        /// children and siblings. A zero input value does nothing here or in any handler below.
        /// </summary>
        private void _mainMenuButtonNavigationPrev(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                GUICanvas.Instance.FocusPrev(SearchPolicy.ChildrenAndSiblings);
            }
        }

        /// <summary>
        /// Same as the previous-focus handler, but moves focus forward to the next control.
        /// </summary>
        private void _mainMenuButtonNavigationNext(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                GUICanvas.Instance.FocusNext(SearchPolicy.ChildrenAndSiblings);
            }
        }

        /// <summary>
        /// Only sets NextCanvasState and plays a cue; the screen does not switch itself. A zero
        /// value leaves the state unchanged.
        /// </summary>
        private void _mainMenuSinglePlayer(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.BattlegroundSingle;
                GameData.Instance.SoundBank.PlayCue("mouseDown");
            }
        }

        /// <summary>
        /// Requests the multiplayer menu state in the same way as the single-player handler.
        /// </summary>
        private void _mainMenuMultiPlayer(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.MultiplayerMenu;
                GameData.Instance.SoundBank.PlayCue("mouseDown");
            }
        }

        /// <summary>
        /// Requests the options menu state in the same way as the single-player handler.
        /// </summary>
        private void _mainMenuOptions(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.OptionsMenu;
                GameData.Instance.SoundBank.PlayCue("mouseDown");
            }
        }

        /// <summary>
        /// Requests the help menu state in the same way as the single-player handler.
        /// </summary>
        private void _mainMenuHelp(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.HelpMenu;
                GameData.Instance.SoundBank.PlayCue("mouseDown");
            }
        }

        /// <summary>
        /// Starts the mouseDown cue before calling Exit. The Quit button and Escape both reach this
        /// handler.
        /// </summary>
        private void _mainMenuQuit(float val)
        {
            if (Epsilon.FloatIsNotZero(val))
            {
                GameData.Instance.SoundBank.PlayCue("mouseDown");
                MyGame.Instance.Exit();
            }
        }

        #endregion
    }
}
