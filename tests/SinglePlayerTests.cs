/*
 * Plays single-player levels through the shared GameFixture and checks the scene they build and
 * how it behaves. Helpers start a level by setting SinglePlayerLevel.LevelNumber and pressing
 * Enter on the main menu. They also look up players in the level's player group, warp objects with
 * their velocity cleared, and read private fields of the level by reflection. Tests then drive
 * Player1 with keys, step game time, and check positions, health, pickups, PlayerManager counters
 * and which objects are registered.
 */
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Core;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.T2D;
using TorqueCombat.Level;
using Xunit;
using Assert = Xunit.Assert;

namespace TorqueCombat.Tests
{
    [Collection("game")]
    public class SinglePlayerTests
    {
        private readonly GameFixture _game;

        public SinglePlayerTests(GameFixture game)
        {
            _game = game;
            _game.ToMainMenu();
        }

        private SinglePlayerLevel Level { get { return SinglePlayerLevel.Instance; } }

        /// <summary>
        /// The number is set through On before Enter so the level built is the chosen one; Enter
        /// works because the main menu opens with Single Player focused.
        /// </summary>
        private void StartLevel(int number)
        {
            _game.On(() => Level.LevelNumber = number);
            _game.Press(Keys.Enter);
            _game.Step(GameFixture.FrameTime);
        }

        /// <summary>
        /// Reads a private instance field by name through reflection on the runtime type; a wrong
        /// name makes GetField return null, and the GetValue call then throws.
        /// </summary>
        private static T Field<T>(object obj, string name)
        {
            return (T)obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
        }

        private T2DSceneObject Player(string name) { return (T2DSceneObject)Level.getPlayerGroup().FindObject(name, false); }

        /// <summary>
        /// Velocity is zeroed as well so the object does not keep drifting away from where it was
        /// placed.
        /// </summary>
        private void Place(T2DSceneObject obj, float x, float y, float rotation)
        {
            _game.On(() =>
            {
                obj.WarpToPosition(new Vector2(x, y), rotation);
                obj.Physics.Velocity = Vector2.Zero;
            });
        }

        [Fact]
        public void LevelIsBuiltFromItsMapAndPlayed()
        {
            StartLevel(1);
            Assert.Equal("Player 1 Health | Player 2 Health", _game.LastLine);
            // Both players start at the level's spawn point, 100 units apart on Y.
            Assert.Equal(new Vector2(-1748, 0), Player("Player1").Position);
            Assert.Equal(new Vector2(-1748, 100), Player("Player2").Position);
            Assert.Equal(2, Level.getAIPlayerGroup().GetNumObjects());

            // One second of W drives Player1 toward negative Y, and the camera follows it to
            // within 40 units.
            _game.Hold(Keys.W);
            _game.Step(1);
            _game.Release(Keys.W);
            Assert.InRange(Player("Player1").Position.Y, -160, -100);
            T2DSceneCamera camera = (T2DSceneCamera)T2DSceneGraph.Instance.Camera;
            Assert.True(Vector2.Distance(camera.Position, Player("Player1").Position) < 40);

            // an enemy in range closes in and fires
            T2DSceneObject enemy = (T2DSceneObject)Level.getAIPlayerGroup().GetObject(0);
            // Player1 is put 200 units below the first enemy. After two seconds the enemy must
            // have closed in and hit Player1, dropping its health below 10.
            Place(Player("Player1"), enemy.Position.X, enemy.Position.Y + 200, 0);
            float distance = 200;
            _game.Step(2);
            Assert.True(Vector2.Distance(enemy.Position, Player("Player1").Position) < distance);
            Assert.True(Player("Player1").Components.FindComponent<PlayerCollisionComponent>().Player1Health < 10);

            // The backdrop is read before leaving so its removal can be checked after Escape.
            T2DSceneObject backdrop = Field<T2DSceneObject>(Level, "_backdrop");
            _game.Press(Keys.Escape);
            _game.Step(GameFixture.FrameTime);
            Assert.StartsWith("data\\textures\\StandInTitle |", _game.LastLine);
            Assert.False(backdrop.IsRegistered);
            // Starting the level again must give two players and two enemies, not copies added to
            // the old ones.
            StartLevel(1);
            Assert.Equal(2, Level.getPlayerGroup().GetNumObjects());
            Assert.Equal(2, Level.getAIPlayerGroup().GetNumObjects());
            // the level's music ends with it
            Cue music = Field<Cue>(Level, "_menuMusic");
            _game.Press(Keys.Escape);
            Assert.False(music.IsPlaying);
        }

