using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Core;
using GarageGames.Torque.GUI;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using TorqueCombat.Canvas;
using TorqueCombat.Level;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorqueCombat.Tests
{
    /// <summary>MyGame as Program runs it, stepped frame by frame with game time the test chooses.</summary>
    class SteppedGame : MyGame
    {
        private TimeSpan _total;

        /// <summary>Game time of every update so far, those of MonoGame's own first frame included.</summary>
        public float UpdatedFor { get; private set; }

        protected override void Update(GameTime gameTime)
        {
            UpdatedFor += (float)gameTime.ElapsedGameTime.TotalSeconds;
            base.Update(gameTime);
        }

        public void Frame(float seconds)
        {
            GameTime time = new GameTime(_total += TimeSpan.FromSeconds(seconds), TimeSpan.FromSeconds(seconds));
            Update(time);
            Draw(time);
        }
    }

    /// <summary>
    /// One game for all tests, on a thread of its own (the one that holds its window), started
    /// and run to the main menu. Input goes through the engine's dispatch; the console picture is
    /// read from standard output.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public const float FrameTime = 1.0f / 60;

        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        private readonly List<string> _lines = new List<string>();
        private SteppedGame _game;

        public List<string> StartLines { get; private set; }
        public float MenuShownAfter { get; private set; }

        public GameFixture()
        {
            Console.SetOut(new LineWriter(_lines));
            Thread thread = new Thread(() =>
            {
                foreach (Action action in _work.GetConsumingEnumerable())
                    action();
            });
            thread.IsBackground = true;
            thread.Start();
            On(() =>
            {
                _game = new SteppedGame();
                _game.RunOneFrame();
            });
            // The first frame runs one update for each frame MonoGame's clock missed, so the
            // splash's time is counted from the game's own updates.
            while (!LastLine.StartsWith("data\\textures\\StandInTitle") && _game.UpdatedFor < 20)
                Step(FrameTime);
            MenuShownAfter = _game.UpdatedFor;
            StartLines = new List<string>(Lines);
        }

        public void Dispose() { _work.CompleteAdding(); }

        /// <summary>Runs the action on the game's thread and waits for it.</summary>
        public void On(Action action)
        {
            Exception failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { failure = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (failure != null)
                throw new Exception("On the game thread: " + failure.Message, failure);
        }

        public void Step(float seconds)
        {
            On(() =>
            {
                for (float t = 0; t < seconds - FrameTime / 2; t += FrameTime)
                    _game.Frame(FrameTime);
            });
        }

        public List<string> Lines { get { lock (_lines) return new List<string>(_lines); } }
        public string LastLine { get { lock (_lines) return _lines.Count > 0 ? _lines[_lines.Count - 1] : ""; } }

        public void Press(int device, int code) { Hold(device, code); Release(device, code); }
        public void Hold(int device, int code) { On(() => InputManager.Instance.ProcessEvent(device, code, 1)); Step(FrameTime); }
        public void Release(int device, int code) { On(() => InputManager.Instance.ProcessEvent(device, code, 0)); Step(FrameTime); }

        public void Press(Keys key) { Press(0, (int)key); }
        public void Hold(Keys key) { Hold(0, (int)key); }
        public void Release(Keys key) { Release(0, (int)key); }

        /// <summary>Back to the main menu from wherever the last test left the game.</summary>
        public void ToMainMenu()
        {
            On(() =>
            {
                if (PauseMenuGUI.Instance.Folder != TorqueObjectDatabase.Instance.RootFolder)
                    PauseMenuGUI.Instance.PopFromCanvas();
                CanvasSM.Instance.NextCanvasState = CanvasSM.CanvasStates.Menu;
            });
            Step(FrameTime * 2);
            On(() =>
            {
                SinglePlayerLevel.Instance.LevelNumber = 1;
            });
            Focus("MainMenuSinglePlayerButton");
        }

        public string Focused { get { return GUICanvas.Instance.GetFocusControl().Name; } }

        public void Focus(string name)
        {
            On(() => GUICanvas.Instance.SetFocusControl((GUIControl)TorqueObjectDatabase.Instance.FindObject(name)));
        }

        public T2DSceneObject Find(string name) { return (T2DSceneObject)TorqueObjectDatabase.Instance.FindObject(name); }

        private class LineWriter : TextWriter
        {
            private readonly List<string> _lines;
            private string _partial = "";
            public LineWriter(List<string> lines) { _lines = lines; }
            public override System.Text.Encoding Encoding { get { return System.Text.Encoding.UTF8; } }
            public override void Write(char value)
            {
                if (value == '\n')
                {
                    lock (_lines) _lines.Add(_partial);
                    _partial = "";
                }
                else if (value != '\r')
                    _partial += value;
            }
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
