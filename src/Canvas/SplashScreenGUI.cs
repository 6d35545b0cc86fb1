/*
 * Builds the splash screen as a 1024x768 bitmap that keeps its aspect ratio, fades in over 2
 * seconds, holds for 4 and fades out over 2. When the fade ends it tells the canvas state machine
 * to move to the menu state.
 */
using GarageGames.Torque.GUI;
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.SceneGraph;
using GarageGames.Torque.Util;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.T2D;

namespace TorqueCombat.Canvas
{
    class SplashScreenGUI : GUISplash, IGUIScreen
    {
        // CONSTRUCTOR
        public SplashScreenGUI()
        {
            _createSplashScreenGUI();
        }

        // IMPLEMENTS: IGUIScreen
        public void OnSplashFinished()
        {
            CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.Menu;
        }

        private void _createSplashScreenGUI()
        {
            GUISplashStyle style = new GUISplashStyle();
            style.FadeInSec = 2;
            style.FadeOutSec = 2;
            style.FadeWaitSec = 4;
            style.Bitmap = "data\\textures\\GarageGames";
            style.PreserveAspectRatio = true;

            Name = CanvasSM.SplashScreenGUIName;
            Style = style;
            Size = new SizeF(1024,768);
            // Registering the callback here makes the switch to the menu wait until the whole fade
            // sequence has finished.
            OnFadeFinished = new OnSplashFinished(OnSplashFinished);
        }

    }
}
