/*
 * A short-lived floating label: a texture with one to three characters of text that drifts, grows
 * or shrinks, fades, and then removes itself from the SistemaDeCartelicos that owns it. The owner
 * is expected to call update once per frame to move and age it, and draw while Game1.spriteBatch
 * has already been begun, since draw never calls Begin itself. Both scale and opacity come from
 * the same life fraction, frames lived divided by tiempoDeVida, eased through
 * Game1.aceleracionRapida.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE
{
    class Cartelico
    {
        private SistemaDeCartelicos sistemaDeCartelicos;
        public Vector2 posicion;
        public Vector2 velocidad;
        public float aceleracion;
        public int tiempoDeVida;
        public int fotogramasDesdeElPrincipio;
        public float escalaInicial;
        public float escalaFinal;
        public Vector2 centro;
        public Texture2D textura;
        public string texto;

        public Cartelico(SistemaDeCartelicos sistemaDeCartelicos, Vector2 posicion, Vector2 velocidad, float aceleracion, int tiempoDeVida, float escalaInicial, float escalaFinal, Texture2D textura, string texto)
        {
            this.sistemaDeCartelicos = sistemaDeCartelicos;
            this.posicion = posicion;
            this.velocidad = velocidad;
            this.aceleracion = aceleracion;
            this.tiempoDeVida = tiempoDeVida;
            this.escalaInicial = escalaInicial;
            this.escalaFinal = escalaFinal;
            this.textura = textura;
            this.texto = texto;
            // Integer division gives the texture's center, for example (32,16) for a 65x33
            // texture, used as the origin so the texture is centered on posicion.
            centro = new Vector2(textura.Width/2, textura.Height/2);
            fotogramasDesdeElPrincipio = 0;
        }

        public void update()
        {
            // aplicamos la velocidad a la posicion
            velocidad *= aceleracion;
            // The velocity was multiplied by aceleracion before this step, so aceleracion acts as
            // a per-frame factor: 0.9 loses 10% of the speed each frame, and 1 keeps the speed
            // constant.
            posicion += velocidad;
            // aumentamos la edad del cartel
            fotogramasDesdeElPrincipio++;
            // si ha superado su tiempo de vida, eliminamos el cartel en cuestión
            if (fotogramasDesdeElPrincipio > tiempoDeVida)
            {
                // The test is strictly greater than, so with tiempoDeVida 60 the label is removed
                // on its 61st update.
                sistemaDeCartelicos.EliminaCartel(this);
            }

        }

        public void draw()
        {
            SpriteBatch spriteBatch = Game1.spriteBatch;
            Vector2 origenTexto = Vector2.Zero;
            Vector2 escalaDelTexto = Vector2.Zero;
            // The text origin moves 15 px per character so the string is centered; any other
            // length keeps origin and scale at zero, so that text is drawn at zero size.
            switch (texto.Length)
            {
                case 1:
                    origenTexto = new Vector2(15, 21);
                    escalaDelTexto = new Vector2(1f, 1f);
                    break;
                case 2:
                    origenTexto = new Vector2(30, 21);
                    escalaDelTexto = new Vector2(1f, 1f);
                    break;
                case 3:
                    origenTexto = new Vector2(45, 21);
                    // Three characters are squeezed to 90% width.
                    escalaDelTexto = new Vector2(.9f, 1f);
                    break;
            }


            // para interpolar entre estados usamos lerp

            // cuanto lleva vivo
            float factor = (float)fotogramasDesdeElPrincipio / tiempoDeVida;
            // de que tamaño esta en ese momento
            float escala = MathHelper.Lerp(escalaInicial, escalaFinal, Game1.aceleracionRapida.Evaluate(factor));
            // y cual es su opacidad
            byte opacidad = (byte)MathHelper.Lerp(0, 255, Game1.aceleracionRapida.Evaluate(factor));
            // The text scales with the same eased value as the texture.
            escalaDelTexto = escalaDelTexto * escala;
            // Over the last quarter of its life the opacity is replaced by a linear fade: factor
            // 0.75 gives 255, 0.875 gives 127, and 1.0 gives 0.
            if (factor > .75f) { opacidad = (byte)((1 - factor) * 4 * 255); }
            spriteBatch.Draw(textura, posicion, null, new Color(255, 255, 255, (int)opacidad), 0, centro, escala, SpriteEffects.None, 0);
            // The text opacity is multiplied by four and capped at 255, for example 40 becomes
            // 160, so the text stays solid longer than the texture.
            opacidad = (byte)((opacidad<64)?opacidad*4:255);
            // A black copy one pixel up and left is drawn first as a shadow under the white text.
            spriteBatch.DrawString(Game1.fuenteCartelicos, texto, new Vector2(posicion.X-1, posicion.Y-1), new Color(0, 0, 0, (int)opacidad), 0, origenTexto, escalaDelTexto, SpriteEffects.None, 0);
            spriteBatch.DrawString(Game1.fuenteCartelicos, texto, posicion,                new Color(255, 255, 255, (int)opacidad), 0, origenTexto, escalaDelTexto, SpriteEffects.None, 0);
        }
    }
}