        [Fact]
        public void MapTagsPlaceTheirObjects()
        {
            StartLevel(1);
            List<string> names = new List<string>();
            // Map tags put barriers and the pickups HealthPack, LevelChange and Shotgun into the
            // barrier group; the sorted names list each tag once, except the horizontal barrier,
            // which appears twice.
            TorqueFolder barriers = Field<TorqueFolder>(Level, "_barrierGroup");
            for (int i = 0; i < barriers.GetNumObjects(); i++)
                names.Add(barriers.GetObject(i).Name);
            names.Sort();
            Assert.Equal(new[] { "BarrierHorizontalTemplate", "BarrierHorizontalTemplate", "BarrierOOBBottomTemplate", "BarrierOOBLeftTemplate",
                "BarrierOOBRightTemplate", "BarrierOOBTopTemplate", "BarrierSmallHorizontalTemplate", "BarrierSmallVerticalTemplate",
                "BarrierVerticalTemplate", "HealthPack", "LevelChange", "Shotgun" }, names);
            T2DSceneObject trans = (T2DSceneObject)barriers.FindObject("BarrierHorizontalTemplate", false);
            // The expected position is written as an offset: 1000 - 2048 = -1048 on X and 300 -
            // 584 = -284 on Y.
            Assert.Equal(new Vector2(1000 - 2048, 300 - 584), trans.Position);
            // The vertical barrier template itself must not be visible.
            _game.On(() => Assert.False(GameData.Instance.GetBarrierVerticalTemplate(false).Visible));

            _game.Press(Keys.Escape);
            // Level 3 holds the enemy Chromoth, which must have AI type 3 and 60 health.
            StartLevel(3);
            AIPlayerControlComponent chromoth = Level.getAIPlayerGroup().FindObject("Chromoth", false).Components.FindComponent<AIPlayerControlComponent>();
            Assert.Equal(3, chromoth.AIType);
            Assert.Equal(60, chromoth.Owner.Components.FindComponent<AICollisionComponent>().PlayerHealth);
        }

        [Fact]
        public void ShotsKillAnEnemyInThreeHits()
        {
            StartLevel(1);
            T2DSceneObject enemy = (T2DSceneObject)Level.getAIPlayerGroup().GetObject(0);
            // From 90 units below the enemy, facing 0, each shot lands: health goes from 3 to 2 to
            // 1, and the third shot removes the enemy, leaving one in the group.
            Place(Player("Player1"), enemy.Position.X, enemy.Position.Y + 90, 0);
            for (int shot = 1; shot <= 2; shot++)
            {
                _game.Press(Keys.Space);
                _game.Step(0.2f);
                Assert.Equal(3 - shot, enemy.Components.FindComponent<AICollisionComponent>().PlayerHealth);
            }
            Assert.True(enemy.IsRegistered);
            _game.Press(Keys.Space);
            _game.Step(0.2f);
            Assert.False(enemy.IsRegistered);
            Assert.Equal(1, Level.getAIPlayerGroup().GetNumObjects());
        }

