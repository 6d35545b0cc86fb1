// Stand-in for the engine's game class, engine component and scene loader, on MonoGame's Game.
// Each update turns keyboard and pad changes into input events, advances the scene by the
// scaled game time, the GUI by real time, and the audio; each draw walks the canvas.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using GarageGames.Torque.Core;
using GarageGames.Torque.GUI;
using GarageGames.Torque.Platform;
using GarageGames.Torque.Serialization;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using GarageGames.Torque.XNA;

namespace GarageGames.Torque.XNA
{
    public class TorqueEngineComponent
    {
        private static TorqueEngineComponent _instance;
        public static TorqueEngineComponent Instance { get { return _instance; } }

        internal TorqueEngineComponent(AudioEngine sfxDevice)
        {
            _instance = this;
            SFXDevice = sfxDevice;
            GameTimeScale = 1;
        }

        /// <summary>Scales the time the scene advances by; 0 stops it while the GUI runs on.</summary>
        public float GameTimeScale { get; set; }
        public AudioEngine SFXDevice { get; private set; }

        /// <summary>Nothing is drawn, so there is nothing to prepare.</summary>
        public void OnStartDraw() { }
    }
}

namespace GarageGames.Torque.Serialization
{
    /// <summary>Reads a scene file: each element under the root is an object of the engine type it names, kept as a named template.</summary>
    public class TorqueSceneLoader
    {
        public void Load(string path)
        {
            foreach (XElement element in XDocument.Load(Path.Combine(AppContext.BaseDirectory, path.Replace('\\', '/'))).Root.Elements())
            {
                Type type = typeof(T2DSceneObject).Assembly.GetTypes().First(t => t.Name == element.Name.LocalName);
                TorqueObject obj = (TorqueObject)Activator.CreateInstance(type);
                obj.Name = (string)element.Attribute("Name");
                obj.IsTemplate = true;
                TorqueObjectDatabase.Instance.Register(obj);
            }
        }
    }
}

namespace GarageGames.Torque.GameUtil
{
    public class TorqueGame : Game
    {
        private GraphicsDeviceManager _graphics;
        private TorqueEngineComponent _engine;
        private TorqueSceneLoader _sceneLoader = new TorqueSceneLoader();
        private InputDevices _input = new InputDevices();

        public TorqueGame()
        {
            _graphics = new GraphicsDeviceManager(this);
            _graphics.PreferredBackBufferWidth = 1024;
            _graphics.PreferredBackBufferHeight = 768;
            new TorqueObjectDatabase();
            new InputManager();
            new ProcessList();
            new T2DSceneGraph();
            new GUICanvas();
            // The audio settings are the game's one .xgs file, read through MonoGame's title container.
            string settings = Directory.GetFiles(AppContext.BaseDirectory, "*.xgs", SearchOption.AllDirectories).First();
            _engine = new TorqueEngineComponent(new AudioEngine(Path.GetRelativePath(AppContext.BaseDirectory, settings)));
        }

        public TorqueEngineComponent Engine { get { return _engine; } }
        public TorqueSceneLoader SceneLoader { get { return _sceneLoader; } }

        protected virtual void LoadGraphicsContent(bool loadAllContent) { }
        protected virtual void UnloadGraphicsContent(bool unloadAllContent) { }

        protected override void LoadContent()
        {
            base.LoadContent();
            LoadGraphicsContent(true);
        }

        protected override void UnloadContent()
        {
            UnloadGraphicsContent(true);
            base.UnloadContent();
        }

        protected override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            _input.Poll();
            T2DSceneGraph.Instance.Update(elapsed * _engine.GameTimeScale);
            GUICanvas.Instance.Update(elapsed);
            _engine.SFXDevice.Update();
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            GUICanvas.Instance.Render();
            base.Draw(gameTime);
        }
    }
}
