using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using GarageGames.Torque.MathUtil;


namespace TorqueCombat
{
    /// <summary>
    /// Unregisters its owner once the owner drifts outside the camera's view by more than its own
    /// size.
    /// </summary>
    class BoundsCheckerComponent : TorqueComponent, IAnimatedObject
    {
        public BoundsCheckerComponent()
        {
        }
        T2DSceneObject _sceneObj = null;
        /// <summary>
        /// Called every animation tick and reads the camera's current view each time, so objects
        /// are culled relative to where the camera is now.
        /// </summary>
        public void UpdateAnimation(float elapsed)
        {
            T2DSceneCamera camera = T2DSceneGraph.Instance.Camera as T2DSceneCamera;

           // Remove the object once it is more than its own size beyond the
           // left or right edge of the camera's view.

            if (_sceneObj.Position.X < camera.SceneMin.X - _sceneObj.Size.X || _sceneObj.Position.X > camera.SceneMax.X + _sceneObj.Size.X)
            {
                Owner.Manager.Unregister(Owner);
            }
            else if (_sceneObj.Position.Y < camera.SceneMin.Y - _sceneObj.Size.Y || _sceneObj.Position.Y > camera.SceneMax.Y + _sceneObj.Size.Y)
            {
                // Likewise beyond the top or bottom edge.
            
                Owner.Manager.Unregister(Owner);
            }
        }


        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner) || !(Owner is T2DSceneObject))
                return false;

            // Cached here so UpdateAnimation can use it without casting each tick.
            _sceneObj = Owner as T2DSceneObject;

            
            // ADD SIMULATION CALLBACKS
            ProcessList.Instance.AddAnimationCallback(Owner, this);

            return true;
        }        
    }
}
