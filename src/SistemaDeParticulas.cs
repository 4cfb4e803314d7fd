/*
 * Holds a growable particle list. creaParticulas turns an angle in degrees and a speed into a
 * velocity, Update advances active particles and then removes inactive ones, and Draw renders
 * additive particles and then alpha-blended ones. Draw needs the caller's SpriteBatch already
 * begun and leaves it begun in AlphaBlend for the caller to end.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE
{
    public class SistemaDeParticulas
    {
        const int particulasIniciales = 1024; //capacidad inicial de la lista de particulas

        List<Particula> particulas;

        public SistemaDeParticulas()
        {
            particulas = new List<Particula>(particulasIniciales);
        }

        public void creaParticulas(Vector2 posicion, float aceleracion, float velocidad, float angulo, int tiempoDeVida, int rotacion,
            float velocidadRotacion, float escala, Vector2 gravedad, Texture2D textura, Color color, bool aditiva, bool motionBlur)
        {
            // For example, 90 degrees becomes π/2 and the direction (0, 1), so a speed of 10 gives
            // a velocity of (0, 10).
            angulo = MathHelper.ToRadians(angulo);
            Vector2 direccion = new Vector2((float)Math.Cos(angulo), (float)Math.Sin(angulo));

            Particula miParticula = new Particula(posicion, aceleracion, velocidad * direccion, tiempoDeVida, rotacion, velocidadRotacion, escala,
                gravedad, textura, color, aditiva, motionBlur);
            particulas.Add(miParticula);
        }

        public void Update()
        {
            for (int i = 0; i < particulas.Count; i++)
            {
                if (particulas[i].activa)
                    particulas[i].Update();
            }

            // Removal runs as a second pass, after every particle has updated. Each i-- rechecks
            // the slot that the next particle shifted into.
            for (int i = 0; i < particulas.Count; i++)
            {
                if (!particulas[i].activa)
                {
                    particulas.RemoveAt(i);
                    i--;
                }
            }

        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Ends the caller's batch so it can switch to additive blending, then switches back to
            // AlphaBlend for the remaining particles.
            spriteBatch.End();
            spriteBatch.Begin(SpriteBlendMode.Additive);

            foreach (Particula miParticula in particulas)
            {
                if (miParticula.transparenciaAditiva)
                    miParticula.Draw(spriteBatch);
            }

            spriteBatch.End();
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            foreach (Particula miParticula in particulas)
            {
                if (!miParticula.transparenciaAditiva)
                    miParticula.Draw(spriteBatch);
            }
        }
    }
}
