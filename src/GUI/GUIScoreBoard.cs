/*
 * Draws a ranking table of up to four rows from three parallel per-rank arrays, filled by
 * SetRankPlayer. The constructor loads two fonts, fixes the panel at its base size and clears
 * every rank slot. OnRender draws a header row, then one row for each of the first
 * MyGame.Instance.NumMultiPlayers ranks, at fixed column x positions. Resize keeps the width at
 * 450 and re-centres the panel horizontally. It also rescales the icon sizes, and those sizes
 * alone set the vertical gap between rows.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using GarageGames.Torque.Core;
using GarageGames.Torque.Util;
using GarageGames.Torque.GUI;
using GarageGames.Torque.GFX;
using GarageGames.Torque.Serialization;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.Materials.DXEffects;

namespace TorqueCombat.GUI
{
    /// <summary>
    /// Ranked result panel with one row per player for rank, player, score and hit percentage; width stays
    /// fixed at its base size while height and icon sizes scale.
    /// </summary>
    public class GUIScoreBoard : GUIBitmapBorder
    {
        #region members

        private Resource<Font> _headerFont;
        private Resource<Font> _scoreBoardFont;

        // Base size values 
        Vector2 _baseSize = new Vector2(450, 500);
        /// <summary>
        /// Height of the rank-0 icon slot before scaling; each lower rank is made smaller by
        /// _ResizeIcons.
        /// </summary>
        Vector2 _baseIconSize = new Vector2(90, 90);

        // Screen layout Variables
        float _col1 = 40;
        /// <summary>
        /// The column x positions and row y starts are constants that Resize never changes, so text
        /// stays put while the panel height scales.
        /// </summary>
        float _col2 = 130;
        float _col3 = 240;
        float _col4 = 340;
        
        float _headerY = 20;
        float _scoreBoardY = 60;

        SimpleEffect _material = null;
        Color _textColor = Color.White;

        #region players and score values
        /// <summary>
        /// All four arrays are indexed by rank (0 = first place), not by player number.
        /// </summary>
        int[] _playerNum = new int[4];
        int[] _score = new int[4];
        float[] _hitRatio = new float[4];
        SizeF[] _iconSize = new SizeF[4];

        #endregion
      #endregion

        #region initialization
        /// <summary>
        /// Construct the score board.
        /// </summary>
        public GUIScoreBoard()
        {
            _headerFont = ResourceManager.Instance.LoadFont("arial16");
            _scoreBoardFont = ResourceManager.Instance.LoadFont("arial22");

            // Init the effect
            _material = new SimpleEffect();
            _material.Filename = "SimpleEffect";
            // With no base texture the effect has nothing to sample from.
            _material.BaseTex = null;

            this.Size = new SizeF(_baseSize.X, _baseSize.Y);

            for (int idx = 0; idx < 4; ++idx)
            {
                // Clearing with player -1 means an unset rank would show 0 in the Player column,
                // since the column prints playerNum + 1.
                SetRankPlayer(idx, -1, 0, 0);
            }
            // At scale 1 the icon heights come out as 90, 80, 70 and 60.
            _ResizeIcons(1.0f);
        }
        #endregion

        #region Drawing
        public override void OnRender(Vector2 offset, RectangleF updateRect)
        {
            base.OnRender(offset, updateRect);

            // Draw headers
            int headerHeight = _headerFont.Instance.Height;
            DrawUtil.ClearBitmapModulation();
            // Every header and row cell gets the full panel width as its box, and left alignment
            // places text at the column x.
            DrawUtil.JustifiedText(_headerFont, new Vector2(_col1, _headerY), new SizeF(_bounds.Size.Width, headerHeight), TextAlignment.Left, _textColor, "Rank");
            DrawUtil.JustifiedText(_headerFont, new Vector2(_col2, _headerY), new SizeF(_bounds.Size.Width, headerHeight), TextAlignment.Left, _textColor, "Player");
            DrawUtil.JustifiedText(_headerFont, new Vector2(_col3, _headerY), new SizeF(_bounds.Size.Width, headerHeight), TextAlignment.Left, _textColor, "Score");
            DrawUtil.JustifiedText(_headerFont, new Vector2(_col4, _headerY), new SizeF(_bounds.Size.Width, headerHeight), TextAlignment.Left, _textColor, "Hit%");

            // Draw Scoreboard
            int scoreBoardHeight = _scoreBoardFont.Instance.Height;
            float drawY = _scoreBoardY;

            for (int idx = 0; idx < MyGame.Instance.NumMultiPlayers; ++idx)
            {
                // The rank column prints idx + 1, so the array position alone decides the
                // displayed rank.
                DrawUtil.JustifiedText(_scoreBoardFont, new Vector2(_col1, drawY), new SizeF(_bounds.Size.Width, scoreBoardHeight), TextAlignment.Left, _textColor, (idx + 1).ToString());
                DrawUtil.JustifiedText(_scoreBoardFont, new Vector2(_col2, drawY), new SizeF(_bounds.Size.Width, scoreBoardHeight), TextAlignment.Left, _textColor, (_playerNum[idx] + 1).ToString());
                DrawUtil.JustifiedText(_scoreBoardFont, new Vector2(_col3, drawY), new SizeF(_bounds.Size.Width, scoreBoardHeight), TextAlignment.Left, _textColor, _score[idx].ToString());
                // The hit ratio is drawn with the smaller header font and formatted as a
                // percentage, so 0.25 shows as 25 percent.
                DrawUtil.JustifiedText(_headerFont, new Vector2(_col4, drawY), new SizeF(_bounds.Size.Width, scoreBoardHeight), TextAlignment.Left, _textColor, string.Format("{0:p}", _hitRatio[idx]));

                // Row spacing is 1.3 times that rank's icon height: at scale 1, rows start at y
                // 60, 177, 281 and 372.
                drawY += (_iconSize[idx].Height) * 1.3f;
            }

            // Child controls are rendered after the table text.
            _RenderChildControls(offset, updateRect);
        }
        
#endregion

        public override void Resize(Vector2 newPosition, SizeF newSize)
        {
            // The offset centres a 450-wide panel within the requested width: a request at x 0
            // with width 1024 gives diff 287, so the panel moves to x 287 with width 450.
            float diff =(newSize.Width - _baseSize.X)/2;

            newPosition.X = newPosition.X + diff;
            newSize.Width = _baseSize.X;

            // Only the height drives scaling: a new height of 250 gives factor 0.5 and icon
            // heights 45, 40, 35 and 30.
            _ResizeIcons(newSize.Height / _baseSize.Y);

            base.Resize(newPosition, newSize);
        }

        public void SetRankPlayer(int rankIndex, int playerNum, int score, float hitRatio)
        {
            // The explicit range check repeats the assertion, so an out-of-range index is ignored
            // when the assertion does not halt execution.
            Assert.Fatal((rankIndex >= 0 && rankIndex < 4), "GUIScoreBoard.SetPlayerScore() Invalid rank index");
            if ((rankIndex < 0 || rankIndex >= 4))
                return;

            _playerNum[rankIndex] = playerNum;
            _score[rankIndex] = score;
            _hitRatio[rankIndex] = hitRatio;
        }

        private void _ResizeIcons(float scaleFactor)
        {
            float diff = 0;
            for (int idx = 0; idx < 4; ++idx)
            {
                _iconSize[idx] = new SizeF(_baseIconSize.X * scaleFactor - diff, _baseIconSize.Y * scaleFactor - diff);
                // Each lower rank shrinks by a further 10 × scaleFactor, so the step scales with
                // the panel.
                diff += (10f * scaleFactor);
            }
        }
    }
}
