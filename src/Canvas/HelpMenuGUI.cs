/*
 * Builds the help screen as a bitmap control with its own input bindings. The gamepad's Back code,
 * its Button2 or the keyboard's Escape asks the canvas state machine for the menu state and plays
 * a click cue.
 */
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.GUI;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.Sim;

namespace TorqueCombat.Canvas
{
    /// <summary>
    /// Help screen: a 1024x768 backdrop. Escape, or Back or B on the gamepad, returns to the main
    /// menu.
    /// </summary>
    public class HelpMenuGUI : GUIBitmap, IGUIScreen
    {
        public HelpMenuGUI()
        {
            int gamepad0 = InputManager.Instance.FindDevice("gamepad0");
            int keyboard0 = InputManager.Instance.FindDevice("keyboard");

            GUIBitmapStyle guiStyle = new GUIBitmapStyle();
            // The size is set by hand to the 1024x768 layout, so the bitmap is not sized to its
            // texture; it keeps the texture's aspect ratio inside that box.
            guiStyle.SizeToBitmap = false;
            guiStyle.PreserveAspectRatio = true;
            Name = CanvasSM.HelpMenuGUIName;
            Style = guiStyle;
            Bitmap = "data\\textures\\Help";
            Size = new SizeF(1024.0f, 768.0f);

            InputMap.BindAction(gamepad0, (int)MyInputMapTypes.Back, _backToMainMenu);
            InputMap.BindAction(gamepad0, (int)TorqueJoystickButton.Button2, _backToMainMenu);
            InputMap.BindAction(keyboard0, (int)Keys.Escape, _backToMainMenu);
        }

        private void _backToMainMenu(float val)
        {
            // The action callback also receives zero values, and those are ignored, so only a
            // nonzero (pressed) value switches screens.
            if (Epsilon.FloatIsNotZero(val))
            {
                CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.Menu;
                GameData.Instance.SoundBank.PlayCue("mouseDown");
            }
        }
    }
}
