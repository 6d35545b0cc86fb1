using Microsoft.Xna.Framework;
using GarageGames.Torque.GUI;
using GarageGames.Torque.MathUtil;

namespace TorqueCombat.GUI
{
    public class GUIBitmapButtonStyle : GUIBitmapStyle
    {
    }

    /// <summary>
    /// A bitmap button: shows NormalTexture, and SelectedTexture while it has the focus.
    /// </summary>
    public class GUIBitmapButton : GUIBitmap
    {
        public string NormalTexture { get; set; }
        public string SelectedTexture { get; set; }

        public override void OnRender(Vector2 offset, RectangleF updateRect)
        {
            Bitmap = GUICanvas.Instance.GetFocusControl() == this ? SelectedTexture : NormalTexture;
            base.OnRender(offset, updateRect);
        }
    }
}
