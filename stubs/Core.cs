// Stand-in for the engine's object core (objects, components, folders, the object database,
// object types, cookies, asserts and per-player data). Plain: only what the game calls.
using System;
using System.Collections.Generic;
using GarageGames.Torque.GameUtil;

namespace GarageGames.Torque.Core
{
    public static class Assert
    {
        /// <summary>As a release build does: prints the message to standard error and returns.</summary>
        public static void Fatal(bool condition, string message)
        {
            if (!condition)
                Console.Error.WriteLine("Assert: " + message);
        }
    }

    /// <summary>A set of named type bits; + joins sets, - takes bits away.</summary>
    public struct TorqueObjectType
    {
        private ulong _bits;
        private bool _valid;

        internal TorqueObjectType(ulong bits) { _bits = bits; _valid = true; }
        internal static readonly TorqueObjectType All = new TorqueObjectType(ulong.MaxValue);

        public bool Valid { get { return _valid; } }

        /// <summary>A null type (as a field initialiser writes it) holds no bits.</summary>
        public static implicit operator TorqueObjectType(string name)
        {
            return name == null ? new TorqueObjectType() : TorqueObjectDatabase.Instance.GetObjectType(name);
        }

        public static TorqueObjectType operator +(TorqueObjectType a, TorqueObjectType b) { return new TorqueObjectType(a._bits | b._bits); }
        public static TorqueObjectType operator -(TorqueObjectType a, TorqueObjectType b) { return new TorqueObjectType(a._bits & ~b._bits); }
        internal bool Matches(TorqueObjectType other) { return (_bits & other._bits) != 0; }
    }

    public class TorqueCookieType
    {
        public TorqueCookieType(string name) { }
    }

    public struct TorqueCookie
    {
        public TorqueCookie(int value) { Value = value; }
        public int Value;
    }

    public class TorqueObject
    {
        private TorqueFolder _folder;
        private Dictionary<TorqueCookieType, TorqueCookie> _cookies = new Dictionary<TorqueCookieType, TorqueCookie>();
        private TorqueComponentContainer _components;

        public TorqueObject() { _components = new TorqueComponentContainer(this); }

        public string Name { get; set; }
        public TorqueObjectType ObjectType { get; set; }
        public bool MarkForDelete { get; set; }
        public bool IsTemplate { get; set; }
        public bool IsRegistered { get; internal set; }
        public TorqueObjectDatabase Manager { get { return TorqueObjectDatabase.Instance; } }
        public TorqueComponentContainer Components { get { return _components; } }

        public bool TestObjectType(TorqueObjectType type) { return ObjectType.Matches(type); }

        /// <summary>Moving into a registered folder registers the object.</summary>
        public TorqueFolder Folder
        {
            get { return _folder; }
            set
            {
                if (_folder == value) return;
                if (_folder != null) _folder._objects.Remove(this);
                _folder = value;
                if (_folder != null)
                {
                    _folder._objects.Add(this);
                    if (_folder.IsRegistered && !IsRegistered)
                        TorqueObjectDatabase.Instance.Register(this);
                }
            }
        }

        public void SetCookie(TorqueCookieType type, TorqueCookie cookie) { _cookies[type] = cookie; }
        public bool GetCookie(TorqueCookieType type, out TorqueCookie cookie) { return _cookies.TryGetValue(type, out cookie); }

        /// <summary>A copy of the fields and, through CopyTo, of the components; a clone is no template.</summary>
        public virtual TorqueObject Clone()
        {
            TorqueObject clone = (TorqueObject)MemberwiseClone();
            clone._folder = null;
            clone.IsRegistered = false;
            clone.IsTemplate = false;
            clone.MarkForDelete = false;
            clone._cookies = new Dictionary<TorqueCookieType, TorqueCookie>(_cookies);
            clone._components = new TorqueComponentContainer(clone);
            foreach (TorqueComponent component in _components._list)
                clone._components.AddComponent(component.Clone());
            clone._CopyParts(this);
            return clone;
        }

        /// <summary>Lets a derived object give a clone its own copies of what it holds.</summary>
        protected virtual void _CopyParts(TorqueObject original) { }

        internal virtual void _OnRegistered() { }
        internal virtual void _OnUnregistered() { }
    }

    public class TorqueComponentContainer
    {
        internal List<TorqueComponent> _list = new List<TorqueComponent>();
        private TorqueObject _owner;
        internal TorqueComponentContainer(TorqueObject owner) { _owner = owner; }

        public void AddComponent(TorqueComponent component)
        {
            _list.Add(component);
            component.Owner = _owner;
            if (_owner.IsRegistered && !_owner.IsTemplate)
                component._Register(_owner);
        }

        public T FindComponent<T>() where T : TorqueComponent
        {
            foreach (TorqueComponent component in _list)
                if (component is T)
                    return (T)component;
            return null;
        }
    }

