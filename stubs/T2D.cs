// Stand-in for the engine's 2D scene: scene objects and sprites, plain physics, polygon
// collisions, triggers, world limits, link points and mounting, a camera, and the scene step
// that moves them all. It draws nothing. Plain: only what the game calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.RenderManager;
using GarageGames.Torque.SceneGraph;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Util;

namespace GarageGames.Torque.T2D
{
    public struct T2DCollisionInfo
    {
        public Vector2 Position;
        /// <summary>Points from the other object towards ours.</summary>
        public Vector2 Normal;
        internal float Penetration;
    }

    public class T2DCollisionMaterial
    {
        /// <summary>
        /// The friction argument is ignored and no friction is stored, unlike the engine's
        /// collision material, which keeps a Friction value for collision response.
        /// </summary>
        public T2DCollisionMaterial(float friction, float restitution, int priority)
        {
            Restitution = restitution;
            Priority = priority;
        }
        public float Restitution { get; set; }
        public int Priority { get; set; }
    }

    public delegate void T2DResolveCollisionDelegate(T2DSceneObject ourObject, T2DSceneObject theirObject, ref T2DCollisionInfo info, T2DCollisionMaterial physicsMaterial);
    public delegate void T2DOnCollisionDelegate(T2DSceneObject ourObject, T2DSceneObject theirObject, T2DCollisionInfo info, ref T2DResolveCollisionDelegate resolve, ref T2DCollisionMaterial physicsMaterial);
    public delegate void T2DTriggerDelegate(T2DSceneObject ourObject, T2DSceneObject theirObject);

    public class T2DCollisionImage { }

    /// <summary>A convex polygon in -1..1 of half the object's size, or a regular polygon of so many sides.</summary>
    public class T2DPolyImage : T2DCollisionImage
    {
        public Vector2[] CollisionPolyBasis { get; set; }
        public int CollisionPolyPrimitive { get; set; }

        internal Vector2[] Basis()
        {
            if (CollisionPolyBasis != null) return CollisionPolyBasis;
            Vector2[] points = new Vector2[Math.Max(CollisionPolyPrimitive, 3)];
            for (int i = 0; i < points.Length; i++)
                points[i] = new Vector2((float)Math.Cos(2 * Math.PI * i / points.Length), (float)Math.Sin(2 * Math.PI * i / points.Length));
            return points;
        }
    }

    public class T2DPhysicsComponent
    {
        public static readonly T2DCollisionMaterial DefaultCollisionMaterial = new T2DCollisionMaterial(0, 0, 0);

        /// <summary>Pushes our object out along the normal and bounces it by the material's restitution.</summary>
        public static readonly T2DResolveCollisionDelegate RigidCollision = _RigidCollision;

        public T2DPhysicsComponent() { Mass = 1; }

        public Vector2 Velocity { get; set; }
        public float VelocityX { get { return Velocity.X; } set { Velocity = new Vector2(value, Velocity.Y); } }
        public float VelocityY { get { return Velocity.Y; } set { Velocity = new Vector2(Velocity.X, value); } }
        public float AngularVelocity { get; set; }
        public float Mass { get; set; }
        public bool Immovable { get; set; }
        public float RotationScale { get; set; }

        internal T2DPhysicsComponent _Copy() { return (T2DPhysicsComponent)MemberwiseClone(); }

        public void ApplyImpulse(Vector2 impulse)
        {
            if (!Immovable && Mass > 0)
                Velocity += impulse / Mass;
        }

        private static void _RigidCollision(T2DSceneObject ourObject, T2DSceneObject theirObject, ref T2DCollisionInfo info, T2DCollisionMaterial physicsMaterial)
        {
            if (ourObject.Physics.Immovable) return;
            ourObject.Position += info.Normal * info.Penetration;
            float dot = Vector2.Dot(ourObject.Physics.Velocity, info.Normal);
            if (dot < 0)
                ourObject.Physics.Velocity -= (1 + physicsMaterial.Restitution) * dot * info.Normal;
        }
    }

    public class T2DCollisionComponent
    {
        internal List<T2DCollisionImage> _images = new List<T2DCollisionImage>();

        public T2DCollisionComponent()
        {
            CollidesWith = TorqueObjectType.All;
            CollisionMaterial = T2DPhysicsComponent.DefaultCollisionMaterial;
        }

