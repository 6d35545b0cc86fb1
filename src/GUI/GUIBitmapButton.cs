/*
 * Gives a bitmap control two textures and chooses between them on every render by whether the GUI
 * canvas's focus is on this control, so the focus look needs no event handling.
 */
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
        private string _normalTexture;
        public string NormalTexture
        {
            get { return _normalTexture; }
            set { _normalTexture = value; }
        }

        private string _selectedTexture;
        public string SelectedTexture
        {
            get { return _selectedTexture; }
            set { _selectedTexture = value; }
        }

        public override void OnRender(Vector2 offset, RectangleF updateRect)
        {
            // Because the texture is chosen per frame, a focus change shows on the next render.
            Bitmap = GUICanvas.Instance.GetFocusControl() == this ? SelectedTexture : NormalTexture;
            base.OnRender(offset, updateRect);
        }
    }
}
