/*
 * Builds the multiplayer setup screen: a 1024x768 backdrop bitmap holding four cycling bitmap
 * choice controls (game type, match length, player count, tank type), a start button and a static
 * back/select hint image. The constructor stacks the choices in one column from (400, 250), moving
 * each one down by the previous control's height. It binds keyboard and gamepad actions on each
 * control's own InputMap and on the screen's InputMap. Up/Down move focus, while Left/Right, Enter
 * and pad buttons step a choice. The back inputs and the start button only set CanvasSM's next
 * state and play a cue. The public properties expose the choices as numbers, converting between
 * item indices and the values the bitmaps show.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.GUI;

using TorqueCombat.GUI;

namespace TorqueCombat.Canvas
{
	public class MultiplayerMenuGUI : GUIBitmap, IGUIScreen
	{
        /// <summary>
        /// The four choice controls are created in _createMultiplayerMenuGUI, which the constructor
        /// calls, so they are set once construction finishes; the properties and step handlers all
        /// read them.
        /// </summary>
        private GUIBitmapChoice _gameTypeChoice;
        private GUIBitmapChoice _matchLengthChoice;
        private GUIBitmapChoice _numPlayersChoice;
        private GUIBitmapChoice _tankTypeChoice;

        /// <summary>
        /// Index of the selected game type in AddItem order: 0 is the assault bitmap and 1 the sumo
        /// bitmap; the value passes through unchanged both ways.
        /// </summary>
        public int GameTypeChoice
        {
			get
			{
				return _gameTypeChoice.SelectedItem;
			}

			set
			{
				_gameTypeChoice.SelectedItem = value;
			}
        }

		/// <summary>
		/// Converts between the zero-based item index and the minute count its bitmap shows: items
		/// are added as 1, 2 and 3 minutes, so index 1 reads as 2, and setting 3 stores index 2.
		/// </summary>
		public int MatchLengthChoice
		{
			get
			{
				return _matchLengthChoice.SelectedItem + 1;
			}

			set
			{
				_matchLengthChoice.SelectedItem = value - 1;
			}
		}

		/// <summary>
		/// Same offset scheme with a base of two: the items show 2, 3 and 4 players, so index 0
		/// reads as 2, and setting 4 stores index 2; a value below 2 would store a negative index.
		/// </summary>
		public int NumPlayersChoice
		{
			get
			{
				return _numPlayersChoice.SelectedItem + 2;
			}

			set
			{
				_numPlayersChoice.SelectedItem = value - 2;
			}
		}

		/// <summary>
		/// Zero-based tank item index: 0 is the light bitmap and 1 the heavy bitmap, returned and
		/// stored without offset.
		/// </summary>
		public int TankTypeChoice
		{
			get
			{
				return _tankTypeChoice.SelectedItem;
			}

			set
			{
				_tankTypeChoice.SelectedItem = value;
			}
		}

		public MultiplayerMenuGUI()
		{
			_createMultiplayerMenuGUI();
		}

		/// <summary>
		/// Order matters here: the device indices are looked up first because every BindAction call
		/// needs them, and each control is positioned before its X/Y cookies are read from
		/// Position.
		/// </summary>
		private void _createMultiplayerMenuGUI()
		{
			// FindDevice returns an integer device index by name; these two indices are reused for
			// every binding on this screen and its child controls.
			int gamePad = InputManager.Instance.FindDevice("gamepad0");
			int keyBoard = InputManager.Instance.FindDevice("keyboard");
			// The backdrop does not size itself to its bitmap, so the 1024x768 size set below
			// stands, and it keeps the bitmap's aspect ratio when scaled.
			GUIBitmapStyle MultiplayerMenuStyle = new GUIBitmapStyle();
			MultiplayerMenuStyle.SizeToBitmap = false;
			MultiplayerMenuStyle.PreserveAspectRatio = true;
			base.Name = CanvasSM.MultiplayerMenuGUIName;
			base.Style = MultiplayerMenuStyle;
			base.Bitmap = "data\\textures\\StandInTitleNoText";
			base.Size = new SizeF(1024, 768);
            // Resizing of this screen is routed to CombatUtil.BackdropResized.
            this.OnGUIResize =
                new OnResizeDelegate(CombatUtil.BackdropResized);

			//  Register commands for keyboard navigation up and down.
			InputMap.BindAction(keyBoard, (int)Keys.Up,
				_buttonNavigationPrev);
			// Up and Down are bound on the screen's own InputMap, not a child's, and each moves
			// focus linearly through the focusable controls.
			InputMap.BindAction(keyBoard, (int)Keys.Down,
				_buttonNavigationNext);

			//  Register commands to go back to the main menu.
			InputMap.BindAction(gamePad, (int)TorqueJoystickButton.Button2,
				_backToMainMenu);
			// Three separate inputs lead back to the main menu: gamepad Button2, the mapped Back
			// input and the Escape key.
			InputMap.BindAction(gamePad, (int)MyInputMapTypes.Back,
				_backToMainMenu);
			InputMap.BindAction(keyBoard, (int)Keys.Escape,
				_backToMainMenu);

			// Column origin for the stacked controls; posX stays fixed while posY grows by each
			// control's height, e.g. if the game type bitmap is 60 high, the match length choice
			// lands at y 310.
			float posX = 400, posY = 250;

			#region Game Type Selection Choice Bitmap

            // Default style for GUI bitmap choice controls
            GUIBitmapChoiceStyle bitmapChoiceStyle =
                new GUIBitmapChoiceStyle();
            // This one style object is shared by all four choice controls, so changing a setting
            // here changes each of them; SizeToBitmap is set so the Size.Height read for the posY
            // steps comes from the bitmaps.
            bitmapChoiceStyle.SizeToBitmap = true;
            bitmapChoiceStyle.CycleSelection = true;
            bitmapChoiceStyle.Focusable = true;
            bitmapChoiceStyle.Anchor = AnchorFlags.None;

            _gameTypeChoice = new GUIBitmapChoice();
            _gameTypeChoice.Style = bitmapChoiceStyle;
            _gameTypeChoice.Name = "MultiplayerMenuGameTypeChoice";
            // Each AddItem takes a normal texture, a highlighted _h texture and an empty third
            // argument; the order of the calls fixes the indices the public properties return.
            _gameTypeChoice.AddItem(
                                "data\\textures\\assault",
                                "data\\textures\\assault_h",
                                "");
            _gameTypeChoice.AddItem(
                                "data\\textures\\sumo",
                                "data\\textures\\sumo_h",
                                "");
            // Starting at index 0 makes GameTypeChoice read 0, the assault item, until the player
            // steps it.
            _gameTypeChoice.SelectedItem = 0;
			_gameTypeChoice.SetPosition(new Vector2(posX, posY));
            _gameTypeChoice.Visible = true;
			// FocusOnWake is false on every choice and true only on the start button, so the start
			// button is the control asked to take focus when the screen wakes.
			_gameTypeChoice.FocusOnWake = false;
			_gameTypeChoice.Folder = this;

			//  Bind actions for joypad and keyboard controls.
			_gameTypeChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.a,
				_gameTypeNext);
			// On the gamepad, a, A and Right step forward and x and Left step back; on the
			// keyboard, Enter and Right step forward and Left steps back. These sit on this
			// choice's own InputMap, and each handler steps only this control.
			_gameTypeChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.A,
				_gameTypeNext);
			_gameTypeChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.Right,
				_gameTypeNext);
			_gameTypeChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.x,
				_gameTypePrev);
			_gameTypeChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.Left,
				_gameTypePrev);
			_gameTypeChoice.InputMap.BindAction(
				keyBoard, (int)Keys.Enter, _gameTypeNext);
			_gameTypeChoice.InputMap.BindAction(
				keyBoard, (int)Keys.Left, _gameTypePrev);
			_gameTypeChoice.InputMap.BindAction(
				keyBoard, (int)Keys.Right, _gameTypeNext);

			//  Set up action on gaining focus.
			_gameTypeChoice.OnGUIGainFocus += new OnGainFocusDelegate(_guiGainFocus);

			//  Save off the base sizes and locations for resize purposes.
			_gameTypeChoice.SetCookie(
				GameData.Instance.GUIControlBaseWidthCookie,
				new TorqueCookie((int)_gameTypeChoice.Size.Width));
			// Cookies hold ints, so fractional sizes or positions are truncated, e.g. a width of
			// 120.7 is saved as 120.
			_gameTypeChoice.SetCookie(
				GameData.Instance.GUIControlBaseHeightCookie,
				new TorqueCookie((int)_gameTypeChoice.Size.Height));
			_gameTypeChoice.SetCookie(
				GameData.Instance.GUIControlBaseXCookie,
				new TorqueCookie((int)_gameTypeChoice.Position.X));
			_gameTypeChoice.SetCookie(
				GameData.Instance.GUIControlBaseYCookie,
				new TorqueCookie((int)_gameTypeChoice.Position.Y));

			// Advance the column so the next control starts directly below this one with no gap.
			posY += _gameTypeChoice.Size.Height;

			#endregion

			#region Match Length Selection Bitmap

			// Built the same way as the game type choice and sharing its style; its three items
			// are the 1, 2 and 3 minute bitmaps that MatchLengthChoice offsets by one.
			_matchLengthChoice = new GUIBitmapChoice();
			_matchLengthChoice.Style = bitmapChoiceStyle;
			_matchLengthChoice.Name = "MultiplayerMenuMatchLengthChoice";
			_matchLengthChoice.AddItem(
				"data\\textures\\Minute1",
				"data\\textures\\Minute1_h",
				"");
			_matchLengthChoice.AddItem(
				"data\\textures\\Minutes2",
				"data\\textures\\Minutes2_h",
				"");
			_matchLengthChoice.AddItem(
				"data\\textures\\Minutes3",
				"data\\textures\\Minutes3_h",
				"");
			// Index 0 makes MatchLengthChoice read 1 by default.
			_matchLengthChoice.SelectedItem = 0;
			_matchLengthChoice.SetPosition(new Vector2(posX, posY));
			_matchLengthChoice.Visible = true;
			_matchLengthChoice.FocusOnWake = false;
			_matchLengthChoice.Folder = this;

			//  Bind actions for joypad and keyboard controls.
			_matchLengthChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.a,
				_matchLengthNext);
			_matchLengthChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.A,
				_matchLengthNext);
			_matchLengthChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.Right,
				_matchLengthNext);
			_matchLengthChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.x,
				_matchLengthPrev);
			_matchLengthChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.Left,
				_matchLengthPrev);
			_matchLengthChoice.InputMap.BindAction(
				keyBoard, (int)Keys.Enter, _matchLengthNext);
			_matchLengthChoice.InputMap.BindAction(
				keyBoard, (int)Keys.Left, _matchLengthPrev);
			_matchLengthChoice.InputMap.BindAction(
				keyBoard, (int)Keys.Right, _matchLengthNext);

			//  Set up action on gaining focus.
			_matchLengthChoice.OnGUIGainFocus += new OnGainFocusDelegate(_guiGainFocus);

			//  Save off the base sizes and locations for resize purposes.
			_matchLengthChoice.SetCookie(
				GameData.Instance.GUIControlBaseWidthCookie,
				new TorqueCookie((int)_matchLengthChoice.Size.Width));
			_matchLengthChoice.SetCookie(
				GameData.Instance.GUIControlBaseHeightCookie,
				new TorqueCookie((int)_matchLengthChoice.Size.Height));
			_matchLengthChoice.SetCookie(
				GameData.Instance.GUIControlBaseXCookie,
				new TorqueCookie((int)_matchLengthChoice.Position.X));
			_matchLengthChoice.SetCookie(
				GameData.Instance.GUIControlBaseYCookie,
				new TorqueCookie((int)_matchLengthChoice.Position.Y));

			posY += _matchLengthChoice.Size.Height;

			#endregion
			
			#region Number of Players Selection Bitmap 

			// Three items for 2, 3 and 4 players; NumPlayersChoice adds two to the selected index.
			_numPlayersChoice = new GUIBitmapChoice();
			_numPlayersChoice.Style = bitmapChoiceStyle;
			_numPlayersChoice.Name = "MultiplayerMenuNumPlayersChoice";
			_numPlayersChoice.AddItem(
				"data\\textures\\Players2",
				"data\\textures\\Players2_h",
				"");
			_numPlayersChoice.AddItem(
				"data\\textures\\Players3",
				"data\\textures\\Players3_h",
				"");
			_numPlayersChoice.AddItem(
				"data\\textures\\Players4",
				"data\\textures\\Players4_h",
				"");
			// Index 0 makes NumPlayersChoice read 2 by default.
			_numPlayersChoice.SelectedItem = 0;
			_numPlayersChoice.SetPosition(new Vector2(posX, posY));
			_numPlayersChoice.Visible = true;
			_numPlayersChoice.FocusOnWake = false;
			_numPlayersChoice.Folder = this;

			//  Bind actions for joypad and keyboard controls.
			_numPlayersChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.a,
				_numPlayersNext);
			_numPlayersChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.A,
				_numPlayersNext);
			_numPlayersChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.Right,
				_numPlayersNext);
			_numPlayersChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.x,
				_numPlayersPrev);
			_numPlayersChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.Left,
				_numPlayersPrev);
			_numPlayersChoice.InputMap.BindAction(
				keyBoard, (int)Keys.Enter, _numPlayersNext);
			_numPlayersChoice.InputMap.BindAction(
				keyBoard, (int)Keys.Left, _numPlayersPrev);
			_numPlayersChoice.InputMap.BindAction(
				keyBoard, (int)Keys.Right, _numPlayersNext);

			//  Set up action on gaining focus.
			_numPlayersChoice.OnGUIGainFocus += new OnGainFocusDelegate(_guiGainFocus);

			//  Save off the base sizes and locations for resize purposes.
			_numPlayersChoice.SetCookie(
				GameData.Instance.GUIControlBaseWidthCookie,
				new TorqueCookie((int)_numPlayersChoice.Size.Width));
			_numPlayersChoice.SetCookie(
				GameData.Instance.GUIControlBaseHeightCookie,
				new TorqueCookie((int)_numPlayersChoice.Size.Height));
			_numPlayersChoice.SetCookie(
				GameData.Instance.GUIControlBaseXCookie,
				new TorqueCookie((int)_numPlayersChoice.Position.X));
			_numPlayersChoice.SetCookie(
				GameData.Instance.GUIControlBaseYCookie,
				new TorqueCookie((int)_numPlayersChoice.Position.Y));

			posY += _numPlayersChoice.Size.Height;

			#endregion

			#region Tank Type Selection Bitmap

			// Two items, light then heavy, matching TankTypeChoice values 0 and 1.
			_tankTypeChoice = new GUIBitmapChoice();
			_tankTypeChoice.Style = bitmapChoiceStyle;
			_tankTypeChoice.Name = "MultiplayerMenuTankTypeChoice";
			_tankTypeChoice.AddItem(
				"data\\textures\\light",
				"data\\textures\\light_h",
				"");
			_tankTypeChoice.AddItem(
				"data\\textures\\heavy",
				"data\\textures\\heavy_h",
				"");
			// Defaults to the light tank, index 0.
			_tankTypeChoice.SelectedItem = 0;
			_tankTypeChoice.SetPosition(new Vector2(posX, posY));
			_tankTypeChoice.Visible = true;
			_tankTypeChoice.FocusOnWake = false;
			_tankTypeChoice.Folder = this;

			//  Bind actions for joypad and keyboard controls.
			_tankTypeChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.a,
				_tankTypeNext);
			_tankTypeChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.A,
				_tankTypeNext);
			_tankTypeChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.Right,
				_tankTypeNext);
			_tankTypeChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.x,
				_tankTypePrev);
			_tankTypeChoice.InputMap.BindAction(gamePad, (int)MyInputMapTypes.Left,
				_tankTypePrev);
			_tankTypeChoice.InputMap.BindAction(
				keyBoard, (int)Keys.Enter, _tankTypeNext);
			_tankTypeChoice.InputMap.BindAction(
				keyBoard, (int)Keys.Left, _tankTypePrev);
			_tankTypeChoice.InputMap.BindAction(
				keyBoard, (int)Keys.Right, _tankTypeNext);

			//  Set up action on gaining focus.
			_tankTypeChoice.OnGUIGainFocus += new OnGainFocusDelegate(_guiGainFocus);

			//  Save off the base sizes and locations for resize purposes.
			_tankTypeChoice.SetCookie(
				GameData.Instance.GUIControlBaseWidthCookie,
				new TorqueCookie((int)_tankTypeChoice.Size.Width));
			_tankTypeChoice.SetCookie(
				GameData.Instance.GUIControlBaseHeightCookie,
				new TorqueCookie((int)_tankTypeChoice.Size.Height));
			_tankTypeChoice.SetCookie(
				GameData.Instance.GUIControlBaseXCookie,
				new TorqueCookie((int)_tankTypeChoice.Position.X));
			_tankTypeChoice.SetCookie(
				GameData.Instance.GUIControlBaseYCookie,
				new TorqueCookie((int)_tankTypeChoice.Position.Y));

			posY += _tankTypeChoice.Size.Height;

			#endregion

			#region Start Game Button 

			//  Default style for GUI bitmap button controls 
			GUIBitmapButtonStyle bitmapButtonStyle = new GUIBitmapButtonStyle();
			// The start button gets its own style object, separate from the one the choices share.
			bitmapButtonStyle.SizeToBitmap = true;
			bitmapButtonStyle.Focusable = true;
			bitmapButtonStyle.Anchor = AnchorFlags.None;

			//  Create the control 
			GUIBitmapButton startButton = new GUIBitmapButton();
			startButton.Style = bitmapButtonStyle;
			startButton.NormalTexture = "data\\textures\\start";
			startButton.SelectedTexture = "data\\textures\\start_h";
			startButton.SetPosition(new Vector2(posX, posY));
			startButton.Visible = true;
			startButton.FocusOnWake = true;
			startButton.Folder = this;

			//  Bind actions for joypad and keyboard controls.
			startButton.InputMap.BindAction(gamePad, (int)MyInputMapTypes.a,
				_startMatch);
			// Only the gamepad a button and Enter start the match; Enter is also bound on each
			// choice's InputMap, where it steps that choice forward instead.
			startButton.InputMap.BindAction(keyBoard, (int)Keys.Enter,
				_startMatch);

			//  Set up action on gaining focus.
			startButton.OnGUIGainFocus += new OnGainFocusDelegate(_guiGainFocus);

			//  Save off the base sizes and locations for resize purposes.
			startButton.SetCookie(
				GameData.Instance.GUIControlBaseWidthCookie,
				new TorqueCookie((int)startButton.Size.Width));
			startButton.SetCookie(
				GameData.Instance.GUIControlBaseHeightCookie,
				new TorqueCookie((int)startButton.Size.Height));
			startButton.SetCookie(
				GameData.Instance.GUIControlBaseXCookie,
				new TorqueCookie((int)startButton.Position.X));
			startButton.SetCookie(
				GameData.Instance.GUIControlBaseYCookie,
				new TorqueCookie((int)startButton.Position.Y));

			posY += startButton.Size.Height * 2;

			#endregion

			#region Back

			//  Default style for GUI bitmap controls
			GUIBitmapStyle bitmapStyle = new GUIBitmapStyle();
			bitmapStyle.SizeToBitmap = true;
			bitmapStyle.Anchor = AnchorFlags.None;

			// Static hint image placed at fixed coordinates rather than in the posX/posY column;
			// it is given no Focusable setting and no input bindings.
			GUIBitmap backBitmap = new GUIBitmap();
			backBitmap.Style = bitmapStyle;
			backBitmap.Bitmap = "data\\textures\\BackAndSelect";
			backBitmap.SetPosition(new Vector2(790, 601));
			backBitmap.Visible = true;
			backBitmap.Folder = this;

			//  Save off the base sizes and locations for resize purposes.
			backBitmap.SetCookie(
				GameData.Instance.GUIControlBaseWidthCookie,
				new TorqueCookie((int)backBitmap.Size.Width));
			backBitmap.SetCookie(
				GameData.Instance.GUIControlBaseHeightCookie,
				new TorqueCookie((int)backBitmap.Size.Height));
			backBitmap.SetCookie(
				GameData.Instance.GUIControlBaseXCookie,
				new TorqueCookie((int)backBitmap.Position.X));
			backBitmap.SetCookie(
				GameData.Instance.GUIControlBaseYCookie,
				new TorqueCookie((int)backBitmap.Position.Y));

			#endregion
		}

		//----------------------------------------------------------------------
		// PRIVATE
		//----------------------------------------------------------------------

		/// <summary>
		/// Play the sound that plays when a GUI gains focus.
		/// </summary>
		/// <param name="ctrl"></param>
		private void _guiGainFocus(GUIControl ctrl)
		{
			// Attached to OnGUIGainFocus on all four choices and the start button; the ctrl
			// argument is ignored, so the same mouseOver cue plays for each.
			GameData.Instance.SoundBank.PlayCue("mouseOver");
		}

		#region Button Navigation

		/// <summary>
		/// Go to the previous button
		/// </summary>
		/// <param name="val"></param>
		private void _buttonNavigationPrev(float val)
		{
			// Acts only when the input value passes Epsilon.FloatIsNotZero, so a zero value from
			// the bound key or button does nothing; every action handler below uses the same
			// guard.
			if (Epsilon.FloatIsNotZero(val))
			{
				GUICanvas.Instance.FocusPrev(SearchPolicy.Linear);
			}
		}

		/// <summary>
		/// Go to the next button
		/// </summary>
		/// <param name="val"></param>
		private void _buttonNavigationNext(float val)
		{
			if (Epsilon.FloatIsNotZero(val))
			{
				GUICanvas.Instance.FocusNext(SearchPolicy.Linear);
			}
		}

		#endregion

		#region Button Callback Functions

		/// <summary>
		/// Start the multiplayer match
		/// </summary>
		/// <param name="val"></param>
		private void _startMatch(float val)
		{
			if (Epsilon.FloatIsNotZero(val))
			{
				// Only records the requested state on CanvasSM; no screen switch is done in this
				// method, and the chosen settings stay readable through this screen's properties.
				CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.BattlegroundMulti;
				GameData.Instance.SoundBank.PlayCue("mouseDown");
			}
		}

		/// <summary>
		/// Go back to the main menu
		/// </summary>
		/// <param name="val"></param>
		private void _backToMainMenu(float val)
		{
			if (Epsilon.FloatIsNotZero(val))
			{
				// Same pattern as _startMatch, requesting CanvasSM.CanvasStates.Menu instead.
				CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.Menu;
				GameData.Instance.SoundBank.PlayCue("mouseDown");
			}
		}

		/// <summary>
		/// Go to next game type
		/// </summary>
		/// <param name="val"></param>
		private void _gameTypeNext(float val)
		{
			if (Epsilon.FloatIsNotZero(val))
			{
				// NextItem and PrevItem change SelectedItem, which the public properties read; the
				// shared style has CycleSelection set, so what happens past either end is governed
				// by that setting.
				_gameTypeChoice.NextItem();
				GameData.Instance.SoundBank.PlayCue("mouseDown");
			}
		}

		/// <summary>
		/// Go to previous game type
		/// </summary>
		/// <param name="val"></param>
		private void _gameTypePrev(float val)
		{
			if (Epsilon.FloatIsNotZero(val))
			{
				_gameTypeChoice.PrevItem();
				GameData.Instance.SoundBank.PlayCue("mouseDown");
			}
		}

		/// <summary>
		/// Go to next match length
		/// </summary>
		/// <param name="val"></param>
		private void _matchLengthNext(float val)
		{
			if (Epsilon.FloatIsNotZero(val))
			{
				// Steps the match length; MatchLengthChoice then reports the new index plus one.
				_matchLengthChoice.NextItem();
				GameData.Instance.SoundBank.PlayCue("mouseDown");
			}
		}

		/// <summary>
		/// Go to previous match length
		/// </summary>
		/// <param name="val"></param>
		private void _matchLengthPrev(float val)
		{
			if (Epsilon.FloatIsNotZero(val))
			{
				_matchLengthChoice.PrevItem();
				GameData.Instance.SoundBank.PlayCue("mouseDown");
			}
		}

		/// <summary>
		/// Go to next number of players
		/// </summary>
		/// <param name="val"></param>
		private void _numPlayersNext(float val)
		{
			if (Epsilon.FloatIsNotZero(val))
			{
				// Steps the player count; NumPlayersChoice then reports the new index plus two.
				_numPlayersChoice.NextItem();
				GameData.Instance.SoundBank.PlayCue("mouseDown");
			}
		}

		/// <summary>
		/// Go to previous number of players
		/// </summary>
		/// <param name="val"></param>
		private void _numPlayersPrev(float val)
		{
			if (Epsilon.FloatIsNotZero(val))
			{
				_numPlayersChoice.PrevItem();
				GameData.Instance.SoundBank.PlayCue("mouseDown");
			}
		}

		/// <summary>
		/// Go to next tank type
		/// </summary>
		/// <param name="val"></param>
		private void _tankTypeNext(float val)
		{
			if (Epsilon.FloatIsNotZero(val))
			{
				// Steps the tank type; TankTypeChoice then reports the new index unchanged.
				_tankTypeChoice.NextItem();
				GameData.Instance.SoundBank.PlayCue("mouseDown");
			}
		}

		/// <summary>
		/// Go to previous tank type
		/// </summary>
		/// <param name="val"></param>
		private void _tankTypePrev(float val)
		{
			if (Epsilon.FloatIsNotZero(val))
			{
				_tankTypeChoice.PrevItem();
				GameData.Instance.SoundBank.PlayCue("mouseDown");
			}
		}

        #endregion
    }
}