        public TorqueObjectType CollidesWith { get; set; }
        public ReadOnlyArray<T2DCollisionImage> Images { get { return new ReadOnlyArray<T2DCollisionImage>(_images.ToArray()); } }
        public T2DResolveCollisionDelegate ResolveCollision { get; set; }
        public T2DCollisionMaterial CollisionMaterial { get; set; }
        public T2DOnCollisionDelegate OnCollision { get; set; }

        internal T2DCollisionComponent _Copy()
        {
            T2DCollisionComponent copy = (T2DCollisionComponent)MemberwiseClone();
            copy._images = new List<T2DCollisionImage>(_images);
            return copy;
        }

        public void InstallImage(T2DCollisionImage image) { _images.Add(image); }
        public void RemoveImage(T2DCollisionImage image) { _images.Remove(image); }
    }

    public class T2DWorldLimitComponent : TorqueComponent
    {
        public Vector2 MoveLimitMin { get; set; }
        public Vector2 MoveLimitMax { get; set; }
        /// <summary>The limit holds only while a handler is set.</summary>
        public T2DOnCollisionDelegate OnWorldLimit { get; set; }

        public override void CopyTo(TorqueComponent obj)
        {
            T2DWorldLimitComponent limit = (T2DWorldLimitComponent)obj;
            limit.MoveLimitMin = MoveLimitMin;
            limit.MoveLimitMax = MoveLimitMax;
            limit.OnWorldLimit = OnWorldLimit;
        }
    }

    public class T2DLinkPointComponent : TorqueComponent
    {
        internal Dictionary<string, KeyValuePair<Vector2, float>> _points = new Dictionary<string, KeyValuePair<Vector2, float>>();

        public void AddLinkPoint(string name, Vector2 position, float rotation)
        {
            _points[name] = new KeyValuePair<Vector2, float>(position, rotation);
        }

        public override void CopyTo(TorqueComponent obj)
        {
            ((T2DLinkPointComponent)obj)._points = new Dictionary<string, KeyValuePair<Vector2, float>>(_points);
        }
    }

    /// <summary>Calls OnLeave when an object of CollidesWith goes from inside its image to outside.</summary>
    public class T2DTriggerComponent : TorqueComponent
    {
        private T2DCollisionImage _image;
        private HashSet<T2DSceneObject> _inside = new HashSet<T2DSceneObject>();

        public TorqueObjectType CollidesWith { get; set; }
        public T2DTriggerDelegate OnLeave { get; set; }

        public void InstallImage(T2DCollisionImage image) { _image = image; }

        internal void _Check(IEnumerable<T2DSceneObject> objects)
        {
            T2DSceneObject owner = (T2DSceneObject)Owner;
            Vector2[] shape = owner._Shape(_image);
            foreach (T2DSceneObject obj in objects)
            {
                if (obj == owner || !obj.IsRegistered || !owner.IsRegistered || !obj.TestObjectType(CollidesWith))
                    continue;
                T2DCollisionInfo info;
                bool inside = T2DSceneGraph._Overlap(obj._Shape(null), shape, out info);
                if (!inside && _inside.Remove(obj) && OnLeave != null)
                    OnLeave(owner, obj);
                else if (inside)
                    _inside.Add(obj);
            }
            _inside.RemoveWhere(obj => !obj.IsRegistered);
        }
    }

    public class T2DSceneObject : TorqueObject
    {
        private T2DPhysicsComponent _physics = new T2DPhysicsComponent();
        private T2DCollisionComponent _collision = new T2DCollisionComponent();
        internal T2DSceneObject _mountParent;
        internal string _mountLink;
        private bool _ownedByMount;
        private List<T2DSceneObject> _mounted = new List<T2DSceneObject>();

        public T2DSceneObject() { Visible = true; }

        public Vector2 Position { get; set; }
        /// <summary>Degrees; 0 faces -Y.</summary>
        public float Rotation { get; set; }
        public Vector2 Size { get; set; }
        public int Layer { get; set; }
        public bool Visible { get; set; }
        public RenderMaterial Material { get; set; }
        public bool CollisionsEnabled { get; set; }
        public bool TrackMountRotation { get; set; }
        public bool InheritMountVisibility { get; set; }

        public T2DPhysicsComponent Physics { get { return _physics; } }
        public T2DCollisionComponent Collision { get { return _collision; } }
        public T2DWorldLimitComponent WorldLimit { get { return Components.FindComponent<T2DWorldLimitComponent>(); } }
        public T2DLinkPointComponent LinkPoints { get { return Components.FindComponent<T2DLinkPointComponent>(); } }

