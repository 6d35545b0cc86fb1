/*
 * Holds game-wide data for a Torque X combat game: fixed player physics limits, object types and
 * materials looked up by name, the audio banks, four GUI cookie types, and scene-object templates
 * built in code. The one instance is reached through Instance, and its private constructor
 * registers the cookie types with the object database. LoadXMLData loads a scene file and
 * LoadAudio opens the sound banks; most getters then find objects by name in TorqueObjectDatabase,
 * so those names must be registered before the first call. Most template getters build their
 * sprite once, mark it as a template and return that same instance afterwards, but
 * GetBattleground, GetBarrierHorizontalTemplate and GetPistolTemplate build a new one on every
 * call. The templates are tied together by the object-type properties near the end, which supply
 * collision groups and masks, by shared materials, and by the single collision material from
 * GetPhysicsProperties.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using GarageGames.Torque.Core;
using GarageGames.Torque.Materials.DXEffects;
using GarageGames.Torque.T2D;
using GarageGames.Torque.GFX;
using GarageGames.Torque.Util;

namespace TorqueCombat
{
    /// <summary>
    /// Singleton. The constructor is private, and Instance creates the only instance on its first
    /// read; every getter below works on that one object and its cached fields.
    /// </summary>
    class GameData
    {
        /// <summary>
        /// Backing field for Instance. It stays null until the first read, and the constructor also
        /// writes to it.
        /// </summary>
        private static GameData _gameData = null;
        public static GameData Instance
        {
            get
            {
                // The first read creates the instance and later reads return the cached object.
                // Because the constructor also stores itself in _gameData, both paths leave the
                // same object here.
                if (_gameData == null)
                {
                    _gameData = new GameData();
                }
                return _gameData;
            }
        }
        
        // physics variables
        private float _maxPlayerVelocity = 150.0f;
        /// <summary>
        /// Equals 150 × 150 = 22500, the square of _maxPlayerVelocity. Nothing in this class
        /// derives one value from the other, so a change to either must be copied to the other by
        /// hand.
        /// </summary>
        private float _maxPlayerVelocitySquared = 22500.0f;
        private float _maxPlayerAngularVelocity = 120.0f;
        private float _maxPlayerStrafingVelocity = 150.0f;
        private float _playerFireRate = 0.15f;

        /// <summary>
        /// All five tuning values are fixed by their initializers. The class exposes only getters
        /// for them, so they cannot change at run time.
        /// </summary>
        public float MaxPlayerVelocity { get { return _maxPlayerVelocity; } }
        public float MaxPlayerVelocitySquared { get { return _maxPlayerVelocitySquared; } }
        public float MaxPlayerAngularVelocity { get { return _maxPlayerAngularVelocity; } }
        public float MaxPlayerStrafingVelocity { get { return _maxPlayerStrafingVelocity; } }
        public float PlayerFireRate { get { return _playerFireRate; } }
        

        // named torque object types
        private TorqueObjectType _allPlayersObjectType;
        /// <summary>
        /// Each object-type field starts as a default value that is not Valid. The matching
        /// property near the end of the class fills it by name on first read, so read these only
        /// through those properties.
        /// </summary>
        private TorqueObjectType _player1ObjectType;
        private TorqueObjectType _player2ObjectType;
        private TorqueObjectType _player3ObjectType;
        private TorqueObjectType _player4ObjectType;
        private TorqueObjectType _aiPlayerObjectType;
        private TorqueObjectType _projectileObjectType;
        private TorqueObjectType _barrierTallObjectType;
        private TorqueObjectType _barrierSmallObjectType;
        private TorqueObjectType _healthpackObjectType;
        private TorqueObjectType _gunupgradeObjectType;

        // sound
        private WaveBank _waveBank;
        /// <summary>
        /// Both banks are null until LoadAudio runs. Before that, SoundBank returns null and
        /// StartMenuMusic cannot fetch its cue.
        /// </summary>
        private SoundBank _soundBank;

        /// <summary>
        /// Menu music cue. StartMenuMusic replaces it with a fresh cue whenever it is null or no
        /// longer playing, and StopMenuMusic only reads it.
        /// </summary>
        private Cue _menuMusic;        

        /// <summary>
        /// Audio category named "Default", fetched in LoadAudio. SoundVolume writes through to it,
        /// so setting the volume relies on LoadAudio having run first.
        /// </summary>
        private AudioCategory _defaultAudio;

        public SoundBank SoundBank
        {
            get
            {
                return _soundBank;
            }
        }

        /// <summary>
        /// Write-only. The value goes straight to the Default category's SetVolume; there is no
        /// range check and no stored copy to read back.
        /// </summary>
        public float SoundVolume
        {
            set
            {
                _defaultAudio.SetVolume(value);
            }
        }

        //torque user cookies
        private TorqueCookieType _guiControlBaseWidth = new TorqueCookieType("GUIControlBaseWidth");
        /// <summary>
        /// The four cookie types are created together with the instance and registered in the
        /// constructor. The GUIControlBase...Cookie properties at the end return these same
        /// objects, so callers share the registered instances.
        /// </summary>
        private TorqueCookieType _guiControlBaseHeight = new TorqueCookieType("GUIControlBaseHeight");
        private TorqueCookieType _guiControlBaseX = new TorqueCookieType("GUIControlBaseX");
        private TorqueCookieType _guiControlBaseY = new TorqueCookieType("GUIControlBaseY");

        /// <summary>
        /// Private, so the static Instance property is the only way to obtain the object.
        /// </summary>
        private GameData()
        {
            // Stores the instance in the static field before anything else runs. Any code reached
            // from this constructor that reads Instance then gets this object instead of starting
            // a second construction while the first is unfinished.
            _gameData = this;

            // register user cookies with the database
            TorqueObjectDatabase.Instance.RegisterCookieType(_guiControlBaseWidth);
            // Registration happens once per instance. Since Instance builds only one instance,
            // each cookie type is registered a single time for the life of the program.
            TorqueObjectDatabase.Instance.RegisterCookieType(_guiControlBaseHeight);
            TorqueObjectDatabase.Instance.RegisterCookieType(_guiControlBaseX);
            TorqueObjectDatabase.Instance.RegisterCookieType(_guiControlBaseY);
        }
        
        /// <summary>
        /// Loads GameData.txscene through the game's scene loader and then loads the player
        /// textures. Call it before any getter whose FindObject lookup expects an object from that
        /// scene; most template getters cache their first result, so a lookup made too early is not
        /// repeated.
        /// </summary>
        public void LoadXMLData()
        {
            
            // load game data
            MyGame.Instance.SceneLoader.Load("data\\GameData.txscene");

            // preload player textures
            for (int i = 0; i < 4; i++)
            {
                // Loads the texture whose path GetPlayerBitmapName gives for indices 0 to 3. That
                // method currently returns the same path for every index, so the same path is
                // requested four times.
                TextureHandle t = GFXDevice.Instance.TextureManager.LoadTexture(GetPlayerBitmapName(i));
                // The handle returned by the load is not kept. It is invalidated right after the
                // call, and the loop moves on to the next index.
                t.Invalidate();
            }
        }

        public string GetPlayerColourName(int index)
        {
            return "???";
        }

        public string GetPlayerBitmapName(int index)
        {   
            return ("data\\textures\\angelofdeath");
        }

        // press to continue text
        private T2DStaticSprite _pressToContinue = null;
        /// <summary>
        /// Builds the 256 × 32 press-to-continue sprite on the first call, marks it as a template
        /// and returns the same instance afterwards. The material is looked up only during that
        /// first call, so if "ContinueBlackMaterial" is not registered yet, the cached sprite keeps
        /// a null material for good.
        /// </summary>
        public T2DSceneObject GetPressToContinue()
        {
            if (_pressToContinue == null)
            {
                _pressToContinue = new T2DStaticSprite();
                _pressToContinue.Name = "PressToContinue";
                _pressToContinue.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("ContinueBlackMaterial");
                _pressToContinue.Layer = 0;
                _pressToContinue.Size = new Vector2(256, 32);
                _pressToContinue.Position = new Vector2(0, 0);
                _pressToContinue.Visible = true;
                _pressToContinue.IsTemplate = true;
            }

            return _pressToContinue;
        }

        // no winner text
        private T2DStaticSprite _noWinnerText = null;
        /// <summary>
        /// Same build-once pattern as GetPressToContinue, with a 256 × 128 size and the
        /// "NoWinnerMaterial" lookup, so it too keeps a null material if the lookup runs too early.
        /// </summary>
        public T2DSceneObject GetNoWinnerText()
        {
            if (_noWinnerText == null)
            {
                _noWinnerText = new T2DStaticSprite();
                _noWinnerText.Name = "NoWinnerText";
                _noWinnerText.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("NoWinnerMaterial");
                _noWinnerText.Layer = 0;
                _noWinnerText.Size = new Vector2(256, 128);
                _noWinnerText.Position = new Vector2(0, 0);
                _noWinnerText.Visible = true;
                _noWinnerText.IsTemplate = true;
            }

            return _noWinnerText;
        }

        private T2DStaticSprite _Player1Winner = null;
        /// <summary>
        /// The four player-winner getters share one pattern and differ only in name and material:
        /// player N uses "PlayerNWinsMaterial". Each builds a 256 × 128 template on layer 0 once
        /// and caches it.
        /// </summary>
        public T2DSceneObject GetPlayer1Winner()
        {
            if (_Player1Winner == null)
            {
                _Player1Winner = new T2DStaticSprite();
                _Player1Winner.Name = "Player1Winner";
                _Player1Winner.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("Player1WinsMaterial");
                _Player1Winner.Layer = 0;
                _Player1Winner.Size = new Vector2(256, 128);
                _Player1Winner.Position = new Vector2(0, 0);
                _Player1Winner.Visible = true;
                _Player1Winner.IsTemplate = true;
            }

            return _Player1Winner;
        }

        private T2DStaticSprite _Player2Winner = null;
        /// <summary>
        /// Player 2 counterpart of GetPlayer1Winner; only the name and "Player2WinsMaterial"
        /// differ.
        /// </summary>
        public T2DSceneObject GetPlayer2Winner()
        {
            if (_Player2Winner == null)
            {
                _Player2Winner = new T2DStaticSprite();
                _Player2Winner.Name = "Player2Winner";
                _Player2Winner.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("Player2WinsMaterial");
                _Player2Winner.Layer = 0;
                _Player2Winner.Size = new Vector2(256, 128);
                _Player2Winner.Position = new Vector2(0, 0);
                _Player2Winner.Visible = true;
                _Player2Winner.IsTemplate = true;
            }

            return _Player2Winner;
        }

        private T2DStaticSprite _Player3Winner = null;
        /// <summary>
        /// Player 3 counterpart of GetPlayer1Winner, using "Player3WinsMaterial".
        /// </summary>
        public T2DSceneObject GetPlayer3Winner()
        {
            if (_Player3Winner == null)
            {
                _Player3Winner = new T2DStaticSprite();
                _Player3Winner.Name = "Player3Winner";
                _Player3Winner.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("Player3WinsMaterial");
                _Player3Winner.Layer = 0;
                _Player3Winner.Size = new Vector2(256, 128);
                _Player3Winner.Position = new Vector2(0, 0);
                _Player3Winner.Visible = true;
                _Player3Winner.IsTemplate = true;
            }

            return _Player3Winner;
        }

        private T2DStaticSprite _Player4Winner = null;
        /// <summary>
        /// Player 4 counterpart of GetPlayer1Winner, using "Player4WinsMaterial".
        /// </summary>
        public T2DSceneObject GetPlayer4Winner()
        {
            if (_Player4Winner == null)
            {
                _Player4Winner = new T2DStaticSprite();
                _Player4Winner.Name = "Player4Winner";
                _Player4Winner.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("Player4WinsMaterial");
                _Player4Winner.Layer = 0;
                _Player4Winner.Size = new Vector2(256, 128);
                _Player4Winner.Position = new Vector2(0, 0);
                _Player4Winner.Visible = true;
                _Player4Winner.IsTemplate = true;
            }

            return _Player4Winner;
        }

        private T2DStaticSprite _battleground = null;
        /// <summary>
        /// Builds a new battleground sprite on every call. The field is set to null first, so the
        /// null check that follows always passes and nothing carries over between calls. The map id
        /// chooses the name, material and layer: for mapid 2 the name is "Battleground2", the
        /// material key is "SpaceBattlegroundMaterial2" and the layer is 32.
        /// </summary>
        public T2DSceneObject GetBattleground(int mapid)
        {
            _battleground = null;
            if (_battleground == null)
            {
                _battleground = new T2DStaticSprite();
                _battleground.Name = "Battleground" + Convert.ToString(mapid);
                // No check is made on the lookup result. An id with no matching material gives a
                // sprite with a null material.
                _battleground.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("SpaceBattlegroundMaterial" + Convert.ToString(mapid));
                // At 4096 × 1168 this is far larger than the other sprites here; it is 16 times
                // the width of the 256-wide overlay sprites.
                _battleground.Size = new Vector2(4096, 1168);
                // The layer rises with the map id, so sprites for different ids sit on different
                // layers. Map id 0 gives layer 30, the same layer GetSumoGround uses.
                _battleground.Layer = 30 + mapid;
                _battleground.Position = new Vector2(0, 0);
                _battleground.Visible = true;
                _battleground.IsTemplate = true;
            }

            return _battleground;
        }

        private T2DStaticSprite _sumoGround = null;
        /// <summary>
        /// Build-once 512 × 512 ground sprite on layer 30, with the "SumoGroundMaterial" lookup
        /// done on the first call only.
        /// </summary>
        public T2DSceneObject GetSumoGround()
        {
            if (_sumoGround == null)
            {
                _sumoGround = new T2DStaticSprite();
                _sumoGround.Name = "SumoGround";
                _sumoGround.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("SumoGroundMaterial");
                _sumoGround.Layer = 30;
                _sumoGround.Size = new Vector2(512, 512);
                _sumoGround.Position = new Vector2(0, 0);
                _sumoGround.Visible = true;
                _sumoGround.IsTemplate = true;
            }

            return _sumoGround;
        }

        private T2DStaticSprite _barrierHorizontalTemplate = null;
        /// <summary>
        /// Rebuilds the tall horizontal barrier on every call, because the field is cleared first.
        /// Vis sets both visibility and collision shape: a visible barrier gets a 1.9 × 0.6 box in
        /// collision-basis units, and an invisible one gets the full 2 × 2 square.
        /// </summary>
        public T2DSceneObject GetBarrierHorizontalTemplate(bool Vis)
        {
            _barrierHorizontalTemplate= null;
            if (_barrierHorizontalTemplate == null)
            {
                _barrierHorizontalTemplate = new T2DStaticSprite();
                _barrierHorizontalTemplate.Name = "BarrierHorizontalTemplate";
                // Adds the tall-barrier flag to the sprite's object type. The player template's
                // mask and both projectile masks include this type, so players and projectiles
                // both react to this barrier.
                _barrierHorizontalTemplate.ObjectType += TallBarrierObjectType;

                // make it stationary
                _barrierHorizontalTemplate.Physics.Immovable = true;

                // clear existing collision images
                ReadOnlyArray<T2DCollisionImage> aImages = _barrierHorizontalTemplate.Collision.Images;
                for (int i = 0; i < aImages.Count; i++)
                {
                    _barrierHorizontalTemplate.Collision.RemoveImage(aImages[i]);
                }

                // create box-shaped collision image
                Vector2[] verticies = new Vector2[4];
                
                // The visible box runs ±0.95 by ±0.3, giving a width-to-height ratio of 1.9 / 0.6,
                // about 3.2 to 1, for a flat horizontal wall.
                if (Vis)
                {
                    verticies[0] = new Vector2(0.95f, 0.3f);
                    verticies[1] = new Vector2(-0.95f, 0.3f);
                    verticies[2] = new Vector2(-0.95f, -0.3f);
                    verticies[3] = new Vector2(0.95f, -0.3f);
                }
                // Two separate ifs instead of if/else. Vis is either true or false, so exactly one
                // of the blocks fills all four vertices.
                if (!Vis)
                {
                    verticies[0] = new Vector2(1f, 1f);
                    verticies[1] = new Vector2(-1f, 1f);
                    verticies[2] = new Vector2(-1f, -1f);
                    verticies[3] = new Vector2(1f, -1f);
                }

                // The polygon is set on the image through CollisionPolyBasis before the image is
                // installed, and collisions are switched on only after the shape is in place.
                T2DPolyImage collisionImage = new T2DPolyImage();
                collisionImage.CollisionPolyBasis = verticies;
                _barrierHorizontalTemplate.Collision.InstallImage(collisionImage);

                // turn on collisions for the object
                _barrierHorizontalTemplate.CollisionsEnabled = true;

                _barrierHorizontalTemplate.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("BarrierHorizontalMaterial");
                // Visibility follows Vis. An invisible barrier still collides, and it does so with
                // the larger full-square shape.
                _barrierHorizontalTemplate.Visible = Vis;
                _barrierHorizontalTemplate.Layer = 7;
                _barrierHorizontalTemplate.IsTemplate = true;

                _barrierHorizontalTemplate.Size = new Vector2(128, 128);
            }
            return _barrierHorizontalTemplate;
        }

        private T2DStaticSprite _barrierSmallHorizontalTemplate = null;
        /// <summary>
        /// Build-once small horizontal barrier with the small-barrier type. Its box is 1.4 × 0.4
        /// basis units, a ratio of 3.5 to 1. The player template's mask includes small barriers but
        /// the projectile masks do not.
        /// </summary>
        public T2DSceneObject GetBarrierSmallHorizontalTemplate()
        {
            if (_barrierSmallHorizontalTemplate == null)
            {
                _barrierSmallHorizontalTemplate = new T2DStaticSprite();
                _barrierSmallHorizontalTemplate.Name = "BarrierSmallHorizontalTemplate";
                // Adds the small-barrier flag, which is the type the player's collision mask lists
                // alongside tall barriers.
                _barrierSmallHorizontalTemplate.ObjectType += SmallBarrierObjectType;
                // make it stationary
                _barrierSmallHorizontalTemplate.Physics.Immovable = true;

                // clear existing collision images
                ReadOnlyArray<T2DCollisionImage> aImages = _barrierSmallHorizontalTemplate.Collision.Images;
                for (int i = 0; i < aImages.Count; i++)
                {
                    _barrierSmallHorizontalTemplate.Collision.RemoveImage(aImages[i]);
                }

                // create box-shaped collision image
                Vector2[] verticies = new Vector2[4];
                // Box of ±0.7 by ±0.2, narrower and thinner than the visible tall horizontal box
                // of ±0.95 by ±0.3.
                verticies[0] = new Vector2(0.7f, 0.2f);
                verticies[1] = new Vector2(-0.7f, 0.2f);
                verticies[2] = new Vector2(-0.7f, -0.2f);
                verticies[3] = new Vector2(0.7f, -0.2f);

                T2DPolyImage collisionImage = new T2DPolyImage();
                collisionImage.CollisionPolyBasis = verticies;
                _barrierSmallHorizontalTemplate.Collision.InstallImage(collisionImage);

                // turn on collisions for the object
                _barrierSmallHorizontalTemplate.CollisionsEnabled = true;

                // give object a default material
                _barrierSmallHorizontalTemplate.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("BarrierSmallHorizontalMaterial");
                _barrierSmallHorizontalTemplate.Visible = true;
                _barrierSmallHorizontalTemplate.Layer = 7;
                _barrierSmallHorizontalTemplate.IsTemplate = true;

                _barrierSmallHorizontalTemplate.Size = new Vector2(128, 128);
            }
            return _barrierSmallHorizontalTemplate;
        }

        private T2DStaticSprite _barrierVerticalTemplate = null;
        /// <summary>
        /// Built once and cached, unlike the horizontal version. Its collision box is always 0.6 ×
        /// 1.9 basis units, whatever Vis is.
        /// </summary>
        public T2DSceneObject GetBarrierVerticalTemplate(bool Vis)
        {
            if (_barrierVerticalTemplate == null)
            {
                _barrierVerticalTemplate = new T2DStaticSprite();
                _barrierVerticalTemplate.Name = "BarrierVerticalTemplate";
                // Tall-barrier type, as for the horizontal tall barrier, so projectiles and
                // players both collide with it.
                _barrierVerticalTemplate.ObjectType += TallBarrierObjectType;
                
                // make it stationary
                _barrierVerticalTemplate.Physics.Immovable = true;

                // clear existing collision images
                ReadOnlyArray<T2DCollisionImage> aImages = _barrierVerticalTemplate.Collision.Images;
                for (int i = 0; i < aImages.Count; i++)
                {
                    _barrierVerticalTemplate.Collision.RemoveImage(aImages[i]);
                }

                // create box-shaped collision image
                Vector2[] verticies = new Vector2[4];
                // Upright box of ±0.3 by ±0.95, the visible horizontal box turned on its side.
                verticies[0] = new Vector2(0.3f, 0.95f);
                verticies[1] = new Vector2(-0.3f, 0.95f);
                verticies[2] = new Vector2(-0.3f, -0.95f);
                verticies[3] = new Vector2(0.3f, -0.95f);
                
                T2DPolyImage collisionImage = new T2DPolyImage();
                collisionImage.CollisionPolyBasis = verticies;
                _barrierVerticalTemplate.Collision.InstallImage(collisionImage);

                // turn on collisions for the object
                _barrierVerticalTemplate.CollisionsEnabled = true;

                // give object a default material
                _barrierVerticalTemplate.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("BarrierVerticalMaterial");
                _barrierVerticalTemplate.Layer = 7;
                _barrierVerticalTemplate.IsTemplate = true;

                _barrierVerticalTemplate.Size = new Vector2(128, 128);
            }
            // Vis is applied after the cache check, so every call sets Visible on the one shared
            // template. The value left by the last call is what any later reader of that template
            // sees.
            _barrierVerticalTemplate.Visible = Vis;
            return _barrierVerticalTemplate;
        }

        private T2DStaticSprite _barrierSmallVerticalTemplate = null;
        /// <summary>
        /// Build-once small vertical barrier using the small-barrier type, with a 0.4 × 1.4 box
        /// that is the small horizontal box turned upright.
        /// </summary>
        public T2DSceneObject GetBarrierSmallVerticalTemplate()
        {
            if (_barrierSmallVerticalTemplate == null)
            {
                _barrierSmallVerticalTemplate = new T2DStaticSprite();
                _barrierSmallVerticalTemplate.Name = "BarrierSmallVerticalTemplate";
                _barrierSmallVerticalTemplate.ObjectType += SmallBarrierObjectType;
                
                // make it stationary
                _barrierSmallVerticalTemplate.Physics.Immovable = true;

                // clear existing collision images
                ReadOnlyArray<T2DCollisionImage> aImages = _barrierSmallVerticalTemplate.Collision.Images;
                for (int i = 0; i < aImages.Count; i++)
                {
                    _barrierSmallVerticalTemplate.Collision.RemoveImage(aImages[i]);
                }

                // create box-shaped collision image
                Vector2[] verticies = new Vector2[4];
                // Box of ±0.2 by ±0.7, matching the small horizontal barrier with the axes
                // swapped.
                verticies[0] = new Vector2(0.2f, 0.7f);
                verticies[1] = new Vector2(-0.2f, 0.7f);
                verticies[2] = new Vector2(-0.2f, -0.7f);
                verticies[3] = new Vector2(0.2f, -0.7f);

                T2DPolyImage collisionImage = new T2DPolyImage();
                collisionImage.CollisionPolyBasis = verticies;
                _barrierSmallVerticalTemplate.Collision.InstallImage(collisionImage);

                // turn on collisions for the object
                _barrierSmallVerticalTemplate.CollisionsEnabled = true;

                // give object a default material
                _barrierSmallVerticalTemplate.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("BarrierSmallVerticalMaterial");
                _barrierSmallVerticalTemplate.Visible = true;
                _barrierSmallVerticalTemplate.Layer = 7;
                _barrierSmallVerticalTemplate.IsTemplate = true;

                _barrierSmallVerticalTemplate.Size = new Vector2(128, 128);
            }
            return _barrierSmallVerticalTemplate;
        }

        private T2DStaticSprite _barrierOOBTopTemplate = null;
        /// <summary>
        /// Build-once BarrierOOB top piece. All four BarrierOOB pieces use the small-barrier type,
        /// so the player mask includes them and the projectile masks leave them out. The top and
        /// bottom pieces share a flat 1.7 × 0.26 box.
        /// </summary>
        public T2DSceneObject GetBarrierOOBTopTemplate()
        {   
            if (_barrierOOBTopTemplate == null)
            {
                _barrierOOBTopTemplate = new T2DStaticSprite();
                _barrierOOBTopTemplate.Name = "BarrierOOBTopTemplate";
                _barrierOOBTopTemplate.ObjectType += SmallBarrierObjectType;

                // make it stationary
                _barrierOOBTopTemplate.Physics.Immovable = true;

                // clear existing collision images
                ReadOnlyArray<T2DCollisionImage> aImages = _barrierOOBTopTemplate.Collision.Images;
                for (int i = 0; i < aImages.Count; i++)
                {
                    _barrierOOBTopTemplate.Collision.RemoveImage(aImages[i]);
                }

                // create box-shaped collision image
                Vector2[] verticies = new Vector2[4];
                // Box of ±0.85 by ±0.13, about 6.5 times wider than tall (1.7 / 0.26).
                verticies[0] = new Vector2(0.85f, 0.13f);
                verticies[1] = new Vector2(-0.85f, 0.13f);
                verticies[2] = new Vector2(-0.85f, -0.13f);
                verticies[3] = new Vector2(0.85f, -0.13f);

                T2DPolyImage collisionImage = new T2DPolyImage();
                collisionImage.CollisionPolyBasis = verticies;
                _barrierOOBTopTemplate.Collision.InstallImage(collisionImage);

                // turn on collisions for the object
                _barrierOOBTopTemplate.CollisionsEnabled = true;

                // give object a default material
                _barrierOOBTopTemplate.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("BarrierOOBTopMaterial");
                _barrierOOBTopTemplate.Visible = true;
                _barrierOOBTopTemplate.Layer = 7;
                _barrierOOBTopTemplate.IsTemplate = true;

                _barrierOOBTopTemplate.Size = new Vector2(128, 128);
            }
            return _barrierOOBTopTemplate;
        }

        private T2DStaticSprite _barrierOOBBottomTemplate = null;
        /// <summary>
        /// Same as the top piece except for its name and the "BarrierOOBBottomMaterial" lookup,
        /// including the identical flat box.
        /// </summary>
        public T2DSceneObject GetBarrierOOBBottomTemplate()
        {   
            if (_barrierOOBBottomTemplate == null)
            {
                _barrierOOBBottomTemplate = new T2DStaticSprite();
                _barrierOOBBottomTemplate.Name = "BarrierOOBBottomTemplate";
                _barrierOOBBottomTemplate.ObjectType += SmallBarrierObjectType;

                // make it stationary
                _barrierOOBBottomTemplate.Physics.Immovable = true;

                // clear existing collision images
                ReadOnlyArray<T2DCollisionImage> aImages = _barrierOOBBottomTemplate.Collision.Images;
                for (int i = 0; i < aImages.Count; i++)
                {
                    _barrierOOBBottomTemplate.Collision.RemoveImage(aImages[i]);
                }

                // create box-shaped collision image
                Vector2[] verticies = new Vector2[4];
                verticies[0] = new Vector2(0.85f, 0.13f);
                verticies[1] = new Vector2(-0.85f, 0.13f);
                verticies[2] = new Vector2(-0.85f, -0.13f);
                verticies[3] = new Vector2(0.85f, -0.13f);

                T2DPolyImage collisionImage = new T2DPolyImage();
                collisionImage.CollisionPolyBasis = verticies;
                _barrierOOBBottomTemplate.Collision.InstallImage(collisionImage);

                // turn on collisions for the object
                _barrierOOBBottomTemplate.CollisionsEnabled = true;

                // give object a default material
                _barrierOOBBottomTemplate.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("BarrierOOBBottomMaterial");
                _barrierOOBBottomTemplate.Visible = true;
                _barrierOOBBottomTemplate.Layer = 7;
                _barrierOOBBottomTemplate.IsTemplate = true;

                _barrierOOBBottomTemplate.Size = new Vector2(128, 128);
            }
            return _barrierOOBBottomTemplate;
        }

        private T2DStaticSprite _barrierOOBLeftTemplate = null;
        /// <summary>
        /// Left BarrierOOB piece, with the top piece's box turned upright to 0.26 × 1.7 basis
        /// units; type, layer and size are the same.
        /// </summary>
        public T2DSceneObject GetBarrierOOBLeftTemplate()
        {   
            if (_barrierOOBLeftTemplate == null)
            {
                _barrierOOBLeftTemplate = new T2DStaticSprite();
                _barrierOOBLeftTemplate.Name = "BarrierOOBLeftTemplate";
                _barrierOOBLeftTemplate.ObjectType += SmallBarrierObjectType;
                
                // make it stationary
                _barrierOOBLeftTemplate.Physics.Immovable = true;

                // clear existing collision images
                ReadOnlyArray<T2DCollisionImage> aImages = _barrierOOBLeftTemplate.Collision.Images;
                for (int i = 0; i < aImages.Count; i++)
                {
                    _barrierOOBLeftTemplate.Collision.RemoveImage(aImages[i]);
                }

                // create box-shaped collision image
                Vector2[] verticies = new Vector2[4];
                // Upright box of ±0.13 by ±0.85, the flat top and bottom box with its axes
                // swapped.
                verticies[0] = new Vector2(0.13f, 0.85f);
                verticies[1] = new Vector2(-0.13f, 0.85f);
                verticies[2] = new Vector2(-0.13f, -0.85f);
                verticies[3] = new Vector2(0.13f, -0.85f);

                T2DPolyImage collisionImage = new T2DPolyImage();
                collisionImage.CollisionPolyBasis = verticies;
                _barrierOOBLeftTemplate.Collision.InstallImage(collisionImage);

                // turn on collisions for the object
                _barrierOOBLeftTemplate.CollisionsEnabled = true;

                // give object a default material
                _barrierOOBLeftTemplate.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("BarrierOOBLeftMaterial");
                _barrierOOBLeftTemplate.Visible = true;
                _barrierOOBLeftTemplate.Layer = 7;
                _barrierOOBLeftTemplate.IsTemplate = true;

                _barrierOOBLeftTemplate.Size = new Vector2(128, 128);
            }
            return _barrierOOBLeftTemplate;
        }

        private T2DStaticSprite _barrierOOBRightTemplate = null;
        /// <summary>
        /// Same as the left piece apart from its name and the "BarrierOOBRightMaterial" lookup.
        /// </summary>
        public T2DSceneObject GetBarrierOOBRightTemplate()
        {
            if (_barrierOOBRightTemplate == null)
            {
                _barrierOOBRightTemplate = new T2DStaticSprite();
                _barrierOOBRightTemplate.Name = "BarrierOOBRightTemplate";
                _barrierOOBRightTemplate.ObjectType += SmallBarrierObjectType;

                // make it stationary
                _barrierOOBRightTemplate.Physics.Immovable = true;

                // clear existing collision images
                ReadOnlyArray<T2DCollisionImage> aImages = _barrierOOBRightTemplate.Collision.Images;
                for (int i = 0; i < aImages.Count; i++)
                {
                    _barrierOOBRightTemplate.Collision.RemoveImage(aImages[i]);
                }

                // create box-shaped collision image
                Vector2[] verticies = new Vector2[4];
                verticies[0] = new Vector2(0.13f, 0.85f);
                verticies[1] = new Vector2(-0.13f, 0.85f);
                verticies[2] = new Vector2(-0.13f, -0.85f);
                verticies[3] = new Vector2(0.13f, -0.85f);

                T2DPolyImage collisionImage = new T2DPolyImage();
                collisionImage.CollisionPolyBasis = verticies;
                _barrierOOBRightTemplate.Collision.InstallImage(collisionImage);

                // turn on collisions for the object
                _barrierOOBRightTemplate.CollisionsEnabled = true;

                // give object a default material
                _barrierOOBRightTemplate.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("BarrierOOBRightMaterial");
                _barrierOOBRightTemplate.Visible = true;
                _barrierOOBRightTemplate.Layer = 7;
                _barrierOOBRightTemplate.IsTemplate = true;

                _barrierOOBRightTemplate.Size = new Vector2(128, 128);
            }
            return _barrierOOBRightTemplate;
        }

        private T2DStaticSprite _playerShadowTemplate = null;
        /// <summary>
        /// Build-once shadow template on layer 6, next to the barriers' layer 7. It gets no
        /// collision setup, and at 83 × 83 it is a little larger than the 74 × 74 player template.
        /// </summary>
        public T2DSceneObject GetPlayerShadowTemplate()
        {
            if (_playerShadowTemplate == null)
            {
                _playerShadowTemplate = new T2DStaticSprite();
                _playerShadowTemplate.Name = "PlayerShadowTemplate";

                _playerShadowTemplate.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("PlayerShadowMaterial");
                _playerShadowTemplate.Visible = true;
                _playerShadowTemplate.Layer = 6;
                _playerShadowTemplate.IsTemplate = true;

                _playerShadowTemplate.Size = new Vector2(83, 83);
            }
            return _playerShadowTemplate;
        }
        // enemy stuff
        private DefaultEffect _alien1 = null;
        /// <summary>
        /// The material getters from here on cache only a non-null result. A missing name leaves
        /// the field null, so the lookup runs again on the next call. An object of another type
        /// under that name makes the DefaultEffect cast throw InvalidCastException.
        /// </summary>
        public DefaultEffect GetAlien1MaterialTemplate()
        {
            if (_alien1 == null)
            {
                _alien1 = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("Alien1Material");
            }
            return _alien1;
        }

        private DefaultEffect _alien2 = null;
        /// <summary>
        /// Same cached lookup as GetAlien1MaterialTemplate, keyed "Alien2Material".
        /// </summary>
        public DefaultEffect GetAlien2MaterialTemplate()
        {
            if (_alien2 == null)
            {
                _alien2 = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("Alien2Material");
            }
            return _alien2;
        }

        private DefaultEffect _alien3 = null;
        /// <summary>
        /// Same cached lookup, keyed "Alien3Material".
        /// </summary>
        public DefaultEffect GetAlien3MaterialTemplate()
        {
            if (_alien3 == null)
            {
                _alien3 = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("Alien3Material");
            }
            return _alien3;
        }

        private DefaultEffect _AnimatedspaceMarineMaterial = null;
        /// <summary>
        /// The database key here is "MarineAnim". GetAnimatedMarineTemplate uses this material both
        /// for the sprite and for its animation data.
        /// </summary>
        public DefaultEffect GetAnimSpaceMarineMaterialTemplate()
        {
            if (_AnimatedspaceMarineMaterial == null)
            {
                _AnimatedspaceMarineMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("MarineAnim");
            }
            return _AnimatedspaceMarineMaterial;
        }

        private DefaultEffect _AnimatedBeetleMaterial = null;
        /// <summary>
        /// Keyed "BlastBeetleAnim"; it supplies the sprite and animation material for
        /// GetAnimatedBeetleTemplate.
        /// </summary>
        public DefaultEffect GetAnimBeetleMaterialTemplate()
        {
            if (_AnimatedBeetleMaterial == null)
            {
                _AnimatedBeetleMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("BlastBeetleAnim");
            }
            return _AnimatedBeetleMaterial;
        }

        private DefaultEffect _AnimatedChromothMaterial = null;
        /// <summary>
        /// Keyed "ChromothAnim"; it supplies the sprite and animation material for
        /// GetAnimatedChromothTemplate.
        /// </summary>
        public DefaultEffect GetAnimChromothMaterialTemplate()
        {
            if (_AnimatedChromothMaterial == null)
            {
                _AnimatedChromothMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("ChromothAnim");
            }
            return _AnimatedChromothMaterial;
        }

        private DefaultEffect _spaceMarineMaterial = null;
        public DefaultEffect GetSpaceMarineMaterialTemplate()
        {
            if (_spaceMarineMaterial == null)
            {
                _spaceMarineMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("SpaceMarineMaterial");
            }
            return _spaceMarineMaterial;
        }
        private DefaultEffect _deadspaceMarineMaterial = null;
        /// <summary>
        /// Keyed "DeadSpaceMarineMaterial"; GetDeadMarineTemplate reads its material through this
        /// getter.
        /// </summary>
        public DefaultEffect GetDeadSpaceMarineMaterialTemplate()
        {
            if (_deadspaceMarineMaterial == null)
            {
                _deadspaceMarineMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("DeadSpaceMarineMaterial");
            }
            return _deadspaceMarineMaterial;
        }

        private DefaultEffect _angelDeathMaterial = null;
        public DefaultEffect GetAngelDeathMaterialTemplate()
        {
            if (_angelDeathMaterial == null)
            {
                _angelDeathMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("AngelOfDeathMaterial");
            }
            return _angelDeathMaterial;
        }

        // player stuff
        private DefaultEffect _playerMaterial = null;
        /// <summary>
        /// Default player material. GetPlayerTemplate assigns it on its first build, and because
        /// that template is cached, later changes to this field do not reach it.
        /// </summary>
        public DefaultEffect GetPlayerMaterialTemplate()
        {
            if (_playerMaterial == null)
            {
                _playerMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("PlayerMaterial");
            }
            return _playerMaterial;
        }

        private DefaultEffect _playerBlueMaterial = null;
        /// <summary>
        /// The four coloured player materials use the same cached-lookup pattern; nothing in this
        /// class assigns them to a template.
        /// </summary>
        public DefaultEffect GetPlayerBlueMaterialTemplate()
        {
            if (_playerBlueMaterial == null)
            {
                _playerBlueMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("PlayerBlueMaterial");
            }
            return _playerBlueMaterial;
        }

        private DefaultEffect _playerRedMaterial = null;
        public DefaultEffect GetPlayerRedMaterialTemplate()
        {
            if (_playerRedMaterial == null)
            {
                _playerRedMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("PlayerRedMaterial");
            }
            return _playerRedMaterial;
        }

        private DefaultEffect _playerGreenMaterial = null;
        public DefaultEffect GetPlayerGreenMaterialTemplate()
        {
            if (_playerGreenMaterial == null)
            {
                _playerGreenMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("PlayerGreenMaterial");
            }
            return _playerGreenMaterial;
        }

        private DefaultEffect _playerYellowMaterial = null;
        public DefaultEffect GetPlayerYellowMaterialTemplate()
        {
            if (_playerYellowMaterial == null)
            {
                _playerYellowMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("PlayerYellowMaterial");
            }
            return _playerYellowMaterial;
        }

        private DefaultEffect _playerHealthMaterial = null;
        /// <summary>
        /// Keyed "HealthBar" and read by GetHealthTemplate.
        /// </summary>
        public DefaultEffect GetPlayerHealthMaterialTemplate()
        {
            if (_playerHealthMaterial == null)
            {
                _playerHealthMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("HealthBar");
            }
            return _playerHealthMaterial;
        }

        private DefaultEffect _pistolMaterial = null;
        /// <summary>
        /// Keyed "EnergyPistol"; GetPistolTemplate reads it on each of its rebuilds, and the value
        /// is cached here after the first successful lookup.
        /// </summary>
        public DefaultEffect GetPistolMaterialTemplate()
        {
            if (_pistolMaterial == null)
            {
                _pistolMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("EnergyPistol");
            }
            return _pistolMaterial;
        }

        private DefaultEffect _HealthPackOneMaterial = null;
        /// <summary>
        /// Keyed "HealthPack1"; it gives GetHealthPackTemplate its material.
        /// </summary>
        public DefaultEffect GetHealthPackOneMaterialTemplate()
        {
            if (_HealthPackOneMaterial == null)
            {
                _HealthPackOneMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("HealthPack1");
            }
            return _HealthPackOneMaterial;
        }

        private DefaultEffect _ShotgunMaterial = null;
        /// <summary>
        /// Keyed "EnergyShotgun"; it gives the gun-upgrade template its material.
        /// </summary>
        public DefaultEffect GetShotgunMaterialTemplate()
        {
            if (_ShotgunMaterial == null)
            {
                _ShotgunMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("EnergyShotgun");
            }
            return _ShotgunMaterial;
        }
        private DefaultEffect _ChromothGunMaterial = null;
        /// <summary>
        /// Keyed "ChromothGun". GetChromothProjectileTemplate uses it as the projectile's material,
        /// and that is the only difference from the standard projectile.
        /// </summary>
        public DefaultEffect GetChromothGunMaterialTemplate()
        {
            if (_ChromothGunMaterial == null)
            {
                _ChromothGunMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("ChromothGun");
            }
            return _ChromothGunMaterial;
        }

        private DefaultEffect _BloodMaterial = null;
        /// <summary>
        /// Keyed "BloodAnim". GetBloodTemplate assigns it both as the sprite's material and as the
        /// animation data's material.
        /// </summary>
        public DefaultEffect GetBloodMaterialTemplate()
        {
            if (_BloodMaterial == null)
            {
                _BloodMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("BloodAnim");
            }
            return _BloodMaterial;
        }

        private DefaultEffect _ShotgunShellMaterial = null;
        public DefaultEffect GetShotgunShellMaterialTemplate()
        {
            if (_ShotgunShellMaterial == null)
            {
                _ShotgunShellMaterial = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("ShotgunShell");
            }
            return _ShotgunShellMaterial;
        }

        private T2DStaticSprite _playerTemplate = null;
        /// <summary>
        /// Builds the player template once: collision group and mask, a six-point hull, rigid-body
        /// physics, link points with mounted particle effects, and world limits. Order matters: the
        /// link-point component is added before any AddLinkPoint call, and each effect is mounted
        /// only after the link point it names exists.
        /// </summary>
        public T2DSceneObject GetPlayerTemplate()
        {
            if (_playerTemplate == null)
            {
                _playerTemplate = new T2DStaticSprite();
                _playerTemplate.Name = "PlayerTemplate";
                // The += adds the all-players flag to the sprite's existing type flags, whereas
                // the powerup templates replace their type with =.
                _playerTemplate.ObjectType += AllPlayersObjectType;

                // Types the player reacts to. It includes its own group, so players collide with
                // each other, along with both barrier kinds, health packs, gun upgrades and AI
                // players. The projectile type is not listed here.
                _playerTemplate.Collision.CollidesWith += AllPlayersObjectType
                                                       + TallBarrierObjectType
                                                       + SmallBarrierObjectType
                                                       + HealthPackObjectType
                                                       + GunUpgradeObjectType
                                                       + AIPlayerObjectType;

                // turn on collisions for the object
                _playerTemplate.CollisionsEnabled = true;
                
                // clear existing collision images
                ReadOnlyArray<T2DCollisionImage> aImages = _playerTemplate.Collision.Images;
                // Removes the images listed in Collision.Images before the hull below is
                // installed.
                for (int i = 0; i < aImages.Count; i++)
                {
                    _playerTemplate.Collision.RemoveImage(aImages[i]);
                }

                // create a plygon shaped collision image
                Vector2[] verticies = new Vector2[6];
                // Six-point hull: a straight edge at y = 0.05 spanning ±0.7, chamfered corners at
                // ±0.68, and a 1.2-wide edge at y = -0.5. On the y axis it covers only -0.5 to
                // 0.05, the half on the barrel side.
                verticies[0] = new Vector2(0.7f, 0.05f);
                verticies[1] = new Vector2(-0.7f, 0.05f);
                verticies[2] = new Vector2(-0.68f, -0.45f);
                verticies[3] = new Vector2(-0.6f, -0.5f);
                verticies[4] = new Vector2(0.6f, -0.5f);
                verticies[5] = new Vector2(0.68f, -0.45f);

                T2DPolyImage collisionImage = new T2DPolyImage();
                collisionImage.CollisionPolyBasis = verticies;
                _playerTemplate.Collision.InstallImage(collisionImage);

                // Mass 1000, ten times the projectiles' 100.
                _playerTemplate.Physics.Mass = 1000;

                // Rigid resolution using the shared material from GetPhysicsProperties, so every
                // object cloned from this template points at that same material object.
                _playerTemplate.Collision.ResolveCollision = T2DPhysicsComponent.RigidCollision;
                _playerTemplate.Collision.CollisionMaterial = GetPhysicsProperties();

                _playerTemplate.Physics.RotationScale = 3;

                // give object a default material
                _playerTemplate.Material = GetPlayerMaterialTemplate();
                _playerTemplate.Visible = true;
                _playerTemplate.Layer = 4;
                _playerTemplate.IsTemplate = true;

                // link points
                _playerTemplate.Components.AddComponent(new T2DLinkPointComponent());
                // barreltip sits at y = -0.5, the same y as the hull's bottom edge; the muzzle
                // flash below is mounted there. gunmount, backAir and AnimatedMarinelink all sit
                // at the centre.
                _playerTemplate.LinkPoints.AddLinkPoint("barreltip", new Vector2(0, -0.50f), 0.0f);
                _playerTemplate.LinkPoints.AddLinkPoint("gunmount", new Vector2(0, 0), 0.0f);
                _playerTemplate.LinkPoints.AddLinkPoint("backAir", new Vector2(0, 0f), 0.0f);
                // The side points are at x = ±0.62, just inside the hull's ±0.7 edge, and are
                // rotated 90. No effect is mounted to them in this method.
                _playerTemplate.LinkPoints.AddLinkPoint("leftAir", new Vector2(-0.62f, 0.10f), 90.0f);
                _playerTemplate.LinkPoints.AddLinkPoint("rightAir", new Vector2(0.62f, 0.10f), 90f);
                _playerTemplate.LinkPoints.AddLinkPoint("AnimatedMarinelink", new Vector2(0, 0), 0.0f);

                // add muzzle flash
                T2DParticleEffect muzzleFlash;
                // Mounts a clone, so the registered effect itself is never attached to the player.
                // If "MuzzleFlashEffect" is missing or is not a scene object, the as gives null
                // and Clone throws NullReferenceException; a clone that is not a T2DParticleEffect
                // makes the cast throw.
                muzzleFlash = (T2DParticleEffect)(TorqueObjectDatabase.Instance.FindObject("MuzzleFlashEffect") as T2DSceneObject).Clone();
                muzzleFlash.Mount(_playerTemplate, "barreltip", true);
                // Snaps to barreltip right after mounting, then follows the player's rotation and
                // visibility from then on.
                muzzleFlash.SnapToMount();
                muzzleFlash.TrackMountRotation = true;
                muzzleFlash.InheritMountVisibility = true;

                // add air cushion
                T2DParticleEffect airCushion;
                // Looks up "AirCushsionEffect" with that exact spelling, so the registered effect
                // must use the same name. It is cloned and mounted at backAir in the same way as
                // the muzzle flash.
                airCushion = (T2DParticleEffect)(TorqueObjectDatabase.Instance.FindObject("AirCushsionEffect") as T2DSceneObject).Clone();
                airCushion.Mount(_playerTemplate, "backAir", true);
                airCushion.SnapToMount();
                airCushion.TrackMountRotation = true;
                airCushion.InheritMountVisibility = true;

                // world bounds
                _playerTemplate.Components.AddComponent(new T2DWorldLimitComponent());
                _playerTemplate.WorldLimit.MoveLimitMax = new Vector2(100, 100);
                _playerTemplate.WorldLimit.MoveLimitMin = new Vector2(-100, -100);
                _playerTemplate.WorldLimit.OnWorldLimit = _OnPlayerWorldLimit;

                // Size is set last, at 74 × 74. The shadow template's 83 × 83 is the next size up.
                _playerTemplate.Size = new Vector2(74, 74);
            }
            return _playerTemplate;
        }

        /// <summary>
        /// Build-once blood splash: a five-cell animated sprite with collisions off that removes
        /// itself when its animation finishes.
        /// </summary>
        private T2DAnimatedSprite _BloodTemplate = null;
        public T2DSceneObject GetBloodTemplate()
        {
            if (_BloodTemplate == null)
            {
                _BloodTemplate = new T2DAnimatedSprite();
                _BloodTemplate.Name = "BloodTemplate";
                // Gets the all-players flag even though collisions are turned off just below.
                _BloodTemplate.ObjectType += AllPlayersObjectType;

                // disable collisions
                _BloodTemplate.CollisionsEnabled = false;

                // give object a default material
                _BloodTemplate.Material = GetBloodMaterialTemplate();
                _BloodTemplate.Visible = true;
                _BloodTemplate.Layer = 4;
                _BloodTemplate.IsTemplate = true;

                {
                    T2DAnimationData aniData = new T2DAnimationData();
                    aniData.Material = GetBloodMaterialTemplate();

                    // Five cells in one row, each 300 × 300. Over 0.3 seconds, even spacing would
                    // give 0.3 / 5 = 0.06 seconds per cell.
                    aniData.CellCountX = 5;
                    aniData.CellCountY = 1;
                    aniData.CellHeight = 300;
                    aniData.CellWidth = 300;
                    aniData.AnimationDuration = 0.3f;

                    // RemoveOnFinished means each splash removes itself after playing once; the
                    // marine, beetle and chromoth animations do not set this.
                    _BloodTemplate.RemoveOnFinished = true;

                    _BloodTemplate.AnimationData = aniData;
                }

                // 600 × 600 is twice the 300-pixel cell size.
                _BloodTemplate.Size = new Vector2(600, 600);
            }
            return _BloodTemplate;
        }




        private T2DAnimatedSprite _AnimatedMarineTemplate = null;
        /// <summary>
        /// Build-once animated marine: four 300-pixel cells over 0.3 seconds, drawn at 72 × 72,
        /// close to the player template's 74. Collisions are off, and it is not removed when the
        /// animation ends.
        /// </summary>
        public T2DSceneObject GetAnimatedMarineTemplate()
        {
            if (_AnimatedMarineTemplate == null)
            {
                _AnimatedMarineTemplate = new T2DAnimatedSprite();
                _AnimatedMarineTemplate.Name = "AnimatedMarineTemplate";
                _AnimatedMarineTemplate.ObjectType += AllPlayersObjectType;

                // disable collisions
                _AnimatedMarineTemplate.CollisionsEnabled = false;

                // give object a default material
                _AnimatedMarineTemplate.Material = GetAnimSpaceMarineMaterialTemplate();
                _AnimatedMarineTemplate.Visible = true;
                _AnimatedMarineTemplate.Layer = 4;
                _AnimatedMarineTemplate.IsTemplate = true;

                {
                    T2DAnimationData aniData = new T2DAnimationData();
                    aniData.Material = GetAnimSpaceMarineMaterialTemplate();

                    aniData.CellCountX = 4;
                    aniData.CellCountY = 1;
                    aniData.CellHeight = 300;
                    aniData.CellWidth = 300;
                    aniData.AnimationDuration = 0.3f;

                    _AnimatedMarineTemplate.AnimationData = aniData;
                }

                _AnimatedMarineTemplate.Size = new Vector2(72, 72);
            }
            return _AnimatedMarineTemplate;
        }

        private T2DAnimatedSprite _AnimatedBeetleTemplate = null;
        public T2DSceneObject GetAnimatedBeetleTemplate()
        {
            if (_AnimatedBeetleTemplate == null)
            {
                _AnimatedBeetleTemplate = new T2DAnimatedSprite();
                _AnimatedBeetleTemplate.Name = "AnimatedBeetleTemplate";
                _AnimatedBeetleTemplate.ObjectType += AllPlayersObjectType;
                
                // Sets a collision mask with =, then turns collisions off on the next step. While
                // CollisionsEnabled stays false, this mask has no effect.
                _AnimatedBeetleTemplate.Collision.CollidesWith = AllPlayersObjectType
                                                       + TallBarrierObjectType
                                                       + SmallBarrierObjectType
                                                       + AIPlayerObjectType;

                // disable collisions
                _AnimatedBeetleTemplate.CollisionsEnabled = false;

                // give object a default material
                _AnimatedBeetleTemplate.Material = GetAnimBeetleMaterialTemplate();
                _AnimatedBeetleTemplate.Visible = true;
                _AnimatedBeetleTemplate.Layer = 4;
                _AnimatedBeetleTemplate.IsTemplate = true;

                {
                    T2DAnimationData aniData = new T2DAnimationData();
                    aniData.Material = GetAnimBeetleMaterialTemplate();

                    // Three 300-pixel cells over 0.3 seconds, drawn at 100 × 100.
                    aniData.CellCountX = 3;
                    aniData.CellCountY = 1;
                    aniData.CellHeight = 300;
                    aniData.CellWidth = 300;
                    aniData.AnimationDuration = 0.3f;

                    _AnimatedBeetleTemplate.AnimationData = aniData;
                }

                _AnimatedBeetleTemplate.Size = new Vector2(100, 100);
            }
            return _AnimatedBeetleTemplate;
        }

        private T2DAnimatedSprite _AnimatedChromothTemplate = null;
        /// <summary>
        /// Build-once animated chromoth: four 300-pixel cells over 0.3 seconds, drawn at 500 × 500,
        /// much larger than the other animated templates. Collisions are off.
        /// </summary>
        public T2DSceneObject GetAnimatedChromothTemplate()
        {
            if (_AnimatedChromothTemplate == null)
            {
                _AnimatedChromothTemplate = new T2DAnimatedSprite();
                _AnimatedChromothTemplate.Name = "AnimatedChromothTemplate";
                _AnimatedChromothTemplate.ObjectType += AllPlayersObjectType;

                // disable collisions
                _AnimatedChromothTemplate.CollisionsEnabled = false;

                // give object a default material
                _AnimatedChromothTemplate.Material = GetAnimChromothMaterialTemplate();
                _AnimatedChromothTemplate.Visible = true;
                _AnimatedChromothTemplate.Layer = 4;
                _AnimatedChromothTemplate.IsTemplate = true;

                {
                    T2DAnimationData aniData = new T2DAnimationData();
                    aniData.Material = GetAnimChromothMaterialTemplate();

                    aniData.CellCountX = 4;
                    aniData.CellCountY = 1;
                    aniData.CellHeight = 300;
                    aniData.CellWidth = 300;
                    aniData.AnimationDuration = 0.3f;

                    _AnimatedChromothTemplate.AnimationData = aniData;
                }

                _AnimatedChromothTemplate.Size = new Vector2(500, 500);
            }
            return _AnimatedChromothTemplate;
        }

        private T2DStaticSprite _healthTemplate = null;
        /// <summary>
        /// Sets only the name, visibility and the HealthBar material. It is not marked as a
        /// template and gets no size or layer here, so those keep the sprite's defaults.
        /// </summary>
        public T2DSceneObject GetHealthTemplate()
        {
            if (_healthTemplate == null)
            {
                _healthTemplate = new T2DStaticSprite();
                _healthTemplate.Name = "HealthTemplate";

                // give object a default material
                _healthTemplate.Visible = true;
                _healthTemplate.Material = GetPlayerHealthMaterialTemplate();
            }

            return _healthTemplate;
        }

        private T2DStaticSprite _deadMarineTemplate = null;
        /// <summary>
        /// Build-once dead-marine sprite at 100 × 100. It gets no name and is not marked as a
        /// template, unlike most getters here.
        /// </summary>
        public T2DSceneObject GetDeadMarineTemplate()
        {
            if (_deadMarineTemplate == null)
            {
                _deadMarineTemplate = new T2DStaticSprite();
                // give object a default material
                _deadMarineTemplate.Visible = true;
                _deadMarineTemplate.Size = new Vector2(100, 100);
                _deadMarineTemplate.Material = GetDeadSpaceMarineMaterialTemplate();
            }

            return _deadMarineTemplate;
        }

        private T2DStaticSprite _powerupTemplate = null;
        /// <summary>
        /// Build-once health pack. The field is named _powerupTemplate but only this getter uses
        /// it. It is not marked as a template.
        /// </summary>
        public T2DSceneObject GetHealthPackTemplate()
        {
            if (_powerupTemplate == null)
            {
                _powerupTemplate = new T2DStaticSprite();
                _powerupTemplate.Name = "HealthPack";
                // give object a default material
                _powerupTemplate.Visible = true;
                // The = replaces the type flags with only the health-pack type, which is one of
                // the types listed in the player template's mask.
                _powerupTemplate.ObjectType = HealthPackObjectType;
                _powerupTemplate.Material = GetHealthPackOneMaterialTemplate();

                // add a component to handle events and state transitions
                PowerupControlComponent pwControl = new PowerupControlComponent();
                // The += keeps whatever mask the new component starts with and adds all players.
                // The gun-upgrade and pistol templates assign with = instead, which drops that
                // starting mask.
                pwControl.CollidesWith += AllPlayersObjectType;
                // The pack is destroyed when the component sees a collision with an object in its
                // mask.
                pwControl.DestroyOnCollision = true;
                _powerupTemplate.Components.AddComponent(pwControl);
            }
            return _powerupTemplate;
        }

        private T2DStaticSprite _gunUpgradeTemplate = null;
        /// <summary>
        /// Build-once gun upgrade using the gun-upgrade type and the EnergyShotgun material. Its
        /// powerup component reacts to all players and destroys the pickup on contact.
        /// </summary>
        public T2DSceneObject GetGunUpgradeTemplate()
        {
            if (_gunUpgradeTemplate == null)
            {
                _gunUpgradeTemplate = new T2DStaticSprite();
                _gunUpgradeTemplate.Name = "GunUpgradeTemplate";
                // give object a default material
                _gunUpgradeTemplate.Visible = true;
                _gunUpgradeTemplate.ObjectType = GunUpgradeObjectType;
                _gunUpgradeTemplate.Material = GetShotgunMaterialTemplate();

                // add a component to handle events and state transitions
                PowerupControlComponent pwControl = new PowerupControlComponent();
                pwControl.CollidesWith = AllPlayersObjectType;
                pwControl.DestroyOnCollision = true;
                _gunUpgradeTemplate.Components.AddComponent(pwControl);
            }
            return _gunUpgradeTemplate;
        }

        private T2DStaticSprite _pistolTemplate = null;
        /// <summary>
        /// Rebuilds the pistol pickup on every call, because the field is set to null first. It
        /// shares the gun-upgrade type, so the player's mask treats it the same way as the shotgun
        /// pickup; only the name and material differ.
        /// </summary>
        public T2DSceneObject GetPistolTemplate()
        {
            _pistolTemplate = null;
            if (_pistolTemplate == null)
            {
                _pistolTemplate = new T2DStaticSprite();
                _pistolTemplate.Name = "Pistol";
                // give object a default material
                _pistolTemplate.Visible = true;
                _pistolTemplate.ObjectType = GunUpgradeObjectType;
                _pistolTemplate.Material = GetPistolMaterialTemplate();

                // add a component to handle events and state transitions
                PowerupControlComponent pwControl = new PowerupControlComponent();
                pwControl.CollidesWith = AllPlayersObjectType;
                pwControl.DestroyOnCollision = true;
                _pistolTemplate.Components.AddComponent(pwControl);
            }
            return _pistolTemplate;
        }

        /// <summary>
        /// World-limit callback for players. It removes the part of the velocity that points
        /// against the limit's normal and adds it back scaled by restitution. The resolve delegate
        /// is left unchanged.
        /// </summary>
        private void _OnPlayerWorldLimit(
            T2DSceneObject ourObject,
            T2DSceneObject theirObject,
            T2DCollisionInfo info,
            ref T2DResolveCollisionDelegate resolve,
            ref T2DCollisionMaterial physicsMaterial)
        {

            // Objects with no physics component are skipped.
            if (ourObject.Physics != null)
            {
                // A negative dot means the velocity points against the normal, and only then is it
                // changed. For a unit normal (0, 1), velocity (0, -50) and restitution 1: dot =
                // -50, and the new velocity is (0, -50) + 2 × 50 × (0, 1) = (0, 50). With
                // restitution 0 the result is (0, 0).
                float dot = Vector2.Dot(ourObject.Physics.Velocity, info.Normal);
                if (dot < 0)
                    ourObject.Physics.Velocity = ourObject.Physics.Velocity - (1.0f + physicsMaterial.Restitution) * dot * info.Normal;
            }

        }

        private T2DStaticSprite _projectileTemplate = null;
        /// <summary>
        /// Build-once projectile template. It belongs to the projectile group and hits the four
        /// individual player groups, AI players and tall barriers. Small barriers, including the
        /// BarrierOOB pieces, are not in this collision mask.
        /// </summary>
        public T2DSceneObject GetProjectileTemplate()
        {
            if (_projectileTemplate == null)
            {
                _projectileTemplate = new T2DStaticSprite();
                _projectileTemplate.Name = "ProjectileTemplate";
                _projectileTemplate.ObjectType += ProjectileObjectType;

                _projectileTemplate.Collision.CollidesWith =
                        Player1ObjectType +
                        Player2ObjectType +
                        Player3ObjectType +
                        Player4ObjectType +
                        AIPlayerObjectType +
                        TallBarrierObjectType;
                // Mass 100, a tenth of the player template's 1000.
                _projectileTemplate.Physics.Mass = 100;

                // clear existing collision images
                ReadOnlyArray<T2DCollisionImage> aImages = _projectileTemplate.Collision.Images;
                for (int i = 0; i < aImages.Count; i++)
                {
                    _projectileTemplate.Collision.RemoveImage(aImages[i]);
                }

                // create a plygon shaped collision image
                Vector2[] verticies = new Vector2[4];
                // Box of ±0.75 by ±1 in basis units, for an 18 × 18 sprite.
                verticies[0] = new Vector2(0.75f, 1f);
                verticies[1] = new Vector2(-0.75f, 1f);
                verticies[2] = new Vector2(-0.75f, -1f);
                verticies[3] = new Vector2(0.75f, -1f);
                T2DPolyImage collisionImage = new T2DPolyImage();
                collisionImage.CollisionPolyBasis = verticies;
                _projectileTemplate.Collision.InstallImage(collisionImage);

                // give object a default material
                _projectileTemplate.Material = (DefaultEffect)TorqueObjectDatabase.Instance.FindObject("ProjectileMaterial");
                _projectileTemplate.Layer = 3;
                _projectileTemplate.IsTemplate = true;

                _projectileTemplate.Size = new Vector2(18, 18);

                // add a component to handle events and state transitions
                CombustibleComponent combComponent = new CombustibleComponent();
                // The component's mask uses the all-players group plus tall barriers, while the
                // collision mask above lists the four player groups separately. With
                // DestroyOnCollision set, the projectile is destroyed when the component sees such
                // a hit.
                combComponent.CollidesWith = AllPlayersObjectType + TallBarrierObjectType;
                combComponent.DestroyOnCollision = true;
                _projectileTemplate.Components.AddComponent(combComponent);

                // A bounds-checker component is added with its default settings; nothing is
                // configured on it here.
                BoundsCheckerComponent boundsCheck = new BoundsCheckerComponent();
                _projectileTemplate.Components.AddComponent(boundsCheck);

            }
            return _projectileTemplate;
        }


        private T2DStaticSprite _chromothProjectileTemplate = null;
        /// <summary>
        /// Same as GetProjectileTemplate (groups, mask, mass, box, layer, size and components)
        /// except for its name and the material from GetChromothGunMaterialTemplate.
        /// </summary>
        public T2DSceneObject GetChromothProjectileTemplate()
        {
            if (_chromothProjectileTemplate == null)
            {
                _chromothProjectileTemplate = new T2DStaticSprite();
                _chromothProjectileTemplate.Name = "chromothProjectileTemplate";
                _chromothProjectileTemplate.ObjectType += ProjectileObjectType;

                _chromothProjectileTemplate.Collision.CollidesWith =
                        Player1ObjectType +
                        Player2ObjectType +
                        Player3ObjectType +
                        Player4ObjectType +
                        AIPlayerObjectType +
                        TallBarrierObjectType;
                _chromothProjectileTemplate.Physics.Mass = 100;

                // clear existing collision images
                ReadOnlyArray<T2DCollisionImage> aImages = _chromothProjectileTemplate.Collision.Images;
                for (int i = 0; i < aImages.Count; i++)
                {
                    _chromothProjectileTemplate.Collision.RemoveImage(aImages[i]);
                }

                // create a plygon shaped collision image
                Vector2[] verticies = new Vector2[4];
                verticies[0] = new Vector2(0.75f, 1f);
                verticies[1] = new Vector2(-0.75f, 1f);
                verticies[2] = new Vector2(-0.75f, -1f);
                verticies[3] = new Vector2(0.75f, -1f);
                T2DPolyImage collisionImage = new T2DPolyImage();
                collisionImage.CollisionPolyBasis = verticies;
                _chromothProjectileTemplate.Collision.InstallImage(collisionImage);

                // give object a default material
                _chromothProjectileTemplate.Material = GetChromothGunMaterialTemplate();
                _chromothProjectileTemplate.Layer = 3;
                _chromothProjectileTemplate.IsTemplate = true;

                _chromothProjectileTemplate.Size = new Vector2(18, 18);

                // add a component to handle events and state transitions
                CombustibleComponent combComponent = new CombustibleComponent();
                combComponent.CollidesWith = AllPlayersObjectType + TallBarrierObjectType;
                combComponent.DestroyOnCollision = true;
                _chromothProjectileTemplate.Components.AddComponent(combComponent);

                BoundsCheckerComponent boundsCheck = new BoundsCheckerComponent();
                _chromothProjectileTemplate.Components.AddComponent(boundsCheck);

            }
            return _chromothProjectileTemplate;
        }


        private T2DParticleEffect _projectileHitPlayerTemplate = null;
        /// <summary>
        /// Returns the registered "SparkEffect" object itself, not a clone as with the muzzle
        /// flash. A null result is looked up again on the next call, and an object of another type
        /// makes the cast throw.
        /// </summary>
        public T2DParticleEffect GetProjectileHitPlayerTemplate()
        {
            if (_projectileHitPlayerTemplate == null)
            {
                _projectileHitPlayerTemplate = (T2DParticleEffect)TorqueObjectDatabase.Instance.FindObject("SparkEffect");
            }
            return _projectileHitPlayerTemplate;
        }

        private T2DParticleEffect _projectileHitOtherTemplate = null;
        /// <summary>
        /// Same cached lookup as GetProjectileHitPlayerTemplate, for "SmokeEffect".
        /// </summary>
        public T2DParticleEffect GetProjectileHitOtherTemplate()
        {
            if (_projectileHitOtherTemplate == null)
            {
                _projectileHitOtherTemplate = (T2DParticleEffect)TorqueObjectDatabase.Instance.FindObject("SmokeEffect");
            }
            return _projectileHitOtherTemplate;
        }

        /// <summary>
        /// Opens the wave bank and sound bank on the engine's SFX device and fetches the Default
        /// category. It must run before SoundBank, SoundVolume, StartMenuMusic or StopMenuMusic are
        /// used, and calling it again replaces all three fields.
        /// </summary>
        public void LoadAudio()
        {
            // The wave bank is loaded before the sound bank. _waveBank is not read again in this
            // class; the field keeps the loaded bank referenced.
            _waveBank = new WaveBank(MyGame.Instance.Engine.SFXDevice, "data\\sounds\\TorqueCombat.xwb");
            _soundBank = new SoundBank(MyGame.Instance.Engine.SFXDevice, "data\\sounds\\TorqueCombat.xsb");

            _defaultAudio = MyGame.Instance.Engine.SFXDevice.GetCategory("Default");
        }

        /// <summary>
        /// Starts the "music1" cue only when there is no cue yet or the last one has stopped, so
        /// calls made while the music plays do nothing. Each start fetches a new cue from the sound
        /// bank rather than replaying the old one.
        /// </summary>
        public void StartMenuMusic()
        {
            if (_menuMusic == null || !_menuMusic.IsPlaying)
            {
                _menuMusic = _soundBank.GetCue("music1");
                _menuMusic.Play();
            }
            
        }

        /// <summary>
        /// Does nothing if music was never started or has already stopped. AsAuthored stops the cue
        /// in the way it was authored rather than cutting it off at once.
        /// </summary>
        public void StopMenuMusic()
        {
            if (_menuMusic != null && _menuMusic.IsPlaying)
            { 
                _menuMusic.Stop(AudioStopOptions.AsAuthored);
            }
        }

        // named TorqueObjectTypes
        public TorqueObjectType AllPlayersObjectType
        {
            // Each object-type property looks its type up by name on first read and keeps it once
            // it is Valid. If the returned type is not Valid, the lookup runs again on the next
            // read.
            get
            {
                if (!_allPlayersObjectType.Valid)
                    _allPlayersObjectType = TorqueObjectDatabase.Instance.GetObjectType("allplayers");
                return _allPlayersObjectType;
            }
        }

        public TorqueObjectType Player1ObjectType
        {
            get
            {
                // The player1 to player4 groups are separate from allplayers. The projectile
                // collision masks list these four, while the player template and the pickups use
                // allplayers.
                if (!_player1ObjectType.Valid)
                    _player1ObjectType = TorqueObjectDatabase.Instance.GetObjectType("player1");
                return _player1ObjectType;
            }
        }

        public TorqueObjectType Player2ObjectType
        {
            get
            {
                if (!_player2ObjectType.Valid)
                    _player2ObjectType = TorqueObjectDatabase.Instance.GetObjectType("player2");
                return _player2ObjectType;
            }
        }

        public TorqueObjectType Player3ObjectType
        {
            get
            {
                if (!_player3ObjectType.Valid)
                    _player3ObjectType = TorqueObjectDatabase.Instance.GetObjectType("player3");
                return _player3ObjectType;
            }
        }

        public TorqueObjectType Player4ObjectType
        {
            get
            {
                if (!_player4ObjectType.Valid)
                    _player4ObjectType = TorqueObjectDatabase.Instance.GetObjectType("player4");
                return _player4ObjectType;
            }
        }

        public TorqueObjectType AIPlayerObjectType
        {
            get
            {
                // "aiplayer" is in the player template's mask and in both projectile collision
                // masks.
                if (!_aiPlayerObjectType.Valid)
                    _aiPlayerObjectType = TorqueObjectDatabase.Instance.GetObjectType("aiplayer");
                return _aiPlayerObjectType;
            }
        }

        public TorqueObjectType ProjectileObjectType
        {
            get
            {
                // Looked up by the projectile templates, which add it to their own type flags.
                if (!_projectileObjectType.Valid)
                    _projectileObjectType = TorqueObjectDatabase.Instance.GetObjectType("projectile");
                return _projectileObjectType;
            }
        }

        public TorqueObjectType TallBarrierObjectType
        {
            get
            {
                // "barrierTall" is shared by both tall barrier templates and appears in the player
                // and projectile masks.
                if (!_barrierTallObjectType.Valid)
                    _barrierTallObjectType = TorqueObjectDatabase.Instance.GetObjectType("barrierTall");
                return _barrierTallObjectType;
            }
        }

        public TorqueObjectType SmallBarrierObjectType
        {
            get
            {
                // "barrierSmall" covers the small barriers and all four BarrierOOB pieces; of the
                // masks in this class, only the player's and the beetle's include it.
                if (!_barrierSmallObjectType.Valid)
                    _barrierSmallObjectType = TorqueObjectDatabase.Instance.GetObjectType("barrierSmall");
                return _barrierSmallObjectType;
            }
        }

        public TorqueObjectType HealthPackObjectType
        {
            get
            {
                // Key "HealthPack" is capitalised, unlike the other keys, and must match that
                // exact spelling.
                if (!_healthpackObjectType.Valid)
                    _healthpackObjectType = TorqueObjectDatabase.Instance.GetObjectType("HealthPack");
                return _healthpackObjectType;
            }
        }

        public TorqueObjectType GunUpgradeObjectType
        {
            get
            {
                if (!_gunupgradeObjectType.Valid)
                    _gunupgradeObjectType = TorqueObjectDatabase.Instance.GetObjectType("gunupgrade");
                return _gunupgradeObjectType;
            }
        }

        private T2DCollisionMaterial _physicsProperties = null;
        /// <summary>
        /// Creates one collision material on the first call and shares it. The player template uses
        /// it for collision and _OnPlayerWorldLimit reads restitution from the material passed in,
        /// so changing this object's fields affects every object that holds it.
        /// </summary>
        public T2DCollisionMaterial GetPhysicsProperties()
        {
            if (_physicsProperties == null)
            {
                // The third argument copies the priority of the physics component's default
                // material, so only the first two values, 1.0 and 0.5, differ from the default.
                _physicsProperties = new T2DCollisionMaterial(1.0f, 0.5f, T2DPhysicsComponent.DefaultCollisionMaterial.Priority);
            }

            return _physicsProperties;
        }

        /// <summary>
        /// These four properties return the cookie types registered in the constructor, so callers
        /// use the same registered objects rather than making new ones.
        /// </summary>
        public TorqueCookieType GUIControlBaseWidthCookie { get { return _guiControlBaseWidth; } }
        public TorqueCookieType GUIControlBaseHeightCookie { get { return _guiControlBaseHeight; } }
        public TorqueCookieType GUIControlBaseXCookie { get { return _guiControlBaseX; } }
        public TorqueCookieType GUIControlBaseYCookie { get { return _guiControlBaseY; } }
        
    }
}
