using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.GUI;
using GarageGames.Torque.MathUtil;
using TorqueCombat.Level;

namespace TorqueCombat
{
    static class CombatUtil
    {
        /// <summary>
        /// Creates one of each non-abstract level class in the namespace; each constructor loads
        /// its level's data and makes itself the level's instance.
        /// </summary>
        public static void InitLevels(string nameSpace)
        {
            foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
            {
                if (type.Namespace == nameSpace && !type.IsAbstract && typeof(IGameLevel).IsAssignableFrom(type))
                {
                    Activator.CreateInstance(type, true);
                }
            }
        }

        /// <summary>
        /// Places and sizes each child of a 1024x768 backdrop from its base position and size
        /// cookies, scaled to the backdrop's new size.
        /// </summary>
        public static void BackdropResized(GUIControl backdrop, Vector2 newPosition, SizeF newSize)
        {
            GameData cookies = GameData.Instance;
            float scaleX = newSize.Width / 1024.0f;
            float scaleY = newSize.Height / 768.0f;

            for (int i = 0; i < backdrop.GetNumObjects(); i++)
            {
                GUIControl child = backdrop.GetObject(i) as GUIControl;
                TorqueCookie x, y, width, height;
                if (child != null
                    && child.GetCookie(cookies.GUIControlBaseXCookie, out x)
                    && child.GetCookie(cookies.GUIControlBaseYCookie, out y)
                    && child.GetCookie(cookies.GUIControlBaseWidthCookie, out width)
                    && child.GetCookie(cookies.GUIControlBaseHeightCookie, out height))
                {
                    child.Resize(new Vector2(x.Value * scaleX, y.Value * scaleY), new SizeF(width.Value * scaleX, height.Value * scaleY));
                }
            }
        }
    }
}
