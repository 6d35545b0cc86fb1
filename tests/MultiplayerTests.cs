/*
 * Plays multiplayer matches through the shared GameFixture. Helpers set MyGame's match settings,
 * open the multiplayer menu and press Start, warp players, and read per-player counters from
 * PlayerManager. The Assault tests check the match clock and the ranking board shown when it runs
 * out; the Sumo tests check round winners and players who leave the ring. Most tests end in
 * BackToMultiplayerMenu, which also puts game type and player count back to Assault and 2 for the
 * tests that follow.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Core;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.T2D;
using TorqueCombat.Canvas;
using Xunit;
using Assert = Xunit.Assert;

namespace TorqueCombat.Tests
{
    [Collection("game")]
    public class MultiplayerTests
    {
        private readonly GameFixture _game;

        public MultiplayerTests(GameFixture game)
        {
            _game = game;
            _game.ToMainMenu();
        }

        /// <summary>
        /// Settings must be set before the menu is entered, because the menu shows them on entry.
        /// Two frames let the canvas change, and Enter then presses Start, which the menu
        /// highlights on entry.
        /// </summary>
        private void StartMatch(MyGame.GameTypes type, int players, int minutes)
        {
            MyGame.Instance.GameType = type;
            MyGame.Instance.NumMultiPlayers = players;
            MyGame.Instance.MatchLength = minutes;
            _game.On(() => CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.MultiplayerMenu);
            _game.Step(GameFixture.FrameTime * 2);
            _game.Press(Keys.Enter);
            _game.Step(GameFixture.FrameTime);
        }

        /// <summary>
        /// Warps through On, like the other changes these tests make to live objects.
        /// </summary>
        private void Place(string name, float x, float y, float rotation)
        {
            T2DSceneObject player = _game.Find(name);
            _game.On(() => player.WarpToPosition(new Vector2(x, y), rotation));
        }

        /// <summary>
        /// Reads an integer stored by name on a player. The player argument is the zero-based
        /// PlayerManager index, so Data(0, ...) reads Player1.
        /// </summary>
        private static int Data(int player, string name)
        {
            int value;
            PlayerManager.Instance.GetPlayer(player).GetData(name, out value);
            return value;
        }

        /// <summary>
        /// Escape from a match returns to the multiplayer menu; game type and player count are then
        /// reset to Assault and 2.
        /// </summary>
        private void BackToMultiplayerMenu()
        {
            _game.Press(Keys.Escape);
            _game.Step(GameFixture.FrameTime);
            Assert.StartsWith("data\\textures\\StandInTitleNoText |", _game.LastLine);
            MyGame.Instance.GameType = MyGame.GameTypes.Assault;
            MyGame.Instance.NumMultiPlayers = 2;
        }

        [Fact]
        public void AssaultMatchRanksThePlayersWhenTheClockRunsOut()
        {
            // Lines are counted before the match so the clock's first lines can be indexed: the
            // second new line shows the full 1:00.
            int shown = _game.Lines.Count;
            StartMatch(MyGame.GameTypes.Assault, 2, 1);
            Assert.Equal("data\\textures\\TranslucentBackground | 1:00", _game.Lines[shown + 1]);
            Assert.Contains("0:59", _game.LastLine);

            // Player 1 hits with one shot of two, player 2 with its only shot.
            Place("Player1", -230, 100, 0);
            Place("Player2", -230, 0, 180);
            // Space fires for Player1 and RightControl for Player2 while they face each other;
            // Player1 then turns to 90 and fires a second shot.
            _game.Press(Keys.Space);
            _game.Press(Keys.RightControl);
            _game.Step(0.3f);
            Place("Player1", -230, 100, 90);
            _game.Press(Keys.Space);
            _game.Step(0.3f);
            Assert.Equal(1, Data(0, "hits"));
            Assert.Equal(2, Data(0, "shotsFired"));
            Assert.Equal(1, Data(1, "hits"));
            Assert.Equal(10, _game.Find("Player2").Components.FindComponent<PlayerCollisionComponent>().PlayerEnergy);

            // Sixty seconds run the one-minute clock out and bring up the ranking board.
            _game.Step(60);
            string board = _game.LastLine;
            Assert.Contains("0:00", board);
            // Scores tie at 1, so hit percentage decides the order. Player2, at 1 hit from 1 shot,
            // has 100% and ranks first; Player1, at 1 hit from 2 shots, has 50% and ranks second.
            Assert.Contains("Rank | Player | Score | Hit% | 1 | 2 | 1 | 100", board);
            Assert.Contains("| 2 | 1 | 1 | 50", board);

            shown = _game.Lines.Count;
            // Enter on the board restarts the match: the clock starts over, the board goes away,
            // and the hits counters are cleared to 0.
            _game.Press(Keys.Enter);
            Assert.Equal("data\\textures\\TranslucentBackground | 0:59", _game.Lines[shown]);
            _game.Step(1);
            Assert.DoesNotContain("Rank", _game.LastLine);
            Assert.Contains("0:58", _game.LastLine);
            Assert.Equal(0, Data(0, "hits"));
            BackToMultiplayerMenu();
        }

        [Fact]
        public void ClockStartsFromTheChosenMinutesAndStopsWhilePaused()
        {
            // A two-minute match: after one second the clock reads 1:58, and five paused seconds
            // leave it unchanged.
            StartMatch(MyGame.GameTypes.Assault, 2, 2);
            _game.Step(1);
            Assert.Contains("1:58", _game.LastLine);
            _game.Press(Keys.P);
            _game.Step(5);
            Assert.Contains("1:58", _game.LastLine);
            // Enter picks Continue on the pause menu, and 120 more seconds end the match.
            _game.Press(Keys.Enter);
            _game.Step(120);

            // nobody fired: both ratios are 0 and the order stays
            Assert.Contains("Rank | Player | Score | Hit% | 1 | 1 | 0 | 0", _game.LastLine);
            Assert.Contains("| 2 | 2 | 0 | 0", _game.LastLine);

            // Enter restarts from the board; then pause, Up to Menu and Enter leave for the
            // multiplayer menu.
            _game.Press(Keys.Enter);
            _game.Press(Keys.P);
            _game.Press(Keys.Up);
            _game.Press(Keys.Enter);
            _game.Step(GameFixture.FrameTime);
            Assert.StartsWith("data\\textures\\StandInTitleNoText |", _game.LastLine);
        }

        [Fact]
        public void SumoRoundEndsWhenOnePlayerIsLeftInTheRing()
        {
            StartMatch(MyGame.GameTypes.Sumo, 2, 1);
            int wins = Data(0, "SumoLevelWon");
            // Two seconds of Up end the round with Player1 the winner: a winner sign and a
            // continue prompt appear, its SumoLevelWon count rises by one, and its input is turned
            // off.
            _game.Hold(Keys.Up);
            _game.Step(2);
            _game.Release(Keys.Up);

            Assert.NotNull(_game.Find("Player1Winner"));
            Assert.NotNull(_game.Find("PressToContinue"));
            Assert.Equal(wins + 1, Data(0, "SumoLevelWon"));
            Assert.False(_game.Find("Player1").Components.FindComponent<PlayerControlComponent>().InputActive);

            // Enter starts the next round: the sign goes away, Player2 is put at (-85, 0), and
            // input is on again.
            _game.Press(Keys.Enter);
            Assert.Null(_game.Find("Player1Winner"));
            Assert.Equal(new Vector2(-85, 0), _game.Find("Player2").Position);
            Assert.True(_game.Find("Player2").Components.FindComponent<PlayerControlComponent>().InputActive);
            BackToMultiplayerMenu();
        }

        [Fact]
        public void LeavingTheRingTakesInputAwayAndNobodyLeftIsNoWinner()
        {
            // With three players, one warped out of the ring loses input while the round goes on.
            // Once Player1 and Player2 are also warped out, nobody is left, so NoWinnerText shows
            // and there is no winner sign.
            StartMatch(MyGame.GameTypes.Sumo, 3, 1);
            Place("Player3", 0, -300, 90);
            _game.Step(GameFixture.FrameTime);
            Assert.False(_game.Find("Player3").Components.FindComponent<PlayerControlComponent>().InputActive);
            Assert.True(_game.Find("Player1").Components.FindComponent<PlayerControlComponent>().InputActive);
            Assert.Null(_game.Find("NoWinnerText"));

            Place("Player1", 300, 0, 0);
            Place("Player2", -300, 0, 0);
            _game.Step(GameFixture.FrameTime * 2);
            Assert.NotNull(_game.Find("NoWinnerText"));
            Assert.Null(_game.Find("Player1Winner"));
            BackToMultiplayerMenu();
        }
    }
}
