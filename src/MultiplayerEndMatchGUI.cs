/*
 * Builds a full-screen end-of-match overlay: a half-transparent black backdrop holding a bordered
 * score board and a "press start to continue" bitmap, both centred horizontally on the 1024x768
 * base size. Each child stores its starting width, height, X and Y as integer cookies for later
 * use by the resize handler. Callers fill in the ranking through SetRankPlayer, which passes it on
 * to the score board.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.Core;
using GarageGames.Torque.GUI;
using GarageGames.Torque.Sim;
using GarageGames.Torque.XNA;
using TorqueCombat.GUI;
using TorqueCombat;

namespace TorqueCombat
{
    class MultiplayerEndMatchGUI : GUIControl
    {
        GUIScoreBoard _scoreBoard;
        GUIBitmap _title;
        GUIBitmap _continueText;


        /// <summary>
        /// Constructor
        /// </summary>
        public MultiplayerEndMatchGUI()
        {
            // General GUI settings
            GUIStyle controlStyle = new GUIStyle();
            controlStyle.PreserveAspectRatio = true;
            controlStyle.Anchor = AnchorFlags.Center | AnchorFlags.Bottom | AnchorFlags.Top | AnchorFlags.Left;
            // Alpha 128 out of 255 gives a black fill at about half opacity, so whatever is behind
            // the overlay stays visible.
            controlStyle.FillColor = new Color( 0, 0, 0, 128 );

            Style = controlStyle;
            Size = new SizeF( 1024, 768 );
            OnGUIResize = CombatUtil.BackdropResized;


            GUIBitmapBorderStyle borderStyle = new GUIBitmapBorderStyle();
            borderStyle.Bitmap = @"data\textures\InfoBorder";
            borderStyle.AutoSkin = true;
            borderStyle.Anchor = AnchorFlags.None;

            _scoreBoard = new GUIScoreBoard();
            _scoreBoard.Style = borderStyle;
            // Centres using the score board's own size at this point; for example, a 600-wide
            // board gives (1024 - 600) / 2 = 212 for X.
            _scoreBoard.Position = new Vector2( ( Size.Width - _scoreBoard.Size.Width ) / 2f, 150 );
            _scoreBoard.Visible = true;
            // Setting Folder makes the score board a child of this control, so it is shown and
            // resized with it.
            _scoreBoard.Folder = this;
            // The cookie values are cast to int, so fractional sizes and positions are truncated;
            // an X of 212.5 is stored as 212.
            _scoreBoard.SetCookie( GameData.Instance.GUIControlBaseWidthCookie, new TorqueCookie( ( int ) _scoreBoard.Size.Width ) );
            _scoreBoard.SetCookie( GameData.Instance.GUIControlBaseHeightCookie, new TorqueCookie( ( int ) _scoreBoard.Size.Height ) );
            _scoreBoard.SetCookie( GameData.Instance.GUIControlBaseXCookie, new TorqueCookie( ( int ) _scoreBoard.Position.X ) );
            _scoreBoard.SetCookie( GameData.Instance.GUIControlBaseYCookie, new TorqueCookie( ( int ) _scoreBoard.Position.Y ) );


            // Continue text
            GUIBitmapStyle bitmapStyle = new GUIBitmapStyle();
            // With SizeToBitmap set, the control takes its size from the bitmap, and the centring
            // below reads that size after the bitmap is assigned.
            bitmapStyle.SizeToBitmap = true;
            bitmapStyle.Anchor = AnchorFlags.None;

            _continueText = new GUIBitmap();
            _continueText.Style = bitmapStyle;
            _continueText.Bitmap = @"data\textures\PressStartToContinueYellow";
            _continueText.Position = new Vector2( ( Size.Width - _continueText.Size.Width ) / 2f, 640 );
            _continueText.Visible = true;
            _continueText.Folder = this;
            _continueText.SetCookie( GameData.Instance.GUIControlBaseWidthCookie, new TorqueCookie( ( int ) _continueText.Size.Width ) );
            _continueText.SetCookie( GameData.Instance.GUIControlBaseHeightCookie, new TorqueCookie( ( int ) _continueText.Size.Height ) );
            _continueText.SetCookie( GameData.Instance.GUIControlBaseXCookie, new TorqueCookie( ( int ) _continueText.Position.X ) );
            _continueText.SetCookie( GameData.Instance.GUIControlBaseYCookie, new TorqueCookie( ( int ) _continueText.Position.Y ) );
        }


        /// <summary>
        /// Sets the player for a given position in the rank listing
        /// </summary>
        /// <param name="rankIndex">The index of the rank (first, second, third, fourth)</param>
        /// <param name="playerNum">The play number</param>
        /// <param name="score">The score for that player</param>
        /// <param name="hitRatio">The hit ratio for that player</param>
        public void SetRankPlayer( int rankIndex, int playerNum, int score, float hitRatio )
        {
            // This control keeps no ranking itself; each call overwrites whatever the score board
            // holds for that rank index.
            _scoreBoard.SetRankPlayer( rankIndex, playerNum, score, hitRatio );
        }
    }
}
