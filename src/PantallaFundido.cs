/*
 * Draws a texture over a rectangle as a fade, with its alpha taken from the base class's
 * normalised transition value. The screen starts in TransicionOFF with its frame counter at the
 * full count, so the base class drives the fade from there. One constructor covers the whole
 * viewport and the other a given rectangle.
 */
#region Using statements.

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using static Another_Puzzle_LIVE.GestorDatosDePersonajes;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Utils;

#endregion

namespace Another_Puzzle_LIVE
{
    public class PantallaFundido : Pantalla
    {
        private Texture2D textura;
        private Vector2 centroTextura;
        private Vector2 coordenada;
        private Rectangle rectangulo;
        
        public PantallaFundido(GestorPantallas gestorPantallas, Texture2D textura, int fotogramas)
            : base(true, false, gestorPantallas)
        {
            // Uses the viewport's own origin and size, so the fade covers whatever area the device
            // currently draws to.
            rectangulo = new Rectangle(Game1.graphicsDevManager.GraphicsDevice.Viewport.X, Game1.graphicsDevManager.GraphicsDevice.Viewport.Y,
                Game1.graphicsDevManager.GraphicsDevice.Viewport.Width, Game1.graphicsDevManager.GraphicsDevice.Viewport.Height);
            this.textura = textura;
            centroTextura = new Vector2(textura.Width / 2, textura.Height / 2);
            coordenada = new Vector2(.5f * 1280, .5f * 720);
            // Both constructors set the same state, so they behave alike apart from the rectangle.
            estadoPantalla = EstadosPantalla.TransicionOFF;
            totalFotogramasTransicion = fotogramas;
            fotogramaTransicion = fotogramas;
        }
        
        

        public PantallaFundido(GestorPantallas gestorPantallas, Texture2D textura, int fotogramas, Rectangle rectangulo)
            : base(true, false, gestorPantallas)
        {
            // Fundido limitado al rectángulo indicado.
            this.rectangulo = rectangulo;
            this.textura = textura;
            centroTextura = new Vector2(textura.Width / 2, textura.Height / 2);
            coordenada = new Vector2(.5f * 1280, .5f * 720);
            estadoPantalla = EstadosPantalla.TransicionOFF;
            totalFotogramasTransicion = fotogramas;
            fotogramaTransicion = fotogramas;
        }

        public override void Draw()
        {
            base.Draw();
            SpriteBatch spriteBatch = Game1.spriteBatch;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            // The rectangle is both destination and source, so only the matching part of the
            // texture shows. With (0,0,1280,720) the whole texture is drawn. With (0,0,640,720)
            // the left half is drawn in place.
            spriteBatch.Draw(textura,
                rectangulo, rectangulo, new Color(Color.White, TransicionNormalizada));
            spriteBatch.End();
        }


    }
}