        [Fact]
        public void HitsHurtPlayer2EnergyFirstAndCountForTheShooter()
        {
            StartLevel(1);
            T2DSceneObject player2 = Player("Player2");
            // A shot into Player2 takes its energy from 10 to 9 and leaves its health at 10. The
            // hit is counted for player index 0, the shooter, and not for index 1.
            Place(Player("Player1"), player2.Position.X, player2.Position.Y + 100, 0);
            _game.Press(Keys.Space);
            _game.Step(0.3f);

            PlayerCollisionComponent health = player2.Components.FindComponent<PlayerCollisionComponent>();
            Assert.Equal(9, health.PlayerEnergy);
            Assert.Equal(10, health.Player2Health);
            int hits;
            PlayerManager.Instance.GetPlayer(0).GetData("hits", out hits);
            Assert.Equal(1, hits);
            PlayerManager.Instance.GetPlayer(1).GetData("hits", out hits);
            Assert.Equal(0, hits);

            // With energy at 0, the next hit comes off health instead, from 10 to 9.
            _game.On(() => health.PlayerEnergy = 0);
            _game.Press(Keys.Space);
            _game.Step(0.3f);
            Assert.Equal(9, health.Player2Health);
        }

        [Fact]
        public void HitsShakeTheCameraButLeaveItOnPlayer1()
        {
            StartLevel(1);
            T2DSceneObject player1 = Player("Player1");
            T2DSceneObject player2 = Player("Player2");
            T2DSceneCamera camera = (T2DSceneCamera)T2DSceneGraph.Instance.Camera;
            // Player2's health is raised to 100 so that fifty hits cannot remove it.
            _game.On(() => player2.Components.FindComponent<PlayerCollisionComponent>().Player2Health = 100);
            Place(player1, player2.Position.X, player2.Position.Y + 100, 0);
            bool shaken = false;
            // Fifty shots are fired, each followed by 12 frames. The camera's rest point is
            // Player1's position moved by -18.5 on Y, and any frame where the camera is more than
            // 0.01 away from it counts as a shake.
            for (int shot = 0; shot < 50; shot++)
            {
                _game.Press(Keys.Space);
                for (int frame = 0; frame < 12; frame++)
                {
                    _game.Step(GameFixture.FrameTime);
                    shaken |= Vector2.Distance(camera.Position, player1.Position + new Vector2(0, -18.5f)) > 0.01f;
                }
            }
            int hits;
            PlayerManager.Instance.GetPlayer(0).GetData("hits", out hits);
            Assert.Equal(50, hits);
            Assert.True(shaken);

            // Half a second after the last shot the camera is back on its rest point, and a shot
            // at an enemy still takes exactly one point, from 3 to 2.
            _game.Step(0.5f);
            Assert.True(Vector2.Distance(camera.Position, player1.Position + new Vector2(0, -18.5f)) < 0.01f);
            T2DSceneObject enemy = (T2DSceneObject)Level.getAIPlayerGroup().GetObject(0);
            Place(player1, enemy.Position.X, enemy.Position.Y + 90, 0);
            _game.Press(Keys.Space);
            _game.Step(0.2f);
            Assert.Equal(2, enemy.Components.FindComponent<AICollisionComponent>().PlayerHealth);
        }

