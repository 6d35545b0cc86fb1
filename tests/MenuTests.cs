/*
 * Drives the menus through the shared GameFixture by pressing keys, stepping game time and
 * checking the fixture's LastLine, a " | "-joined list of what is on screen, along with the
 * focused control and settings on MyGame. Each test starts at the main menu, because xUnit builds
 * a new instance for each test and the constructor calls ToMainMenu. The menus are global state in
 * the shared game. Tests that change vibration, strafing, volume, multiplayer choices or the safe
 * area therefore put them back at the end, often in a finally block, because later tests read
 * those values.
 */
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Core;
using GarageGames.Torque.GUI;
using GarageGames.Torque.XNA;
using TorqueCombat.Canvas;
using TorqueCombat.GUI;
using Xunit;
using Assert = Xunit.Assert;

namespace TorqueCombat.Tests
{
    /// <summary>
    /// The "game" collection makes xUnit share one GameFixture with the other classes in it and run
    /// their tests one at a time, so whatever a test leaves behind is what the next one sees.
    /// </summary>
    [Collection("game")]
    public class MenuTests
    {
        private readonly GameFixture _game;

        public MenuTests(GameFixture game)
        {
            _game = game;
            _game.ToMainMenu();
        }

        [Fact]
        public void MainMenuMovesTheHighlightAndOpensEachScreen()
        {
            // These are the expected highlights for five Down presses starting from Single Player:
            // each press moves one entry, and the fifth wraps from Quit back to Single Player.
            string[] highlighted = { "multiplayer_h", "options_h", "help_h", "quit_h", "singleplayer_h" };
            foreach (string texture in highlighted)
            {
                _game.Press(Keys.Down);
                Assert.Contains("data\\textures\\" + texture, _game.LastLine);
            }
            // Up from Single Player wraps the other way, to Quit.
            _game.Press(Keys.Up);
            Assert.Contains("data\\textures\\quit_h", _game.LastLine);

            // Each row pairs a main-menu button with the start of the line its screen shows;
            // StartsWith is used, so only the leading textures must match.
            string[,] screens =
            {
                { "MainMenuMultiplayerButton", "data\\textures\\StandInTitleNoText | data\\textures\\assault" },
                { "MainMenuOptionsButton", "data\\textures\\StandInTitleNoText | data\\textures\\vibrationOn_h" },
                { "MainMenuHelpButton", "data\\textures\\Help" },
            };
            for (int i = 0; i < screens.GetLength(0); i++)
            {
                string button = screens[i, 0];
                _game.Focus(button);
                _game.Press(Keys.Enter);
                // One frame is stepped so the new screen has drawn before LastLine is read.
                _game.Step(GameFixture.FrameTime);
                Assert.StartsWith(screens[i, 1], _game.LastLine);
                _game.Press(Keys.Escape);
                _game.Step(GameFixture.FrameTime);
                // Escape must return to the main menu with focus back on the button that opened
                // the screen, not on the first entry.
                Assert.StartsWith("data\\textures\\StandInTitle |", _game.LastLine);
                Assert.Equal(button, _game.Focused);
            }
        }

        [Fact]
        public void OptionsAreKeptWhenTheScreenIsLeft()
        {
            _game.Focus("MainMenuOptionsButton");
            _game.Press(Keys.Enter);
            // The options screen lists vibration, strafing and volume in that order. Right turns
            // vibration off, Down then Right turns strafing off, and Down then three Lefts lower
            // the volume from 10, the value other tests restore, to 7.
            _game.Press(Keys.Right);
            _game.Press(Keys.Down);
            _game.Press(Keys.Right);
            _game.Press(Keys.Down);
            _game.Press(Keys.Left);
            _game.Press(Keys.Left);
            _game.Press(Keys.Left);
            Assert.Equal(7, MyGame.Instance.CurrentSoundVolume);
            _game.Press(Keys.Escape);
            _game.Step(GameFixture.FrameTime);

            try
            {
                Assert.False(GamepadVibrationComponent.AllowVibration);
                Assert.False(MyGame.Instance.AllowStrafing);
                // Focus is still on the Options button, so Enter reopens the screen, which must
                // show the saved values: vibrationOff_h highlighted first, then strafingOff and
                // volume7.
                _game.Press(Keys.Enter);
                _game.Step(GameFixture.FrameTime);
                Assert.Equal("data\\textures\\StandInTitleNoText | data\\textures\\vibrationOff_h | data\\textures\\strafingOff"
                    + " | data\\textures\\volume7 | data\\textures\\BackAndSelect", _game.LastLine);
                // Leaves the screen through the fixture's two-argument Press overload.
                _game.Press(0, (int)Keys.Escape);
            }
            finally
            {
                // Defaults are restored even when an assertion fails, because the shared game
                // keeps these values for the tests that follow.
                GamepadVibrationComponent.AllowVibration = true;
                MyGame.Instance.AllowStrafing = true;
                MyGame.Instance.CurrentSoundVolume = 10;
            }
        }