        public void WarpToPosition(Vector2 position, float rotation)
        {
            Position = position;
            Rotation = rotation;
        }

        /// <summary>Follows the link point of its mount; an owned object goes when its mount goes.</summary>
        public void Mount(T2DSceneObject mount, string linkName, bool ownedByMount)
        {
            _mountParent = mount;
            _mountLink = linkName;
            _ownedByMount = ownedByMount;
            mount._mounted.Add(this);
        }

        public void SnapToMount()
        {
            float rotation;
            Position = _mountParent._LinkPosition(_mountLink, out rotation);
            if (TrackMountRotation)
                Rotation = rotation;
        }

        public T2DSceneObject GetMountedObject(string linkName)
        {
            foreach (T2DSceneObject obj in _mounted)
                if (obj._mountLink == linkName)
                    return obj;
            return null;
        }

        internal Vector2 _LinkPosition(string linkName, out float rotation)
        {
            KeyValuePair<Vector2, float> point;
            rotation = Rotation;
            if (LinkPoints == null || !LinkPoints._points.TryGetValue(linkName, out point))
                return Position;
            rotation = Rotation + point.Value;
            return Position + new Rotation2D(MathHelper.ToRadians(Rotation)).Rotate(point.Key * Size / 2);
        }

        /// <summary>The world points of an image, or of the object's box where it has none.</summary>
        internal Vector2[] _Shape(T2DCollisionImage image)
        {
            if (image == null && _collision._images.Count > 0)
                image = _collision._images[0];
            T2DPolyImage poly = image as T2DPolyImage;
            Vector2[] basis = poly != null ? poly.Basis() : new[] { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) };
            Rotation2D rotation = new Rotation2D(MathHelper.ToRadians(Rotation));
            Vector2[] points = new Vector2[basis.Length];
            for (int i = 0; i < basis.Length; i++)
                points[i] = Position + rotation.Rotate(basis[i] * Size / 2);
            return points;
        }

        protected override void _CopyParts(TorqueObject original)
        {
            T2DSceneObject from = (T2DSceneObject)original;
            _physics = from._physics._Copy();
            _collision = from._collision._Copy();
            _mountParent = null;
            _mounted = new List<T2DSceneObject>();
        }

        internal override void _OnRegistered()
        {
            if (!IsTemplate)
                T2DSceneGraph.Instance._objects.Add(this);
        }

