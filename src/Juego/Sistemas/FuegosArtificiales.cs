/*
 * Launches a burst of 128 randomised particles at a random point inside a given rectangle on every
 * retraso-th Update, and keeps them in its own particle system. Update must run once per frame for
 * the timing to hold and also advances the particles; Draw only passes the batch on to the
 * particle system.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE.Juego.Sistemas
{
    public class FuegosArtificiales
    {
        SistemaDeParticulas sistemaParticulas;
        int retraso;
        Rectangle dimensiones;

        int contadorFotogramas;
        Random ran;

        public FuegosArtificiales(Rectangle dimensiones, int retraso)
        {
            sistemaParticulas = new SistemaDeParticulas();

            this.dimensiones = dimensiones;
            this.retraso = retraso;

            ran = new Random();
        }

        public void Update()
        {
            contadorFotogramas++;

            // The counter resets to 0 after each burst, so with retraso 16 bursts fire on the
            // 16th, 32nd, 48th call and so on.
            if (contadorFotogramas == retraso)
            {
                contadorFotogramas = 0;

                DisparaFuegoArtificial();
            }

            sistemaParticulas.Update();
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            sistemaParticulas.Draw(spriteBatch);
        }

        private void DisparaFuegoArtificial()
        {
            int cantidadParticulas = 128; //cantidad de particulas por fuego artificial
            // Next(width) gives an offset from 0 to width-1, added to X, so the point stays inside
            // the rectangle; Y works the same way.
            Vector2 posicion = new Vector2(ran.Next(dimensiones.Width) + dimensiones.X,
                ran.Next(dimensiones.Height) + dimensiones.Y);

            for (int i = 0; i < cantidadParticulas; i++)
            {
                float angulo = ran.Next(0, 360);
                float velocidad = (float)ran.NextDouble() * 10f; //max 10f;
                float aceleracion = -0.1f;
                int tiempoDeVida = ran.Next(0, 90); //max 90
                int rotacion = ran.Next(0, 360);
                // Next(5) gives 0 to 4, so dividing by 20 and subtracting 0.1 yields -0.1 to 0.1
                // in steps of 0.05.
                float velocidadRotacion = (ran.Next(5) / 20f) - 0.1f; //min -0.1f; max 0.1f

                float escala = ran.Next(15) / 10f; // min 0; max 1.4f;

                Vector2 gravedad = new Vector2(0, 5f);

                // Every particle is additive and has no motion blur; each colour channel is drawn
                // from 0 to 254.
                sistemaParticulas.creaParticulas(posicion, aceleracion, velocidad, angulo, tiempoDeVida, rotacion, velocidadRotacion, escala,
                    gravedad, Game1.texturaEstrellita, 
                    new Color((byte)ran.Next(255), (byte)ran.Next(255), (byte)ran.Next(255)), true, false);
            }
        }
    }
}