        [Fact]
        public void HelpShowsAndPadBackReturns()
        {
            _game.Focus("MainMenuHelpButton");
            _game.Press(Keys.Enter);
            _game.Step(GameFixture.FrameTime);
            Assert.Equal("data\\textures\\Help", _game.LastLine);

            // The mapped Back input, sent through the two-argument Press, closes Help the same way
            // Escape does and returns focus to the Help button.
            _game.Press(1, (int)MyInputMapTypes.Back);
            _game.Step(GameFixture.FrameTime);
            Assert.Equal("MainMenuHelpButton", _game.Focused);
        }

        [Fact]
        public void MultiplayerChoicesAreKeptWhenTheMenuIsLeft()
        {
            // The four multiplayer settings are saved so the finally block can put them back
            // whatever happens.
            MyGame.GameTypes gameType = MyGame.Instance.GameType;
            int length = MyGame.Instance.MatchLength, players = MyGame.Instance.NumMultiPlayers;
            MyGame.TankTypes tank = MyGame.Instance.TankType;
            try
            {
                // Length starts at 3 so that one Left gives a known 2.
                MyGame.Instance.MatchLength = 3;
                _game.Focus("MainMenuMultiplayerButton");
                _game.Press(Keys.Enter);
                // The menu opens with Start highlighted; Up from there reaches the tank choice,
                // and each further Up climbs to players, match length and game type.
                _game.Press(Keys.Up);
                Assert.Equal("MultiplayerMenuTankTypeChoice", _game.Focused);
                // Right on tank, Right on players, Left on length and Right on game type give
                // Heavy, 3, 2 and Sumo, as asserted below.
                _game.Press(Keys.Right);
                _game.Press(Keys.Up);
                _game.Press(Keys.Right);
                _game.Press(Keys.Up);
                _game.Press(Keys.Left);
                _game.Press(Keys.Up);
                _game.Press(Keys.Right);
                // This input leaves the menu, as the focus check below shows, so the choices must
                // already be stored in MyGame at that point.
                _game.Press(1, 2048);
                _game.Step(GameFixture.FrameTime);

                Assert.Equal(MyGame.GameTypes.Sumo, MyGame.Instance.GameType);
                Assert.Equal(2, MyGame.Instance.MatchLength);
                Assert.Equal(3, MyGame.Instance.NumMultiPlayers);
                Assert.Equal(MyGame.TankTypes.Heavy, MyGame.Instance.TankType);
                Assert.Equal("MainMenuMultiplayerButton", _game.Focused);
            }
            finally
            {
                MyGame.Instance.GameType = gameType;
                MyGame.Instance.MatchLength = length;
                MyGame.Instance.NumMultiPlayers = players;
                MyGame.Instance.TankType = tank;
            }
        }

        [Fact]
        public void EnteringTheMultiplayerMenuShowsTheSettings()
        {
            MyGame.Instance.GameType = MyGame.GameTypes.Sumo;
            MyGame.Instance.MatchLength = 1;
            MyGame.Instance.NumMultiPlayers = 4;
            MyGame.Instance.TankType = MyGame.TankTypes.Heavy;
            // Switches the canvas state through the fixture's On callback; two frames are stepped
            // so the menu is entered and drawn.
            _game.On(() => CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.MultiplayerMenu);
            _game.Step(GameFixture.FrameTime * 2);

            // On entry the menu reflects the current settings in the order game type, minutes,
            // players and tank, with Start highlighted.
            Assert.Equal("data\\textures\\StandInTitleNoText | data\\textures\\sumo | data\\textures\\Minute1 | data\\textures\\Players4"
                + " | data\\textures\\heavy | data\\textures\\start_h | data\\textures\\BackAndSelect", _game.LastLine);
            _game.Press(Keys.Escape);
            // Puts back the values the other tests expect.
            MyGame.Instance.GameType = MyGame.GameTypes.Assault;
            MyGame.Instance.NumMultiPlayers = 2;
            MyGame.Instance.TankType = MyGame.TankTypes.Light;
        }

        [Fact]
        public void ChoicesWrapOnlyWhenCycling()
        {
            _game.On(() =>
            {
                // With CycleSelection on, NextItem from the last of three items wraps to 0, and
                // PrevItem from 0 wraps to 2.
                GUIBitmapChoiceStyle cycling = new GUIBitmapChoiceStyle();
                cycling.CycleSelection = true;
                GUIBitmapChoice choice = new GUIBitmapChoice();
                choice.Style = cycling;
                choice.AddItem("a", "a_h", "");
                choice.AddItem("b", "b_h", "");
                choice.AddItem("c", "c_h", "");
                choice.SelectedItem = 2;
                choice.NextItem();
                Assert.Equal(0, choice.SelectedItem);
                choice.PrevItem();
                Assert.Equal(2, choice.SelectedItem);

                // A fresh default style does not cycle: NextItem on the last item and PrevItem on
                // the first both leave the selection where it is.
                choice.Style = new GUIBitmapChoiceStyle();
                choice.NextItem();
                Assert.Equal(2, choice.SelectedItem);
                choice.SelectedItem = 0;
                choice.PrevItem();
                Assert.Equal(0, choice.SelectedItem);
                TorqueObjectDatabase.Instance.Unregister(choice);
            });
        }