        internal override void _OnUnregistered()
        {
            T2DSceneGraph.Instance._objects.Remove(this);
            foreach (T2DSceneObject obj in _mounted.ToArray())
                if (obj._ownedByMount)
                    TorqueObjectDatabase.Instance.Unregister(obj);
        }
    }

    public class T2DStaticSprite : T2DSceneObject { }

    public class T2DAnimationData
    {
        public RenderMaterial Material { get; set; }
        public int CellCountX { get; set; }
        public int CellCountY { get; set; }
        public int CellWidth { get; set; }
        public int CellHeight { get; set; }
        public float AnimationDuration { get; set; }
        public bool AnimationCycle { get; set; }

        internal T2DAnimationData _Copy() { return (T2DAnimationData)MemberwiseClone(); }
    }

    /// <summary>A one-shot (RemoveOnFinished, not cycling) goes once its animation has played.</summary>
    public class T2DAnimatedSprite : T2DSceneObject
    {
        /// <summary>
        /// Only the seconds played are counted, so that a one-shot can be removed. No cell is ever
        /// chosen or advanced, unlike the engine's animated sprite, which steps through the
        /// animation's frames.
        /// </summary>
        internal float _playedSec;
        public T2DAnimationData AnimationData { get; set; }
        public bool RemoveOnFinished { get; set; }

        protected override void _CopyParts(TorqueObject original)
        {
            base._CopyParts(original);
            _playedSec = 0;
            if (AnimationData != null)
                AnimationData = AnimationData._Copy();
        }
    }

    /// <summary>Nothing is drawn: a played effect that is to be killed when done goes on the next step.</summary>
    public class T2DParticleEffect : T2DSceneObject
    {
        internal bool _killWhenDone;

        public void PlayEffect(bool killEffectWhenDone) { _killWhenDone = killEffectWhenDone; }
    }

    /// <summary>
    /// Mounted, the camera stays on its mount's link point; an offset given to it since the last
    /// follow (a shake) shows for that one frame only, so shakes never add up.
    /// </summary>
    public class T2DSceneCamera : ISceneCamera
    {
        private T2DSceneObject _mount;
        private string _mountLink;
        private Vector2 _followed;

        public Vector2 CenterPosition { get; set; }
        public Vector2 Position { get { return CenterPosition; } set { CenterPosition = value; } }
        public Vector2 Extent { get; set; }
        public Vector2 SceneMin { get { return CenterPosition - Extent / 2; } }
        public Vector2 SceneMax { get { return CenterPosition + Extent / 2; } }
        public bool TrackMountRotation { get; set; }
        public bool IsMounted { get { return _mount != null && _mount.IsRegistered; } }

        public void Mount(T2DSceneObject mount, string linkName, bool ownedByMount)
        {
            float rotation;
            _mount = mount;
            _mountLink = linkName;
            CenterPosition = _followed = mount._LinkPosition(linkName, out rotation);
        }

        public void Dismount() { _mount = null; }

        internal void _Follow()
        {
            float rotation;
            if (!IsMounted) return;
            Vector2 offset = CenterPosition - _followed;
            CenterPosition = _followed = _mount._LinkPosition(_mountLink, out rotation) + offset;
        }
    }

    public class T2DSceneGraph
    {
        private static T2DSceneGraph _instance;
        public static T2DSceneGraph Instance { get { return _instance; } }

        internal List<T2DSceneObject> _objects = new List<T2DSceneObject>();
        private T2DSceneCamera _camera = new T2DSceneCamera();

        public T2DSceneGraph()
        {
            _instance = this;
            _camera.Extent = new Vector2(1024, 768);
        }

        public ISceneCamera Camera { get { return _camera; } }

        public void RemoveObject(T2DSceneObject obj) { _objects.Remove(obj); }

        /// <summary>
        /// Advances the scene: ticks, movement, world limits, collisions, triggers, mounts,
        /// animation callbacks and finished one-shots. An object unregistered during a pass is
        /// skipped for the rest of it.
        /// </summary>
        internal void Update(float elapsed)
        {
            if (elapsed > 0)
            {
                ProcessList.Instance.Tick(elapsed);
                T2DSceneObject[] objects = _objects.ToArray();
                foreach (T2DSceneObject obj in objects)
                {
                    if (obj._mountParent != null || obj.Physics.Immovable) continue;
                    obj.Position += obj.Physics.Velocity * elapsed;
                    obj.Rotation += obj.Physics.AngularVelocity * elapsed;
                }
                foreach (T2DSceneObject obj in objects)
                    if (obj.IsRegistered)
                        _ApplyWorldLimit(obj);
                _Collide(objects);
                foreach (T2DSceneObject obj in objects)
                {
                    T2DTriggerComponent trigger = obj.Components.FindComponent<T2DTriggerComponent>();
                    if (trigger != null && obj.IsRegistered)
                        trigger._Check(_objects.ToArray());
                }
            }
            foreach (T2DSceneObject obj in _objects.ToArray())
                if (obj._mountParent != null && obj._mountParent.IsRegistered)
                    obj.SnapToMount();
            _camera._Follow();
            if (elapsed > 0)
            {
                ProcessList.Instance.Animate(elapsed);
                foreach (T2DSceneObject obj in _objects.ToArray())
                {
                    T2DAnimatedSprite sprite = obj as T2DAnimatedSprite;
                    T2DParticleEffect effect = obj as T2DParticleEffect;
                    if (sprite != null && sprite.RemoveOnFinished && sprite.AnimationData != null && !sprite.AnimationData.AnimationCycle
                        && (sprite._playedSec += elapsed) >= sprite.AnimationData.AnimationDuration)
                        TorqueObjectDatabase.Instance.Unregister(sprite);
                    if (effect != null && effect._killWhenDone)
                        TorqueObjectDatabase.Instance.Unregister(effect);
                }
            }
        }

        private static void _ApplyWorldLimit(T2DSceneObject obj)
        {
            T2DWorldLimitComponent limit = obj.WorldLimit;
            if (limit == null || limit.OnWorldLimit == null) return;
            Vector2 position = obj.Position;
            Vector2 clamped = Vector2.Clamp(position, limit.MoveLimitMin, limit.MoveLimitMax);
            if (clamped == position) return;
            obj.Position = clamped;
            T2DCollisionInfo info = new T2DCollisionInfo();
            info.Position = clamped;
            info.Normal = Vector2.Normalize(clamped - position);
            T2DResolveCollisionDelegate resolve = null;
            T2DCollisionMaterial material = obj.Collision.CollisionMaterial;
            limit.OnWorldLimit(obj, null, info, ref resolve, ref material);
        }

        /// <summary>
        /// Each overlapping pair is met once: first the collision handler of each side whose
        /// CollidesWith takes the other, then the resolve of each side while both are still there.
        /// </summary>
        private static void _Collide(T2DSceneObject[] objects)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                for (int j = i + 1; j < objects.Length; j++)
                {
                    T2DSceneObject a = objects[i], b = objects[j];
                    if (!a.IsRegistered || !b.IsRegistered || !a.CollisionsEnabled || !b.CollisionsEnabled)
                        continue;
                    bool aHits = !a.Physics.Immovable && b.TestObjectType(a.Collision.CollidesWith);
                    bool bHits = !b.Physics.Immovable && a.TestObjectType(b.Collision.CollidesWith);
                    float reach = (a.Size.Length() + b.Size.Length()) / 2;
                    T2DCollisionInfo info;
                    if (!(aHits || bHits) || Vector2.DistanceSquared(a.Position, b.Position) > reach * reach || !_Overlap(a._Shape(null), b._Shape(null), out info))
                        continue;
                    info.Position = (a.Position + b.Position) / 2;
                    T2DCollisionInfo otherInfo = info;
                    otherInfo.Normal = -info.Normal;
                    T2DResolveCollisionDelegate aResolve = null, bResolve = null;
                    T2DCollisionMaterial aMaterial = null, bMaterial = null;
                    if (aHits)
                        _Hit(a, b, info, out aResolve, out aMaterial);
                    if (bHits && b.IsRegistered)
                        _Hit(b, a, otherInfo, out bResolve, out bMaterial);
                    if (aResolve != null && a.IsRegistered && b.IsRegistered)
                        aResolve(a, b, ref info, aMaterial);
                    if (bResolve != null && a.IsRegistered && b.IsRegistered)
                        bResolve(b, a, ref otherInfo, bMaterial);
                }
            }
        }

        private static void _Hit(T2DSceneObject ours, T2DSceneObject theirs, T2DCollisionInfo info, out T2DResolveCollisionDelegate resolve, out T2DCollisionMaterial material)
        {
            resolve = ours.Collision.ResolveCollision;
            material = ours.Collision.CollisionMaterial;
            if (ours.Collision.OnCollision != null)
                ours.Collision.OnCollision(ours, theirs, info, ref resolve, ref material);
        }

        /// <summary>Separating-axis test of two convex polygons; the normal points from b towards a.</summary>
        internal static bool _Overlap(Vector2[] a, Vector2[] b, out T2DCollisionInfo info)
        {
            info = new T2DCollisionInfo();
            info.Penetration = float.MaxValue;
            foreach (Vector2[] shape in new[] { a, b })
            {
                for (int i = 0; i < shape.Length; i++)
                {
                    Vector2 edge = shape[(i + 1) % shape.Length] - shape[i];
                    if (edge == Vector2.Zero) continue;
                    Vector2 axis = Vector2.Normalize(new Vector2(-edge.Y, edge.X));
                    float minA, maxA, minB, maxB;
                    _Project(a, axis, out minA, out maxA);
                    _Project(b, axis, out minB, out maxB);
                    float overlap = Math.Min(maxA, maxB) - Math.Max(minA, minB);
                    if (overlap <= 0) return false;
                    if (overlap < info.Penetration)
                    {
                        info.Penetration = overlap;
                        info.Normal = (minA + maxA) >= (minB + maxB) ? axis : -axis;
                    }
                }
            }
            return true;
        }

        private static void _Project(Vector2[] points, Vector2 axis, out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;
            foreach (Vector2 point in points)
            {
                float d = Vector2.Dot(point, axis);
                min = Math.Min(min, d);
                max = Math.Max(max, d);
            }
        }
    }

    public static class T2DVectorUtil
    {
        /// <summary>The rotation, in degrees, that faces from the first point towards the second.</summary>
        public static float AngleFromTarget(Vector2 from, Vector2 to)
        {
            return MathHelper.ToDegrees((float)Math.Atan2(to.X - from.X, from.Y - to.Y));
        }

        /// <summary>A velocity of the given speed towards the target; none where the points meet.</summary>
        public static Vector2 VelocityFromTarget(Vector2 from, Vector2 to, float speed)
        {
            Vector2 direction = to - from;
            return direction == Vector2.Zero ? Vector2.Zero : Vector2.Normalize(direction) * speed;
        }
    }

}
