/*
 * Keeps an ordered list of items, each holding a normal texture, a focused texture and a text,
 * plus the index of the selected item. NextItem and PrevItem move the index by one. The index
 * wraps only when the style is a GUIBitmapChoiceStyle with CycleSelection set. Each render shows
 * the selected item's texture for the current focus state.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using GarageGames.Torque.GUI;
using GarageGames.Torque.MathUtil;

namespace TorqueCombat.GUI
{
    public class GUIBitmapChoiceStyle : GUIBitmapStyle
    {
        private bool _cycleSelection;

        /// <summary>
        /// With CycleSelection, stepping past either end wraps round; without it, it stops there.
        /// </summary>
        public bool CycleSelection
        {
            get { return _cycleSelection; }
            set { _cycleSelection = value; }
        }
    }

    /// <summary>
    /// A choice among bitmap items: shows the selected item's texture, its selected variant
    /// while the choice has the focus.
    /// </summary>
    public class GUIBitmapChoice : GUIBitmap
    {
        /// <summary>
        /// Each array holds the normal texture, the selected texture and the text at 0, 1 and 2;
        /// OnRender reads only the first two.
        /// </summary>
        private List<string[]> _items = new List<string[]>();

        private int _selectedItem;
        public int SelectedItem
        {
            get { return _selectedItem; }
            set { _selectedItem = value; }
        }

        public void AddItem(string normalTexture, string selectedTexture, string text)
        {
            _items.Add(new string[] { normalTexture, selectedTexture, text });
        }

        public void NextItem()
        {
            _Step(1);
        }

        public void PrevItem()
        {
            _Step(-1);
        }

        private void _Step(int step)
        {
            int item = SelectedItem + step;
            GUIBitmapChoiceStyle style = Style as GUIBitmapChoiceStyle;
            if (style != null && style.CycleSelection)
                item = (item + _items.Count) % _items.Count;
            // Without cycling, a step past either end is dropped and the index stays where it was.
            if (item >= 0 && item < _items.Count)
                SelectedItem = item;
        }

        public override void OnRender(Vector2 offset, RectangleF updateRect)
        {
            // The SelectedItem setter does no range check; an index out of range leaves Bitmap as
            // it was.
            if (SelectedItem >= 0 && SelectedItem < _items.Count)
                Bitmap = _items[SelectedItem][GUICanvas.Instance.GetFocusControl() == this ? 1 : 0];
            base.OnRender(offset, updateRect);
        }
    }
}
