/*
 * On each animation frame, copies the owner's position and rotation onto a separate shadow sprite
 * once one is set. When the component itself unregisters, it unregisters that sprite too, so the
 * shadow does not outlive the player.
 */
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;

namespace TorqueCombat
{
    /// <summary>
    /// Keeps the shadow sprite under its player, and removes it with the player.
    /// </summary>
    class PlayerShadowComponent : TorqueComponent, IAnimatedObject
    {
        private T2DSceneObject _shadowSprite;
        private T2DSceneObject _sceneObj;

        public T2DSceneObject ShadowSprite
        {
            get { return _shadowSprite; }
            set { _shadowSprite = value; }
        }

        public void UpdateAnimation(float elapsed)
        {
            // Until ShadowSprite is assigned, the component does nothing each frame.
            if (_shadowSprite != null)
            {
                _shadowSprite.Position = _sceneObj.Position;
                _shadowSprite.Rotation = _sceneObj.Rotation;
            }
        }

        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner) || !(Owner is T2DSceneObject))
                return false;

            _sceneObj = Owner as T2DSceneObject;
            ProcessList.Instance.AddAnimationCallback(Owner, this);
            return true;
        }

        protected override void _OnUnregister()
        {
            TorqueObjectDatabase.Instance.Unregister(_shadowSprite);
        }
    }
}
