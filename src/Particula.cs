/*
 * A single sprite particle that moves, spins, shrinks and fades over a fixed number of frames.
 * Update advances it one frame, scaling velocity by a factor that grows with age and adding
 * gravity weighted by age. It clears activa once the lifetime is used up. Draw derives opacity and
 * scale from the same age fraction and can stamp copies between the previous and current pose as a
 * motion trail.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Another_Puzzle_LIVE
{
    public class Particula
    {
        Vector2 posicion;
        float aceleracion;
        Vector2 velocidad;
        Vector2 posicionOld;

        /// <summary>
        /// Lifetime in frames; Update and Draw divide the age by it, so it needs to be positive for
        /// the age fraction to run from 0 toward 1.
        /// </summary>
        int tiempoDeVida;
        int fotogramasDesdeElPrincipio;

        float escalaInicial;
        float escalaFinal;

        float rotacion;
        float velocidadRotacion;
        float rotacionOld;
        public bool activa;

        Texture2D textura;
        Vector2 centro;

        Color color;

        public bool transparenciaAditiva;
        bool motionBlur;

        public Vector2 gravedad;

        public Particula(Vector2 posicion, float aceleracion, Vector2 velocidad, int tiempoDeVida, int rotacion, float velocidadRotacion, float escalaInicial, Vector2 gravedad, Texture2D textura, Color color, bool aditiva, bool motionBlur)
        {
            this.posicion = posicion;
            this.aceleracion = aceleracion;
            this.velocidad = velocidad;
            this.tiempoDeVida = tiempoDeVida;
            this.rotacion = rotacion;
            this.velocidadRotacion = velocidadRotacion;
            this.escalaInicial = escalaInicial;
            // This overload ends at scale zero, so the particle shrinks away over its life.
            this.escalaFinal = 0f;
            this.gravedad = gravedad;
            this.textura = textura;
            this.color = color;
            this.transparenciaAditiva = aditiva;
            this.motionBlur = motionBlur;

            // Pivot at the texture centre, using integer halves: a 15-pixel side gives 7.
            centro = new Vector2(textura.Width / 2, textura.Height / 2);
            fotogramasDesdeElPrincipio = 0;
            activa = true;
        }

        public Particula(Vector2 posicion, float aceleracion, Vector2 velocidad, int tiempoDeVida, int rotacion, float velocidadRotacion, float escalaInicial, float escalaFinal, Vector2 gravedad, Texture2D textura, Color color, bool aditiva, bool motionBlur)
        {
            this.posicion = posicion;
            this.aceleracion = aceleracion;
            this.velocidad = velocidad;
            this.tiempoDeVida = tiempoDeVida;
            this.rotacion = rotacion;
            this.velocidadRotacion = velocidadRotacion;
            this.escalaInicial = escalaInicial;
            this.escalaFinal = escalaFinal;
            this.gravedad = gravedad;
            this.textura = textura;
            this.color = color;
            this.transparenciaAditiva = aditiva;
            this.motionBlur = motionBlur;

            centro = new Vector2(textura.Width / 2, textura.Height / 2);
            fotogramasDesdeElPrincipio = 0;
            activa = true;
        }

        public void Update()
        {
            // Previous pose, kept for the motion-trail samples in Draw.
            posicionOld = posicion;
            rotacionOld = rotacion;
            float vidaNormalizada = (float)fotogramasDesdeElPrincipio / tiempoDeVida;
            // The multiplier is 1 at birth and nears 1 + aceleracion at the end; with aceleracion
            // -0.1 at half life, velocity is scaled by 0.95 that frame.
            velocidad *= aceleracion * vidaNormalizada + 1f;
            posicion += velocidad;
            // Gravity displacement grows with age, from nothing at birth to almost the full vector
            // on the last frame.
            posicion += gravedad * vidaNormalizada;
            rotacion += velocidadRotacion;
            fotogramasDesdeElPrincipio++;
            // With tiempoDeVida 30, the 30th Update deactivates the particle.
            if (fotogramasDesdeElPrincipio >= tiempoDeVida)
            {
                activa = false;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            float vidaNormalizada = (float)fotogramasDesdeElPrincipio / tiempoDeVida;
            // Alpha falls linearly from 255; at a quarter of life it is 191.25, which the byte
            // cast truncates to 191.
            float opacidad = 255f - (vidaNormalizada * 255f);
            Color colorT = new Color(color.R,color.G,color.B, (byte)opacidad);
            // Scale moves linearly from escalaInicial to escalaFinal with the same age fraction.
            float escala = MathHelper.Lerp(escalaInicial, escalaFinal, vidaNormalizada);
            if (!motionBlur)
            {
                spriteBatch.Draw(textura, posicion, null, colorT, rotacion, centro, escala, SpriteEffects.None, 0f);
            }
            else
            {
                // Each sample interpolates position and rotation between the previous and current
                // pose, with alpha reduced by Game1.visibilidadMuestra.
                for (int n = 0; n < Game1.numMuestrasMotionBlur; n++)
                {
                    spriteBatch.Draw(textura, new Vector2(MathHelper.Lerp(posicionOld.X, posicion.X, n / Game1.numMuestrasMotionBlur), MathHelper.Lerp(posicionOld.Y, posicion.Y, n / Game1.numMuestrasMotionBlur)), null, new Color(colorT.R, colorT.G, colorT.B, (byte)(colorT.A * Game1.visibilidadMuestra)), MathHelper.Lerp(rotacionOld, rotacion, n / Game1.numMuestrasMotionBlur), centro, escala, SpriteEffects.None, 0f);
                }
            }
        }

    }
}