        [Fact]
        public void VolumeIsClampedToItsSteps()
        {
            OptionsGUI options = (OptionsGUI)TorqueObjectDatabase.Instance.FindObject(CanvasSM.OptionsMenuGUIName);
            // Both the options choice and MyGame.CurrentSoundVolume clamp to 0 through 10: 15
            // becomes 10 and -3 becomes 0, and likewise -1 becomes 0 and 12 becomes 10.
            options.SoundVolumeChoice = 15;
            Assert.Equal(10, options.SoundVolumeChoice);
            options.SoundVolumeChoice = -3;
            Assert.Equal(0, options.SoundVolumeChoice);
            MyGame.Instance.CurrentSoundVolume = -1;
            Assert.Equal(0, MyGame.Instance.CurrentSoundVolume);
            MyGame.Instance.CurrentSoundVolume = 12;
            Assert.Equal(10, MyGame.Instance.CurrentSoundVolume);
        }

        [Fact]
        public void SafeAreaCyclesInMenusAndLevels()
        {
            // Each C press moves the safe-area rendering one step. Starting from Disabled, which
            // this test restores at its end, five presses go all the way round back to Disabled.
            GUICanvas.SafeAreas[] cycle = { GUICanvas.SafeAreas.TV, GUICanvas.SafeAreas.Computer, GUICanvas.SafeAreas.Overscan,
                GUICanvas.SafeAreas.Title, GUICanvas.SafeAreas.Disabled };
            foreach (GUICanvas.SafeAreas area in cycle)
            {
                _game.Press(Keys.C);
                Assert.Equal(area, GUICanvas.Instance.SafeAreaRendering);
            }

            // Enter starts a single-player level; C still works there, and from Disabled it starts
            // the cycle again at TV.
            _game.Press(Keys.Enter);
            _game.Step(GameFixture.FrameTime);
            _game.Press(Keys.C);
            Assert.Equal(GUICanvas.SafeAreas.TV, GUICanvas.Instance.SafeAreaRendering);
            GUICanvas.Instance.SafeAreaRendering = GUICanvas.SafeAreas.Disabled;
        }

        [Fact]
        public void PauseMenuStopsTimeAndContinuesOrLeaves()
        {
            // Enter on the focused Single Player button starts a level. P then pauses it, setting
            // GamePaused and a time scale of 0, and shows the pause menu after the health bars.
            _game.Press(Keys.Enter);
            _game.Step(GameFixture.FrameTime);
            _game.Press(Keys.P);
            Assert.True(MyGame.Instance.GamePaused);
            Assert.Equal(0, TorqueEngineComponent.Instance.GameTimeScale);
            Assert.Equal("Player 1 Health | Player 2 Health | data\\textures\\continue_h | data\\textures\\volume10 | data\\textures\\menu"
                + " | data\\textures\\BackAndSelect", _game.LastLine);

            // Holding W for half a second while paused must leave Player1 exactly where it was.
            Microsoft.Xna.Framework.Vector2 start = _game.Find("Player1").Position;
            _game.Hold(Keys.W);
            _game.Step(0.5f);
            _game.Release(Keys.W);
            Assert.Equal(start, _game.Find("Player1").Position);

            // Down selects volume and Left lowers it from 10 to 9. Up goes back to Continue, and
            // Enter resumes at time scale 1 and removes the menu from the line.
            _game.Press(Keys.Down);
            _game.Press(Keys.Left);
            Assert.Equal(9, MyGame.Instance.CurrentSoundVolume);
            _game.Press(Keys.Up);
            _game.Press(Keys.Enter);
            Assert.False(MyGame.Instance.GamePaused);
            Assert.Equal(1, TorqueEngineComponent.Instance.GameTimeScale);
            Assert.Equal("Player 1 Health | Player 2 Health", _game.LastLine);

            // Pausing again and pressing Up from Continue wraps to the Menu entry; Enter then
            // leaves the level for the main menu, unpaused.
            _game.Press(Keys.P);
            _game.Press(Keys.Up);
            _game.Press(Keys.Enter);
            _game.Step(GameFixture.FrameTime);
            Assert.False(MyGame.Instance.GamePaused);
            Assert.Equal("MainMenuSinglePlayerButton", _game.Focused);
            MyGame.Instance.CurrentSoundVolume = 10;
        }
    }
}