        [Fact]
        public void PickupsHealArmAndChangeTheLevel()
        {
            StartLevel(1);
            T2DSceneObject player1 = Player("Player1");
            T2DSceneObject pack = _game.Find("HealthPack");
            _game.On(() => GameData.Instance.GetAnimatedBeetleTemplate());
            // The pack's object type must be one the player template collides with; otherwise
            // walking onto it would do nothing.
            Assert.True(pack.TestObjectType(GameData.Instance.GetPlayerTemplate().Collision.CollidesWith));
            Place(player1, pack.Position.X, pack.Position.Y, 0);
            _game.Step(GameFixture.FrameTime * 2);
            // Picking up the pack brings Player1 to 12 health, removes the pack, and resizes the
            // life bar to 110 by 50.
            Assert.Equal(12, player1.Components.FindComponent<PlayerCollisionComponent>().Player1Health);
            Assert.False(pack.IsRegistered);
            Assert.Equal(new Vector2(110, 50), Field<T2DSceneObject>(Level, "_life1").Size);

            PlayerControlComponent control = player1.Components.FindComponent<PlayerControlComponent>();
            T2DSceneObject shotgun = _game.Find("Shotgun");
            Place(player1, shotgun.Position.X, shotgun.Position.Y, 0);
            _game.Step(GameFixture.FrameTime * 2);
            // The shotgun pickup adds the weapon with 15 ammo, and one Space shot uses one round.
            Assert.True(control.getavailableWeapons().Contains("Shotgun"));
            Assert.Equal(15, control.ShotgunAmmo);
            _game.Press(Keys.Space);
            Assert.Equal(14, control.ShotgunAmmo);
            // A second shotgun pickup cloned onto Player1 must leave the ammo at 14.
            _game.On(() =>
            {
                T2DSceneObject another = (T2DSceneObject)GameData.Instance.GetGunUpgradeTemplate().Clone();
                another.Name = "Shotgun";
                another.Position = player1.Position;
                TorqueObjectDatabase.Instance.Register(another);
            });
            _game.Step(GameFixture.FrameTime * 2);
            Assert.Equal(14, control.ShotgunAmmo);

            // Touching LevelChange moves to the next level, 2 then 3 then 4, and puts Player1 back
            // at (-1748, 0); on level 4 touching it leaves the number at 4.
            for (int level = 2; level <= 4; level++)
            {
                T2DSceneObject ender = _game.Find("LevelChange");
                Place(Player("Player1"), ender.Position.X, ender.Position.Y, 0);
                _game.Step(GameFixture.FrameTime * 2);
                Assert.Equal(level, Level.LevelNumber);
                Assert.Equal(new Vector2(-1748, 0), Player("Player1").Position);
            }
            Place(Player("Player1"), _game.Find("LevelChange").Position.X, _game.Find("LevelChange").Position.Y, 0);
            _game.Step(GameFixture.FrameTime * 2);
            Assert.Equal(4, Level.LevelNumber);
        }

        [Fact]
        public void LostPlayerComesBackAfterTheCountdown()
        {
            StartLevel(1);
            // Player2 is removed and must stay gone for 4.9 seconds but be back by 5.1, placed 10
            // units right of Player1 with input on. A precision of 0 compares the X values rounded
            // to whole numbers.
            _game.On(() => TorqueObjectDatabase.Instance.Unregister(Player("Player2")));
            _game.Step(4.9f);
            Assert.Null(Player("Player2"));
            _game.Step(0.2f);
            Assert.NotNull(Player("Player2"));
            Assert.Equal(Player("Player1").Position.X + 10, Player("Player2").Position.X, 0);
            Assert.True(Player("Player2").Components.FindComponent<PlayerControlComponent>().InputActive);
        }

        [Fact]
        public void LoseAndWinScreens()
        {
            StartLevel(1);
            // Losing both players brings up the Battleground5 screen within one frame.
            _game.On(() =>
            {
                TorqueObjectDatabase.Instance.Unregister(Player("Player1"));
                TorqueObjectDatabase.Instance.Unregister(Player("Player2"));
            });
            _game.Step(GameFixture.FrameTime);
            Assert.NotNull(_game.Find("Battleground5"));

            _game.Press(Keys.Escape);
            // Level 3 has no win screen at first. Chromoth is set to 1 health so that one shot
            // from 150 units below removes it and Battleground6 appears.
            StartLevel(3);
            Assert.Null(_game.Find("Battleground6"));
            T2DSceneObject chromoth = (T2DSceneObject)Level.getAIPlayerGroup().FindObject("Chromoth", false);
            _game.On(() => chromoth.Components.FindComponent<AICollisionComponent>().PlayerHealth = 1);
            Place(Player("Player1"), chromoth.Position.X, chromoth.Position.Y + 150, 0);
            _game.Press(Keys.Space);
            _game.Step(0.5f);
            Assert.False(chromoth.IsRegistered);
            T2DSceneObject won = _game.Find("Battleground6");
            Assert.NotNull(won);
            // Once unregistered, the win screen must stay gone.
            _game.On(() => TorqueObjectDatabase.Instance.Unregister(won));
            _game.Step(0.1f);
            Assert.Null(_game.Find("Battleground6"));
        }
    }
}