    public class TorqueComponent
    {
        public TorqueObject Owner { get; internal set; }

        internal void _Register(TorqueObject owner) { _OnRegister(owner); }

        protected virtual bool _OnRegister(TorqueObject owner)
        {
            Owner = owner;
            return true;
        }

        protected internal virtual void _OnUnregister() { }

        public virtual void CopyTo(TorqueComponent obj) { }

        public TorqueComponent Clone()
        {
            TorqueComponent clone = (TorqueComponent)Activator.CreateInstance(GetType(), true);
            CopyTo(clone);
            return clone;
        }
    }

    public class TorqueFolder : TorqueObject
    {
        internal List<TorqueObject> _objects = new List<TorqueObject>();

        public int GetNumObjects() { return _objects.Count; }

        public TorqueObject GetObject(int index)
        {
            return index >= 0 && index < _objects.Count ? _objects[index] : null;
        }

        public TorqueObject FindObject(string name, bool recursive)
        {
            foreach (TorqueObject obj in _objects)
            {
                if (obj.Name == name) return obj;
                TorqueFolder folder = obj as TorqueFolder;
                TorqueObject found = recursive && folder != null ? folder.FindObject(name, true) : null;
                if (found != null) return found;
            }
            return null;
        }

        internal override void _OnRegistered()
        {
            foreach (TorqueObject obj in _objects.ToArray())
                TorqueObjectDatabase.Instance.Register(obj);
        }

        internal override void _OnUnregistered()
        {
            foreach (TorqueObject obj in _objects.ToArray())
                TorqueObjectDatabase.Instance.Unregister(obj);
        }
    }

    public class TorqueObjectDatabase
    {
        private static TorqueObjectDatabase _instance;
        public static TorqueObjectDatabase Instance { get { return _instance; } }

        private List<TorqueObject> _registered = new List<TorqueObject>();
        private Dictionary<string, TorqueObjectType> _types = new Dictionary<string, TorqueObjectType>();
        private TorqueFolder _rootFolder = new TorqueFolder();
        private TorqueFolder _currentFolder;

        public TorqueObjectDatabase()
        {
            _instance = this;
            _rootFolder.Name = "RootFolder";
            _rootFolder.IsRegistered = true;
            _currentFolder = _rootFolder;
        }

        public TorqueFolder RootFolder { get { return _rootFolder; } }
        public TorqueFolder CurrentFolder { get { return _currentFolder; } set { _currentFolder = value; } }

        public void Register(TorqueObject obj)
        {
            if (obj.IsRegistered) return;
            obj.IsRegistered = true;
            _registered.Add(obj);
            if (obj.Folder == null)
                obj.Folder = _currentFolder;
            if (!obj.IsTemplate)
                foreach (TorqueComponent component in obj.Components._list.ToArray())
                    component._Register(obj);
            obj._OnRegistered();
        }

        /// <summary>Takes the object out of its folder, the scene and the process list.</summary>
        public void Unregister(TorqueObject obj)
        {
            if (obj == null || !obj.IsRegistered) return;
            obj.IsRegistered = false;
            _registered.Remove(obj);
            obj._OnUnregistered();
            foreach (TorqueComponent component in obj.Components._list.ToArray())
                component._OnUnregister();
            obj.Folder = null;
            if (obj == _currentFolder)
                _currentFolder = _rootFolder;
        }

        public TorqueObject FindObject(string name)
        {
            foreach (TorqueObject obj in _registered)
                if (obj.Name == name)
                    return obj;
            return null;
        }

        /// <summary>Each name gets a bit of its own on first use.</summary>
        public TorqueObjectType GetObjectType(string name)
        {
            TorqueObjectType type;
            if (!_types.TryGetValue(name, out type))
            {
                type = new TorqueObjectType(1UL << _types.Count);
                _types[name] = type;
            }
            return type;
        }

        public void RegisterCookieType(TorqueCookieType type) { }
    }

    /// <summary>Per-player data, kept by name for each player number.</summary>
    public class PlayerManager
    {
        private static PlayerManager _instance = new PlayerManager();
        public static PlayerManager Instance { get { return _instance; } }

        private Dictionary<int, PlayerData> _players = new Dictionary<int, PlayerData>();

        public PlayerData GetPlayer(int index)
        {
            if (!_players.ContainsKey(index))
                _players[index] = new PlayerData();
            return _players[index];
        }
    }
}

namespace GarageGames.Torque.GameUtil
{
    public class PlayerData
    {
        private System.Collections.Generic.Dictionary<string, int> _data = new System.Collections.Generic.Dictionary<string, int>();

        public void SetData(string name, int value) { _data[name] = value; }

        /// <summary>A name never set reads as 0.</summary>
        public void GetData(string name, out int value) { _data.TryGetValue(name, out value); }
    }
}
