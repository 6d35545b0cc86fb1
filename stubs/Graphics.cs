// Stand-in for the engine's graphics: it draws nothing. Textures and fonts are names only, and
// in place of a picture each frame's shown bitmaps and texts go to the console picture, which
// prints them as one line whenever they differ from the last line printed.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.Util;
using GarageGames.Torque.XGraphics;

namespace GarageGames.Torque.Rendering
{
    public static class ConsolePicture
    {
        private static List<string> _frame = new List<string>();
        private static string _last;

        internal static void Add(string item)
        {
            if (!string.IsNullOrEmpty(item))
                _frame.Add(item);
        }

        internal static void EndFrame()
        {
            string line = string.Join(" | ", _frame);
            _frame.Clear();
            if (line != _last)
            {
                _last = line;
                Console.WriteLine(line);
            }
        }
    }
}

namespace GarageGames.Torque.GFX
{
    public class TextureHandle
    {
        public void Invalidate() { }
    }

    public class GFXDevice
    {
        private static GFXDevice _instance = new GFXDevice();
        public static GFXDevice Instance { get { return _instance; } }

        private TextureManager _textureManager = new TextureManager();
        public TextureManager TextureManager { get { return _textureManager; } }
    }

    public class Font
    {
        internal Font(int height) { Height = height; }
        public int Height { get; private set; }
    }

    public enum TextAlignment { Left, Center, Right }

    public static class DrawUtil
    {
        public static void ClearBitmapModulation() { }

        public static void JustifiedText(Resource<Font> font, Vector2 position, SizeF size, TextAlignment alignment, Color color, string text)
        {
            Rendering.ConsolePicture.Add(text);
        }
    }
}

namespace GarageGames.Torque.XGraphics
{
    public class TextureManager
    {
        public GFX.TextureHandle LoadTexture(string name) { return new GFX.TextureHandle(); }
    }
}

namespace GarageGames.Torque.RenderManager
{
    /// <summary>What a scene object is drawn with; registered by name like any object.</summary>
    public class RenderMaterial : Core.TorqueObject { }
}

namespace GarageGames.Torque.Materials.DXEffects
{
    public class DefaultEffect : RenderManager.RenderMaterial { }

    public class SimpleEffect : RenderManager.RenderMaterial
    {
        public string Filename { get; set; }
        public GFX.TextureHandle BaseTex { get; set; }
    }
}
