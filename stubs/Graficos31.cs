// Stand-in for the XNA 3.1 graphics members that MonoGame lacks: SpriteBlendMode and SaveStateMode
// in SpriteBatch.Begin, ResolveTexture2D with GraphicsDevice.ResolveBackBuffer, and
// Color.TransparentWhite. They hand on to MonoGame's own BlendState, Texture2D and back buffer.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode { None, AlphaBlend, Additive }

    public enum SaveStateMode { None, SaveState }

    public static class SpriteBatch31
    {
        // XNA 3.1 blending was not premultiplied: its AlphaBlend is MonoGame's NonPremultiplied.
        static BlendState Estado(SpriteBlendMode modo)
        {
            switch (modo)
            {
                case SpriteBlendMode.None: return BlendState.Opaque;
                case SpriteBlendMode.Additive: return BlendState.Additive;
                default: return BlendState.NonPremultiplied;
            }
        }

        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode modo)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, Estado(modo));
        }

        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode modo, SpriteSortMode orden, SaveStateMode estado)
        {
            spriteBatch.Begin(orden, Estado(modo));
        }

        /// <summary>
        /// Copies what has been drawn so far into the texture, as XNA's ResolveBackBuffer did.
        /// </summary>
        public static void ResolveBackBuffer(this GraphicsDevice graphicsDevice, ResolveTexture2D destino)
        {
            Color[] datos = new Color[destino.Width * destino.Height];
            graphicsDevice.GetBackBufferData(datos);
            destino.SetData(datos);
        }
    }

    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height, numberLevels > 1, format)
        {
        }
    }
}

namespace Microsoft.Xna.Framework
{
    public static class Color31
    {
        extension(Color)
        {
            /// <summary>XNA 3.1's transparent white: (255, 255, 255, 0).</summary>
            public static Color TransparentWhite => new Color(255, 255, 255, 0);
        }
    }
}

namespace System.Threading
{
    public static class Thread360
    {
        /// <summary>
        /// The Xbox 360 runtime pinned a thread to hardware threads; here the system schedules it.
        /// </summary>
        public static void SetProcessorAffinity(this Thread thread, int[] procesadores)
        {
        }
    }
}
