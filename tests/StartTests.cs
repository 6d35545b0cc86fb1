/*
 * Checks, through the shared game fixture, that startup first shows the splash texture, shows the
 * main menu about eight seconds later, and ends by listing the menu textures.
 */
using Xunit;

namespace TorqueCombat.Tests
{
    /// <summary>
    /// Classes in the "game" collection share one GameFixture and do not run in parallel.
    /// </summary>
    [Collection("game")]
    public class StartTests
    {
        private readonly GameFixture _game;
        public StartTests(GameFixture game) { _game = game; }

        [Fact]
        public void ShowsTheSplashThenTheMainMenuAfterItsFade()
        {
            Assert.Equal("data\\textures\\GarageGames", _game.StartLines[0]);
            // Accepts 7.9 to 8.2, a small margin around eight.
            Assert.InRange(_game.MenuShownAfter, 7.9f, 8.2f);
            // The last start line joins the menu textures with " | ", title first.
            Assert.Equal("data\\textures\\StandInTitle | data\\textures\\singleplayer_h | data\\textures\\multiplayer | data\\textures\\options"
                + " | data\\textures\\help | data\\textures\\quit | data\\textures\\SelectOnly", _game.StartLines[_game.StartLines.Count - 1]);
        }
    }
}
